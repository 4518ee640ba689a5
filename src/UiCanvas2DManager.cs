using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;

/// <summary>
/// Leaves VR for a flat canvas that asks the user to take the phone out of the headset before an Android
/// screen (sign-in, purchase, store page), and comes back to VR afterwards.
/// </summary>
public class UiCanvas2DManager : IController<UiCanvas2DManager>
{
	public GameObject Canvas2D;
	public Text MessageText;
	public float SecondsToRead = 3f;

	public void TransitionTo2D(Action onSwitched, string messageKey)
	{
		StartCoroutine(TransitionTo2DRoutine(onSwitched, messageKey));
	}

	private IEnumerator TransitionTo2DRoutine(Action onSwitched, string messageKey)
	{
		XRSettings.enabled = false;
		Canvas2D.SetActive(true);
		MessageText.text = Language.Get(messageKey, MessageText);

		yield return new WaitForSeconds(SecondsToRead);

		onSwitched();
	}

	public void TransitionToVR(bool goToMenu = false)
	{
		Canvas2D.SetActive(false);
		XRSettings.enabled = true;

		if (goToMenu)
		{
			IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
		}
	}
}
