/*
 * Crossfades two optional audio sources when the player enters: one fades to silence and stops,
 * the other starts from silence up to its current volume, both over fadeTime.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class TriggerChangeSound : MonoBehaviour
{
	public AudioSource audioTofadeOut;
	public AudioSource audioTofadeIn;
	public float fadeTime = 2f;

	bool isFading;
	/// <summary>
	/// A shared yield, so each step waits for the end of the frame.
	/// </summary>
	YieldInstruction fadeInstruction = new WaitForEndOfFrame();

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			// Ignored while any fade from this trigger is still running.
			if (!isFading)
			{
				if(audioTofadeOut != null)
					StartCoroutine(FadeOut(audioTofadeOut));

				if (audioTofadeIn != null)
					StartCoroutine(FadeIn(audioTofadeIn));
			}
		}
	}

	IEnumerator FadeIn(AudioSource audio)
	{
		float elapsedTime = 0f;
		// The source's volume before the fade is the level it ramps back up to.
		float maxVolume = audio.volume;
		audio.volume = 0f;
		float volume = 0f;
		isFading = true;

		audio.Play();

		while (elapsedTime < fadeTime)
		{
			elapsedTime += Time.deltaTime;
			volume = Mathf.Clamp01(elapsedTime / fadeTime);
			audio.volume = Mathf.Clamp(volume * maxVolume, 0f, maxVolume);

			yield return fadeInstruction;
		}

		isFading = false;
	}

	IEnumerator FadeOut(AudioSource audio)
	{
		float elapsedTime = 0f;
		float volumeInit = audio.volume;
		float volume = 0f;
		isFading = true;

		while (elapsedTime < fadeTime)
		{
			elapsedTime += Time.deltaTime;
			volume = volumeInit * (1f - Mathf.Clamp01(elapsedTime / fadeTime));
			audio.volume = volume;

			yield return fadeInstruction;
		}

		audio.Stop();
		isFading = false;
	}
}
