/*
 * Boots and routes the app as a persistent singleton. Awake claims the singleton and, on the first
 * run only, instantiates the ControllerSpecific prefab, picks a UI manager, locates the platform
 * manager and sets the frame rate. Start then, again only once, keeps the screen awake, survives
 * scene loads, starts the platform manager, sets the language and adds the purchase manager, one
 * component per game state, the state machine and the scenario manager, each step using what
 * earlier ones created. Later code moves between states through ChangeState, while Update and
 * LateUpdate poll the UI manager every frame.
 */
using ElnoTor;
using UnityEngine;
using UnityEngine.XR;

public class GameController : IController<GameController>
{
	/// <summary>
	/// Set by MagicWindowCanvasManager when its tutorial finishes; being static, it keeps the
	/// tutorial from showing again across scene loads and controller instances.
	/// </summary>
	public static bool MagicWindowTutorialAlreadyDone = false;

	/// <summary>
	/// Signature of UpdateTutorialEvent; UpdateTutorial fills any omitted label with an empty
	/// string before raising it.
	/// </summary>
	public delegate void UpdateTutorialAction(string One, string Back,
		string Trigger, string App, string One2);

	public bool MagicWindow;
	public bool EmulatedDaydream;
	public bool IsQuest;

	private bool reticleWithCounter;
	public bool ReticleWithCounter
	{
		// In magic-window mode the stored flag is ignored and the getter returns false whatever
		// was set.
		get { return this.reticleWithCounter && !this.MagicWindow; }
		set { this.reticleWithCounter = value;  }
	}
	public GameObject ControllerSpecific;
	/// <summary>
	/// Set only at the end of Start, and read through Instance rather than this, so a duplicate
	/// sees the first controller's value.
	/// </summary>
	private bool AlreadyInitializedBefore = false;

	[HideInInspector] public bool HasAlreadyShowedTutorialResetBefore;
	[HideInInspector] public int TotalPlays;

	[HideInInspector] public bool HasAlreadyShowedTutorialRaceModeBefore;
	[HideInInspector] public bool HasAlreadyShowedUltimatePackBefore;
	[HideInInspector] public int LastScenarioIndex;

	[HideInInspector] public VRChooserState VRChooserState;
	[HideInInspector] public IntroductionState IntroductionState;
	[HideInInspector] public LimboState LimboState;
	[HideInInspector] public MenuState MenuState;
	[HideInInspector] public LoadingState LoadingState;
	[HideInInspector] public LoadedState LoadedState;
	[HideInInspector] public PlayingState PlayingState;
	[HideInInspector] public BuyingState BuyingState;
	[HideInInspector] public PhotoAlbumState PhotoAlbumState;
	[HideInInspector] public AuthenticateState AuthenticateState;
	[HideInInspector] public InvalidState InvalidState;
	[HideInInspector] public StateMachine StateMachine;
	[HideInInspector] public PlatformManager PlatformManager;
	[HideInInspector] public InAppPurchaseManager InAppPurchasedManager;
	[HideInInspector] public ScenarioManager ScenarioManager;
	[HideInInspector] public SimulationType SimulationType;
	[HideInInspector] public CoasterType CoasterType;
	[HideInInspector] public GameObject SimulationCart;
	[HideInInspector] public bool IsSimulationCartOriginal;
	[HideInInspector] public CartItem CartItem;
	[HideInInspector] public string CurrentSKUToBuy;
	[HideInInspector] public UIManager UIManager;
	[HideInInspector] public string MessageToShowOnMenuEnter;
	[HideInInspector] public float MessageToShowOnMenuEnterTimeToClose;

	public event UpdateTutorialAction UpdateTutorialEvent;

	public bool IsOpenVR
	{
		get { return Devices.IsOpenVR; }
	}

	public bool IsOculus
	{
		get { return Devices.IsOculus; }
	}

	public bool IsOculusGo
	{
		get { return Devices.IsOculusGo; }
	}

	public bool IsOculusQuest
	{
		// The inspector flag IsQuest forces Quest handling even when device detection reports
		// otherwise.
		get { return Devices.IsOculusQuest || this.IsQuest; }
	}

	public bool IsOculus6DOF
	{
		get { return Devices.IsOculus6DOF; }
	}

	public bool IsGoogleVR
	{
		get { return IsDaydream || IsCardboard; }
	}

	public bool IsDaydream
	{
		get { return Devices.IsDaydream; }
	}

	public bool IsDaydream6DOF
	{
		get { return Devices.IsDaydream6DOF; }
	}

