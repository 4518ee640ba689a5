/*
 * Computes an XR eye-texture resolution scale from a default scale, a caller multiplier and the
 * cached GPU power from Devices, then applies it to XRSettings. The first call triggers the GPU
 * lookup, which also sets Devices.CurrentTier.
 */
using UnityEngine;
using UnityEngine.XR;

namespace ElnoTor
{
    public static class ResolutionSettings
    {
        public static float DefaultResolutionScale = 0.7f;
        public static bool HasShadowSupport = true;

        public static float GetBestResolutionScale(float contextMultiplier, bool highFrequency = true, float shadowLowResMultiplier = 1f)
        {
            // With multiplier 1, default 0.7 and GPU power 1.5 this gives 1.05, inside the clamp
            // range [0.35, 1.4], which is half and double the default.
            float ret = contextMultiplier * DefaultResolutionScale * Devices.GetGPUPower();
            ret = Mathf.Clamp(ret, 0.5f * DefaultResolutionScale, 2f * DefaultResolutionScale);

            Debug.Log("[RS] Actual Eye Resolution: " + XRSettings.eyeTextureWidth + " x " + XRSettings.eyeTextureHeight);
            Debug.Log("[RS] Actual Resolution Scale: " + XRSettings.eyeTextureResolutionScale + ", Desired: " + ret);

            return ret;
        }

        public static void ApplyBestResolutionScale(float contextMultiplier = 1, bool highFrequency = true)
        {
            float finalResolutionScale = GetBestResolutionScale(contextMultiplier, highFrequency);
            // Writing the scale resizes the eye textures, which the following log reads back.
            XRSettings.eyeTextureResolutionScale = finalResolutionScale;
            Debug.Log("[RS] Resolution Scale changed to: " + XRSettings.eyeTextureResolutionScale);
            Debug.Log("[RS] New Eye Resolution: " + XRSettings.eyeTextureWidth + " x " + XRSettings.eyeTextureHeight);
        }
    }
}
