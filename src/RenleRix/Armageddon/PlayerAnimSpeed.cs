/*
 * Drives the Animator "Speed" float and the engine pitch from the cart's track speed, and fires
 * flame particle and sound bursts. At start a coroutine plays the intro clip and fires three
 * silent bursts at fixed times. It then switches to the looping motor clip and starts a loop of
 * random bursts. While Introduction is set, Update reads speed from InitClipAudioCurve at the
 * intro clip's playback time. The isPlayingFX flag is shared by Update, RandomFlames, PlayFlames
 * and PlayFlamesRoutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenFulcrum.Track;

namespace RenleRix.Armageddon
{
    public class PlayerAnimSpeed : MonoBehaviour
    {
        public AudioSource EngineAudioSource;
        public AudioClip InitClip;
        public AnimationCurve InitClipAudioCurve;
        public AudioClip MotorClip;
        public AudioSource EngineAudioEFX;
        public AnimationCurve EngineAudioCurve;

        public ParticleSystem[] FlamesVFX;
        public AudioSource[] FlamesSound;
        public AudioClip[] FlameShotClips;
        public AudioClip[] FlameRunsClips;

        [HideInInspector] public float minRange = 10;
        public float maxRange = 30;

        [HideInInspector] public bool Introduction;

        TrackCart cart;
        Animator anim;
        Player player;
        bool isPlayingFX;
        float engineSpeed;

        /// <summary>
        /// Finds the cart from the player first, then from a parent, then from anywhere in the
        /// scene, before starting the intro.
        /// </summary>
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

            StartCoroutine(InitFlamesRoutine());
        }

        void Update()
        {
            if (!Introduction)
            {
                if (!isPlayingFX && player != null && cart != null)
                {
                    // Maps track speed onto 0–5: with maxSpeed 20 and speed 10, InverseLerp gives
                    // 0.5, so engineSpeed is 2.5 and pitch is Clamp(1.875, 1, 3) = 1.875.
                    engineSpeed = Mathf.InverseLerp(0, player.maxSpeed, cart.GetVelocityOnTrack().magnitude) * 5;
                    EngineAudioSource.pitch = Mathf.Clamp(engineSpeed * 0.75f, 1, 3);
                }
                else
                {
                    // Runs during a flame burst, and also whenever player or cart is missing;
                    // speed then follows EngineAudioCurve at the effect source's playback time.
                    engineSpeed = EngineAudioCurve.Evaluate(EngineAudioEFX.time) * 5;
                    EngineAudioSource.pitch = 1;
                }
            }
            else
            {
                engineSpeed = InitClipAudioCurve.Evaluate(EngineAudioSource.time) * 5;
                EngineAudioSource.pitch = 1;
            }

            // Flooring at 1 keeps the animation from playing slower than its normal rate, even at
            // standstill.
            anim.SetFloat("Speed", Mathf.Max(1, engineSpeed));
        }

        IEnumerator InitFlamesRoutine()
        {
            Introduction = true;
 
            EngineAudioSource.clip = InitClip;
            EngineAudioSource.loop = false;
            EngineAudioSource.Play();

            yield return new WaitForSeconds(0.6f);
            // Intro bursts pass false, so they show particles only and leave EngineAudioEFX alone.
            StartCoroutine(PlayFlamesRoutine(false));
            yield return new WaitForSeconds(5.9f);
            StartCoroutine(PlayFlamesRoutine(false));
            yield return new WaitForSeconds(5);
            yield return new WaitForSeconds(3.5f);
            StartCoroutine(PlayFlamesRoutine(false));

            // Waits out whatever is left of the intro clip, so the motor loop begins when the
            // intro ends.
            yield return new WaitForSeconds(EngineAudioSource.clip.length - EngineAudioSource.time);
            EngineAudioSource.clip = MotorClip;
            EngineAudioSource.loop = true;
            EngineAudioSource.Play();
            Introduction = false;

            StartCoroutine(RandomFlames());
        }

        IEnumerator RandomFlames()
        {
            // If the two arrays differ in length, the routine logs a warning and ends, and no
            // random bursts run.
            if (FlamesVFX.Length == FlamesSound.Length)
            {
                while (true)
                {
                    if (!isPlayingFX)
                    {
                        // Yielding on the started coroutine waits for the whole burst before the
                        // random pause begins.
                        yield return StartCoroutine(PlayFlamesRoutine());
                    }

                    // Pauses a random time between minRange and maxRange seconds (10 to 30 by
                    // default) before the next try.
                    yield return new WaitForSeconds(Random.Range(minRange, maxRange));
                }
            }
            else
            {
                Debug.LogWarning("FlamesVFX.Length should be equal to FlamesSounds.Length");
            }
        }

        public void PlayFlames()
        {
            if (FlamesVFX.Length > 0 && !isPlayingFX)
            {
                StartCoroutine(PlayFlamesRoutine());
            }
        }

        /// <summary>
        /// With sound, picks a random run clip for the whole burst and a random shot clip for each
        /// flame source, then waits for the run clip's length. Without sound, it only plays the
        /// particles and waits for the first system's main duration.
        /// </summary>
        IEnumerator PlayFlamesRoutine(bool playSound = true)
        {
            isPlayingFX = true;

            if (playSound)
            {
                EngineAudioEFX.clip = FlameRunsClips[Random.Range(0, FlameRunsClips.Length)];
                EngineAudioEFX.Play();
            }

            for (int i = 0; i < FlamesVFX.Length; i++)
            {
                if (FlamesVFX[i] != null)
                {
                    FlamesVFX[i].Play();
                }

                if (playSound && FlamesSound[i] != null)
                {
                    FlamesSound[i].clip = FlameShotClips[Random.Range(0, FlameShotClips.Length)];
                    FlamesSound[i].Play();
                }
            }

            if (playSound)
            {
                yield return new WaitForSeconds(EngineAudioEFX.clip.length);
            }
            else if (FlamesVFX.Length > 0)
            {
                yield return new WaitForSeconds(FlamesVFX[0].main.duration);
            }

            // Clearing the flag lets Update go back to velocity-driven speed and lets the next
            // burst start.
            isPlayingFX = false;
        }
    }
}
