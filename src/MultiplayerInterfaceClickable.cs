/*
 * Makes one VR list entry clickable: on Start it hooks the sibling VRInteractiveItem, plays Over
 * and Out triggers on the sibling Animator, and raises OnClick with its ID. RoomID lets the list
 * owner find the entry again by room.
 */
using System;
using UnityEngine;

public class MultiplayerInterfaceClickable : MonoBehaviour
{
    public string ID;
    public ulong RoomID;
    public event Action<string> OnClick;

    private VRInteractiveItem VRInteractiveItem;

    private Animator animator;

    private void Start()
    {
        this.VRInteractiveItem = this.GetComponent<VRInteractiveItem>();
        animator = this.GetComponent<Animator>();

        // Without a VRInteractiveItem no handler is hooked and the entry never reacts.
        if (this.VRInteractiveItem != null)
        {
            this.VRInteractiveItem.OnClick += CurrentVRInteractiveItem_OnClick;
            this.VRInteractiveItem.OnOver += CurrentVRInteractiveItem_OnOver;
            this.VRInteractiveItem.OnOut += CurrentVRInteractiveItem_OnOut;
        }
    }

    private void CurrentVRInteractiveItem_OnOut()
    {
        animator.SetTrigger("Out");
    }

    private void CurrentVRInteractiveItem_OnOver()
    {
        animator.SetTrigger("Over");
    }

    private void CurrentVRInteractiveItem_OnClick()
    {
        if (OnClick != null)
        {
            OnClick(this.ID);
        }
    }
}
