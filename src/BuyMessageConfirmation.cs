/*
 * Drives a confirmation panel with a top line, a message, and Buy and Cancel buttons. Callers set
 * TopMessageToShow, MessageTextToShow and ShowButton first, then call Show, which copies them into
 * the UI and fires the panel's Show animation trigger. Hovering over either button fires its Over
 * trigger and plays a quiet beep. Clicking either button hides the panel and sends the game to the
 * MENU state. An isShowing flag keeps Hide from firing its trigger twice.
 */
using System;
using UnityEngine;

using UnityEngine.UI;

public class BuyMessageConfirmation : IController<BuyMessageConfirmation>
{
    public Text TopMessageText;
    public Text MessageText;
    
    public Button BuyButton;
    public VRInteractiveItem BuyButtonInteractiveItem;
    public Animator BuyButtonAnimatorController;

    public Button CancelButton;
    public VRInteractiveItem CancelButtonInteractiveItem;
    public Animator CancelButtonAnimatorController;

    public AudioClip BeepSound;

    /// <summary>
    /// These values are written by the setters and reach the UI only when Show runs, so changes
    /// made after Show stay hidden until the next Show.
    /// </summary>
    private string topMessageToShow;
    private string messageTextToShow;
    private bool showButton;

    private Animator animatorController;
 
    private bool isShowing;

	public string TopMessageToShow
	{
		set
		{
			topMessageToShow = value;
		}
	}

	public string MessageTextToShow
	{
		set
		{
			messageTextToShow = value;
		}
	}

    public bool ShowButton
    {
        set
        {
            showButton = value;
        }
    }


    [Serializable]
    private class PurchaseDetails
    {
        public string subject;
        public string body;
        public string order_id;
        public string pay_code;
        public string goods_tag;
    }


    private void Start()
    {
        BuyButtonInteractiveItem.OnClick += BuyButtonInteractiveItem_OnClick;
        BuyButtonInteractiveItem.OnOver  += BuyButtonInteractiveItem_OnOver;
        BuyButtonInteractiveItem.OnOut += BuyButtonInteractiveItem_OnOut;

        CancelButtonInteractiveItem.OnClick += CancelButtonInteractiveItem_OnClick;
		CancelButtonInteractiveItem.OnOver += CancelButtonInteractiveItem_OnOver;
		CancelButtonInteractiveItem.OnOut += CancelButtonInteractiveItem_OnOut;
 
        // animatorController is assigned only here, so Show and Hide need Start to have run first.
        animatorController = GetComponent<Animator>();
        isShowing = false;
    }

    #region BUTTONS BUY
    public void BuyButtonInteractiveItem_OnOut()
    {
        BuyButtonAnimatorController.SetTrigger("Out");
    }

    public void BuyButtonInteractiveItem_OnOver()
    {
        BuyButtonAnimatorController.SetTrigger("Over");
        AudioSource.PlayClipAtPoint(BeepSound, BuyButtonAnimatorController.gameObject.transform.position, 0.2f);
    }

    public void BuyButtonInteractiveItem_OnClick()
    {
        Debug.Log("[BUY_MESSAGE_CONFIRM] BuyButtonInteractiveItem_OnClick");

        //Close the window
        Hide();
        GameController.Instance.ChangeState(GameStateEnum.MENU);
    }
    #endregion

    #region BUTTONS CANCEL
	public void CancelButtonInteractiveItem_OnOut()
	{
        CancelButtonAnimatorController.SetTrigger("Out");
	}

	public void CancelButtonInteractiveItem_OnOver()
	{
        CancelButtonAnimatorController.SetTrigger("Over");
        AudioSource.PlayClipAtPoint(BeepSound, CancelButtonAnimatorController.gameObject.transform.position, 0.2f);
    }

	public void CancelButtonInteractiveItem_OnClick()
	{
        Debug.Log("[BUY_MESSAGE_CONFIRM] CancelButtonInteractiveItem_OnClick");

        //Close the window
        Hide();
        GameController.Instance.ChangeState(GameStateEnum.MENU);
	}
	#endregion

	public void Show()
    {
        Debug.Log("[BUY_MESSAGE_CONFIRM] Show Message Confirmation: Show");
        //Set up the top text with language
        TopMessageText.text = topMessageToShow;

        //Set up the mesagge with language
        MessageText.text = messageTextToShow;
        

        // One flag controls both buttons, so the panel shows both or neither; with false it acts
        // as a plain message.
        BuyButton.gameObject.SetActive(showButton);
        CancelButton.gameObject.SetActive(showButton);

        animatorController.SetTrigger("Show");

        isShowing = true;
    }

    public void Hide()
    {
        // This guard stops a second Hide, such as one from a click plus one from a caller, from
        // firing the Hide trigger again.
        if (isShowing)
        {
            Debug.Log("[BUY_MESSAGE_CONFIRM] Show Message Confirmation: Hide");

            animatorController.SetTrigger("Hide");

            isShowing = false;
        }
    }
}
