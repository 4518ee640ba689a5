/*
 * A checkpoint trigger whose child sprite flags start hidden. On the first player entry it marks
 * itself checked, reports its transform to CheckpointController and plays its AudioSource. It also
 * flashes the camera's AmplifyColorBase exposure from 5 back to the value read in Start, then
 * removes itself. Setting AlreadyChecked to true fades the flags out over one second.
 */
using UnityEngine;
using System.Collections;
using ZenFulcrum.Track;

public class TriggerCheckpoint : MonoBehaviour
{
	private AmplifyColorBase colorFx;
	private float bloomFxOriginalIntensity;
	private bool alreadyChecked;
	SpriteRenderer[] renderers;
	public bool AlreadyChecked { get => alreadyChecked; set
		{
			alreadyChecked = value;
			if (alreadyChecked)
			{
				HideVisualFlags(1.0f);
			}
		} }

	YieldInstruction fadeInstruction = new WaitForEndOfFrame();

	private void Awake()
	{
		renderers = transform.GetComponentsInChildren<SpriteRenderer>();
		HideVisualFlags();
	}

	void Start()
	{
		this.colorFx = IController<PlayerStarter>.Instance.Player.MainCamera.GetComponent<AmplifyColorBase>();
		if (colorFx)
		{
			this.bloomFxOriginalIntensity = colorFx.Exposure;
		}
	}

    /// <summary>
    /// Mathf.Lerp clamps the elapsed time to 1, so the exposure moves linearly over about a second
    /// and its last frame lands on the original value. With target 5 and original 1, it is 4 after
    /// 0.25 s.
    /// </summary>
    IEnumerator RetriveOriginalIntensity(float target)
	{
		float elapsedTime = 0;
		float intensity = 0;
		while (elapsedTime < 1f)
		{
			elapsedTime += Time.deltaTime;
			intensity = Mathf.Lerp(target, bloomFxOriginalIntensity, elapsedTime);
			colorFx.Exposure = intensity;
			yield return null;
		}

		Destroy(this);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && !AlreadyChecked)
		{
			Debug.Log("Trigger Checkpoint");

			// verify if cart is available
			bool hasToCheck = true;
			SnapToTrack targetTrack = transform.GetComponent<SnapToTrack>();
			// If this object has a SnapToTrack and the cart is off the track, the entry is ignored
			// and the checkpoint stays unchecked for a later pass.
			if (targetTrack && IController<PlayerStarter>.Instance.Player.Cart.IsRemovedFromTrack )
			{
				hasToCheck = false;
			}

			if (hasToCheck)
			{
				AlreadyChecked = true;
				IController<CheckpointController>.Instance.CheckThePoint(transform);

				AudioSource audioSource = GetComponent<AudioSource>();
				if (audioSource)
				{
					audioSource.Play();
				}
			
				if (colorFx)
				{
					Debug.Log("Bloom!");
					StartCoroutine(RetriveOriginalIntensity(5));
				}
			}
		}
	}

	public void HideVisualFlags(float fadeTime = 0)
	{
		if (renderers == null) return;

		for (int i = 0; i < renderers.Length; i++)
		{
			StartCoroutine(FadeOut(renderers[i], fadeTime));
		}
	}

	public void ShowVisualFlags(float fadeTime = 0)
	{
		if (renderers == null) return;

		for (int i = 0; i < renderers.Length; i++)
		{
			StartCoroutine(FadeIn(renderers[i], fadeTime));
		}
	}

	IEnumerator FadeIn(SpriteRenderer renderer, float fadeTime)
	{
		renderer.enabled = true;

		float elapsedTime = 0;
		Color color = renderer.color;
		// With a fadeTime of 0 the loop is skipped. FadeIn then only enables the renderer and
		// leaves its alpha as it was, while FadeOut disables it at once, which Awake relies on.
		while (elapsedTime < fadeTime)
		{
			elapsedTime += Time.deltaTime;
			color.a = Mathf.Clamp01(elapsedTime / fadeTime);
			renderer.color = color;
			yield return fadeInstruction;
		}
	}

	IEnumerator FadeOut(SpriteRenderer renderer, float fadeTime)
	{
		float elapsedTime = 0;
		Color color = renderer.color;
		while (elapsedTime < fadeTime)
		{
			elapsedTime += Time.deltaTime;
			color.a = 1 - Mathf.Clamp01(elapsedTime / fadeTime);
			renderer.color = color;
			yield return fadeInstruction;
		}

		renderer.enabled = false;
	}
}
