using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuState : GameState {
    public static string SCENE_NAME = string.Empty;
    public static Action OnMenuEnterFinished;

    void Awake() {
        State = GameStateEnum.MENU;

        if (IController<GameController>.Instance.IsOculus) {
            if (IController<GameController>.Instance.IsOculusQuest) {
                SCENE_NAME += "Quest";
            } else {
                SCENE_NAME += "GearVR";
            }
        }

        if (IController<GameController>.Instance.IsGoogleVR) {
            SCENE_NAME += "Daydream";
        }

        if (IController<GameController>.Instance.IsPico) {
            SCENE_NAME += "Pico";
        }

        if (IController<GameController>.Instance.IsOpenVR) {
            SCENE_NAME += "SteamVR";
        }
    }

    public override IEnumerator Enter(GameStateEnum OldState) {

        Debug.Log("[FSM] Enter Menu");

        // Load Loading Scene
        if (SceneManager.GetActiveScene().name.Equals(SCENE_NAME) == false || OldState == GameStateEnum.BUYING || OldState == GameStateEnum.AUTHENTICATE) {
            yield return StartCoroutine(LoadScene(LoadingState.SCENE_NAME, false));

            IController<GameController>.Instance.UIManager.AdjustRenderScale(RenderScaleAdjustment.GetBestfitRenderScale(1.5f, true));

            if (IController<LoadingUI>.Instance) {
                IController<LoadingUI>.Instance.SetImageIndex(-1);
                if (IController<LoadingTips>.Instance) {
                    IController<LoadingUI>.Instance.SetTip(IController<LoadingTips>.Instance.GetMenuTip());
                }
            }

            Debug.Log("FadeIn after loading scene done");
            yield return ScreenFade.Instance.FadeIn(0.25f);

            // Change Scene
            yield return StartCoroutine(LoadScene(SCENE_NAME, false));

            IController<GameController>.Instance.UIManager.AdjustQuality(0, true);
            IController<GameController>.Instance.UIManager.AdjustRenderScale(RenderScaleAdjustment.GetBestfitRenderScale(1.25f, true));

            // Fade Out Loading Scene
            Debug.Log("FadeOut after menu scene, done");
            yield return ScreenFade.Instance.FadeOut(0.5f);
        }

        if (OldState == GameStateEnum.INTRODUCTION) {
            IController<GameController>.Instance.ScenarioManager.Chooser.CheckLaunchType();
        }

        bool tempAlreadyFadeIn = false;

        // When returning from Multiplayer, it's already on menu
        if (IController<GameController>.Instance.ScenarioManager && IController<GameController>.Instance.ScenarioManager.Chooser.GoStraightToMultiplayer) {
            Debug.Log("GoStraightToMultiplayer");
            IController<GameController>.Instance.ScenarioManager.Chooser.DelayedStart(OldState);
            IController<GameController>.Instance.ScenarioManager.Chooser.PlayScenario();
        } else if (OldState != GameStateEnum.PHOTO_ALBUM) {

            if (OldState == GameStateEnum.BUYING && IController<GameController>.Instance.MessageToShowOnMenuEnter.Equals(string.Empty) == false) {
                IController<MessageBoxManager>.Instance.ShowMessageBoxWithoutTranslate(IController<GameController>.Instance.MessageToShowOnMenuEnter, IController<GameController>.Instance.MessageToShowOnMenuEnterTimeToClose);
                IController<GameController>.Instance.MessageToShowOnMenuEnter = string.Empty;
            }

            // Validate if the user has internet connection activated
            if (WebConnection.HasInternetConnection() == false) {
                // when we don't have internet connection, we shouldn't show the dlcs
                if (PlayerConfiguration.IsFirstTime()) {
                    ChangeProductInformationToNothing();
                }
                IController<MessageBoxManager>.Instance.ShowMessageBox("MESSAGE_CONNECT_INTERNET_01", 3.0f);
            } else {

                // Connect to Store if not already done    
                if (OldState == GameStateEnum.BUYING || IController<GameController>.Instance.InAppPurchasedManager.AlreadyListed == false) {
                    StartCoroutine(IController<GameController>.Instance.InAppPurchasedManager.Initialize());
                } else {
                    Debug.Log("[IAP] InAppPurchaseManager is already initialized.");
                }

                // Wait for store connection
                if (IController<GameController>.Instance.InAppPurchasedManager.AlreadyListed == false) {

                    if (OldState != GameStateEnum.BUYING) {
                        yield return ScreenFade.Instance.FadeIn(0.5f);
                        tempAlreadyFadeIn = true;
                        IController<MessageBoxManager>.Instance.ShowMessageBox("UPDATE_INFO", -1f);
                    }

		            while (IController<GameController>.Instance.InAppPurchasedManager.AlreadyListed == false) {
                        yield return null;
                    }

                    if (OldState != GameStateEnum.BUYING) {
                        IController<MessageBoxManager>.Instance.HideMessageBox(true);
                    }
                    
                }


                Debug.Log("[DLC] Updating product info");
                UpdateProductInformation();

                if (OnMenuEnterFinished != null) {
                    OnMenuEnterFinished();
                }
            }

            Debug.Log("[DLC] Changing product info");
            ChangeProductInformation();
            IController<GameController>.Instance.ScenarioManager.Chooser.PromoteUltimatePack();

            IController<GameController>.Instance.ScenarioManager.Chooser.DelayedStart(OldState);

        }

        if (IController<GameController>.Instance.ScenarioManager.Chooser.GoStraightToMultiplayer == false) {
            Debug.Log("UIManager EnterMenu");
            IController<GameController>.Instance.UIManager.EnterMenu();
            SoundFade.Instance.FadeIn(1.0f);
            if (tempAlreadyFadeIn == false) {
                yield return ScreenFade.Instance.FadeIn(1.0f);
            }
            IController<GameController>.Instance.ScenarioManager.Chooser.AddListeners();
            IController<LeaderboardInterfaceMenuManager>.Instance.AddListeners();
        }
    }

    private void UpdateProductInformation() {
        IController<GameController>.Instance.InAppPurchasedManager.UpdateProductInformation();
    }

    private void ChangeProductInformationToNothing() {
        foreach (Scenario scenario in IController<GameController>.Instance.ScenarioManager.Chooser.Scenarios) {
            scenario.Allowed = false;
        }
    }

    private void ChangeProductInformation() {
        float totalIndividualPrice = 0;
        float bundlePrice = 0;

        Scenario bundle = null;
        foreach (Scenario scenario in IController<GameController>.Instance.ScenarioManager.Chooser.Scenarios) {
            float oldPrice = 0;
            float.TryParse(scenario.Price, out oldPrice);

            scenario.Price = PlayerConfiguration.GetProductPrice(scenario.SKU);
            scenario.Allowed = PlayerConfiguration.GetProductAllowed(scenario.SKU);

            // Change Download URl if user doesn't allow this SKU, but allows the Ultimate
            if (scenario.Allowed == false && scenario.Free == false) {
                for (int i = 0; i < scenario.OtherSKUsAllowd.Length; i++) {
                    scenario.Allowed = PlayerConfiguration.GetProductAllowed(scenario.OtherSKUsAllowd[i]);
                    if (scenario.Allowed && scenario.IsEmbedded == false) {
                        scenario.DownloadUrl = scenario.DownloadUrl.Replace(".b4t", "_ultimate.b4t");
                        break;
                    }
                }
            }

            float newPrice = oldPrice;
            try {
                Debug.Log("[IAP MENU] Getting new Price from Store...");
                // Make 'R$' '$' and other symbols dissapear...
                newPrice = float.Parse(System.Text.RegularExpressions.Regex.Replace(scenario.Price, "[^0-9.,]+", string.Empty));
                // then make sure it's replaced by something same as we inserted on First Time Setup
                scenario.Price = newPrice.ToString();
            } catch {
                // no need to do anything
            }

            Debug.Log("[IAP MENU] Getting new Price from Store: " + newPrice);
            if (scenario.Allowed == false && newPrice < oldPrice) {
                scenario.SalesDiscount = 100f - (newPrice / oldPrice * 100f);
                scenario.Description = string.Format(Language.Get("SALE"), scenario.SalesDiscount);
                scenario.OnSale = true;
            }

            // keep totalIndividualPrice updated
            if (scenario.Free == false && scenario.IsBundle == false) {
                totalIndividualPrice += newPrice;
            }

            // needs to keep updated
            if (scenario.IsBundle) {
                bundlePrice = newPrice;
                bundle = scenario;
            }
        }

        // update bundle discount
        if (bundle != null && bundle.Allowed == false && totalIndividualPrice > 0) {
            bundle.SalesDiscount = Mathf.Clamp(100f - (bundlePrice / totalIndividualPrice * 100f), 1, 100);
            bundle.Description = string.Format(Language.Get("BUNDLE_SALE"), bundle.SalesDiscount);
            bundle.OnSale = true;
        }

        IController<GameController>.Instance.ScenarioManager.Chooser.ChangeLockers();
    }

    public override IEnumerator Exit(GameStateEnum NewState) {

        if (NewState == GameStateEnum.BUYING || NewState == GameStateEnum.AUTHENTICATE) {

#if !UNITY_EDITOR

            if (IController<GameController>.Instance.IsCardboard ||
                NewState == GameStateEnum.AUTHENTICATE && IController<GameController>.Instance.IsDaydream6DOF == false) {

                IController<GameController>.Instance.UpdateTutorial(string.Empty, Language.Get("CANCEL"), string.Empty, string.Empty, string.Empty);
                
            }
#endif
        } else {
            yield return ScreenFade.Instance.FadeOut(1f);
        }

        if (NewState == GameStateEnum.PHOTO_ALBUM) {
            IController<GameController>.Instance.UpdateTutorial(Language.Get("CONFIRM"), Language.Get("BACK_TO_MENU"), string.Empty, string.Empty, string.Empty);
        }

        IController<GameController>.Instance.ScenarioManager.Chooser.RemoveListeners();
        IController<LeaderboardInterfaceMenuManager>.Instance.RemoveListeners();

        IController<GameController>.Instance.UIManager.ExitMenu();

        if (NewState == GameStateEnum.LOADING || NewState == GameStateEnum.BUYING || NewState == GameStateEnum.PHOTO_ALBUM || NewState == GameStateEnum.AUTHENTICATE) {
        } else {
            Debug.Log("[FSM] Not allowed pass to this state: " + NewState);
        }
		yield return null;
    }

    public override void UpdateState() {
        IController<GameController>.Instance.UIManager.UpdateMenu();
    }
}