	public bool IsCardboard
	{
		get { return Devices.IsCardboard; }
	}

	public bool IsPico
	{
		get { return Devices.IsPico; }
	}

	public override void Awake()
	{
		// Turns off Unity's logger globally, so this and every later Debug.Log or LogWarning call
		// produces no output while it stays off.
		UnityEngine.Debug.unityLogger.logEnabled = false;
		// On a duplicate, base.Awake only schedules this component for destruction, which Unity
		// carries out later, so the rest of Awake still runs and depends on the check below.
		base.Awake();

		if (MagicWindow && !Devices.PlayerSettingsHasCardboard())
		{
			Debug.LogWarning("If you put 'Cardboard' VR API the Magic Window will be better tracked.");
		}

		string DeviceName = XRSettings.loadedDeviceName;
		if (string.IsNullOrEmpty(DeviceName))
		{
			Debug.Log("LoadedDeviceName: None"); 
		}
		else
		{
			Debug.Log("LoadedDeviceName: " + DeviceName); 
		}

		// True once the first controller's Start has finished, so duplicates from later scenes
		// stop here and leave its prefab, UI manager and platform manager untouched.
		if (IController<GameController>.Instance.AlreadyInitializedBefore)
			return;

		// The prefab is added only when no UI manager is assigned yet; ConfigureInterfaceManager
		// then searches this object's children, which now include the prefab instance.
		if (UIManager == null)
		{
			Instantiate(ControllerSpecific, transform);
			ConfigureInterfaceManager();
		}

		ConfigurePlatformManager();

		AdjustFPS();
	}

	void Start()
	{
		if (IController<GameController>.Instance.AlreadyInitializedBefore)
			return;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Keeps this object, with all the components added below, alive across scene loads; a new
		// scene's controller then becomes the duplicate handled in Awake.
		DontDestroyOnLoad(this);

		if (this.PlatformManager != null)
		{
			this.PlatformManager.InternalStart();
		}

		// StartStates must run before ConfigureStateMachine, which hands one of the created state
		// components to SetFirstState.
		SetLanguage();
		ConfigureInAppPurchaseManager();
		StartStates();
		ConfigureStateMachine();
		ConfigureScenariosManager();
		AlreadyInitializedBefore = true;
	}

	void Update()
	{
		// Relies on UIManager being assigned, either in the inspector or by
		// ConfigureInterfaceManager.
		this.UIManager.VerifyControllersAndShowMessage();
	}

	void LateUpdate()
	{
		// The back-to-menu and recenter checks are not run while the state machine is switching
		// states.
		if (StateMachine.IsInTransition)
			return;

		VerifyInput();
	}

	private void ConfigureScenariosManager()
	{
		ScenarioManager = gameObject.AddComponent<ScenarioManager>();
	}

	private void ConfigureStateMachine()
	{
		StateMachine = gameObject.AddComponent<StateMachine>();

		// Cardboard starts in the VR chooser; every other platform starts at the introduction.
		if (IsCardboard)
			StateMachine.SetFirstState(VRChooserState);
		else
			StateMachine.SetFirstState(IntroductionState);
	}

	private void ConfigurePlatformManager()
	{
		// May find nothing; PlatformManager then stays null and the null checks here and in Start
		// skip its setup.
		PlatformManager = FindObjectOfType<PlatformManager>();
		Debug.Log("[PLATFORM_MANAGER] ConfigurePlatformManager, Found: " + this.PlatformManager);
		if (PlatformManager != null)
		{
			PlatformManager.InternalAwake();
		}
	}

	private void ConfigureInAppPurchaseManager()
	{
		// Only Google VR, meaning Daydream or Cardboard, gets a purchase manager; elsewhere
		// InAppPurchasedManager stays unassigned.
		if (IsGoogleVR)
		{
			InAppPurchasedManager = gameObject.AddComponent<InAppPurchaseManagerDaydream>();
		}
	}

	private void ConfigureInterfaceManager()
	{
		UnityEngine.Debug.Log("1 IsOculus (" + Devices.IsOculus + ")"
			+ ", IsDaydream (" + Devices.IsDaydream + ")"
			+ ", IsCardboard (" + Devices.IsCardboard + ")"
			+ ", IsOpenVR (" + Devices.IsOpenVR + ")"
			+ ", IsPico (" + Devices.IsPico + ")");

		// Only the Google VR path picks a UI manager, taken from the children that include the
		// ControllerSpecific instance.
		if (IsGoogleVR)
		{
			UIManager = gameObject.GetComponentInChildren<UIManagerDaydream>();
		}
	}

