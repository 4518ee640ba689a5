/*
 * Moves into a scenario: it shows the Loading scene with the scenario's title, image and a
 * mode-specific tip, downloads the scenario bundle, applies that scenario's quality level and
 * render scale, then requests LOADED. Coming from PLAYING or LOADED skips the loading screen and
 * download and loads only the game scene. Because LOADED is requested while this transition is
 * still running, StateMachine queues it at the front of its scheduler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZenFulcrum.Track;

public class LoadingState : GameState {

    public static readonly string SCENE_NAME = "Loading";

    void Awake() {
        State = GameStateEnum.LOADING;
    }



    public override IEnumerator Enter(GameStateEnum OldState) {

        Debug.Log("LoadingState Enter");

        // Render lists are replaced on every entry, so entries from the previous scene are
        // dropped.
        TriggerRenderer.listOfRenderList = new Dictionary<int, Renderer[]>();

        // From PLAYING or LOADED this block is skipped along with the bundle download below, and
        // only the game scene is loaded.
        if (OldState != GameStateEnum.PLAYING && OldState != GameStateEnum.LOADED) {
            Debug.Log("Start loading Loading Scene");
            float lastProgres = 0;
            var async1 = SceneManager.LoadSceneAsync(SCENE_NAME, LoadSceneMode.Single);
            while (!async1.isDone) {
                if (lastProgres != async1.progress) {
                    lastProgres = async1.progress;
                }
                yield return null;
            }
            Debug.Log("Finish loading Loading Scene");

            yield return Resources.UnloadUnusedAssets();
            Debug.Log("Finish unloading Unused Assets");

            if (IController<LoadingUI>.Instance) {
                IController<LoadingUI>.Instance.SetTitle(IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad.Name);
                IController<LoadingUI>.Instance.SetImageIndex(ScenarioUI.CurrentScenarioID);
                // Tip choice: arcade wins over multiplayer, which wins over single player; no tip
                // is set without a LoadingTips instance.
                if (IController<LoadingTips>.Instance && IController<GameController>.Instance.CoasterType == CoasterType.ARCADE) {
                    IController<LoadingUI>.Instance.SetTip(IController<LoadingTips>.Instance.GetRaceTip());
                } else if (IController<LoadingTips>.Instance && IController<GameController>.Instance.SimulationType == SimulationType.MULTIPLAYER) {
                    IController<LoadingUI>.Instance.SetTip(IController<LoadingTips>.Instance.GetMultiplayerTip());
                } else if (IController<LoadingTips>.Instance) {
                    IController<LoadingUI>.Instance.SetTip(IController<LoadingTips>.Instance.GetSingleplayerTip());
                }
                // Waits until the end of the frame so the title, image and tip are applied before
                // the fade in.
                yield return new WaitForEndOfFrame();
                Debug.Log("Finish adjusting Loading Tips");
            }

            IController<GameController>.Instance.UIManager.AdjustRenderScale(RenderScaleAdjustment.GetBestfitRenderScale(1.5f, true));
            yield return ScreenFade.Instance.FadeIn(1);            

        }
        if (OldState != GameStateEnum.PLAYING && OldState != GameStateEnum.LOADED) {
            Debug.Log("Loading bundle");
            yield return StartCoroutine(IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad.DownloadBundle(true));
            if (SceneManager.GetActiveScene().name == SCENE_NAME) {
                yield break; // The bundle failed: the scene stays closed and the menu comes next.
            }
        } else {
            Debug.Log("Loading only Scene");
            yield return StartCoroutine(IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad.LoadOnlyGameScene());
        }

        ChangeQualitySettings();
        AdjustRenderScale();

        IController<GameController>.Instance.ChangeState(GameStateEnum.LOADED);
    }

    private void ChangeQualitySettings() {
        string[] qualitySettingsNames = QualitySettings.names;

        // Linear search for the quality level named after the scenario. If none matches, index
        // ends equal to the number of levels; with six levels and no match, 6 is passed to
        // AdjustQuality.
        int index = 0;
        string suffix = string.Empty;
        for (; index < qualitySettingsNames.Length; index++) {
            if (qualitySettingsNames[index].Equals(IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad.QualitySettingsName + suffix)) {
                break;
            }
        }

        IController<GameController>.Instance.UIManager.AdjustQuality(index, true);
    }

    private void AdjustRenderScale() {
        Scenario s = IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad;
        // Uses the scenario's own render scale instead of the fixed 1.5 used for the loading
        // screen.
        IController<GameController>.Instance.UIManager.AdjustRenderScale(RenderScaleAdjustment.GetBestfitRenderScale(s.RenderScale, false));
    }

    public override IEnumerator Exit(GameStateEnum NewState) {

        // Fade Out to Last State and Load Bundle or change the quality
        SoundFade.Instance.FadeOut(0f);
        // Both fades take zero time, so they complete immediately.
        yield return ScreenFade.Instance.FadeOut(0f);

        // Only MENU and INVALID unload the bundle here, after the main camera is disabled.
        if (NewState == GameStateEnum.MENU || NewState == GameStateEnum.INVALID) {
            if (Camera.main) Camera.main.enabled = false;
            yield return StartCoroutine(IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad.UnloadBundle(false));
        }

        yield return null;
    }

    public override void UpdateState() {
        IController<GameController>.Instance.UIManager.UpdateMenu();
    }

}
