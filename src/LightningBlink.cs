/*
 * Simulates lightning by flashing a float property on the skybox material. After a random wait
 * between minTimeToPlay and maxTimeToPlay, Blink runs several fades toward random targets, and
 * each fade then returns to the value read at Start. It then plays a random clip and picks the
 * next wait. isFading, set while a fade runs, keeps Update from starting another Blink during it,
 * and OnDestroy writes the starting value back to the material.
 */
using UnityEngine;
using System.Collections;

public class LightningBlink : MonoBehaviour
{
	public AudioClip[] clips;
	AudioSource	audio;
	public Material	skybox;
	float	emission;
	bool	isFading	= false;
	
	public float	minTimeToPlay	= 20;
	public float	maxTimeToPlay	= 60;
	/// <summary>
	/// Zero until the first strike, so the first Blink starts as soon as Time.time exceeds zero.
	/// </summary>
	float timeToPlay				= 0;
	float lastTimeToplay			= 0;
	public string	paramName	= "_AtmosphereThickness";
	float	initExposure;
	
	void Start ()
	{
		audio				= GetComponent <AudioSource>();
		if (skybox == null) {
			skybox			= RenderSettings.skybox;
		}
		// Saved so each flash can return the property to this value and OnDestroy can restore it.
		initExposure		= skybox.GetFloat (paramName);;
	}
	
	void Update ()
	{
		if (!isFading && Time.time - lastTimeToplay > timeToPlay) {
			StartCoroutine (Blink ());
		}
	}
	
	IEnumerator Blink ()
	{
		// The integer overload of Random.Range excludes the max, so there are 2 to 4 flashes.
		int	timesToBlink	= Random.Range (2, 5);
		for (int i = 0; i < timesToBlink; i++) {
			// ambient is passed as the fade time in seconds and intensity as the target value.
			float ambient	= Random.Range (0.25f, 0.5f);
			float intensity	= Random.Range (0f, 1f);
			yield return StartCoroutine (UpdateFade (ambient, intensity));
		}
		
		if (audio && clips.Length > 0) {
			// Because the integer Range excludes the max, the index is always valid for a
			// non-empty array.
			audio.PlayOneShot (clips [Random.Range (0, clips.Length)]);
		}
		
		lastTimeToplay	= Time.time;
		timeToPlay		= Random.Range (minTimeToPlay, maxTimeToPlay);
	}
	
	IEnumerator UpdateFade (float fadeTime, float targetValue)
	{
		isFading = true;
		
		if (fadeTime == 0) {
			skybox.SetFloat (paramName, targetValue);
			yield return null;
		}
		
		float interval = 1.0f / fadeTime;
		float timeToGo = 0f;
		
		
		float alphaInitialValue		= skybox.GetFloat (paramName);
		float alphaActualValue		= alphaInitialValue;
		
		while (timeToGo < 1) {
			if (alphaActualValue != targetValue) {
				alphaActualValue = Mathf.Lerp (alphaInitialValue, targetValue , timeToGo);
				alphaActualValue = float.IsNaN (alphaActualValue) ? 0 : alphaActualValue;
				skybox.SetFloat (paramName, alphaActualValue);
			}
			
			timeToGo += interval * Time.deltaTime;
			yield return null;
		}

		// Refreshes environment lighting from the skybox at the flash peak, and again at the end
		// after the value is restored.
		DynamicGI.UpdateEnvironment ();
		timeToGo				= 0f;
		alphaInitialValue		= skybox.GetFloat (paramName);
		alphaActualValue		= alphaInitialValue;
		// The second phase fades from the reached value back to the starting value over the same
		// duration.
		targetValue				= initExposure;
		
		while (timeToGo < 1) {
			if (alphaActualValue != targetValue) {
				alphaActualValue = Mathf.Lerp (alphaInitialValue, targetValue , timeToGo);
				alphaActualValue = float.IsNaN (alphaActualValue) ? 0 : alphaActualValue;
				skybox.SetFloat (paramName, alphaActualValue);
			}
			
			timeToGo += interval * Time.deltaTime;
			yield return null;
		}
		skybox.SetFloat (paramName, initExposure);
		isFading	= false;
		DynamicGI.UpdateEnvironment ();
	}
	
	void OnDestroy ()
	{
		if (skybox != null) {
			skybox.SetFloat (paramName, initExposure);
		}
	}
}
