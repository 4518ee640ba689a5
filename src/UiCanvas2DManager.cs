using System;
using System.Collections;
using UnityEngine;
using UnityEngine.XR;

/// <summary>
/// Before an Android screen (sign-in, purchase, store page), shows in the headset the message that asks the
/// user to take the phone out of it, then leaves VR; comes back to VR afterwards.
/// </summary>
public class UiCanvas2DManager : IController<UiCanvas2DManager>
{
	public float SecondsToRead = 3f;

	public void TransitionTo2D(Action onSwitched, string messageKey)
	{
		StartCoroutine(TransitionTo2DRoutine(onSwitched, messageKey));
	}

	private IEnumerator TransitionTo2DRoutine(Action onSwitched, string messageKey)
	{
		IController<MessageBoxManager>.Instance.ShowMessageBox(messageKey, SecondsToRead);

		yield return new WaitForSeconds(SecondsToRead);

		XRSettings.enabled = false;
		onSwitched();
	}

	public void TransitionToVR(bool goToMenu = false)
	{
		XRSettings.enabled = true;

		if (goToMenu)
		{
			IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
		}
	}
}
