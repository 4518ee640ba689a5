/*
 * Fades AudioListener.volume, or one AudioSource's volume when one is given, linearly over time in
 * coroutines run on a single shared instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundFade : MonoBehaviour
{
	private static SoundFade instance = null;

	private bool isDestroing = false;
    
	public float fadeTime = 2f;

	/// <summary>
	/// Created on demand on the main camera's GameObject, and null while no main camera exists.
	/// </summary>
	public static SoundFade Instance
	{
		get
		{
			if (instance == null && Camera.main != null)
			{
				instance = Camera.main.gameObject.AddComponent<SoundFade>();
			}
			return instance;
		}
	}

	private void Awake()
	{
		if (instance != null)
		{
			// A second instance removes only its own component.
			UnityEngine.Object.Destroy(this);
		}
		else
		{
			instance = this;
		}
	}

	private void OnDestroy()
	{
		isDestroing = true;
		StopAllCoroutines();
	}

	/// <summary>
	/// A time of zero starts a coroutine whose loop never runs, so the volume is left unchanged.
	/// </summary>
	public Coroutine FadeIn(float time = 1f, AudioSource source = null)
	{
		if (isDestroing)
		{
			return null;
		}
		fadeTime = time;
		return StartCoroutine(FadeIn(source));
	}

	private IEnumerator FadeIn(AudioSource source = null)
	{
		float elapsedTime = 0f;
		float volume = 0f;
		while (elapsedTime < fadeTime)
		{
			elapsedTime += Time.deltaTime;
			// Volume rises from 0 to 1. For example, with a fade time of 2 and 0.5 s elapsed, the
			// volume is 0.25.
			volume = Mathf.Clamp01(elapsedTime / fadeTime);
			if (source == null)
			{
				AudioListener.volume = volume;
			}
			else
			{
				source.volume = volume;
			}
			yield return null;
		}
	}

	public Coroutine FadeOut(float time = 1f, AudioSource source = null)
	{
		if (isDestroing)
		{
			return null;
		}
		fadeTime = time;
		return StartCoroutine(FadeOut(source));
	}

	private IEnumerator FadeOut(AudioSource source = null)
	{
		float elapsedTime = 0f;
		float volume = AudioListener.volume;
		while (elapsedTime < fadeTime)
		{
			elapsedTime += Time.deltaTime;
			// The ramp runs from 1 down to 0 whatever the starting volume was.
			volume = 1f - Mathf.Clamp01(elapsedTime / fadeTime);
			if (source == null)
			{
				AudioListener.volume = volume;
			}
			else
			{
				source.volume = volume;
			}
			yield return null;
		}
	}
}
