/*
 * Runs the game without a screen. Options.Parse turns the arguments into settings, and the Host
 * constructor applies them to Unity's and the services' static state, registers every scene and
 * loads Boot. Execute then runs one text command at a time. Commands either advance frames through
 * Step, which prints state changes and new watched text, or inject input, trigger contacts, or
 * call and edit members on live objects by reflection. Refuse screens the type and member before
 * either reflective path runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.XR;

/// <summary>The start's settings: the device, the account, the language, and so on.</summary>
public sealed class Options
{
	public string Device = "daydream";
	public bool MagicWindow, Offline, Logs;
	public SystemLanguage Language = SystemLanguage.English;
	public AccountState Account = AccountState.SignedIn;
	public string Storage = "granted";
	public string Data, Cdn, Model, Gpu;

	/// <summary>
	/// Flags may come in any order, and value flags consume the next argument. For example,
	/// ["--device","cardboard","--logs"] sets Device to cardboard, skips index 1 and then sets
	/// Logs.
	/// </summary>
	public static Options Parse(string[] args)
	{
		var o = new Options();
		for (int i = 0; i < args.Length; i++)
		{
			// Advances the loop's own i, so the consumed value is not read again as a flag; a
			// value flag with nothing after it throws.
			string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(args[i] + " needs a value");
			switch (args[i])
			{
				case "--device": o.Device = Next(); break;
				case "--magic-window": o.MagicWindow = true; break;
				// Case-insensitive, so "french" gives SystemLanguage.French.
				case "--language": o.Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Next(), true); break;
				case "--offline": o.Offline = true; break;
				// Dashes are removed first, so "signed-in" matches SignedIn.
				case "--account": o.Account = (AccountState)Enum.Parse(typeof(AccountState), Next().Replace("-", ""), true); break;
				case "--storage": o.Storage = Next(); break;
				case "--data": o.Data = Next(); break;
				case "--cdn": o.Cdn = Next(); break;
				case "--model": o.Model = Next(); break;
				case "--gpu": o.Gpu = Next(); break;
				case "--logs": o.Logs = true; break;
				default: throw new ArgumentException("unknown option " + args[i]);
			}
		}
		// Checked after every argument is read, so an invalid device fails even if it appears
		// early.
		if (o.Device != "daydream" && o.Device != "cardboard") throw new ArgumentException("--device is daydream or cardboard");
		return o;
	}
}

/// <summary>
/// Unity's part for the example: sets the device and the services up, registers the scenes, loads Boot,
/// runs frames and turns typed commands into the user's input. It prints the game's state changes, the
/// messages it shows, and what it is asked to show. It holds no game logic.
/// </summary>
public sealed class Host
{
	readonly TextWriter output;
	/// <summary>
	/// Starting at NONE means the first Step prints only once the game reports a real state.
	/// </summary>
	GameStateEnum lastState = GameStateEnum.NONE;
	/// <summary>
	/// Holds the last value seen for each watched name, so Step prints a text only when it changes.
	/// </summary>
	readonly Dictionary<string, string> lastTexts = new Dictionary<string, string>();
	static readonly string[] WatchedTexts = { "MessageText" };

	/// <summary>
	/// Static device and service settings come first so they are in place when Boot loads;
	/// Boot.Register also reads the magic-window flag from options.
	/// </summary>
	public Host(Options options, TextWriter output = null)
	{
		this.output = output ?? Console.Out;
		Device(options);
		Services(options);
		Boot.Register(options);
		Menu.Register();
		Rides.Register();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Boot");
	}

	static void Device(Options o)
	{
		bool daydream = o.Device == "daydream";
		XRSettings.loadedDeviceName = o.Device;
		// A cardboard run lists only cardboard, and the controller counts as connected only on
		// daydream.
		XRSettings.supportedDevices = daydream ? new[] { "daydream", "cardboard" } : new[] { "cardboard" };
		GvrSettings.ViewerPlatform = daydream ? GvrSettings.ViewerPlatformType.Daydream : GvrSettings.ViewerPlatformType.Cardboard;
		GvrControllerInput.Connected = daydream;
		AndroidJavaObject.Values["android.os.Build$VERSION.SDK_INT"] = 26;
		AndroidJavaObject.Values["com.google.vr.ndk.base.DaydreamApi.isDaydreamReadyPlatform"] = daydream;
		// The model and GPU default by device unless given with --model and --gpu.
		SystemInfo.deviceModel = o.Model ?? (daydream ? "Pixel 2" : "SM-G960F");
		SystemInfo.graphicsDeviceName = o.Gpu ?? (daydream ? "Adreno (TM) 540" : "Mali-G72");
		Input.gyro.attitude = Quaternion.Euler(90f, 0f, 0f);
		Application.systemLanguage = o.Language;
		Application.internetReachability = o.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		// Without --data, each run gets a new folder name, so saved data does not carry between
		// runs.
		Application.persistentDataPath = o.Data ?? Path.Combine(Path.GetTempPath(), "roller-coaster-" + Guid.NewGuid().ToString("N"));
		Application.dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
		Engine.Logs = o.Logs;
	}

	static void Services(Options o)
	{
		PlayGamesPlatform.Account = o.Account;
		PlayGamesPlatform.PlayerId = "g-you";
		PlayGamesPlatform.PlayerName = "Rider";
		PlayGamesPlatform.WithoutImage.Add("g-you");
		var players = new[] { ("g-ana", "Ana", 61250L), ("g-bruno", "Bruno", 64800L), ("g-chen", "Chen", 70125L), ("g-dora", "Dora", 75500L), ("g-emil", "Emil", 82040L), ("g-fatma", "Fatma", 90300L) };
		foreach (ScenarioInfo s in Catalogue.Scenarios.Where(s => s.Board != null && s.Free))
		{
			// ToDictionary gives each board its own copy, so all six start with the same scores
			// but change independently. "g-you" is on none of them.
			PlayGamesPlatform.Boards[s.Board] = players.ToDictionary(p => p.Item1, p => p.Item3);
		}
		foreach (var p in players) PlayGamesPlatform.Names[p.Item1] = p.Item2;
		PlayGamesPlatform.Friends.Add("g-bruno");
		PlayGamesPlatform.Friends.Add("g-emil");
		foreach (string a in new[] { "REACH_THE_LEADERBOARD", "ROCK_FALLS_DIFFERENT_CAR", "ARCADE_MODE", "DIE_100_TIMES", "WIN_100_TIMES", "ROCK_FALLS_COLLECTABLES", "ARMAGEDDON_COLLECTABLES", "HALLOWEEN_COLLECTABLES" })
		{
			// For example, DIE_100_TIMES gives id "YOUR_ACHIEVEMENT_ID_DIE_100_TIMES", text "die
			// 100 times" and a last value of 100, while names ending in COLLECTABLES get 3.
			PlayGamesPlatform.Achievements.Add(("YOUR_ACHIEVEMENT_ID_" + a, a, a.Replace('_', ' ').ToLowerInvariant(), a.EndsWith("COLLECTABLES") ? 3 : 100));
		}
		foreach (ScenarioInfo s in Catalogue.Scenarios.Where(s => s.StorePrice != null))
		{
			// Keys are lowercase SKUs, so "snow_land" maps to "$1.99".
			UnityEngine.Purchasing.UnityPurchasing.Prices[s.Sku.ToLower()] = s.StorePrice;
		}
		WWW.Servers[Catalogue.Cdn] = o.Cdn ?? Path.Combine(AppContext.BaseDirectory, "Data", "cdn");
		// "granted" grants at once and "ask" grants on request; any other value does neither.
		GvrPermissionsRequester.Granted = o.Storage == "granted";
		GvrPermissionsRequester.GrantOnRequest = o.Storage == "ask";
	}

	public GameStateEnum State
	{
		get
		{
			GameController game = IController<GameController>.Instance;
			// Reports NONE until a GameController exists and its state machine has a current
			// state.
			return game != null && game.StateMachine != null && game.StateMachine.GetCurrentState() != null ? game.StateMachine.GetCurrentState().State : GameStateEnum.NONE;
		}
	}

	public void Step()
	{
		Engine.Step();
		GameStateEnum state = State;
		if (state != lastState)
		{
			lastState = state;
			output.WriteLine("[state] " + state);
		}
		Text[] texts = UnityEngine.Object.FindObjectsOfType<Text>();
		foreach (string name in WatchedTexts)
		{
			// When no Text of that name is found, the value is empty. A vanished message is
			// recorded as "" and printed as nothing, so the same message showing again prints
			// again.
			Text text = texts.FirstOrDefault(t => t.name == name);
			string value = text != null ? text.text : "";
			// On first sight there is no entry, so an empty value is stored without any output.
			if (lastTexts.TryGetValue(name, out string last) && last == value) continue;
			lastTexts[name] = value;
			if (value != "") output.WriteLine("[" + name + "] " + value);
		}
	}

	public void Wait(float seconds)
	{
		// The frame count is rounded, so if FrameTime were 1/60, Wait(1) would run 60 frames. The
		// loop stops early once the game quits.
		for (int i = 0, n = (int)Math.Round(seconds / Engine.FrameTime); i < n && !Application.quitting; i++) Step();
	}

	/// <summary>Runs frames until the menu is shown and settled (two minutes at most).</summary>
	void BootToMenu()
	{
		// Capped at 7200 frames; it leaves once MENU is current and no transition is running, then
		// settles for one more second.
		for (int i = 0; i < 120 * 60 && !Application.quitting; i++)
		{
			if (State == GameStateEnum.MENU && !IController<GameController>.Instance.StateMachine.IsInTransition) break;
			Step();
		}
		Wait(1f);
	}

	/// <summary>Runs one command; false once the game or the user quits.</summary>
	public bool Execute(string line)
	{
		// A null separator splits on any whitespace. Blank lines and lines starting with # do
		// nothing.
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return true;
		// A missing argument throws an index error, which the catch below prints, so a bad command
		// does not end the run.
		try
		{
			switch (words[0])
			{
				case "wait": Wait(Float(words[1])); break;
				case "boot": BootToMenu(); break;
				case "over": Item(words[1]).OnPointerEnter(new PointerEventData()); break;
				case "out": Item(words[1]).OnPointerExit(new PointerEventData()); break;
				case "click": Item(words[1]).OnPointerClick(new PointerEventData()); break;
				// Down for one frame, then up for one frame. hold and release leave the button's
				// state in place across commands.
				case "press": Button(words[1], true); Step(); Button(words[1], false); Step(); break;
				case "hold": Button(words[1], true); break;
				case "release": Button(words[1], false); break;
				case "tap": Touches(new Vector2(500, 500), new Vector2(500, 500), 1); break;
				case "drag": Touches(new Vector2(500, 500), new Vector2(500 + Float(words[1]), 500 + Float(words[2])), 1); break;
				case "twofingers": Touches(new Vector2(500, 500), new Vector2(500, 500), 2); break;
				case "enter": Contact(words[1], true); break;
				case "exit": Contact(words[1], false); break;
				case "call": Call(words); break;
				case "set": Set(words); break;
				case "state": output.WriteLine(Describe()); break;
				case "show": Show(Find(words[1]), 0); break;
				// Returns false at once; every other command returns false only if the game itself
				// has quit.
				case "quit": return false;
				default: output.WriteLine("unknown command: " + words[0]); break;
			}
		}
		catch (Exception e) when (!(e is OutOfMemoryException))
		{
			// Method.Invoke wraps a thrown exception in TargetInvocationException, so the inner
			// message is the useful one.
			output.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException.Message : e.Message));
		}
		return !Application.quitting;
	}

	static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	string Describe()
	{
		GameController game = IController<GameController>.Instance;
		// Missing pieces print as "-" rather than failing.
		Scenario current = game != null && game.ScenarioManager != null && game.ScenarioManager.Chooser != null ? game.ScenarioManager.Chooser.CurrentScenario : null;
		return string.Format(CultureInfo.InvariantCulture, "state {0} scene {1} time {2:0.00} scenario {3} coaster {4} {5}", State,
			UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, Time.time, current != null ? current.SKU : "-",
			game != null ? game.CoasterType.ToString() : "-", game != null ? game.SimulationType.ToString() : "-");
	}

	/// <summary>A live object by name; NAME#N is the Nth of that name. A copy's "(Clone)" may be left out.</summary>
	public static GameObject Find(string name)
	{
		int index = 1;
		int hash = name.LastIndexOf('#');
		// hash > 0 leaves a name that starts with # unsplit. For example, "Gate#2" is the second
		// object named Gate or Gate(Clone); a non-number after # throws.
		if (hash > 0)
		{
			index = int.Parse(name.Substring(hash + 1));
			name = name.Substring(0, hash);
		}
		// FindObjectsOfTypeAll also returns inactive objects, which is why Item can report "not
		// shown" instead of "no object".
		GameObject found = Resources.FindObjectsOfTypeAll<Transform>().Select(t => t.gameObject)
			.Where(go => go.name == name || go.name == name + "(Clone)").Skip(index - 1).FirstOrDefault();
		return found ?? throw new ArgumentException("no object named " + name);
	}

	/// <summary>The gaze pointer reaches only what is shown.</summary>
	static VRInteractiveItem Item(string name)
	{
		GameObject go = Find(name);
		// The gaze pointer cannot reach inactive objects, so neither can the over, out and click
		// commands.
		if (!go.activeInHierarchy) throw new ArgumentException(name + " is not shown");
		return go.GetComponent<VRInteractiveItem>() ?? throw new ArgumentException(name + " has no VRInteractiveItem");
	}

	static void Button(string name, bool down)
	{
		// Button names are case-insensitive.
		switch (name.ToLowerInvariant())
		{
			case "fire1": Input.SetButton("Fire1", down); break;
			case "escape": Input.SetKey(KeyCode.Escape, down); break;
			case "touchpad": GvrControllerInput.SetButton(GvrControllerButton.TouchPadButton, down); break;
			case "app": GvrControllerInput.SetButton(GvrControllerButton.App, down); break;
			default: throw new ArgumentException("buttons: Fire1, Escape, touchpad, app");
		}
	}

	/// <summary>Fingers down at from, moved to to over a few frames, and lifted.</summary>
	void Touches(Vector2 from, Vector2 to, int fingers)
	{
		// Finger f sits f * 100 to the right, so two fingers land at x 500 and 600.
		Touch[] Frame(Vector2 at, Vector2 delta, TouchPhase phase) =>
			Enumerable.Range(0, fingers).Select(f => new Touch { fingerId = f, position = at + new Vector2(f * 100, 0), deltaPosition = delta, phase = phase }).ToArray();
		Input.SetTouches(Frame(from, new Vector2(0, 0), TouchPhase.Began));
		Step();
		const int moves = 5;
		// A zero-length move skips this loop, so tap takes 3 frames. drag 100 0 takes 8 frames,
		// moving 20 per frame from x 520 to x 600.
		for (int i = 1; i <= moves && (to - from).magnitude > 0; i++)
		{
			Vector2 step = new Vector2((to.x - from.x) / moves, (to.y - from.y) / moves);
			Input.SetTouches(Frame(new Vector2(from.x + step.x * i, from.y + step.y * i), step, TouchPhase.Moved));
			Step();
		}
		Input.SetTouches(Frame(to, new Vector2(0, 0), TouchPhase.Ended));
		Step();
		Input.SetTouches();
		Step();
	}

	/// <summary>The cart's collider (the one tagged Player) meets or leaves the object's trigger.</summary>
	static void Contact(string name, bool enter)
	{
		// Takes the first collider tagged Player.
		Collider cart = UnityEngine.Object.FindObjectsOfType<Collider>().FirstOrDefault(c => c.CompareTag("Player"))
			?? throw new ArgumentException("no cart collider in this scene");
		Collider trigger = Find(name).GetComponent<Collider>() ?? throw new ArgumentException(name + " has no collider");
		Physics.Contact(cart, trigger, enter);
	}

	/// <summary>
	/// The first match by short or full name wins across both assemblies, so for a duplicated short
	/// name the full name picks the right type.
	/// </summary>
	static Type TypeNamed(string name) =>
		new[] { typeof(GameController).Assembly, typeof(Engine).Assembly }.SelectMany(a => a.GetTypes())
			.FirstOrDefault(t => t.Name == name || t.FullName == name) ?? throw new ArgumentException("no type " + name);

	/// <summary>The purchase check stays in force: no call or edit reaches the purchase records, the store, the
	/// billing stand-in or what marks a ride owned.</summary>
	static void Refuse(Type type, string member)
	{
		// Blocks the whole of PlayerConfiguration, any InAppPurchaseManager type and
		// UnityEngine.Purchasing, but only the Allowed member of Scenario.
		if (type == typeof(PlayerConfiguration) || type.Name.StartsWith("InAppPurchaseManager") || type.Namespace == "UnityEngine.Purchasing" || (type == typeof(Scenario) && member == "Allowed"))
		{
			throw new ArgumentException(type.Name + "." + member + " is refused: the purchase check stays in force");
		}
	}

	/// <summary>call OBJECT Component.Method [args], or call Type.Method [args] for a static one.</summary>
	void Call(string[] words)
	{
		// A dot in the second word marks a static call, so an object name containing a dot is read
		// as Type.Method.
		bool onObject = !words[1].Contains('.');
		string member = onObject ? words[2] : words[1];
		int dot = member.LastIndexOf('.');
		Type type = TypeNamed(member.Substring(0, dot));
		Refuse(type, member.Substring(dot + 1));
		object target = onObject ? Find(words[1]).GetComponent(type) ?? throw new ArgumentException(words[1] + " has no " + type.Name) : null;
		string[] args = words.Skip(onObject ? 3 : 2).ToArray();
		// Takes the first overload whose required count is at most the argument count and whose
		// total is at least that count. A method (int a, int b = 0) matches one or two arguments.
		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
			.Where(m => m.Name == member.Substring(dot + 1) && m.IsStatic == !onObject)
			.FirstOrDefault(m => m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length)
			?? throw new ArgumentException("no method " + member + " taking " + args.Length + " arguments");
		// Parameters without a given argument take their declared defaults.
		object[] values = method.GetParameters().Select((p, i) => i < args.Length ? Value(args[i], p.ParameterType) : p.DefaultValue).ToArray();
		object result = method.Invoke(target, values);
		// A returned IEnumerator is started as a coroutine on the component; any other non-null
		// result is printed.
		if (result is IEnumerator routine && target is MonoBehaviour behaviour) behaviour.StartCoroutine(routine);
		else if (result != null && method.ReturnType != typeof(void)) output.WriteLine(result);
	}

	/// <summary>set OBJECT Component.member VALUE: an inspector edit; the value is the rest of the line.</summary>
	void Set(string[] words)
	{
		// Unlike call, set always targets an object's component, never a static member.
		int dot = words[2].LastIndexOf('.');
		Type type = TypeNamed(words[2].Substring(0, dot));
		string name = words[2].Substring(dot + 1);
		Refuse(type, name);
		object target = Find(words[1]).GetComponent(type) ?? throw new ArgumentException(words[1] + " has no " + type.Name);
		FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		// The value is the remaining words rejoined with single spaces, so runs of spaces
		// collapse.
		string value = string.Join(" ", words.Skip(3));
		if (field != null) field.SetValue(target, Value(value, field.FieldType));
		else
		{
			// Fields are searched including non-public ones; properties are found only when
			// public.
			PropertyInfo property = type.GetProperty(name) ?? throw new ArgumentException("no member " + words[2]);
			property.SetValue(target, Value(value, property.PropertyType));
		}
	}

	/// <summary>
	/// Checked in order. A Component type resolves to the named object's component of that type;
	/// anything else goes through Convert with the invariant culture, so "1.5" parses the same
	/// everywhere.
	/// </summary>
	static object Value(string text, Type type)
	{
		if (type == typeof(string)) return text;
		if (type.IsEnum) return Enum.Parse(type, text, true);
		if (typeof(GameObject) == type) return Find(text);
		if (typeof(Component).IsAssignableFrom(type)) return Find(text).GetComponent(type);
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	void Show(GameObject go, int depth)
	{
		// An inactive parent is shown separately from an object that is itself switched off.
		var parts = new List<string> { new string(' ', depth * 2) + go.name + (go.activeInHierarchy ? "" : go.activeSelf ? " (inactive parent)" : " (inactive)") };
		if (depth == 0) parts.Add("at " + go.transform.position);
		foreach (Component c in go.GetComponents<Component>())
		{
			// Only the first matching case counts, so a Text with empty text that is disabled
			// falls through to the Behaviour line.
			switch (c)
			{
				case Text t when t.text != "": parts.Add("text=\"" + t.text + "\"" + (t.enabled ? "" : " (hidden)")); break;
				case TMPro.TextMeshPro t when t.text != "": parts.Add("text=\"" + t.text + "\"" + (t.enabled ? "" : " (hidden)")); break;
				case SpriteRenderer s: parts.Add("sprite=" + (s.sprite != null ? s.sprite.name : "none") + (s.enabled ? "" : " (hidden)")); break;
				case Image i: parts.Add("image=" + (i.sprite != null ? i.sprite.name : "none") + " fill=" + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)); break;
				case RawImage r: parts.Add("texture=" + (r.texture != null ? r.texture.name + " " + r.texture.width + "x" + r.texture.height : "none")); break;
				case Toggle t: parts.Add("on=" + t.isOn); break;
				case Renderer r when !(c is SpriteRenderer): parts.Add("renderer=" + (r.enabled ? "on" : "off")); break;
				case Animator a when a.Triggers.Count > 0: parts.Add("animator=" + a.Triggers.Last()); break;
				case AudioSource a when a.isPlaying: parts.Add("playing=" + (a.clip != null ? a.clip.name : "?")); break;
				case AudioSource a when a.Played.Count > 0: parts.Add("played=" + (a.Played.Last() != null ? a.Played.Last().name : "?")); break;
				case Behaviour b when !b.enabled: parts.Add(c.GetType().Name + " disabled"); break;
			}
		}
		output.WriteLine(string.Join(" ", parts));
		// Children are listed depth-first, indented two spaces per level.
		foreach (Transform child in go.transform) Show(child.gameObject, depth + 1);
	}
}
