/*
 * Makes a Light flicker by chaining short random fades. Whenever no fade is running, Update starts
 * a coroutine that lerps intensity toward a random value between minRange and maxRange over 0.1 to
 * 0.25 seconds.
 */
using UnityEngine;
using System.Collections;

public class LightBlinking : MonoBehaviour
{
	private Light			lightComponent;
	private bool			isFading	= false;
	public float			minRange = .5f;
	public float			maxRange = 3f;
	
	void Awake () {
		lightComponent	= GetComponent <Light>();
	}
	
	void Update () {
		if (!isFading) {
			float time	= Random.Range (0.1f, 0.25f);
			float range	= Random.Range (minRange, maxRange);
			StartCoroutine (UpdateFade (time, range));
		}
	}
	
	IEnumerator UpdateFade (float fadeTime, float targetValue)
	{
		// Set before the first yield so the next Update does not start a second, overlapping fade.
		isFading = true;
		
		if (fadeTime == 0) {
			lightComponent.intensity	= targetValue;
			yield return null;
		}
		
		// timeToGo grows by deltaTime/fadeTime each frame, so it reaches 1 after about fadeTime
		// seconds; a 0.2 s fade advances 5 per second.
		float interval = 1.0f / fadeTime;
		float timeToGo = 0f;
		
		
		float alphaInitialValue		= lightComponent.intensity;
		float alphaActualValue		= alphaInitialValue;
		
		while (timeToGo < 1) {
			if (alphaActualValue != targetValue) {
				alphaActualValue = Mathf.Lerp (alphaInitialValue, targetValue , timeToGo);
				alphaActualValue = float.IsNaN (alphaActualValue) ? 0 : alphaActualValue;
				lightComponent.intensity	= alphaActualValue;
			}
			
			timeToGo += interval * Time.deltaTime;
			yield return null;
		}
		
		isFading	= false;
	}
}
