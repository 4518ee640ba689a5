// Stand-in for Unity's runtime services: Application, PlayerPrefs (a file under persistentDataPath),
// SystemInfo, Screen, Time, Debug, Resources (files under the build's Resources folder), Input, XRSettings,
// QualitySettings and the project settings (layers, quality levels) read from Resources/ProjectSettings.txt.
// Device facts, paths, language and reachability are host settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer, WindowsPlayer, LinuxPlayer }
	public enum SystemLanguage { English, Portuguese, Spanish, French, German, Chinese, ChineseSimplified, ChineseTraditional, Korean, Japanese, Russian, Italian, Unknown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
		public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");
		public static string streamingAssetsPath => Path.Combine(dataPath, "assets");
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>Every URL the game asked to open, in order.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>Set when the game calls Quit; the host ends then.</summary>
		public static bool quitting { get; private set; }

		/// <summary>
		/// OpenURL only records and prints the URL; Unity's Application.OpenURL opens it.
		/// </summary>
		public static void OpenURL(string url)
		{
			OpenedUrls.Add(url);
			Console.WriteLine("[app] open url " + url);
		}

		/// <summary>
		/// Quit only sets quitting and prints; Unity's Application.Quit ends the player.
		/// </summary>
		public static void Quit()
		{
			quitting = true;
			Console.WriteLine("[app] quit");
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != File)
				{
					loadedFrom = File;
					values = new Dictionary<string, string>();
					if (System.IO.File.Exists(File))
					{
						foreach (string line in System.IO.File.ReadAllLines(File))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
					}
				}
				return values;
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

		/// <summary>
		/// Each set rewrites the whole file at once, while Unity keeps changes in memory until
		/// PlayerPrefs.Save is called or the application quits.
		/// </summary>
		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllLines(File, values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}

		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static float GetFloat(string key, float defaultValue = 0f) =>
			Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
		public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) Save();
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get; set; } = "Pixel 2";
		public static string graphicsDeviceName { get; set; } = "Adreno (TM) 540";
		public static string graphicsDeviceVendor { get; set; } = "Qualcomm";
		public static string deviceUniqueIdentifier { get; set; } = "device-0001";
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
		public static int frameCount { get; internal set; }
	}

	public interface ILogger
	{
		bool logEnabled { get; set; }
	}

	public static class Debug
	{
		sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; }

		public static ILogger unityLogger { get; } = new Logger();

		/// <summary>
		/// Messages still print when Engine.Logs is set, even with logEnabled false; in Unity,
		/// logEnabled false silences the logger.
		/// </summary>
		static void Write(string kind, object message)
		{
			if (unityLogger.logEnabled || Engine.Logs) Console.WriteLine("[" + kind + "] " + message);
		}

		public static void Log(object message) => Write("log", message);
		public static void LogFormat(string format, params object[] args) => Write("log", string.Format(format, args));
		public static void LogWarning(object message) => Write("warning", message);
		public static void LogError(object message) => Write("error", message);
		public static void LogErrorFormat(string format, params object[] args) => Write("error", string.Format(format, args));
		/// <summary>
		/// DrawRay does nothing here; Unity draws the ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Loads the file Resources/path.* as a T named after it; null when there is none.</summary>
		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			var asset = (T)Activator.CreateInstance(typeof(T), true);
			asset.name = Path.GetFileName(path);
			// Only a TextAsset gets the file's contents; any other T gets just its name, where
			// Unity loads the asset's data.
			if (asset is TextAsset text) text.text = File.ReadAllText(file);
			return asset;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// The operation is finished before it is returned; Unity's unloads in the background
			// and finishes later.
			var op = new AsyncOperation();
			op.Finish();
			return op;
		}

		/// <summary>Every object of the loaded scenes, inactive ones too.</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.Find<T>(true).ToArray();
	}

	/// <summary>Layers and quality levels, read once from Resources/ProjectSettings.txt.</summary>
	internal static class ProjectSettings
	{
		static Dictionary<string, int> layers;
		static string[] qualityNames;

		static void Load()
		{
			if (layers != null) return;
			layers = new Dictionary<string, int>();
			qualityNames = new string[0];
			TextAsset settings = Resources.Load<TextAsset>("ProjectSettings");
			foreach (string raw in settings.text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.StartsWith("layer "))
				{
					string[] parts = line.Substring(6).Split('=');
					layers[parts[0].Trim()] = int.Parse(parts[1]);
				}
				else if (line.StartsWith("quality="))
					qualityNames = line.Substring(8).Split(',').Select(q => q.Trim()).ToArray();
			}
		}

		public static int Layer(string name) { Load(); return layers.TryGetValue(name, out int l) ? l : -1; }
		public static string[] QualityNames { get { Load(); return qualityNames; } }
	}

	public enum KeyCode { None, Escape, Space, Return }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Quaternion attitude { get; set; } = Quaternion.identity;
	}

	/// <summary>The host presses and releases buttons and keys and sets the touches of each frame; Down
	/// and Up are true on the frame of the change only.</summary>
	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>();
		static HashSet<string> thisFrame = new HashSet<string>(), lastFrame = new HashSet<string>();
		static Touch[] touches = new Touch[0];

		public static readonly Gyroscope gyro = new Gyroscope();

		public static void SetButton(string name, bool down) { if (down) held.Add(name); else held.Remove(name); }
		public static void SetKey(KeyCode key, bool down) => SetButton("key:" + key, down);
		public static void SetTouches(params Touch[] frameTouches) { touches = frameTouches; }

		internal static void BeginFrame()
		{
			lastFrame = thisFrame;
			thisFrame = new HashSet<string>(held);
		}

		public static bool GetButton(string name) => thisFrame.Contains(name);
		public static bool GetButtonDown(string name) => thisFrame.Contains(name) && !lastFrame.Contains(name);
		public static bool GetButtonUp(string name) => !thisFrame.Contains(name) && lastFrame.Contains(name);
		public static bool GetKeyUp(KeyCode key) => GetButtonUp("key:" + key);

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
	}

	public enum ShadowQuality { Disable, HardOnly, All }
	public enum ShadowResolution { Low, Medium, High, VeryHigh }

	public static class QualitySettings
	{
		public static string[] names => ProjectSettings.QualityNames;
		public static int level { get; private set; }
		public static int antiAliasing { get; set; }
		public static float lodBias { get; set; } = 1f;
		public static ShadowQuality shadows { get; set; }
		public static ShadowResolution shadowResolution { get; set; }
		public static float shadowDistance { get; set; }
		public static int shadowCascades { get; set; }

		/// <summary>A level resets the values that the level sets in a real project.</summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
		{
			// Every index sets the same three values and applyExpensiveChanges is ignored; Unity
			// applies the chosen level's own settings from the project.
			level = index;
			lodBias = 1f;
			antiAliasing = 0;
			shadows = ShadowQuality.Disable;
		}
	}
}

namespace UnityEngine.XR
{
	public static class XRSettings
	{
		public static string loadedDeviceName { get; set; } = "daydream";
		public static string[] supportedDevices { get; set; } = { "daydream", "cardboard" };
		public static bool enabled { get; set; } = true;
		public static float eyeTextureResolutionScale { get; set; } = 1f;
		/// <summary>
		/// Sizes are a fixed 1280 by 1440 times the scale (0.5 gives 640 by 720); Unity reports the
		/// loaded device's sizes.
		/// </summary>
		public static int eyeTextureWidth => (int)(1280 * eyeTextureResolutionScale);
		public static int eyeTextureHeight => (int)(1440 * eyeTextureResolutionScale);
	}
}
