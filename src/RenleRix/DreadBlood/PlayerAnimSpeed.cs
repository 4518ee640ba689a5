/*
 * Drives the engine pitch, the Animator "Speed" float and the simulation speed of two smoke
 * systems from the cart's track speed. It also runs a saw cycle of start, idle or cutting, and
 * end, which reschedules itself after random pauses. Start finds the cart, caches the smoke main
 * modules, and then starts or stops the engine from the starter and game state. Update does
 * nothing while the engine audio is silent. sawsRuns numbers each saw run, so that only the latest
 * run schedules the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenFulcrum.Track;

namespace RenleRix.DreadBlood
{
    public class PlayerAnimSpeed : MonoBehaviour
    {
        public AudioSource EngineAudioSource;
        public ParticleSystem LeftSmoke;
        public ParticleSystem RightSmoke;

        public AudioSource SawAudioSource;
        public AudioSource SawCuttingAudioSource;
        public AudioClip SawStart;
        public AudioClip SawEnd;
        public AudioClip SawIdle;
        public float MinSpeed = 1;
        public float SawMinRange = 10;
        public float SawMaxRange = 30;

        TrackCart cart;
        Animator anim;
        Player player;
        bool isPlayingSaws;
        int sawsRuns;
        float engineSpeed;

        /// <summary>
        /// MainModule is a struct that wraps its particle system, so setting simulationSpeed on
        /// these cached copies changes the live systems.
        /// </summary>
        ParticleSystem.MainModule leftMain;
        ParticleSystem.MainModule rightMain;

        void Start()
        {
            anim = GetComponent<Animator>();
            player = FindObjectOfType<Player>();

            if (player)
            {
                cart = player.Cart;
            }
            
            if (cart == null)
            {
                cart = GetComponentInParent<TrackCart>();
            }

            if (cart == null)
            {
                cart = FindObjectOfType<TrackCart>();
            }

            leftMain = LeftSmoke.main;
            rightMain = RightSmoke.main;

            // Evaluation stops early: GameController is consulted only when a PlayerStarter exists
            // and its player's IsSimulationCartOriginal is true.
            if (IController<PlayerStarter>.Instance == null ||
                            !IController<PlayerStarter>.Instance.Player.IsSimulationCartOriginal ||
                            IController<GameController>.Instance.CoasterType == CoasterType.CLASSIC)
            {
                StartEngine();
            }
            else
            {
                StopEngine();
            }
        }

        void Update()
        {
            // Stopping EngineAudioSource through StopEngine freezes these updates, so Speed stays
            // at the 0 that StopEngine set.
            if (!EngineAudioSource.isPlaying)
            {
                return;
            }

            if (player != null && cart != null)
            {
                // Maps speed onto 0–5: with maxSpeed 20 at full speed this gives 5, the pitch is
                // Clamp(2.5, 1, 2) = 2, and the smoke simulation runs at 5×.
                engineSpeed = Mathf.InverseLerp(0, player.maxSpeed, cart.GetVelocityOnTrack().magnitude) * 5;
            }
            else
            {
                engineSpeed = MinSpeed;
            }

            engineSpeed = Mathf.Max(MinSpeed, engineSpeed);
            EngineAudioSource.pitch = Mathf.Clamp(engineSpeed * 0.5f, 1, 2);

            anim.SetFloat("Speed", engineSpeed);

            leftMain.simulationSpeed = engineSpeed;
            rightMain.simulationSpeed = engineSpeed;
        }

        public void StartEngine()
        {
            Debug.Log("[HORROR CAR] StartEngine");
            EngineAudioSource.Play();
            LeftSmoke.Play();
            RightSmoke.Play();
            // One saw cycle chain at a time: a new one starts only when none has run since the
            // engine was created or stopped.
            if (sawsRuns == 0)
            {
                StartCoroutine(PlaySawsRoutine());
            }
        }

        public void StopEngine()
        {
            Debug.Log("[HORROR CAR] StopEngine");
            anim.SetFloat("Speed", 0);
            EngineAudioSource.Stop();
            LeftSmoke.Stop();
            RightSmoke.Stop();
            // Pending saw runs are cancelled mid-wait, so the flag, the counter, the SawSpeed
            // value and both saw sources are reset by hand afterwards.
            StopAllCoroutines();
            isPlayingSaws = false;
            sawsRuns = 0;
            anim.SetFloat("SawSpeed", 0);
            SawAudioSource.Stop();
            SawCuttingAudioSource.Stop();
        }

        public void PlaySaws()
        {
            Debug.Log("[HORROR CAR] PlaySaws");
            if (!isPlayingSaws)
            {
                // Forced runs replace the idle phase with a cutting phase.
                StartCoroutine(PlaySawsRoutine(true));
            }
        }

        IEnumerator PlaySawsRoutine(bool forceCuttingSaw = false)
        {
            // Captures this run's number; any later start increments sawsRuns, so this run will
            // not reschedule.
            int run = ++sawsRuns;
            isPlayingSaws = true;

            SawAudioSource.clip = SawStart;
            SawAudioSource.Play();
            yield return new WaitForSeconds(SawStart.length);
            anim.SetFloat("SawSpeed", 1);

            if (!forceCuttingSaw)
            {
                SawAudioSource.clip = SawIdle;
                SawAudioSource.Play();
                // The idle saw sound plays for 2–7 seconds before the saw winds down.
                yield return new WaitForSeconds(Random.Range(2f, 7f));
            }

            if (forceCuttingSaw)
            {
                SawAudioSource.Stop();
                SawCuttingAudioSource.Play();

                // Cutting drives SawSpeed to 5 for 3–10 seconds, then returns it to 1 for the
                // wind-down.
                anim.SetFloat("SawSpeed", 5);
                yield return new WaitForSeconds(Random.Range(3f, 10f));
                SawCuttingAudioSource.Stop();
                anim.SetFloat("SawSpeed", 1);
            }

            SawAudioSource.clip = SawEnd;
            SawAudioSource.Play();
            yield return new WaitForSeconds(SawEnd.length);
            anim.SetFloat("SawSpeed", 0);
            SawAudioSource.Stop();
            // Cleared before the random pause, so PlaySaws can start a forced run during it; that
            // run then takes over the chain.
            isPlayingSaws = false;
            yield return new WaitForSeconds(Random.Range(SawMinRange, SawMaxRange));

            // Reschedules an automatic, non-forced run only if no newer run started during the
            // pause.
            if (run == sawsRuns)
            {
                StartCoroutine(PlaySawsRoutine());
            }
        }
    }
}
