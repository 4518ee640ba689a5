/*
 * Holds slow-motion tuning and state for the shooter controller, which stores it as a field, calls
 * Start and Stop when slow input toggles, and calls UpdateStamina every late update. Start and
 * Stop play a sound and set Time.timeScale, copying it to the pitch of each AudioSource gathered
 * by AudioSourcesConfig. AudioSourcesConfig must run first, since it creates AudioSourceFx.
 */
using Extensions;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct SlowMotionProperties
{
	public float MaxTime;
	public float Cooldown;
	public float FullRechargeTime;

	public AudioClip SoundFx_Start;
	public AudioClip SoundFx_Stop;

	public float Stamina;
	[HideInInspector]
	public List<AudioSource> AudioSources;
	[HideInInspector]
	public AudioSource AudioSourceFx;

	public void Start()
	{
		Debug.Log("Start SlowMotion.");
		IController<SlowMotionHUD>.Instance.UpdateCooldown(Cooldown, MaxTime);
		AudioSourceFx.PlayOneShot(SoundFx_Start);
		UpdateTimeScale(true);
	}

	public void Stop()
	{
		Debug.Log("Stop SlowMotion.");
		AudioSourceFx.PlayOneShot(SoundFx_Stop);
		UpdateTimeScale(false);
	}

	void UpdateTimeScale(bool input)
	{
		// Slower as the cart goes faster: speed 10 or less gives 0.5, MaxTargetSpeed or more gives
		// 0.15; e.g. max 30 at speed 20 gives 0.325.
		Time.timeScale = input ? Mathf.Lerp(.5f, .15f, Mathf.InverseLerp(10, IController<PlayerStarter>.Instance.Player.Cart.MaxTargetSpeed, IController<PlayerStarter>.Instance.Player.Cart.GetVelocity().magnitude)) : 1;
		Debug.Log("UpdateSlowmotion: " + input + ", " + Time.timeScale);

		if (AudioSources != null && AudioSources.Count > 0)
		{
			for (int i = 0; i < AudioSources.Count; i++)
			{
				if (AudioSources[i] != null)
					AudioSources[i].pitch = Time.timeScale;
				else
				{
					Debug.Log("Removing a removed AudioSource");
					// Destroyed sources are dropped, and i-- keeps the next element from being
					// skipped.
					AudioSources.RemoveAt(i);
					i--;
				}
			}
		}
	}

	public void UpdateStamina()
	{
		if (IController<TargetShooterController>.Instance.LastSlowInput)
			Stamina -= Time.unscaledDeltaTime;
		else
			Stamina += Time.unscaledDeltaTime / (FullRechargeTime / MaxTime);

		Stamina = Mathf.Clamp(Stamina, 0, MaxTime);
		// Running out forces slow motion off through the controller's SlowInput setter.
		if (Stamina == 0)
			IController<TargetShooterController>.Instance.SlowInput = false;

		IController<SlowMotionHUD>.Instance.UpdateStamina(Stamina, MaxTime);
	}

	public void AudioSourcesConfig()
	{
		UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
		var rootObjects = scene.GetRootGameObjects();

		AudioSources = new List<AudioSource>();

		for (int i = 0; i < rootObjects.Length; i++)
		{
			AudioSources.AddRange(rootObjects[i].GetComponentsInChildren<AudioSource>(true));
		}

		AudioSourceFx = IController<TargetShooterController>.Instance.gameObject.AddComponent<AudioSource>();
	}
}
