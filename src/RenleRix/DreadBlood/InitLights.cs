/*
 * Darkens the scene when the player enters, but only if the coaster mode and cart type filters
 * match. With an AmplifyColorBase on the camera it sets exposure back to 1 and blend to 0, the
 * reverse of InitCart. Otherwise TurnLightsOff moves each listed material to a colour-tinted
 * shader variant painted darkColor, and TurnLightsOn, which InitCart calls, moves it back.
 * Materials whose shader matches none of the six fields are left unchanged.
 */
using UnityEngine;

namespace RenleRix.DreadBlood
{
    public class InitLights : MonoBehaviour
    {
        public CoasterType CoasterMode = CoasterType.BOTH;
        public CartType CartType = CartType.BOTH;
        public Material[] Materials;

        public Shader mobile;
        public Shader mobileColor;
        public Shader welnenix;
        public Shader welnenixColor;
        public Shader welnenixCutout;
        public Shader welnenixCutoutColor;

        public Color darkColor = Color.black;

        void Start()
        {
            
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player")
            {
                if (CoasterMode == CoasterType.BOTH || IController<PlayerStarter>.Instance.Player.Cart.CoasterMode == CoasterMode)
                {
                    // BOTH matches either cart; ORIGINAL needs IsSimulationCartOriginal true, and
                    // NOT_ORIGINAL needs it false.
                    if((CartType == CartType.ORIGINAL && IController<PlayerStarter>.Instance.Player.IsSimulationCartOriginal) ||
                        (CartType == CartType.NOT_ORIGINAL && !IController<PlayerStarter>.Instance.Player.IsSimulationCartOriginal) ||
                        CartType == CartType.BOTH)
                    {
                        AmplifyColorBase colorFx = IController<PlayerStarter>.Instance.Player.MainCamera.GetComponent<AmplifyColorBase>();
                        
                        if (colorFx)
                        {
                            colorFx.Exposure = 1f;
                            colorFx.BlendAmount = 0f;
                        }
                        else
                        {
                            TurnLightsOff();
                        }
                    }
                }
            }
        }

        public void TurnLightsOff()
        {
            if (Materials != null && Materials.Length > 0)
            {
                for (int i = 0; i < Materials.Length; i++)
                {
                    Debug.Log(Materials[i].shader.name);
                    // Each test accepts both the plain and the Color variant, so calling this
                    // twice leaves the same result.
                    if(Materials[i].shader == mobile || Materials[i].shader == mobileColor)
                    {
                        Materials[i].shader = mobileColor;
                        Materials[i].color = darkColor;
                    }
                    else if (Materials[i].shader == welnenix || Materials[i].shader == welnenixColor)
                    {
                        Materials[i].shader = welnenixColor;
                        Materials[i].color = darkColor;
                    }
                    else if (Materials[i].shader == welnenixCutout || Materials[i].shader == welnenixCutoutColor)
                    {
                        Materials[i].shader = welnenixCutoutColor;
                        Materials[i].color = darkColor;
                    }
                }
            }
        }

        public void TurnLightsOn()
        {
            if (Materials != null && Materials.Length > 0)
            {
                for (int i = 0; i < Materials.Length; i++)
                {
                    Debug.Log(Materials[i].shader.name);
                    if (Materials[i].shader == mobile || Materials[i].shader == mobileColor)
                    {
                        // Plain and welnenix materials go back to white, while cutout materials
                        // are set to black before their shader is restored.
                        Materials[i].color = Color.white;
                        Materials[i].shader = mobile;
                    }
                    else if (Materials[i].shader == welnenix || Materials[i].shader == welnenixColor)
                    {
                        Materials[i].color = Color.white;
                        Materials[i].shader = welnenix;
                    }
                    else if (Materials[i].shader == welnenixCutout || Materials[i].shader == welnenixCutoutColor)
                    {
                        Materials[i].color = Color.black;
                        Materials[i].shader = welnenixCutout;
                    }
                }
            }
        }
    }
}
