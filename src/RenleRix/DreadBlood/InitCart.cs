/*
 * On enable, brightens the scene. With an AmplifyColorBase on the main camera it sets exposure 2
 * and full blend; otherwise it asks InitLights to restore the material colours. 0.75 s later it
 * starts the engine of the scene's PlayerAnimSpeed, if one exists.
 */
using UnityEngine;

namespace RenleRix.DreadBlood
{
    public class InitCart : MonoBehaviour
    {
        public InitLights lightsController;
        private PlayerAnimSpeed animSpeed;

        void OnEnable()
        {
            animSpeed = FindObjectOfType<PlayerAnimSpeed>();

            AmplifyColorBase colorFx = IController<PlayerStarter>.Instance.Player.MainCamera.GetComponent<AmplifyColorBase>();
            if (colorFx)
            {
                colorFx.Exposure = 2f;
                colorFx.BlendAmount = 1;
            }
            else if (lightsController)
            {
                lightsController.TurnLightsOn();
            }

            Invoke("StartEngine", 0.75f);
        }

        void StartEngine()
        {
            if (animSpeed)
            {
                animSpeed.StartEngine();
            }
        }
    }
}
