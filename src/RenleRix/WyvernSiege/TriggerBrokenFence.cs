/*
 * Breaks a fence apart the first time the player passes with a matching coaster mode and cart
 * type. It toggles the sound and can trigger a blink. It then frees each child rigidbody and
 * pushes it by Force, removes its collider after 0.25 s and destroys the piece after 7.5 s.
 * VerifyConditions gates OnTriggerEnter and reads the player's cart through PlayerStarter.
 */
using UnityEngine;

namespace RenleRix.WyvernSiege
{
    public class TriggerBrokenFence : MonoBehaviour
    {
        public bool Blink;
        public AudioSource audio;
        public bool AlreadyTriggered;
        public bool AlreadyInitialized;
        public Vector3 Force = new Vector3(0, 400, -800);

        public CoasterType CoasterMode = CoasterType.BOTH;
        public CartType CartType = CartType.BOTH;

        private void Awake()
        {
            if (audio == null)
            {
                audio = GetComponent<AudioSource>();
            }
            AlreadyInitialized = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            // Conditions are checked before the tag, so any collider that enters runs
            // VerifyConditions; only a player entry sets AlreadyTriggered.
            if (!VerifyConditions()) return;

            if (other.CompareTag("Player"))
            {
                AlreadyTriggered = true;
                if (audio)
                {
                    // A source that is already playing is stopped, not restarted.
                    if (!audio.isPlaying)
                    {
                        audio.Play();
                    }
                    else
                    {
                        audio.Stop();
                    }
                }
                if (Blink)
                {
                    BlinkEffect.Instance.Blink();
                }

                Rigidbody[] rbs = GetComponentsInChildren<Rigidbody>();

                for (int i = 0; i < rbs.Length; i++)
                {
                    rbs[i].isKinematic = false;
                    // ForceMode.Force is applied in one call here, so the default (0, 400, -800)
                    // acts for a single physics step.
                    rbs[i].AddForce(Force, ForceMode.Force);
                    Destroy(rbs[i].GetComponent<Collider>(), 0.25f);
                    Destroy(rbs[i].gameObject, 7.5f);
                }
            }
        }

        public bool VerifyConditions()
        {
            // Checked first, so after the first player entry the cart lookups below are skipped.
            if (AlreadyTriggered) return false;

            if (CoasterMode != CoasterType.BOTH && IController<PlayerStarter>.Instance.Player.Cart.CoasterMode != CoasterMode)
            {
                return false;
            }

            if (CartType == CartType.ORIGINAL && !IController<PlayerStarter>.Instance.Player.IsSimulationCartOriginal)
            {
                return false;
            }

            if (CartType == CartType.NOT_ORIGINAL && IController<PlayerStarter>.Instance.Player.IsSimulationCartOriginal)
            {
                return false;
            }

            return true;
        }
    }
}
