/*
 * Registers three scenes with Engine and builds the object trees they need. Register does the
 * prefab-building work once, up front, and the scene callbacks only reuse what it built. The Boot
 * scene's GameController receives the magic-window flag and the ControllerSpecific prefab. That
 * prefab's UIManagerDaydream gets its sub-prefabs from the private helpers below, and each helper
 * wires its child objects into the component fields it sets. The Loading scene receives one
 * default LoadingUIItem and one item per catalogue entry.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The Boot, Introduction and Loading scenes, and the prefabs that GameController's ControllerSpecific
/// prefab and UIManagerDaydream instantiate.
/// </summary>
public static class Boot
{
	/// <summary>
	/// Host calls this before loading Boot, and Boot's callback closes over controllerSpecific, so
	/// registration has to come first.
	/// </summary>
	public static void Register(Options options)
	{
		// Built once here, outside the scene lambda, so every load of Boot hands the same prefab
		// to its new GameController.
		GameObject controllerSpecific = ControllerSpecific();
		Engine.AddScene("Boot", () =>
		{
			Build.Object("GameController").Add<GameController>(g =>
			{
				g.MagicWindow = options.MagicWindow;
				g.ControllerSpecific = controllerSpecific;
			});
		});
		// Introduction is passed as a method group, so its objects are rebuilt on every load of
		// the scene.
		Engine.AddScene(IntroductionState.SCENE_NAME, Introduction);
		GameObject defaultItem = LoadingItem("LoadingItem");
		LoadingUIItem[] items = new LoadingUIItem[Catalogue.Scenarios.Length];
		// Item i matches Catalogue.Scenarios[i], including the ULTIMATE_PACK bundle, which has no
		// scene. For example, index 0 is "LoadingItem ROCK_FALLS", and its bar sprite carries that
		// same name because LoadingItem names the sprite after the item.
		for (int i = 0; i < items.Length; i++) items[i] = LoadingItem("LoadingItem " + Catalogue.Scenarios[i].Sku).GetComponent<LoadingUIItem>();
		// The default item's component is looked up on each load, while the items array is built
		// once and shared by every load.
		Engine.AddScene(LoadingState.SCENE_NAME, () => Loading(defaultItem.GetComponent<LoadingUIItem>(), items));
	}

	/// <summary>
	/// Everything built here is a child of root, except the MessageBox, which stays a separate
	/// prefab that MessageBoxManager holds as MessageBoxPrefab.
	/// </summary>
	static GameObject ControllerSpecific()
	{
		GameObject root = Build.Prefab("ControllerSpecific");
		Build.Object("UIManager", root).Add<UIManagerDaydream>(ui =>
		{
			ui.Tutorial = Tutorial("Tutorial");
			ui.PictureCameras = PictureCameras();
			ui.CheckpointInterfaceUI = CheckpointMenu();
			ui.ArcadeHUD = ArcadeHud();
			ui.PauseManager = PauseCameras();
			ui.GvrControllerMain = Build.Prefab("GvrControllerMain");
			ui.GvrControllerPointer = ControllerPointer();
			ui.GvrReticlePointer = Build.Prefab("GvrReticlePointer");
			// The GvrReticlePointer component goes onto the prefab object itself, not onto a
			// child.
			ui.GvrReticlePointer.Add<GvrReticlePointer>();
			ui.GvrHeadset = Build.Prefab("GvrHeadset");
			ui.GvrEventSystem = Build.Prefab("GvrEventSystem");
			// EventSystem and GvrPointerInputModule share one object, the one the manager holds as
			// GvrEventSystem.
			ui.GvrEventSystem.Add<EventSystem>();
			ui.GvrEventSystem.Add<GvrPointerInputModule>();
		});
		Build.Object("PlatformManager", root).Add<PlatformManagerDaydream>();
		Build.Object("Leaderboards", root).Add<LeaderboardControllerGooglePlay>();
		Build.Object("Achievements", root).Add<AchievementControllerGooglePlay>();
		Build.Object("ScreenFade", root).Add<ScreenFade>();

		GameObject messageBox = Build.Prefab("MessageBox");
		messageBox.Add<Animator>();
		// Host watches text objects named MessageText, so this child's text is what the host
		// prints when a message box shows.
		Build.Text("MessageText", messageBox);
		Build.Object("MessageBoxManager", root).Add<MessageBoxManager>(m => m.MessageBoxPrefab = messageBox);

		Build.Object("UiCanvas2D", root).Add<UiCanvas2DManager>();
		return root;
	}

	/// <summary>The controller tutorial: one label a button.</summary>
	static GameObject Tutorial(string name)
	{
		GameObject root = Build.Prefab(name);
		// The prefab's name is the prefix, so the children are "TutorialOne", "TutorialOneText"
		// and so on.
		root.Add<UITutorialChanger>(t => TutorialLines(root, t, name));
		return root;
	}

	/// <summary>
	/// Each of the five lines is a child named prefix + label, holding a Text named prefix + label
	/// + "Text". With prefix "ControllerTip" this gives "ControllerTipBack" and
	/// "ControllerTipBackText".
	/// </summary>
	static void TutorialLines(GameObject root, UITutorialChanger tutorial, string prefix)
	{
		GameObject Line(string label)
		{
			GameObject line = Build.Object(prefix + label, root);
			Build.Text(prefix + label + "Text", line);
			return line;
		}
		tutorial.OneObj = Line("One");
		tutorial.BackObj = Line("Back");
		tutorial.TriggerObj = Line("Trigger");
		tutorial.AppObj = Line("App");
		tutorial.One2Obj = Line("One2");
	}

	static GameObject ControllerPointer()
	{
		GameObject pointer = Build.Prefab("GvrControllerPointer");
		Build.Object("Laser", pointer).Add<GvrLaserPointer>();
		// The pointer gets its own UITutorialChanger with "ControllerTip" lines, separate from the
		// Tutorial prefab's.
		pointer.Add<UITutorialChanger>(t => TutorialLines(pointer, t, "ControllerTip"));
		return pointer;
	}

	static GameObject PictureCameras()
	{
		GameObject root = Build.Prefab("PictureCameras");
		Camera normal = Build.Object("CameraNormal", root).Add<Camera>();
		Camera selfie = Build.Object("CameraSelfie", root).Add<Camera>();
		normal.gameObject.Add<AmplifyColorBase>();
		selfie.gameObject.Add<AmplifyColorBase>();
		AudioSource sound = root.Add<AudioSource>(a => a.clip = Build.Clip("camera-shutter", 0.5f));
		root.Add<PictureTaker>(p =>
		{
			p.CameraNormal = normal;
			p.CameraSelfie = selfie;
			p.CameraSound = sound;
			// A 256 by 64 texture named watermark; no pixels are set here.
			p.WaterMark = new Texture2D(256, 64) { name = "watermark" };
		});
		return root;
	}

	static GameObject CheckpointMenu()
	{
		GameObject root = Build.Prefab("CheckpointMenu");
		// Each button gets an Animator on the same object, which the out parameter returns for the
		// manager's fields.
		VRInteractiveItem play = Build.Button("CheckpointPlay", root, out Animator playAnimator);
		VRInteractiveItem restart = Build.Button("CheckpointRestart", root, out Animator restartAnimator);
		VRInteractiveItem menu = Build.Button("CheckpointMenuButton", root, out Animator menuAnimator);
		Text playText = Build.Text("CheckpointPlayText", play.gameObject);
		Image playImage = Build.Object("CheckpointPlayImage", play.gameObject).Add<Image>(i => i.sprite = Build.Asset<Sprite>("play"));
		AudioSource beep = root.Add<AudioSource>(a => a.clip = Build.Clip("beep", 0.2f));
		GraphicRaycaster raycaster = root.Add<GraphicRaycaster>();
		root.Add<CheckpointInterfaceManager>(c =>
		{
			c.PlayVRInteractiveItem = play;
			c.RestartVRInteractiveItem = restart;
			c.MenuVRInteractiveItem = menu;
			c.PlayAnimator = playAnimator;
			c.RestartAnimator = restartAnimator;
			c.MenuAnimator = menuAnimator;
			c.PlayText = playText;
			c.PlayImage = playImage;
			// ContinueImage is only a sprite asset held by the manager; it is not attached to any
			// object here.
			c.ContinueImage = Build.Asset<Sprite>("continue");
			c.BeepSound = beep;
			c.UserLine = Build.Object("CheckpointUserLine", root);
			c.graphicRaycaster = raycaster;
		});
		// A null menuButtons leaves out the friends toggle and the achievements and Play Games
		// buttons.
		Leaderboard(root, "Checkpoint", null);
		return root;
	}

	/// <summary>A leaderboard panel; the menu's has the friends toggle and the achievements and Play Games buttons.</summary>
	public static LeaderboardInterfaceMenuManager Leaderboard(GameObject root, string prefix, GameObject menuButtons)
	{
		// Each call builds its own position prefab, so two panels never share one.
		GameObject position = Build.Prefab("LeaderboardPosition");
		position.Add<LeaderboardPosition>(p =>
		{
			p.UserRanking = Build.Text("Ranking", position);
			p.UserName = Build.Text("UserName", position);
			p.UserScore = Build.Text("Score", position);
			p.UserImage = Build.Object("UserImage", position).Add<RawImage>();
		});
		// The prefix keeps panels apart. With "Checkpoint" the names are CheckpointRank,
		// CheckpointLeaderboardMessage, CheckpointLeaderboardMessageText and
		// CheckpointLeaderboardPanel.
		GameObject rank = Build.Object(prefix + "Rank", root);
		GameObject missing = Build.Object(prefix + "LeaderboardMessage", root);
		Text missingText = Build.Text(prefix + "LeaderboardMessageText", missing);
		Animator animator = Build.Object(prefix + "LeaderboardPanel", root).Add<Animator>();
		return root.Add<LeaderboardInterfaceMenuManager>(l =>
		{
			l.Rank = rank;
			l.PositionPrefab = position;
			l.MissingDataMessage = missing;
			l.MissingDataMessageText = missingText;
			l.LeaderboardAnimatorController = animator;
			// These buttons are children of menuButtons, not of root. The toggle uses the
			// two-argument Button, so its Animator is discarded; the other two write theirs
			// straight into the manager's animator fields.
			if (menuButtons != null)
			{
				l.ToggleInteractiveItem = Build.Button("FriendsToggle", menuButtons);
				l.ToggleInteractiveItem.gameObject.Add<Toggle>();
				l.Achievements = Build.Button("AchievementsButton", menuButtons, out l.AchievementsAnimator);
				l.GooglePlayGames = Build.Button("PlayGamesButton", menuButtons, out l.GooglePlayGamesAnimator);
			}
		});
	}

	static GameObject ArcadeHud()
	{
		GameObject root = Build.Prefab("ArcadeHUD");
		Build.Label("CurrentTimeText", root, "00:00.000");
		Build.Label("SpeedText", root, "0");
		return root;
	}

	static GameObject PauseCameras()
	{
		GameObject root = Build.Prefab("PauseCameras");
		// Starts inactive, so it stays hidden until something activates it.
		GameObject element = Build.Object("PauseCubemapElement", root, active: false);
		Camera capture = Build.Object("CubemapCamera", root).Add<Camera>();
		Camera camera = Build.Object("PauseCamera", root).Add<Camera>();
		root.Add<PauseManager>(p =>
		{
			p.PauseCubemap = Build.Asset<Cubemap>("pause-cubemap");
			p.PauseCubemapElement = element;
			p.CameraToCaptureCubemap = capture;
			p.Camera = camera;
		});
		return root;
	}

	static void Introduction()
	{
		Build.MainCamera();
		GameObject intro = Build.Object("IntroductionVideos");
		// The player starts on the 3-second logo clip; the manager holds the studio (3) and title
		// (4) clips, 10 seconds in all.
		VideoPlayer player = intro.Add<VideoPlayer>(v => v.clip = new VideoClip { name = "logo", length = 3 });
		AudioSource audio = intro.Add<AudioSource>();
		intro.Add<IntroductionVideos>(i =>
		{
			i.player = player;
			i.audio = audio;
			i.videos = new[] { new VideoClip { name = "studio", length = 3 }, new VideoClip { name = "title", length = 4 } };
		});
	}

	static GameObject LoadingItem(string name)
	{
		GameObject item = Build.Prefab(name);
		item.Add<LoadingUIItem>(l =>
		{
			// The bar's sprite shares the item's name, which is how each catalogue entry gets its
			// own loading art.
			l.loadingImage = Build.Object("LoadingBar", item).Add<Image>(i => i.sprite = Build.Asset<Sprite>(name));
			l.loadingText = Build.Text("LoadingPercent", item);
		});
		return item;
	}

	static void Loading(LoadingUIItem defaultItem, LoadingUIItem[] items)
	{
		Build.MainCamera();
		GameObject ui = Build.Object("LoadingUI");
		// The spinner starts inactive.
		GameObject spinner = Build.Object("DefaultLoading", ui, active: false);
		ui.Add<LoadingUI>(l =>
		{
			l.titleText = Build.Text("LoadingTitle", ui);
			l.defaultLoading = spinner;
			l.loadingTipsText = Build.Text("LoadingTip", ui);
			l.DefaultLoadingItem = defaultItem;
			l.LoadingItems = items;
		});
		Build.Object("LoadingTips").Add<LoadingTips>(t =>
		{
			// Tip lists are localisation keys per mode; Multiplayer has only one.
			t.Menu = new[] { "TIP_MENU_1", "TIP_MENU_2" };
			t.Singleplayer = new[] { "TIP_SINGLEPLAYER_1", "TIP_SINGLEPLAYER_2" };
			t.Race = new[] { "TIP_RACE_1", "TIP_RACE_2" };
			t.Multiplayer = new[] { "TIP_MULTIPLAYER_1" };
		});
	}
}
