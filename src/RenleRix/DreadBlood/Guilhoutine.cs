/*
 * On enable, stops the cart engine through the scene's PlayerAnimSpeed, whatever the filters say.
 * Then, if the coaster mode and cart type filters match, it checks every frame until
 * FrontOfGuilhoutine is on the main camera's screen, using ItemOnScreemAnalyser with a 0.25 margin
 * argument, and then plays the timeline. Disabling the object stops the wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

namespace RenleRix.DreadBlood
{
    public class Guilhoutine : MonoBehaviour
    {
        public CoasterType CoasterMode = CoasterType.BOTH;
        public CartType CartType = CartType.BOTH;
        public PlayableDirector guilhoutineTimeline;
        public Transform FrontOfGuilhoutine;

        void OnEnable()
        {
            PlayerAnimSpeed animSpeed = FindObjectOfType<PlayerAnimSpeed>();

            if (animSpeed)
            {
                animSpeed.StopEngine();
            }

            if (CoasterMode == CoasterType.BOTH || IController<PlayerStarter>.Instance.Player.Cart.CoasterMode == CoasterMode)
            {
                // BOTH matches either cart; ORIGINAL matches only when IsSimulationCartOriginal is
                // true, and NOT_ORIGINAL only when it is false.
                if ((CartType == CartType.ORIGINAL && IController<PlayerStarter>.Instance.Player.IsSimulationCartOriginal) ||
                    (CartType == CartType.NOT_ORIGINAL && !IController<PlayerStarter>.Instance.Player.IsSimulationCartOriginal) ||
                    CartType == CartType.BOTH)
                {
                    WaitForUserLook();
                }
            }
        }

        public void WaitForUserLook()
        {
            Debug.Log("[HORROR] WaitForUserLook on Guilhoutine");
            StartCoroutine(WaitForUserLookCoroutine());
        }

        IEnumerator WaitForUserLookCoroutine()
        {
            while (!ItemOnScreemAnalyser.IsItemOnScreen(IController<PlayerStarter>.Instance.Player.MainCamera, FrontOfGuilhoutine.position, 0.25f))
            {
                yield return null;
            }

            guilhoutineTimeline.Play();
        }

        void OnDisable()
        {
            StopAllCoroutines();
        }
    }
}
