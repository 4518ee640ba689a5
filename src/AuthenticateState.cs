/*
 * Waits for the Daydream platform manager to finish its first sign-in attempt after the
 * introduction, then moves to the menu. Later entries from any other state reuse the manager
 * cached on that first entry and only start its authentication process again, without changing
 * state here.
 */
using System.Collections;
using UnityEngine;

public class AuthenticateState : GameState {

    private PlatformManagerDaydream googlePlatform;

    private void Awake() {
        State = GameStateEnum.AUTHENTICATE;
    }

    public override IEnumerator Enter(GameStateEnum OldState) {
        if (OldState == GameStateEnum.INTRODUCTION) {

            Debug.Log("[AUTHENTICATE] Google Play Games");

            googlePlatform = (PlatformManagerDaydream)IController<GameController>.Instance.PlatformManager;

            if (googlePlatform) {
                Debug.Log("[AUTHENTICATE] Waiting authenticate...");
                // Suspends the coroutine until the platform manager reports any message type other
                // than NONE; there is no timeout, so the menu is not requested until that report
                // arrives.
                yield return new WaitUntil(() => googlePlatform.CurrentMessageType != PlatformManagerDaydream.MessageType.NONE);
                Debug.Log("[AUTHENTICATE] CurrentMessageType: " + googlePlatform.CurrentMessageType);
            }

            IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
        } else {
            if (googlePlatform) {
                Debug.Log("[AUTHENTICATE] AuthenticationProcess: " + googlePlatform.CurrentMessageType);
                googlePlatform.AuthenticationProcess();
            }
        }
    }

    public override IEnumerator Exit(GameStateEnum NewState) {
        yield return null;
    }

    public override void UpdateState() {

    }
}
