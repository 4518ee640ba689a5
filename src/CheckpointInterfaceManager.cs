/*
 * Runs the checkpoint menu in VR, which has Play, Restart and Menu buttons driven by
 * VRInteractiveItem events. Start attaches the handlers only when a CheckpointController instance
 * exists, and it uses that controller's LastCheckpoint to decide between the Play and Continue
 * forms and whether Restart is shown. A hover plays the optional beep and fires the button's
 * "Over" animator trigger, and leaving the button fires "Out". Play and Menu switch the
 * GameController state straight away. Restart first fades the screen, then clears every
 * checkpoint's saved PlayerPrefs key, then switches to LOADING.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Analytics;

public class CheckpointInterfaceManager : MonoBehaviour
{
	public VRInteractiveItem PlayVRInteractiveItem;
	public VRInteractiveItem RestartVRInteractiveItem;
	public VRInteractiveItem MenuVRInteractiveItem;

	public Animator PlayAnimator;
	public Animator RestartAnimator;
	public Animator MenuAnimator;

	public Text PlayText;

	public Image PlayImage;
	public Sprite ContinueImage;

	public AudioSource BeepSound;

	public GameObject UserLine;

	public GraphicRaycaster graphicRaycaster;
	// Use this for initialization
	void Start()
	{
		// This is turned off before the controller check, so the raycaster is disabled even when
		// Start returns early.
		graphicRaycaster.enabled = false;

		// Without a checkpoint controller no handlers are attached, so the buttons raise their
		// events to no listeners.
		if (IController<CheckpointController>.Instance == null)
			return;

		PlayVRInteractiveItem.OnClick += PlayVRInteractiveItem_OnClick;
		PlayVRInteractiveItem.OnOver += PlayVRInteractiveItem_OnOver;
		PlayVRInteractiveItem.OnOut += PlayVRInteractiveItem_OnOut;
		// A non-null LastCheckpoint means progress was saved, so the label reads "CONTINUE" and
		// the next check swaps in the continue sprite.
		PlayText.text = IController<CheckpointController>.Instance.LastCheckpoint != null ? "CONTINUE" : "PLAY";

		if(IController<CheckpointController>.Instance.LastCheckpoint != null)
		{
			PlayImage.sprite = ContinueImage;
		}

		// Only has restart button if has already started journey
		if (IController<CheckpointController>.Instance.LastCheckpoint != null)
		{
			// The Restart handlers are attached only in this branch; while the button is hidden it
			// never gets them.
			RestartVRInteractiveItem.gameObject.SetActive(true);
			RestartVRInteractiveItem.OnClick += RestartVRInteractiveItem_OnClick;
			RestartVRInteractiveItem.OnOver += RestartVRInteractiveItem_OnOver;
			RestartVRInteractiveItem.OnOut += RestartVRInteractiveItem_OnOut;
		}
		else
		{
			RestartVRInteractiveItem.gameObject.SetActive(false);
		}

		MenuVRInteractiveItem.OnClick += MenuVRInteractiveItem_OnClick;
		MenuVRInteractiveItem.OnOver += MenuVRInteractiveItem_OnOver;
		MenuVRInteractiveItem.OnOut += MenuVRInteractiveItem_OnOut;
	}

	public void LoadLeaderboard()
    {

    }


	public void MenuVRInteractiveItem_OnOut()
	{
		MenuAnimator.SetTrigger("Out");
	}

	public void MenuVRInteractiveItem_OnOver()
	{
		// The beep is optional; with no AudioSource assigned the hover is silent, but the animator
		// trigger still fires.
		if (BeepSound != null)
			BeepSound.Play();

		MenuAnimator.SetTrigger("Over");
	}

	public void MenuVRInteractiveItem_OnClick()
	{
		IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
	}

	public void RestartVRInteractiveItem_OnOut()
	{
		RestartAnimator.SetTrigger("Out");
	}

	public void RestartVRInteractiveItem_OnOver()
	{
		if (BeepSound != null)
			BeepSound.Play();

		RestartAnimator.SetTrigger("Over");
	}

	public void RestartVRInteractiveItem_OnClick()
	{
		StartCoroutine(RestartVRInteractiveItemCoroutine());
	}

	IEnumerator RestartVRInteractiveItemCoroutine()
	{
		// The fade finishes before any progress is cleared, so the keys are deleted and the state
		// changes behind a dark screen.
		yield return ScreenFade.Instance.FadeOut(0.5f);

		foreach (CheckpointController.Checkpoint checkpoint in IController<CheckpointController>.Instance.Checkpoints)
		{
			// This deletes the saved key of every checkpoint the controller lists before the
			// LOADING state is requested.
			PlayerPrefs.DeleteKey(checkpoint.PlayerPrefKey);
		}

		IController<GameController>.Instance.ChangeState(GameStateEnum.LOADING);
	}

	public void PlayVRInteractiveItem_OnOut()
	{
		PlayAnimator.SetTrigger("Out");
	}

	public void PlayVRInteractiveItem_OnOver()
	{
        if (BeepSound != null)
			BeepSound.Play();

		PlayAnimator.SetTrigger("Over");
	}

	public void PlayVRInteractiveItem_OnClick()
	{
		IController<GameController>.Instance.ChangeState(GameStateEnum.PLAYING);
	}

}
