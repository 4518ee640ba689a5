using System.Collections;
using UnityEngine;

public class IntroductionState : GameState {

    public static readonly string SCENE_NAME = "Introduction";
    public static bool ShowingIntro = false;

    private void Awake() {
        State = GameStateEnum.INTRODUCTION;
    }

    public override IEnumerator Enter(GameStateEnum OldState) {

        ShowingIntro = true;

        yield return StartCoroutine(LoadScene(SCENE_NAME, false));

        IController<GameController>.Instance.UIManager.AdjustRenderScale(RenderScaleAdjustment.GetBestfitRenderScale(1.5f, true));
        IController<GameController>.Instance.UIManager.AdjustQuality(0, true);
        SoundFade.Instance.FadeIn(1.0f);
        yield return ScreenFade.Instance.FadeIn(0);

#if !UNITY_EDITOR
        if (!Debug.unityLogger.logEnabled) {
            if (IController<IntroductionVideos>.Instance) {
                if (IController<IntroductionVideos>.Instance.videos.Length == 0) {
                    yield return new WaitForSeconds((float)IController<IntroductionVideos>.Instance.player.clip.length);
                }
                else {
                    foreach (UnityEngine.Video.VideoClip clip in IController<IntroductionVideos>.Instance.videos) {
                        IController<IntroductionVideos>.Instance.player.clip = clip;
                        IController<IntroductionVideos>.Instance.player.EnableAudioTrack(0, true);
                        IController<IntroductionVideos>.Instance.player.SetTargetAudioSource(0, IController<IntroductionVideos>.Instance.audio);
                        IController<IntroductionVideos>.Instance.player.Play();
                        yield return new WaitForSeconds((float)clip.length);
                    }
                }
            }
        }
        else {
            Debug.Log("Log was enabled, so don't Play introduction.");
        }
#endif

        Debug.Log("INTRODUCTION changing to AUTHENTICATE");
        IController<GameController>.Instance.ChangeState(GameStateEnum.AUTHENTICATE);
        ShowingIntro = false;
    }

    public override IEnumerator Exit(GameStateEnum NewState) {
        SoundFade.Instance.FadeOut(0.5f);
        yield return ScreenFade.Instance.FadeOut(0.5f);
    }

    public override void UpdateState() {
        
    }
}
