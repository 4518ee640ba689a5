/*
 * Starts a store purchase or restore on entry, or, without an internet connection, queues a
 * translated message with a five-second close time for the menu and returns there.
 */
using System.Collections;
using UnityEngine;

public class BuyingState : GameState {

    public bool IsRestoring;

    private void Awake() {
        State = GameStateEnum.BUYING;
    }

    public override IEnumerator Enter(GameStateEnum OldState) {

        yield return Resources.UnloadUnusedAssets();

        if (WebConnection.HasInternetConnection()) {
            Debug.Log("[IAP] Current Scenario to Buy " + IController<GameController>.Instance.CurrentSKUToBuy);

            // IsRestoring is a one-shot flag cleared before Restore runs, so the next entry buys
            // CurrentSKUToBuy unless the flag is set again.
            if (IsRestoring) {
                IsRestoring = false;
                InAppPurchaseManagerDaydream googlePlatform = (InAppPurchaseManagerDaydream)IController<GameController>.Instance.InAppPurchasedManager;
                googlePlatform.Restore();
            } else {
                IController<GameController>.Instance.InAppPurchasedManager.InitiatePurchase(IController<GameController>.Instance.CurrentSKUToBuy);
            }
        }
        else {
            Debug.Log("[IAP] You don't have Internet Connection.");
            // MenuState shows this message when entered from BUYING and then clears it.
            IController<GameController>.Instance.MessageToShowOnMenuEnter = Language.Get("MESSAGE_CONNECT_INTERNET_02");
            IController<GameController>.Instance.MessageToShowOnMenuEnterTimeToClose = 5.0f;
            IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
        }
    }

    public override IEnumerator Exit(GameStateEnum NewState) {
        yield return ScreenFade.Instance.FadeOut(0.0f);
    }

    public override void UpdateState() {

    }
}
