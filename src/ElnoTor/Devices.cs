/*
 * Estimates the device's GPU power and tier, works out which VR platform is running, and reports
 * FPS figures to Unity Analytics. GetGPUPower computes its value once through GetGPUPower_Android
 * and caches it in a static field. That lookup also sets the static CurrentTier and UnknowDevice,
 * which ReportDeviceFPS reads later, so a report sent before any GetGPUPower call goes out as an
 * unknown-device event with power 0. In this code the platform flags other than IsDaydream,
 * IsDaydream6DOF and IsCardboard are constant false. IsDaydream caches its answer after its first
 * complete check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.XR;

namespace ElnoTor
{
    public static class Devices
    {

        /// <summary>
        /// The tier values are distinct powers of two, with All at 1024; the code here only ever
        /// assigns a single tier.
        /// </summary>
        public enum Tiers
        {
            None = 0,
            Tier1_GalaxyS6 = 1,
            Tier2_GalaxyS7 = 2,
            Tier3_GalaxyS8 = 4,
            Tier4_GalaxyS9 = 8,
            Tier5_GalaxyS10 = 16,
            All = 1024
        }

        /// <summary>
        /// This stays None until a GPU name or headset model matches; an unmatched lookup leaves it
        /// unchanged.
        /// </summary>
        public static Tiers CurrentTier = Tiers.None;

        /// <summary>
        /// A value of 0 means the lookup has not run yet. The Android lookup always returns a
        /// positive number (a matched value or the 0.9 default), so after the first call the cache
        /// always hits.
        /// </summary>
        static float lastFoundGPUPower = 0;

        public static float GetGPUPower()
        {
            if (lastFoundGPUPower > 0)
            {
                Debug.Log("[RS] Already got GPU Power: " + lastFoundGPUPower);
                return lastFoundGPUPower;
            }
                

            lastFoundGPUPower = GetGPUPower_Android();

            return lastFoundGPUPower;
        }

        private static float GetGPUPower_Android()
        {
            float result = 0f;
            // Only the GPU name is lowercased. The deviceModel comparisons below are exact and
            // case-sensitive.
            string model = SystemInfo.graphicsDeviceName.ToLower();
            string dmodel = SystemInfo.deviceModel;
            // Each GPU test needs both the vendor prefix and the model suffix, so a name like
            // "adreno 405" matches, while a name with extra text after the number does not.
            if (model.StartsWith("adreno") && model.EndsWith("405"))
            {
                result = 0.9f;
                CurrentTier = Tiers.Tier1_GalaxyS6;
            }
            else if ((model.StartsWith("mali") && model.EndsWith("t760")) ||
                     (model.StartsWith("adreno") && model.EndsWith("330")) ||
                     (model.StartsWith("adreno") && model.EndsWith("420")))
            {
                // Inside this group, device models containing "910" or "915" get 0.7 instead of 1;
                // both stay Tier1.
                if (dmodel.Contains("910") || dmodel.Contains("915"))
                    result = 0.7f;
                else
                    result = 1f;
                CurrentTier = Tiers.Tier1_GalaxyS6;
            }
            else if ((model.StartsWith("adreno") && model.EndsWith("530")) ||
                     (model.StartsWith("mali") && model.EndsWith("t880")))
            {
                result = 1.2f;
                CurrentTier = Tiers.Tier2_GalaxyS7;
            }
            else if ((model.StartsWith("adreno") && model.EndsWith("540")) ||
                     (model.StartsWith("mali") && model.EndsWith("g71")))
            {
                result = 1.4f;
                CurrentTier = Tiers.Tier3_GalaxyS8;
            }
            else if ((model.StartsWith("adreno") && model.EndsWith("630")) ||
                     (model.StartsWith("mali") && model.EndsWith("g72")))
            {
                result = 1.5f;
                CurrentTier = Tiers.Tier4_GalaxyS9;
            }
            else if ((model.StartsWith("adreno") && model.EndsWith("640")) ||
                     (model.StartsWith("mali") && model.EndsWith("g76")))
            {
                result = 1.6f;
                CurrentTier = Tiers.Tier5_GalaxyS10;
            }

            // The headset check runs after the GPU checks and overrides them. An "Oculus Quest"
            // gets 1.45 and Tier4 whatever its GPU name matched.
            if (dmodel.Equals("Oculus Pacific"))
            {
                result = 1.45f;
                CurrentTier = Tiers.Tier4_GalaxyS9;
            }
            else if (dmodel.Equals("Oculus Quest"))
            {
                result = 1.45f;
                CurrentTier = Tiers.Tier4_GalaxyS9;
            } 

            // A positive result means some branch matched. Otherwise the default 0.9 is used and
            // UnknowDevice is raised, while CurrentTier keeps its previous value.
            if (result > 0)
            {
                Debug.LogFormat("[RS] GPU Power '{2}' and Tier '{3}' found for '{0} ({1})'.", dmodel, model, result, CurrentTier.ToString());
                UnknowDevice = false;
            }
            else
            {
                result = 0.9f;
                UnknowDevice = true;
                Debug.LogFormat("[RS] GPU Power NOT found for '{0} ({1})', using default '{2}'.", dmodel, model, result);
            }

            return result;
        }

        /// <summary>
        /// This is set by the GPU lookups and read by ReportDeviceFPS to pick the event name.
        /// </summary>
        public static bool UnknowDevice = false;

        /// <summary>
        /// Sends one custom event whose single "device_info" parameter is a comma-joined string of
        /// nine fields. The fields are scenario, average FPS, time, platform, cached GPU power,
        /// device model, GPU name, GPU vendor and the GameController's MagicWindow value. The
        /// GameController instance must therefore exist when this is called.
        /// </summary>
        public static void ReportDeviceFPS(string scenarioID, float averageFPS, float totalTime)
        {
            Debug.LogFormat("[ANALYTICS] Reporting new FPS for '{0}' with an average of '{1}' in '{2}' seconds.", scenarioID, averageFPS, totalTime);

            // The zero check catches calls made before GetGPUPower ever ran, when UnknowDevice is
            // still false.
            string eventName = (UnknowDevice || lastFoundGPUPower == 0) ? "welnenix_unknow" : "welnenix_device";

            AnalyticsResult analyticsResult = AnalyticsEvent.Custom(eventName, new Dictionary<string, object>
            {
                { "device_info", string.Format(
                        "{0},{1},{2},{3},{4},{5},{6},{7},{8}",
                        scenarioID,
                        averageFPS,
                        totalTime,
                        GetPlatform(),
                        lastFoundGPUPower,
                        SystemInfo.deviceModel,
                        SystemInfo.graphicsDeviceName,
                        SystemInfo.graphicsDeviceVendor,
                        IController<GameController>.Instance.MagicWindow
                    )
                }
            });

            // The AnalyticsResult is only logged; a failed send is not retried or reported
            // further.
            Debug.Log("[ANALYTICS] Reporting Result: " + analyticsResult.ToString());
        }

        /// <summary>
        /// The flags are tested in order and the first true one names the platform. " Android" is
        /// always appended, so a Cardboard device yields "Cardboard Android", and no match yields "
        /// Android" with a leading space.
        /// </summary>
        static string GetPlatform()
        {
            string configName = string.Empty;

            if (IsDaydream)
                configName = "Daydream";
            else if (IsCardboard)
                configName = "Cardboard";
            else if (IsOculus)
                configName = "Oculus";
            else if (IsPico)
                configName = "Pico";
            else if (IsOpenVR)
                configName = "OpenVR";

            configName += " Android";

            return configName;
        }

        /// <summary>
        /// Maps the lowercased GPU name to a benchmark score through substring tests run in order.
        /// The order matters: "r9 390x" also contains "r9 390", so the 390X test must come first.
        /// Unlike the Android lookup, this does not touch the cache or CurrentTier.
        /// </summary>
        private static float GetGPUPower_PC()
        {
            float result = 0;
            string model = SystemInfo.graphicsDeviceName.ToLower();

            float avgBench = 0f;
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
                // The score is scaled against the GTX 970 (63.6), and only 30% of the difference
                // is kept. A GTX 1080 at 125 gives 1 + (125/63.6 − 1) × 0.3 ≈ 1.29, and a GTX 970
                // gives exactly 1.
                result = 1f + (((avgBench / 63.6f) - 1f) * 0.3f);
                UnknowDevice = false;
            }
            else
            {
                Debug.Log("[RS] AvgBench NOT found for: " + model + " (" + SystemInfo.graphicsDeviceVendor + ")");
                result = 1f;
                UnknowDevice = true;
            }

            return result;
        }

        /// <summary>
        /// IsOpenVR and the Oculus flags below always return false here, so GetPlatform can only
        /// report Daydream or Cardboard.
        /// </summary>
        public static bool IsOpenVR
        {
            get
            {
                return false;
            }
        }

        public static bool IsOculus
        {
            get
            {
                return false;
            }
        }

        public static bool IsOculusGo
        {
            get
            {
                return false;
            }
        }
        public static bool IsOculusQuest
        {
            get
            {
                return false;
            }
        }
        public static bool IsOculus6DOF
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// These two fields cache IsDaydream. The flag is set only after a full check, not on the
        /// early error return.
        /// </summary>
        static bool isDaydream;
        static bool alreadyCheckedByDaydream;

        /// <summary>
        /// These are Android API level 24 and the Java class, field and method names reached
        /// through the JNI bridge.
        /// </summary>
        private const int ANDROID_MIN_DAYDREAM_API = 24;
        private const string FIELD_SDK_INT = "SDK_INT";
        private const string PACKAGE_BUILD_VERSION = "android.os.Build$VERSION";
        private const string PACKAGE_DAYDREAM_API_CLASS = "com.google.vr.ndk.base.DaydreamApi";
        private const string METHOD_IS_DAYDREAM_READY = "isDaydreamReadyPlatform";

        /// <summary>
        /// Returns false below API 24 without touching the activity. Otherwise it fetches the
        /// current activity, logs any AndroidJavaException and returns false, and finally asks
        /// DaydreamApi.isDaydreamReadyPlatform. The using blocks release the Java handles
        /// afterwards.
        /// </summary>
        static bool IsDeviceDaydreamReady()
        {

            // Obtain the SDK version used.
            using (AndroidJavaClass buildVersion = new AndroidJavaClass(PACKAGE_BUILD_VERSION))
            {
                int sdkVersion = buildVersion.GetStatic<int>(FIELD_SDK_INT);

                // If a device is less than 24, it's incapable of acting as a daydream device.
                if (sdkVersion < ANDROID_MIN_DAYDREAM_API)
                {
                    return false;
                }
            }

            AndroidJavaObject activity = null;
            try
            {
                activity = GvrActivityHelper.GetActivity();
            }
            catch (AndroidJavaException e)
            {
                Debug.LogError("Exception while connecting to the Activity: " + e);
                return false;
            }
            using (AndroidJavaClass jc = new AndroidJavaClass(PACKAGE_DAYDREAM_API_CLASS))
            using (activity)
            {
                if (jc == null || activity == null)
                {
                    return false;
                }

                return jc.CallStatic<bool>(METHOD_IS_DAYDREAM_READY, activity);
            }
        }

        public static bool PlayerSettingsHasCardboard()
        {
            // The match is exact and case-sensitive against the lowercase "cardboard" entry in the
            // supported XR devices.
            return System.Array.Exists(XRSettings.supportedDevices, (element) => element.Equals("cardboard")); ;
        }

        public static bool IsDaydream
        {
            get
            {
                if (!alreadyCheckedByDaydream)
                {

                    GvrSettings.ViewerPlatformType viewerPlatform = GvrSettings.ViewerPlatform;

                    string loadedDevice = XRSettings.loadedDeviceName;
                    // Any other loaded device returns false and logs an error before the cache
                    // flag is set, so this check and its log repeat on every access.
                    if (loadedDevice != "cardboard" && loadedDevice != "daydream")
                    {
                        Debug.LogErrorFormat("Loaded device was '{0}', must be one of '{1}' or '{2}'", loadedDevice, "daydream", "cardboard");
                        return false;
                    }

                    // Downgrades to cardboard when Cardboard is in the supported devices and
                    // either the device is not Daydream-ready or the GVR viewer platform is set to
                    // Cardboard. IsDeviceDaydreamReady may be called twice here.
                    if ((!IsDeviceDaydreamReady() && Devices.PlayerSettingsHasCardboard()) || (IsDeviceDaydreamReady() && Devices.PlayerSettingsHasCardboard() && GvrSettings.ViewerPlatform == GvrSettings.ViewerPlatformType.Cardboard))
                    {
                        loadedDevice = "cardboard";
                    }

                    isDaydream = (loadedDevice == "daydream");
                    alreadyCheckedByDaydream = true;
                }

                return isDaydream;
            }
        }

        public static bool IsDaydream6DOF
        {
            get
            {
                // The match is a case-sensitive substring, so any device model containing "Lenovo"
                // counts.
                return SystemInfo.deviceModel.Contains("Lenovo");
            }
        }

        public static bool IsCardboard
        {
            get
            {
                // Reading this triggers IsDaydream's first check if it has not run yet.
                return PlayerSettingsHasCardboard() && !IsDaydream;
            }
        }

        public static bool IsPico
        {
            get
            {
                return false;
            }
        }
    }
}
