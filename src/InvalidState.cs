/*
 * Shows a corrupted-file message, fades in and waits, then returns to the menu or quits the
 * application when EntitlementFailed is set.
 */
using System.Collections;
using UnityEngine;

public class InvalidState : GameState {

    public bool EntitlementFailed;

    void Awake() {
        State = GameStateEnum.INVALID;
    }

    public override IEnumerator Enter(GameStateEnum OldState) {

        // Show a message box before quits the game
        if (IController<MessageBoxManager>.Instance) {
            IController<MessageBoxManager>.Instance.ShowMessageBox("CORRUPTED_FILE", 3.5f);
        }

		yield return ScreenFade.Instance.FadeIn(1f);
        // Same 3.5 seconds as passed to the message box, counted after the fade in finishes.
        yield return new WaitForSeconds(3.5f);

        if (!EntitlementFailed)
        {

            IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
        }
        else
        {
            // Close it
            Application.Quit();
        }
    }

    public override IEnumerator Exit(GameStateEnum NewState) {
        yield return ScreenFade.Instance.FadeOut(0.5f);
    }

    public override void UpdateState() {

    }
}
