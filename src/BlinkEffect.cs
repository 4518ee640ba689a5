using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A flash over the view through ScreenFade's overlay: the flash material shows, and after fadeOutDelay
/// the fade material is back and the overlay hides.
/// </summary>
public class BlinkEffect : IController<BlinkEffect>
{
	public Material preferredMaterial;
	public float fadeOutDelay = 0.5f;

	public void Blink(Action onFlash = null, Action onFinished = null)
	{
		StartCoroutine(BlinkRoutine(onFlash, onFinished));
	}

	private IEnumerator BlinkRoutine(Action onFlash, Action onFinished)
	{
		ScreenFade.Instance.SetMaterial(preferredMaterial, true);
		if (onFlash != null)
		{
			onFlash();
		}

		yield return new WaitForSeconds(fadeOutDelay);

		ScreenFade.Instance.SetMaterial();
		if (onFinished != null)
		{
			onFinished();
		}
	}
}
