/*
 * Turns a click on the linked VR item into a purchase request by recording this SKU and switching
 * the game to its buying state.
 */
using UnityEngine;

public class BuyInteraction : MonoBehaviour {

    public string SKU;
    public string Price;
    public VRInteractiveItem ButtonInteractiveItem;

    private void Start()
    {
        ButtonInteractiveItem.OnClick += ButtonInteractiveItem_OnClick;
    }

    public void ButtonInteractiveItem_OnClick()
    {
        Debug.Log("[IAP] ButtonInteractiveItem_OnClick");
        // The SKU is set before the state change so the buying state can read it.
        GameController.Instance.CurrentSKUToBuy = SKU;
        GameController.Instance.ChangeState(GameStateEnum.BUYING);
    }

    private void OnDestroy()
    {
        ButtonInteractiveItem.OnClick -= ButtonInteractiveItem_OnClick;
    }
}
