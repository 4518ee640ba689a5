/*
 * Derives a render scale for mobile VR from a caller-given base scale. It applies a fixed 0.75
 * reduction, a multiplier chosen from the device model string, a further cut when the
 * GameController's CoasterType is 0, and a clamp whose range depends on Daydream.
 * GetBestfitRenderScale needs the GameController instance to exist. A separate private lookup
 * turns the desktop GPU name into a benchmark-based scale and caches it in a static field for
 * later calls.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.XR;

using ElnoTor;

public static class RenderScaleAdjustment
{
    public static float GetBestfitRenderScale(float standardRenderScale, bool highFrequency = true)
    {
        // The Pico branch multiplies by 1, so the result does not depend on it.
        float ret = standardRenderScale;

        if (IController<GameController>.Instance.IsPico)
            ret *= 1.0f;

        // Every device gets this 25% cut before its model factor.
        ret *= 0.75f;

        string model = SystemInfo.deviceModel;
        // Samsung models are detected by an "SM-" prefix anywhere in the uppercased string, then
        // ranked by number substrings tested in order. "SM-G965F" contains "965" and gets 1.2.
        if (model.ToUpper().Contains("SM-"))
        {
            if (model.Contains("950"))
            {
                ret *= 1.0f;
            }
            else if (model.Contains("955"))
            {
                ret *= 1.1f;
            }
            else if (model.Contains("960") || model.Contains("965"))
            {
                ret *= 1.2f;
            }
            else if (model.Contains("970") || model.Contains("975"))
            {
                ret *= 1.3f;
            }
        }
        else
        {
            // Other models are matched by product code substrings; an unmatched model keeps a
            // factor of 1.
            if (model.Contains("G-2PW4100") || model.Contains("G-2PW4200"))
            {
                ret *= 1.0f;
            }
            else if (model.Contains("G-2PW2100") || model.Contains("G-2PW2200"))
            {
                ret *= 1.1f;
            }
            else if (model.Contains("G011A"))
            {
                ret *= 1.1f;
            }
            else if (model.Contains("G011C"))
            {
                ret *= 1.2f;
            }
        }

        // Worked example: base 1 × 0.75 × 1.2 (a 965 model) = 0.9, and CoasterType 0 brings it to
        // 0.855.
        if (IController<GameController>.Instance.CoasterType == 0)
            ret *= 0.95f;

        // The desired value is logged before clamping, so it can fall outside the range that is
        // returned.
        Debug.Log("[RS] Actual: " + XRSettings.eyeTextureResolutionScale + ", Desired: " + ret);

        // Daydream results are capped at 1 with a floor of 0.4; all others are limited to 0.5–2.
        if (IController<GameController>.Instance.IsDaydream)
            return Mathf.Clamp(ret, 0.4f, 1f);
        else
            return Mathf.Clamp(ret, 0.5f, 2f);
    }

    /// <summary>
    /// A value of 0 means not computed. Every path stores a positive value, so the table is scanned
    /// only once.
    /// </summary>
    static float lastFoundPCScale = 0;

    private static float GetPCGraphicCardAvgBench()
    {
        if (lastFoundPCScale > 0)
        {
            Debug.Log("[RS] Already got lastFoundPCScale: " + lastFoundPCScale);
            return lastFoundPCScale;
        }

        string model = SystemInfo.graphicsDeviceName.ToLower();

        float avgBench = 0f;
        // The substring tests run in order, and the first match wins. "r9 390x" must be tested
        // before "r9 390" because the longer name contains the shorter one.
        if (model.Contains("Titan V".ToLower()))
            avgBench = 193f;
        else if (model.Contains("Titan Xp".ToLower()))
            avgBench = 156f;
        else if (model.Contains("Quadro P6000".ToLower()))
            avgBench = 153f;
        else if (model.Contains("Titan X Pascal".ToLower()))
            avgBench = 146f;
        else if (model.Contains("Quadro GP100".ToLower()))
            avgBench = 145f;
        else if (model.Contains("GTX 1080".ToLower()))
        {
            if (model.Contains("Mobile Max-Q".ToLower()))
                avgBench = 90f;
            else if (model.Contains("Mobile".ToLower()))
                avgBench = 106f;
            else if (model.Contains("Ti".ToLower()))
                avgBench = 154f;
            else
                avgBench = 125f;
        }
        else if (model.Contains("RX Vega".ToLower()))
        {
            if (model.Contains("64".ToLower()))
            {
                if (model.Contains("LC".ToLower()))
                    avgBench = 125f;
                else
                    avgBench = 117f;
            }
            else if (model.Contains("Frontier Edition".ToLower()))
                avgBench = 114f;
            else if (model.Contains("56".ToLower()))
                avgBench = 104f;
        }
        else if (model.Contains("Quadro P5000".ToLower()))
        {
            if (model.Contains("M".ToLower()))
                avgBench = 81.3f;
            else
                avgBench = 119f;
        }
        else if (model.Contains("GTX 1070".ToLower()))
        {
            if (model.Contains("Ti".ToLower()))
                avgBench = 117f;
            else if (model.Contains("Max".ToLower()))
                avgBench = 73.7f;
            else if (model.Contains("Mobile".ToLower()))
                avgBench = 85.6f;
            else
                avgBench = 99.8f;
        }
        else if (model.Contains("GTX Titan X".ToLower()))
            avgBench = 93.4f;
        else if (model.Contains("Quadro M6000".ToLower()))
        {
            if (model.Contains("24GB".ToLower()))
                avgBench = 87.9f;
            else
                avgBench = 90.9f;
        }
        else if (model.Contains("R9 Fury".ToLower()))
        {
            if (model.Contains("X".ToLower()))
                avgBench = 80.7f;
            else
                avgBench = 76f;
        }
        else if (model.Contains("GTX 980".ToLower()))
        {
            if (model.Contains("Ti".ToLower()))
                avgBench = 97.9f;
            else
                avgBench = 76.1f;
        }
        else if (model.Contains("GTX 1060".ToLower()))
        {
            if (model.Contains("6GB".ToLower()))
                avgBench = 71.8f;
            else
                avgBench = 67.7f;
        }
        else if (model.Contains("GTX 780 Ti".ToLower()))
            avgBench = 71.6f;
        else if (model.Contains("R9 Nano".ToLower()))
            avgBench = 71.3f;
        else if (model.Contains("R9 390X".ToLower()))
            avgBench = 70.8f;
        else if (model.Contains("RX 580".ToLower()))
            avgBench = 68.7f;
        else if (model.Contains("R9 290X".ToLower()))
            avgBench = 67.9f;
        else if (model.Contains("GTX Titan Black".ToLower()))
            avgBench = 67.9f;
        else if (model.Contains("GTX Titan Z".ToLower()))
            avgBench = 67.4f;
        else if (model.Contains("R9 295X2".ToLower()))
            avgBench = 66f;
        else if (model.Contains("R9 390".ToLower()))
            avgBench = 65.9f;
        else if (model.Contains("RX 480".ToLower()))
            avgBench = 64.7f;
        else if (model.Contains("GTX 970".ToLower()))
            avgBench = 63.6f;

        //Reference: GTX 970 >> Oculus Rift
        if (avgBench > 0)
        {
            Debug.Log("[RS] AvgBench found for: " + model + " (" + avgBench + ")");
            // A GTX 1060 6GB at 71.8 gives 1 + (71.8/63.6 − 1) × 0.3 ≈ 1.04; a card at the
            // reference 63.6 gives 1.
            lastFoundPCScale = 1f + (((avgBench / 63.6f) - 1f) * 0.3f);
        }
        else
        {
            Debug.Log("[RS] AvgBench NOT found for: " + model + " (" + SystemInfo.graphicsDeviceVendor + ")");
            // An unrecognised GPU caches the neutral scale 1.
            lastFoundPCScale = 1f;
        }


        return lastFoundPCScale;
    }
}
