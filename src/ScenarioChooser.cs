using UnityEngine;
using UnityEngine.UI;
#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class ScenarioChooser : MonoBehaviour
{
	public enum MenuState {
		SCENARIO_CHOOSER = 0,
		PLAY = 1,
		CAR_CHOOSER = 2,
		BUY = 3,
		DOWNLOAD = 4,
		DOWNLOADING = 5,
		SOON = 6
	};

	public Text Title;
	public Text Subtitle;
	public Animator MessageAnimator;
	public Text MessageText;
	public RectTransform ButtonsGroup;
	public ButtonConfiguration BuyDownloadConfiguration;
	public VRInteractiveItem BuyDownloadButton;
	public VRInteractiveItem RestoreButton;
	public VRInteractiveItem ArcadeButton;
	public VRInteractiveItem SingleplayerButton;
	public VRInteractiveItem MultiplayerButton;
	public VRInteractiveItem ShooterButton;
	public Animator BuyDownloadButtonAnimator;
	public Animator RestoreButtonAnimator;
	public Animator ArcadeButtonAnimator;
	public Animator SingleplayerButtonAnimator;
	public Animator MultiplayerButtonAnimator;
	public Animator ShooterButtonAnimator;
	public Sprite BuyImage;
	public Sprite SoonImage;
	public Sprite DownloadImage;
	public Sprite DownloadingImage;
	public Sprite SelectCarImage;
	public Sprite SelectCarBlockedImage;
	public AudioClip BeepSound1;
	public AudioClip BeepSound2;
	public Scenario[] Scenarios;
	public CartChooser CartChooser;

	public AudioSource AudioPreview;
	
	[HideInInspector]
	public bool GoStraightToMultiplayer;

	public GameObject BundlePackPrefab;

	[HideInInspector]
	public Scenario CurrentScenario;

	MenuState CurrentMenuState = MenuState.SCENARIO_CHOOSER;

    short LastFlagIndex;

    bool InTransition;

    bool Downloading;

	List<string> SkusInDownload;
	bool showingMessage = false;

    PictureTaker pictureTaker;

    private LeaderboardInterfaceMenuManager currentLeaderboardInterfaceMenuManager;

	string BuyTextTag;

	#region Speed Settings
	float accelerationTargetSpeed;
	float accelerationMaxForce;
	float brakesTargetSpeed;
	float brakesMaxForce;
	float maxForce;
	#endregion

	void Awake()
	{
		HideLastStateButtons(MenuState.DOWNLOADING);
	}

	
	

	public void PromoteUltimatePack() {

		// If is the first time playing, the ultimate pack should be the last (unless it is already allowed).
		if (IController<GameController>.Instance.TotalPlays == 1)
		{
			for(int i = Scenarios.Length - 1; i > 0; i--){
				if(Scenarios[i].IsBundle){

					if (!Scenarios[i].Allowed){
						if (IController<GameController>.Instance.LastScenarioIndex == 0)
							IController<GameController>.Instance.LastScenarioIndex = 2;
						else if (IController<GameController>.Instance.LastScenarioIndex == 2)
							IController<GameController>.Instance.LastScenarioIndex = 0;
					}
					break;
				}
			}
		}
		// If there are only 2 or less available ride vehicles, promote the ultimate pack (if is at last available)
		else if (IController<GameController>.Instance.TotalPlays == 2)
		{
			int availableVehiclesCount = 0;
			// Count the allowed vehicles
			for(int i = 0; i < Scenarios.Length; i++){
				if (Scenarios[i].Allowed)
					availableVehiclesCount++;
			}

			// More than 2 and we don't need to promote
			if (availableVehiclesCount > 2)
				return;


			for(int i = Scenarios.Length - 1; i > 0; i--){
				if(Scenarios[i].IsBundle){
					if (!Scenarios[i].Allowed){
						IController<GameController>.Instance.LastScenarioIndex = i;
					}
					break;
				}
			}

		}

	}


	public void CheckLaunchType() {
	}



	public void DelayedStart(GameStateEnum OldState)
	{
		Debug.Log("ScenarioChooser DelayedStart");
		SkusInDownload = new List<string>();
		showingMessage = false;

		Downloading = false;

		CurrentMenuState = MenuState.SCENARIO_CHOOSER;

        BuyTextTag = "BUY";

		HideButtons();

        pictureTaker = FindObjectOfType<PictureTaker>();

        currentLeaderboardInterfaceMenuManager = FindObjectOfType<LeaderboardInterfaceMenuManager>();

        // Choose scenario.
        if (ScenarioUI.CurrentScenarioID == -1) {
            ScenarioUI.CurrentScenarioID = IController<GameController>.Instance.LastScenarioIndex;
        }
        int currentIndex = ScenarioUI.CurrentScenarioID;
        ChooseInitialScenario(currentIndex);

		if(GoStraightToMultiplayer){
			CurrentMenuState = MenuState.PLAY;
		}

		
	}

	void ChooseInitialScenario(int scenarioIndex = -1) {
		HideButtons();
		CurrentMenuState = MenuState.SCENARIO_CHOOSER;

		if(scenarioIndex != -1)
		{
			CurrentScenario = Scenarios[scenarioIndex];
			CurrentScenario.OnProgressChanged += CurrentScenario_OnProgressChanged;
		}
		EnableScenarioSelected();

		StartCoroutine(ChangeToNextState(true));
	}

	void EnableScenarioSelected() {
		ScenarioUI scenarioUI = CurrentScenario.gameObject.GetComponent<ScenarioUI>();
		if(scenarioUI != null) {
			scenarioUI.HandleClick();
		}
	}

	void HideButtons()
	{
		Debug.Log("HideButtons");

		BuyDownloadButton.gameObject.SetActive(false);
		ArcadeButton.gameObject.SetActive(false);
		SingleplayerButton.gameObject.SetActive(false);
		MultiplayerButton.gameObject.SetActive(false);

		if(ShooterButton)
			ShooterButton.gameObject.SetActive(false);

		if(RestoreButton)
			RestoreButton.gameObject.SetActive(false);


		CartChooser.HideArrows();


	}

	public void AddListeners()
	{
		Debug.Log("AddListeners from ScenarioChooser");

		BuyDownloadButton.OnOver += BuyDownloadButton_OnOver;
		BuyDownloadButton.OnOut += BuyDownloadButton_OnOut;
		BuyDownloadButton.OnClick += BuyDownloadButton_OnClick;

		if (RestoreButton)
		{
			RestoreButton.OnOver += RestoreButton_OnOver;
			RestoreButton.OnOut += RestoreButton_OnOut;
			RestoreButton.OnClick += RestoreButton_OnClick;
		}

		SingleplayerButton.OnOver += SingleplayerButton_OnOver;
		SingleplayerButton.OnOut += SingleplayerButton_OnOut;
		SingleplayerButton.OnClick += SingleplayerButton_OnClick;

		if (IController<GameController>.Instance.UIManager.HasMultiplayer)
		{
			MultiplayerButton.OnOver += MultiplayerButton_OnOver;
			MultiplayerButton.OnOut += MultiplayerButton_OnOut;
			MultiplayerButton.OnClick += MultiplayerButton_OnClick;
		}

		if (IController<GameController>.Instance.UIManager.HasRaceMode) {
			ArcadeButton.OnOver += RaceButton_OnOver;
			ArcadeButton.OnOut += RaceButton_OnOut;
			ArcadeButton.OnClick += RaceButton_OnClick;
		}

		if (IController<GameController>.Instance.UIManager.HasShooterMode && ShooterButton != null) {
			ShooterButton.OnOver += ShooterButton_OnOver;
			ShooterButton.OnOut += ShooterButton_OnOut;
			ShooterButton.OnClick += ShooterButton_OnClick;
		}

		for(int i = 0; i < Scenarios.Length; i++)
		{
			Scenarios[i].OnSelected += Scenario_OnSelected;
		}
	}

	public void RemoveListeners()
	{
		Debug.Log("RemoveListeners from ScenarioChooser");


		BuyDownloadButton.OnOver -= BuyDownloadButton_OnOver;
		BuyDownloadButton.OnOut -= BuyDownloadButton_OnOut;
		BuyDownloadButton.OnClick -= BuyDownloadButton_OnClick;

		if (RestoreButton)
		{
			RestoreButton.OnOver -= RestoreButton_OnOver;
			RestoreButton.OnOut -= RestoreButton_OnOut;
			RestoreButton.OnClick -= RestoreButton_OnClick;
		}

		SingleplayerButton.OnOver -= SingleplayerButton_OnOver;
		SingleplayerButton.OnOut -= SingleplayerButton_OnOut;
		SingleplayerButton.OnClick -= SingleplayerButton_OnClick;

		if (IController<GameController>.Instance.UIManager.HasMultiplayer)
		{
			MultiplayerButton.OnOver -= MultiplayerButton_OnOver;
			MultiplayerButton.OnOut -= MultiplayerButton_OnOut;
			MultiplayerButton.OnClick -= MultiplayerButton_OnClick;
		}

		if (IController<GameController>.Instance.UIManager.HasRaceMode) {
			ArcadeButton.OnOver -= RaceButton_OnOver;
			ArcadeButton.OnOut -= RaceButton_OnOut;
			ArcadeButton.OnClick -= RaceButton_OnClick;
		}

		if (IController<GameController>.Instance.UIManager.HasShooterMode && ShooterButton != null) {
			ShooterButton.OnOver -= ShooterButton_OnOver;
			ShooterButton.OnOut -= ShooterButton_OnOut;
			ShooterButton.OnClick -= ShooterButton_OnClick;
		}
		for (int i = 0; i < Scenarios.Length; i++)
		{
			Scenarios[i].OnSelected -= Scenario_OnSelected;
		}
	}



	void Scenario_OnSelected(string SKU)
	{
		if (CurrentScenario)
		{
			CurrentScenario.OnProgressChanged -= CurrentScenario_OnProgressChanged;
		}
		CurrentScenario = GetScenarioBySKU(SKU);
		StartCoroutine(ChangeToNextState(true));
		CurrentScenario.OnProgressChanged += CurrentScenario_OnProgressChanged;
	}

	public void MultiplayerSession(){
		MultiplayerButton_OnClick();
	}

	void MultiplayerButton_OnClick()
	{
		// Unless going straight to multiplayer, check downloads and internet.
		if (!this.GoStraightToMultiplayer) {
			if(SkusInDownload.Count > 0)
			{
				ShowMessageDownload();
				return;
			}
			if(!WebConnection.HasInternetConnection())
			{
				ShowMessageNoInternet();
				return;
			}
		}


		IController<GameController>.Instance.CoasterType = CoasterType.CASUAL;
		IController<GameController>.Instance.SimulationType = SimulationType.MULTIPLAYER;

		StartCoroutine(ChangeToNextState());
	}

	void MultiplayerButton_OnOut()
	{
		if (InTransition || CurrentMenuState != MenuState.PLAY)
			return;
		
		HandleOut(MultiplayerButton.gameObject.transform.position);
		MultiplayerButtonAnimator.SetTrigger("Out");
	}

	void MultiplayerButton_OnOver()
	{
		if (InTransition || CurrentMenuState != MenuState.PLAY)
			return;
		HandleOver(MultiplayerButton.gameObject.transform.position);
		MultiplayerButtonAnimator.SetTrigger("Over");
	}

	public void SingleplayerButton_OnClick()
	{
		if(SkusInDownload.Count > 0)
		{
			ShowMessageDownload();
			return;
		}
		Debug.Log("SkusInDownload = " + SkusInDownload.Count);
		IController<GameController>.Instance.CoasterType = CoasterType.CASUAL;
		IController<GameController>.Instance.SimulationType = SimulationType.SINGLEPLAYER;

		StartCoroutine(ChangeToNextState());
		ShowYouCanChooseAnotherCart();
	}

	public void SingleplayerButton_OnOut()
	{
		if (InTransition || CurrentMenuState != MenuState.PLAY)
			return;
		HandleOut(SingleplayerButton.gameObject.transform.position);
		SingleplayerButtonAnimator.SetTrigger("Out");
	}

	public void SingleplayerButton_OnOver()
	{
		if (InTransition || CurrentMenuState != MenuState.PLAY)
			return;
		HandleOver(SingleplayerButton.gameObject.transform.position);
		SingleplayerButtonAnimator.SetTrigger("Over");
	}

	public void RaceButton_OnClick()
	{
		if(SkusInDownload.Count > 0)
		{
			ShowMessageDownload();
			return;
		}
		IController<GameController>.Instance.SimulationType = SimulationType.SINGLEPLAYER;
		IController<GameController>.Instance.CoasterType = CoasterType.ARCADE;
		StartCoroutine(ChangeToNextState());

		if (IController<GameController>.Instance.ReticleWithCounter) {
			ShowMessageNeedSomeButton();
		}

	}

	public void RaceButton_OnOut()
	{
		if (InTransition || CurrentMenuState != MenuState.PLAY)
			return;
		HandleOut(ArcadeButton.gameObject.transform.position);
		ArcadeButtonAnimator.SetTrigger("Out");
	}

	public void RaceButton_OnOver()
	{
		if (InTransition || CurrentMenuState != MenuState.PLAY)
			return;
		HandleOver(ArcadeButton.gameObject.transform.position);
		ArcadeButtonAnimator.SetTrigger("Over");
	}

	public void ShooterButton_OnClick()
	{
		if(SkusInDownload.Count > 0)
		{
			ShowMessageDownload();
			return;
		}
		IController<GameController>.Instance.SimulationType = SimulationType.SINGLEPLAYER;
		IController<GameController>.Instance.CoasterType = CoasterType.SHOOTER;
		StartCoroutine(ChangeToNextState());

		if (IController<GameController>.Instance.ReticleWithCounter) {
			ShowMessageNeedSomeButton();
		}

	}

	public void ShooterButton_OnOut()
	{
		if (InTransition || CurrentMenuState != MenuState.PLAY)
			return;
		HandleOut(ShooterButton.gameObject.transform.position);
		ShooterButtonAnimator.SetTrigger("Out");
	}

	public void ShooterButton_OnOver()
	{
		if (InTransition || CurrentMenuState != MenuState.PLAY)
			return;
		HandleOver(ShooterButton.gameObject.transform.position);
		ShooterButtonAnimator.SetTrigger("Over");
	}

	public void BuyDownloadButton_OnClick()
	{
		if (InTransition || CurrentScenario.Soon || CurrentScenario.Downloading)
			return;

        IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad = CurrentScenario;
        IController<GameController>.Instance.CurrentSKUToBuy = CurrentScenario.SKU;

        Debug.Log("[ACHIEVEMENTS] BuyDownloadButton_OnClick GameController.Instance.CurrentSKUToBuy : " + IController<GameController>.Instance.CurrentSKUToBuy);

        if (CurrentMenuState == MenuState.CAR_CHOOSER)
        {
			bool hasScenario = VerifyScenarioAvaiable(this.CartChooser.GetCurrentCartItem().OriginalScenario, true);

			if(!hasScenario)
			{
				string buyVehicleBefore = string.Format(Language.Get("BUY_RIDE_BEFORE"), this.CartChooser.GetCurrentCartItem().OriginalScenario.Name);
				IController<MessageBoxManager>.Instance.ShowMessageBoxWithoutTranslate(buyVehicleBefore, 5f, false);
			}
			else
			{
            	IController<GameController>.Instance.SimulationCart = GetSimulationCart();
            	IController<GameController>.Instance.CartItem = this.CartChooser.GetCurrentCartItemValues();
	            StartCoroutine(ChangeToNextState());
			}
        }
		else if ((CurrentScenario.Allowed || CurrentScenario.Free) && !CurrentScenario.Soon)
		{
			if (!CurrentScenario.IsOnCache() && !CurrentScenario.IsEmbedded)
			{
				if (!SkusInDownload.Contains(CurrentScenario.SKU))
				{
                    StartCoroutine(IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad.DownloadBundle());
					Debug.Log("Adding SkusInDownload");
					SkusInDownload.Add(CurrentScenario.SKU);
					BuyDownloadConfiguration.InsideIcon.sprite = DownloadingImage;
					SetDownloadText(CurrentScenario.CurrentDownloadProgress);
					CurrentScenario.OnDownloadFinished -= CurrentScenario_OnDownloadFinished;
					CurrentScenario.OnError -= CurrentScenario_OnError;
					CurrentScenario.OnDownloadFinished += CurrentScenario_OnDownloadFinished;
					CurrentScenario.OnError += CurrentScenario_OnError;
				}
			}
		}
		else
		{
			if(SkusInDownload.Count > 0)
			{
				ShowMessageDownload();
				return;
			}
			InTransition = true;
			IController<GameController>.Instance.ChangeState(GameStateEnum.BUYING);
		}
	}

	public void BuyDownloadButton_OnOut()
	{
		if (InTransition || (CurrentMenuState != MenuState.BUY && CurrentMenuState != MenuState.SOON && CurrentMenuState != MenuState.DOWNLOAD 
										   && CurrentMenuState != MenuState.DOWNLOADING && CurrentMenuState != MenuState.CAR_CHOOSER))
			return;
		HandleOut(BuyDownloadButtonAnimator.gameObject.transform.position);
		BuyDownloadButtonAnimator.SetTrigger("Out");
	}

	public void BuyDownloadButton_OnOver()
	{
		if (InTransition || (CurrentMenuState != MenuState.BUY && CurrentMenuState != MenuState.SOON && CurrentMenuState != MenuState.DOWNLOAD 
										   && CurrentMenuState != MenuState.DOWNLOADING && CurrentMenuState != MenuState.CAR_CHOOSER))
			return;
		HandleOver(BuyDownloadButtonAnimator.gameObject.transform.position);
		BuyDownloadButtonAnimator.SetTrigger("Over");
	}

	public void RestoreButton_OnClick()
	{
		if (InTransition || CurrentScenario.Soon || CurrentScenario.Downloading)
			return;
        IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad = CurrentScenario;
        IController<GameController>.Instance.CurrentSKUToBuy = CurrentScenario.SKU;
		InTransition = true;
		IController<GameController>.Instance.BuyingState.IsRestoring = true;
		IController<GameController>.Instance.ChangeState(GameStateEnum.BUYING);
	}

	public void RestoreButton_OnOut()
	{
		if (InTransition || CurrentMenuState != MenuState.BUY)
			return;
		HandleOut(RestoreButtonAnimator.gameObject.transform.position);
		RestoreButtonAnimator.SetTrigger("Out");
	}

	public void RestoreButton_OnOver()
	{
		if (InTransition || CurrentMenuState != MenuState.BUY)
			return;
		HandleOver(RestoreButtonAnimator.gameObject.transform.position);
		RestoreButtonAnimator.SetTrigger("Over");
	}

	public void HandleOver(Vector3 soundPosition)
	{
		if (InTransition)
			return;
		AudioSource.PlayClipAtPoint(BeepSound1, soundPosition, 0.2f);
	}

	void HandleOut(Vector3 soundPosition)
	{
		if (InTransition)
			return;
	}

    void CurrentScenario_OnProgressChanged(string sku, float newProgress, int step, int totalSteps)
	{
        // Em casos de SceneScenario esse metodo é chamado quando CurrentSceneario = null, por isso esse if abaixo foi adicioano
        if (CurrentScenario == null) {
            return;
        }

		if (sku == CurrentScenario.SKU)
		{
			if (totalSteps > 0)
			{
				SetDownloadText(newProgress, string.Format("<size=5>{0}/{1}</size>\n", step, totalSteps));
			}
			else
			{
				SetDownloadText(newProgress);
			}
		}
	}

	void CurrentScenario_OnError(string sku, string error)
	{
		if (CurrentScenario != null && sku == CurrentScenario.SKU)
		{
			BuyDownloadConfiguration.InsideIcon.sprite = DownloadImage;
			ChangeText("DOWNLOAD", BuyDownloadConfiguration.TextMeshPro);
		}
		SkusInDownload.Remove(sku);
	}

	void CurrentScenario_OnDownloadFinished(string sku)
	{
		Debug.Log("CurrentScenario_OnDownloadFinished");

        // Em casos de SceneScenario esse metodo é chamado quando CurrentSceneario = null, por isso esse if abaixo foi adicioano
        if (CurrentScenario == null)
        {
            return;
        }


        if (sku == CurrentScenario.SKU)
		{
			BuyDownloadConfiguration.TextMeshPro.text = string.Empty;
			CurrentMenuState = MenuState.DOWNLOADING;
			StartCoroutine(ChangeToNextState());
		}
		SkusInDownload.Remove(sku);
		Debug.Log("Removed SKU from SkusInDownload");
	}

	void HandleMultiplayerClick()
	{
		if (InTransition)
			return;

		if(SkusInDownload.Count > 0)
		{
			ShowMessageDownload();
			return;
		}
		IController<GameController>.Instance.SimulationType = SimulationType.MULTIPLAYER;
	    ChangePlayProprieties();
	}

	void ChangePlayProprieties()
	{
		InTransition = true;

		if (CurrentScenario)
		{
			CurrentScenario.OnProgressChanged -= CurrentScenario_OnProgressChanged;
		}
			
		IController<GameController>.Instance.TotalPlays++;
		CurrentScenario = null;
		IController<GameController>.Instance.ChangeState(GameStateEnum.LOADING);
	}


   	public IEnumerator ChangeToNextState(bool isScenarioChooser = false)
	{

		InTransition = true;
		if(!GoStraightToMultiplayer){
			HideLastStateButtons(CurrentMenuState);
			yield return new WaitForSeconds(0.15f);
		}
		MenuState newState = MenuState.SCENARIO_CHOOSER;

		if(isScenarioChooser)
		{
			CurrentMenuState = MenuState.SCENARIO_CHOOSER;
		}
		switch (CurrentMenuState)
		{
			case MenuState.SCENARIO_CHOOSER:
				newState = VerifyScenarioChooserState();
                this.CartChooser.SelectCurrentCarByScenario(CurrentScenario);
				if (!GoStraightToMultiplayer) {
					this.CartChooser.ShowCarsChooser(CurrentScenario.SKU);

					if (currentLeaderboardInterfaceMenuManager != null && !CurrentScenario.IsBundle)
		        	{
		                currentLeaderboardInterfaceMenuManager.LoadLeaderboard(CurrentScenario.ServerName);
		            }
				}

	            if (CurrentScenario.IsBundle) 
		        {
		            float discount = CurrentScenario.Allowed ? 0f : CurrentScenario.SalesDiscount;
		            this.CartChooser.ShowCar(BundlePackPrefab, true, discount);                    
        		}
				break;
			case MenuState.BUY:
				newState = MenuState.BUY;
				break;
			case MenuState.SOON:
				newState = MenuState.SOON;
				break;
			case MenuState.CAR_CHOOSER:
				PlayScenario();
				break;
			case MenuState.DOWNLOAD:
				newState = MenuState.DOWNLOADING;
				break;
			case MenuState.DOWNLOADING:
				newState = MenuState.PLAY;
				break;
			case MenuState.PLAY:
                if (IController<GameController>.Instance.SimulationType == SimulationType.MULTIPLAYER) {
                    IController<GameController>.Instance.SimulationCart = GetSimulationCart();
                    IController<GameController>.Instance.CartItem = this.CartChooser.GetCurrentCartItemValues();
					PlayScenario();
                }
			 	else {
					newState = MenuState.CAR_CHOOSER;
				}

				break;
		}

		CurrentMenuState = newState;
		ShowCurrentStateButtons(CurrentMenuState);

		InTransition = false;
		yield break;
	}

	public GameObject GetSimulationCart() {
        if (this.CartChooser.GetCurrentCartItem().OriginalScenario != null &&
             CurrentScenario.SKU == this.CartChooser.GetCurrentCartItem().OriginalScenario.SKU) {
            return this.CartChooser.GetCurrentCartItem().CartPrefabOriginalScenario;
		}
        return this.CartChooser.GetCurrentCartItem().CartPrefabScenario;
	}

	public void ShowCarChooser() {
		this.CartChooser.ShowCarsChooser(CurrentScenario.SKU);
	}

	public void ShowSelectCarButton(Scenario carScenario) {
		bool hasScenario = VerifyScenarioAvaiable(carScenario, true);

		if(hasScenario)
			BuyDownloadConfiguration.InsideIcon.sprite = SelectCarImage;
		else
			BuyDownloadConfiguration.InsideIcon.sprite = SelectCarBlockedImage;
	}

	#region ScenarioChooser Methods
	public bool VerifyScenarioAvaiable(Scenario scenario, bool acceptSoon = false) {
		return 
			(scenario == null) ||
			(((scenario.Allowed || scenario.Free) && (!scenario.Soon || acceptSoon)));
	}

	public MenuState VerifyScenarioChooserState() {
		Title.text = CurrentScenario.Name;

        if (!CurrentScenario.OnSale)
        {
            Subtitle.text = Language.Get(CurrentScenario.Description, Subtitle);
        }
        else
        {
            Subtitle.font = Language.AssetFont;
			Subtitle.text = CurrentScenario.Description;
        }

		BuyDownloadConfiguration.TextMeshPro.text = string.Empty;
			
		Subtitle.enabled = true;
        if (CurrentScenario.OnSale)
        {
            StartCoroutine(OnSaleBlink());
        }

        AudioPreview.clip = CurrentScenario.PreviewClip;
        AudioPreview.Play();
        SoundFade.Instance.FadeIn(0.5f, AudioPreview);

		MenuState nextMenuState;
		if (VerifyScenarioAvaiable(CurrentScenario))
		{
			if (!CurrentScenario.IsOnCache() && !CurrentScenario.IsEmbedded)
			{
				if (CurrentScenario.Downloading) {
					BuyDownloadConfiguration.InsideIcon.sprite = DownloadingImage;
					SetDownloadText(CurrentScenario.CurrentDownloadProgress);
					nextMenuState = MenuState.DOWNLOADING;
				} else {
					BuyDownloadConfiguration.InsideIcon.sprite = DownloadImage;
					ChangeText("DOWNLOAD", BuyDownloadConfiguration.TextMeshPro);
					nextMenuState = MenuState.DOWNLOAD;
				}
			} 
			else 
			{
				nextMenuState = MenuState.PLAY;
			}
		} 
		else
		{
			if (!CurrentScenario.Soon)
			{
				BuyDownloadConfiguration.InsideIcon.sprite = BuyImage;
				ChangeText(BuyTextTag, BuyDownloadConfiguration.TextMeshPro);
				nextMenuState = MenuState.BUY;
			} 
			else 
			{
				BuyDownloadConfiguration.InsideIcon.sprite = SoonImage;
				ChangeText("SOON", BuyDownloadConfiguration.TextMeshPro);
				nextMenuState = MenuState.SOON;
			}
		}

		
		return nextMenuState;
	}

	void ChangeText(string key, TextMeshPro textMeshPro)
	{
		textMeshPro.text = Language.Get(key, textMeshPro).ToUpper();
		if (textMeshPro.text.Length <= 3)
		{
		    textMeshPro.fontSizeMax = 10;
		}
		else
		{
			textMeshPro.fontSizeMax = 5;
		}
	}

	public void ShowCurrentStateButtons(MenuState newState)
	{
		if (!CurrentScenario)
			return;
		
		if (CurrentScenario.IsBundle && CurrentScenario.Allowed) { // Bundle Park (Ultimate Pack)
			newState = MenuState.SOON;
		}
		switch (newState)
		{
			case MenuState.BUY:
			case MenuState.DOWNLOAD:
			case MenuState.DOWNLOADING:
			case MenuState.SOON:
				if ( !(CurrentScenario.IsBundle && CurrentScenario.Allowed))
					BuyDownloadButton.gameObject.SetActive(true);
				if (RestoreButton && newState == MenuState.BUY)
					RestoreButton.gameObject.SetActive(true);
				break;
			case MenuState.CAR_CHOOSER:
				BuyDownloadConfiguration.InsideIcon.sprite = SelectCarImage;
				ChangeText("SELECT_CAR", BuyDownloadConfiguration.TextMeshPro);
				
				BuyDownloadButton.gameObject.SetActive(true);
				this.CartChooser.ShowArrows();
				break;
			case MenuState.PLAY:
				SingleplayerButton.gameObject.SetActive(true);
				if (IController<GameController>.Instance.UIManager.HasMultiplayer)
				{
					MultiplayerButton.gameObject.SetActive(true);
				}
				if (IController<GameController>.Instance.UIManager.HasRaceMode) {
					ArcadeButtonAnimator.gameObject.SetActive(true);
				}
	            if (IController<GameController>.Instance.UIManager.HasShooterMode && CurrentScenario.SKU.Equals("ROCK_FALLS")) {
	                ShooterButtonAnimator.gameObject.SetActive(true);
	            }

				if (ButtonsGroup && !IController<GameController>.Instance.UIManager.HasMultiplayer && IController<GameController>.Instance.UIManager.HasRaceMode)
				{
					ButtonsGroup.localEulerAngles = new Vector3(3, -7.5f, 0);
					ButtonsGroup.localPosition = new Vector3(19.05f, 1.42f, -10.53f);
				}

				break;
			case MenuState.SCENARIO_CHOOSER:
				break;
		}
	}

	public void HideLastStateButtons(MenuState oldState)
	{
		BuyDownloadButton.gameObject.SetActive(false);
		BuyDownloadButtonAnimator.SetTrigger("Idle");
		if (RestoreButton)
		{
			RestoreButton.gameObject.SetActive(false);
			RestoreButtonAnimator.SetTrigger("Idle");
		}

		this.CartChooser.HideArrows();
		
		SingleplayerButton.gameObject.SetActive(false);
		SingleplayerButtonAnimator.SetTrigger("Idle");
		MultiplayerButton.gameObject.SetActive(false);
		MultiplayerButtonAnimator.SetTrigger("Idle");
		ArcadeButton.gameObject.SetActive(false);
		ArcadeButtonAnimator.SetTrigger("Idle");

		if(ShooterButton) {
			ShooterButton.gameObject.SetActive(false);
			ShooterButtonAnimator.SetTrigger("Idle");
		}

		if (ButtonsGroup)
		{
			ButtonsGroup.localEulerAngles = new Vector3(3, 0, 0);
			ButtonsGroup.localPosition = new Vector3(18.66f, 1.42f, -10.53f);
		}
	}

	public Scenario GetScenarioBySKU(string sku)
	{
		for(int i = 0; i < Scenarios.Length; i++)
		{
			if (Scenarios[i].SKU == sku)
			{
				return Scenarios[i];
			}
		}
		return null;
	}

	public void PlayScenario()
	{
		IController<GameController>.Instance.IsSimulationCartOriginal = this.CartChooser.GetCurrentCartItem().OriginalScenario != null &&
																		CurrentScenario.SKU == this.CartChooser.GetCurrentCartItem().OriginalScenario.SKU;

		IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad = CurrentScenario;

		if(SkusInDownload.Count > 0)
		{
			ShowMessageDownload();
			return;
		}
		ChangePlayProprieties();
	}

	public void ChangeLockers()
	{
		for(int i = 0; i < Scenarios.Length; i++)
		{
			if (VerifyScenarioAvaiable(Scenarios[i]))
			{
				Scenarios[i].Locker.SetActive(false);
			} 
			else 
			{
				Scenarios[i].Locker.SetActive(true);
			}
		}
	}

	public void SetDownloadText(float progress, string topInfo = "")
	{
		if (BuyDownloadConfiguration.TextMeshPro.fontSizeMax < 10f )
		{
			BuyDownloadConfiguration.TextMeshPro.fontSizeMax = 10;
		}
		BuyDownloadConfiguration.TextMeshPro.text = string.Format("{1}{0}%", Decimal.Round(Convert.ToDecimal(progress * 100), 2), topInfo);
	}
	#endregion

	#region Show Messages methods	

	private void ShowMessageDownload()
	{
		IController<MessageBoxManager>.Instance.ShowMessageBox("WAITING_DOWNLOAD", 5f, false);
	}

	private void ShowMessageNoInternet()
	{
		IController<MessageBoxManager>.Instance.ShowMessageBox("MESSAGE_CONNECT_INTERNET_03", 5f, false);
	}

	private void ShowMessageNeedSomeButton()
	{
		IController<MessageBoxManager>.Instance.HideMessageBox(false);
		IController<MessageBoxManager>.Instance.ShowMessageBox("NEED_SOME_BUTTON", 5f, false);
	}

	private void ShowYouCanChooseAnotherCart()
	{
		if (!IController<GameController>.Instance.HasAlreadyShowedTutorialRaceModeBefore && IController<GameController>.Instance.TotalPlays > 0)
		{
			IController<GameController>.Instance.HasAlreadyShowedTutorialRaceModeBefore = true;
			IController<MessageBoxManager>.Instance.HideMessageBox(false);
			IController<MessageBoxManager>.Instance.ShowMessageBox("TUTORIAL_EXCHANGE_CARTS", 3f, false);
		}
	}

	#endregion

    bool alreadyBlinkingSales = false;
    IEnumerator OnSaleBlink()
    {
        if (!alreadyBlinkingSales)
        {
            alreadyBlinkingSales = true;
            while (CurrentScenario != null && CurrentScenario.OnSale)
            {
                Subtitle.enabled = !Subtitle.enabled;
                yield return new WaitForSeconds(Subtitle.enabled ? 1f : .5f);
            }
            alreadyBlinkingSales = false;
        }
    }

}