	private void StartStates()
	{
		// Every state is a component on this object, so all of them persist with it across scenes.
		VRChooserState = gameObject.AddComponent<VRChooserState>();
		LimboState = gameObject.AddComponent<LimboState>();
		IntroductionState = gameObject.AddComponent<IntroductionState>();
		MenuState = gameObject.AddComponent<MenuState>();
		LoadingState = gameObject.AddComponent<LoadingState>();
		LoadedState = gameObject.AddComponent<LoadedState>();
		PlayingState = gameObject.AddComponent<PlayingState>();
		BuyingState = gameObject.AddComponent<BuyingState>();
		PhotoAlbumState = gameObject.AddComponent<PhotoAlbumState>();
		AuthenticateState = gameObject.AddComponent<AuthenticateState>();
		this.InvalidState = gameObject.AddComponent<InvalidState>();
	}

	public void ChangeState(GameStateEnum newState)
	{
		// The arguments are evaluated even with logging off, so StateMachine must exist and
		// already hold a current state.
		Debug.LogFormat("[GameController] Calling FSM to Change {0} => {1}",
			this.StateMachine.GetCurrentState().State.ToString(),
			newState.ToString());
		// Maps each enum value to its state component; no case leads to LimboState, and an
		// unmatched value only logs and leaves the state unchanged.
		switch (newState)
		{
			case GameStateEnum.VR_CHOOSER:
				StateMachine.ChangeState(VRChooserState);
				break;

			case GameStateEnum.INTRODUCTION:
				StateMachine.ChangeState(IntroductionState);
				break;

			case GameStateEnum.MENU:
				StateMachine.ChangeState(MenuState);
				break;

			case GameStateEnum.LOADING:
				StateMachine.ChangeState(LoadingState);
				break;

			case GameStateEnum.LOADED:
				StateMachine.ChangeState(LoadedState);
				break;

			case GameStateEnum.PLAYING:
				StateMachine.ChangeState(PlayingState);
				break;

			case GameStateEnum.BUYING:
				StateMachine.ChangeState(BuyingState);
				break;

			case GameStateEnum.PHOTO_ALBUM:
				StateMachine.ChangeState(PhotoAlbumState);
				break;

			case GameStateEnum.AUTHENTICATE:
				StateMachine.ChangeState(AuthenticateState);
				break;

			case GameStateEnum.INVALID:
				StateMachine.ChangeState(InvalidState);
				break;

			default:
				Debug.Log("ChangeState to State " + newState + " Not Found.");
				break;
		}
	}

	public void SetLanguage()
	{
		// System languages not listed leave the current language as it is; all three Chinese
		// variants map to ZH_CN.
		switch (Application.systemLanguage)
		{
			case SystemLanguage.English:
				Language.SwitchLanguage(LanguageCode.EN);
				break;

			case SystemLanguage.Portuguese:
				Language.SwitchLanguage(LanguageCode.PT_BR);
				break;

			case SystemLanguage.Spanish:
				Language.SwitchLanguage(LanguageCode.ES);
				break;

			case SystemLanguage.French:
				Language.SwitchLanguage(LanguageCode.FR);
				break;

			case SystemLanguage.German:
				Language.SwitchLanguage(LanguageCode.DE);
				break;

			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified:
			case SystemLanguage.ChineseTraditional:
				Language.SwitchLanguage(LanguageCode.ZH_CN);
				break;

			case SystemLanguage.Korean:
				Language.SwitchLanguage(LanguageCode.KO);
				break;

			case SystemLanguage.Japanese:
				Language.SwitchLanguage(LanguageCode.JA);
				break;

			case SystemLanguage.Russian:
				Language.SwitchLanguage(LanguageCode.RU);
				break;
		}
	}

	public void UpdateTutorial(string One="",string Back="",
		string Trigger="",string App="",string One2 = "")
	{
		// With no subscriber nothing happens.
		if (this.UpdateTutorialEvent != null)
		{
			this.UpdateTutorialEvent(One, Back, Trigger, App, One2);
		}
	}

	private void VerifyInput()
	{
		this.UIManager.BackToMenu();
		this.UIManager.Recenter();
	}

	void AdjustFPS()
	{
		// Only Pico gets a fixed target of 60 frames per second; other platforms keep the engine
		// default.
		if (this.IsPico)
		{
			Application.targetFrameRate = 60;
		}
	}
}
