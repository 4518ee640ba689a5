/*
 * Drives the VR multiplayer lobby screen. StartInterface clears old rows and hooks hover and click
 * handlers on the four buttons, and StopInterface clears rows and unhooks the same handlers, so
 * the two must be called in pairs. Hover plays Over and Out triggers and, on three of the buttons,
 * a beep. Clicks are turned into events for the owning multiplayer logic, except Menu, which
 * switches the game state directly. Room rows are kept in ListElements, which this class destroys
 * on clear or by room ID. ShowMessage toggles the status panel and the Cancel button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerInterfaceManager : MonoBehaviour
{
    public GameObject Table;

    public GameObject MessagePanel;
    public GameObject UserLine;
    public Text MessageText;

    public VRInteractiveItem ConnectWithAnyoneButton;
    public VRInteractiveItem ConnectWithFriendButton;
    public VRInteractiveItem MenuButton;
    public VRInteractiveItem CancelButton;

    public Animator ConnectWithAnyoneButtonAnimator;
    public Animator ConnectWithFriendButtonAnimator;
    public Animator MenuButtonAnimator;
    public Animator CancelButtonAnimator;

    public AudioSource BeepSound;

    /// <summary>
    /// These events are raised only when they have listeners; a click with no subscriber does
    /// nothing.
    /// </summary>
    public event Action ConnectWithAnyoneButtonEvent;
    public event Action ConnectWithFriendButtonEvent;
    public event Action CancelButtonEvent;
    /// <summary>
    /// Carries the ID of the clicked room row.
    /// </summary>
    public event Action<string> ConnectButtonEvent;

    /// <summary>
    /// Created lazily by ClearListElements; the rows it holds are destroyed by this class.
    /// </summary>
    private List<GameObject> ListElements;

    /// <summary>
    /// Each call adds another copy of every handler, so calling it twice without StopInterface
    /// makes each hover and click fire twice.
    /// </summary>
    public void StartInterface()
    {
        this.ClearListElements();

        ConnectWithAnyoneButton.OnOver += ConnectWithAnyoneButton_OnOver;
        ConnectWithAnyoneButton.OnOut += ConnectWithAnyoneButton_OnOut;
        ConnectWithAnyoneButton.OnClick += ConnectWithAnyoneButton_OnClick;

        ConnectWithFriendButton.OnOver += ConnectWithFriendButton_OnOver;
        ConnectWithFriendButton.OnOut += ConnectWithFriendButton_OnOut;
        ConnectWithFriendButton.OnClick += ConnectWithFriendButton_OnClick;

        MenuButton.OnOver += MenuButton_OnOver;
        MenuButton.OnOut += MenuButton_OnOut;
        MenuButton.OnClick += MenuButton_OnClick;

        CancelButton.OnOver += CancelButton_OnOver;
        CancelButton.OnOut += CancelButton_OnOut;
        CancelButton.OnClick += CancelButton_OnClick;
    }

    /// <summary>
    /// Removes exactly the handlers StartInterface added, so later button input no longer reaches
    /// this screen.
    /// </summary>
    public void StopInterface()
    {
        this.ClearListElements();

        ConnectWithAnyoneButton.OnOver -= ConnectWithAnyoneButton_OnOver;
        ConnectWithAnyoneButton.OnOut -= ConnectWithAnyoneButton_OnOut;
        ConnectWithAnyoneButton.OnClick -= ConnectWithAnyoneButton_OnClick;

        ConnectWithFriendButton.OnOver -= ConnectWithFriendButton_OnOver;
        ConnectWithFriendButton.OnOut -= ConnectWithFriendButton_OnOut;
        ConnectWithFriendButton.OnClick -= ConnectWithFriendButton_OnClick;

        MenuButton.OnOver -= MenuButton_OnOver;
        MenuButton.OnOut -= MenuButton_OnOut;
        MenuButton.OnClick -= MenuButton_OnClick;

        CancelButton.OnOver -= CancelButton_OnOver;
        CancelButton.OnOut -= CancelButton_OnOut;
        CancelButton.OnClick -= CancelButton_OnClick;
    }

    private void CancelButton_OnClick()
    {
        if (CancelButtonEvent != null)
        {
            CancelButtonEvent();
        }
    }

    private void CancelButton_OnOut()
    {
        CancelButtonAnimator.SetTrigger("Out");
    }

    private void CancelButton_OnOver()
    {
        CancelButtonAnimator.SetTrigger("Over");
    }

    private void ConnectWithFriendButton_OnClick()
    {
        if (ConnectWithFriendButtonEvent != null)
        {
            ConnectWithFriendButtonEvent();
        }
    }

    private void ConnectWithFriendButton_OnOut()
    {
        ConnectWithFriendButtonAnimator.SetTrigger("Out");
    }

    /// <summary>
    /// BeepSound is optional; the Cancel button never beeps.
    /// </summary>
    private void ConnectWithFriendButton_OnOver()
    {
        if (BeepSound != null)
        {
            BeepSound.Play();
        }

        ConnectWithFriendButtonAnimator.SetTrigger("Over");
    }

    private void ConnectWithAnyoneButton_OnClick()
    {
        if (ConnectWithAnyoneButtonEvent != null)
        {
            ConnectWithAnyoneButtonEvent();
        }
    }

    private void ConnectWithAnyoneButton_OnOut()
    {
        ConnectWithAnyoneButtonAnimator.SetTrigger("Out");
    }

    private void ConnectWithAnyoneButton_OnOver()
    {
        if (BeepSound != null)
        {
            BeepSound.Play();
        }

        ConnectWithAnyoneButtonAnimator.SetTrigger("Over");
    }

    private void MenuButton_OnClick()
    {
        // Leaves the lobby through the game state machine instead of raising an event.
        IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
    }

    private void MenuButton_OnOut()
    {
        MenuButtonAnimator.SetTrigger("Out");
    }

    private void MenuButton_OnOver()
    {
        if (BeepSound != null)
        {
            BeepSound.Play();
        }

        MenuButtonAnimator.SetTrigger("Over");
    }

    /// <summary>
    /// Empty text hides the panel and skips translation; otherwise the key is translated through
    /// Language.Get with the target Text passed along. Cancel visibility is set independently.
    /// </summary>
    public void ShowMessage(string text, bool showCancel)
    {
        Debug.Log("Show Message: " + text);
        MessagePanel.SetActive(text != string.Empty);
        MessageText.text = text == string.Empty ? string.Empty : Language.Get(text, MessageText);
        CancelButton.gameObject.SetActive(showCancel);
    }

    /// <summary>
    /// Safe to call before any row exists, because it creates the list first; each row is destroyed
    /// before the list is emptied.
    /// </summary>
    public void ClearListElements()
    {
        if (this.ListElements == null)
        {
            this.ListElements = new List<GameObject>();
        }

        for (int i = 0; i < this.ListElements.Count; i++)
        {
            Destroy(this.ListElements[i]);
        }

        this.ListElements.Clear();
    }

    /// <summary>
    /// Destroys and drops rows whose clickable has the given RoomID; it does nothing until
    /// ClearListElements has created the list.
    /// </summary>
    public void RemoveLineFromTable(ulong roomID)
    {
        if (this.ListElements != null)
        {
            MultiplayerInterfaceClickable multiplayerInterfaceClickableAux;
            for (int i = 0; i < this.ListElements.Count; i++)
            {
                multiplayerInterfaceClickableAux = this.ListElements[i].GetComponentInChildren<MultiplayerInterfaceClickable>();
                if (multiplayerInterfaceClickableAux.RoomID == roomID)
                {
                    Destroy(this.ListElements[i]);
                    this.ListElements.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Relays a row's clicked ID to ConnectButtonEvent listeners.
    /// </summary>
    private void MultiplayerInterfaceClickable_OnClick(string ID)
    {
        if (this.ConnectButtonEvent != null)
        {
            ConnectButtonEvent(ID);
        }
    }
}
