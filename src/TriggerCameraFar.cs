/*
 * Toggles the player's view between two settings each time the player triggers it: the first time
 * it applies the inspector fog, skybox and culling values, the next time it restores the values
 * captured just before that first use, and so on. DoAction picks the set into the ToUse fields,
 * switches fog and skybox at once, and starts FogTransition. FogTransition fades fog distances,
 * density and color over transitionTime, and sets far clip and per-layer cull distances before the
 * fade when the far plane grows, otherwise after it. Camera clear flags and background color go
 * through ScreenFade.
 */
using Extensions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TriggerCameraFar : TriggerOptimization
{
	public TriggerCameraFar Previous;
	public bool enableFog = true;
	public float transitionTime = 2.0f;
	public Color newColor = new Color(0.325490206480026f, 0.4196078479290009f, 0.325490206480026f);
	public float newStartDistance;
	public float newEndDistance = 100.0f;
	public float newFar = 150.0f;
	public float newSmallObjectsFar = 50.0f;
	public float newFarObjectsFar = 500.0f;
	public bool changeCameraFar;
	public bool excludeSkybox;
	public Material setSkybox;
	public float newFogDensity = 0.03f;

	/// <summary>
	/// Set once CopyPreviousValues has run, so the Previous values are captured only on the first
	/// trigger.
	/// </summary>
	bool alreadyGotPrevious;

	/// <summary>
	/// Scene state captured before the first trigger, applied on every second trigger.
	/// </summary>
	bool enableFogPrevious;
	float transitionTimePrevious;
	Color newColorPrevious;
	float newStartDistancePrevious;
	float newEndDistancePrevious;
	bool changeCameraFarPrevious;
	float newFarPrevious;
	float newSmallObjectsFarPrevious;
	float newFarObjectsFarPrevious;
	bool excludeSkyboxPrevious;
	Material setSkyboxPrevious;
	float newFogDensityPrevious;

	/// <summary>
	/// Set chosen by the current DoAction; FogTransition reads them every frame, so a new trigger
	/// during a fade retargets it.
	/// </summary>
	bool enableFogToUse;
	float transitionTimeToUse;
	Color newColorToUse;
	float newStartDistanceToUse;
	float newEndDistanceToUse;
	bool changeCameraFarToUse;
	float newFarToUse;
	float newSmallObjectsFarToUse;
	float newFarObjectsFarToUse;
	bool excludeSkyboxToUse;
	Material setSkyboxToUse;
	float newFogDensityToUse;

	/// <summary>
	/// Every camera under the player's main camera, including itself, found in Start.
	/// </summary>
	Camera[] cameras;

	void Awake()
	{

	}

	// Use this for initialization
	void Start()
	{
		AlreadyInitialized = true;

		cameras = IController<PlayerStarter>.Instance.Player.MainCamera.GetComponentsInChildren<Camera>();
		Debug.Log("TriggerCameraFar Cameras Count: " + cameras.Length);
	}

	public override void DoAction(Transform other, bool fromCheckpoint)
	{
		if (!other.CompareTag("Player") || !VerifyConditions())
			return;

		if (alreadyGotPrevious == false)
		{
			// Captured lazily, so the restored state is whatever the scene had when the player
			// first got here, not at load.
			CopyPreviousValues();
		}

		if (AlreadyTriggered == true)
		{

			enableFogToUse = enableFogPrevious;
			transitionTimeToUse = transitionTimePrevious;
			newColorToUse = newColorPrevious;
			newStartDistanceToUse = newStartDistancePrevious;
			newEndDistanceToUse = newEndDistancePrevious;
			changeCameraFarToUse = changeCameraFarPrevious;
			newFarToUse = newFarPrevious;
			newSmallObjectsFarToUse = newSmallObjectsFarPrevious;
			newFarObjectsFarToUse = newFarObjectsFarPrevious;
			excludeSkyboxToUse = excludeSkyboxPrevious;
			setSkyboxToUse = setSkyboxPrevious;
			newFogDensityToUse = newFogDensityPrevious;
		}
		else
		{
			enableFogToUse = enableFog;
			transitionTimeToUse = transitionTime;
			newColorToUse = newColor;
			newStartDistanceToUse = newStartDistance;
			newEndDistanceToUse = newEndDistance;
			changeCameraFarToUse = changeCameraFar;
			newFarToUse = newFar;
			newSmallObjectsFarToUse = newSmallObjectsFar;
			newFarObjectsFarToUse = newFarObjectsFar;
			excludeSkyboxToUse = excludeSkybox;
			setSkyboxToUse = setSkybox;
			newFogDensityToUse = newFogDensity;
		}

		// Flipped after choosing, so triggers alternate apply, restore, apply.
		AlreadyTriggered = !AlreadyTriggered;
		// Fog turns on or off immediately; when it turns off, the fade loop only drives the
		// background color.
		if (enableFogToUse == true)
			RenderSettings.fog = true;
		else
			RenderSettings.fog = false;

		StartCoroutine(FogTransition());

		// Going to a state without skybox makes the cameras clear to a solid color instead.
		if (excludeSkyboxToUse == true)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				ScreenFade.Instance.SetBackupClearFlags(cameras[i], CameraClearFlags.SolidColor);
			}
		}

		if (setSkyboxToUse != null)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				ScreenFade.Instance.SetBackupClearFlags(cameras[i], CameraClearFlags.Skybox);

				// The skybox material is assigned only when it differs from the current one.
				if (RenderSettings.skybox != setSkyboxToUse)
				{
					RenderSettings.skybox = setSkyboxToUse;

					Skybox skbx = cameras[i].GetComponent<Skybox>();
					if (skbx == null)
						skbx = cameras[i].gameObject.AddComponent<Skybox>();

					skbx.material = setSkyboxToUse;
				}
			}
		}
	}

	void CopyPreviousValues()
	{
		alreadyGotPrevious = true;
		enableFogPrevious = RenderSettings.fog;
		// The return trip uses this trigger's own transition time.
		transitionTimePrevious = transitionTime;
		newColorPrevious = RenderSettings.fogColor;
		newStartDistancePrevious = RenderSettings.fogStartDistance;
		newEndDistancePrevious = RenderSettings.fogEndDistance;
		newFogDensityPrevious = RenderSettings.fogDensity;

		// Far clip restore is enabled only when the current far plane differs from newFar.
		if (IController<PlayerStarter>.Instance.Player.MainCamera && IController<PlayerStarter>.Instance.Player.MainCamera.farClipPlane != newFar)
		{
			changeCameraFarPrevious = true;
		}
		newFarPrevious = IController<PlayerStarter>.Instance.Player.MainCamera.farClipPlane;

		// NameToLayer gives -1 for an unknown name, which no index matches, leaving that Previous
		// value at 0.
		int smallObjectsIndex = LayerMask.NameToLayer("SmallObjects");
		int farObjectsIndex = LayerMask.NameToLayer("FarObjects");

		float[] layerCullDistances = IController<PlayerStarter>.Instance.Player.MainCamera.layerCullDistances;

		for (int i = 0; i < layerCullDistances.Length; i++)
		{
			if (i == smallObjectsIndex)
				newSmallObjectsFarPrevious = layerCullDistances[i];

			if (i == farObjectsIndex)
				newFarObjectsFarPrevious = layerCullDistances[i] > 0 ? layerCullDistances[i] : newFarPrevious;
		}

		if (IController<PlayerStarter>.Instance.Player.MainCamera && IController<PlayerStarter>.Instance.Player.MainCamera.clearFlags == CameraClearFlags.Skybox)
		{
			excludeSkyboxPrevious = false;
			setSkyboxPrevious = RenderSettings.skybox;
		}
		else
		{
			// Any clear mode other than Skybox is restored as a solid-color clear.
			excludeSkyboxPrevious = true;
		}
	}

	IEnumerator FogTransition()
	{
		bool alreadyChangedCamera = false;
		// first updates Culling before opening
		if (changeCameraFarToUse == true)
		{
			// A growing far plane is applied before the fade so distant geometry is there as fog
			// opens; shrinking waits until the fade ends.
			if (IController<PlayerStarter>.Instance.Player.MainCamera && IController<PlayerStarter>.Instance.Player.MainCamera.farClipPlane < newFarObjectsFarToUse)
			{
				alreadyChangedCamera = true;

				for (int i = 0; i < cameras.Length; i++)
				{
					cameras[i].farClipPlane = newFarObjectsFarToUse;
				}

				// Every layer culls at newFar except Particles at 15 and the two named layers;
				// e.g. newFar 150, small 50 and far 500 give a far plane of 500. These three layer
				// names must exist, or the index is -1.
				float[] layerCullDistances = new float[32];

				for (int i = 0; i < layerCullDistances.Length; i++)
				{
					layerCullDistances[i] = newFarToUse;
				}

				layerCullDistances[LayerMask.NameToLayer("Particles")] = 15;
				layerCullDistances[LayerMask.NameToLayer("SmallObjects")] = newSmallObjectsFarToUse;
				layerCullDistances[LayerMask.NameToLayer("FarObjects")] = newFarObjectsFarToUse;

				for (int i = 0; i < cameras.Length; i++)
				{
					cameras[i].layerCullDistances = layerCullDistances;
				}
			}
		}

		// Progress per second; e.g. 2 s gives 0.5, so about 120 frames at 60 fps. With
		// transitionTime 0 the loop runs once at t = 0 and then snaps to the target.
		float interval = 1 / transitionTimeToUse;
		float timeToGo = 0.0f;

		float initialStartDistance = RenderSettings.fogStartDistance;
		float initialEndDistance = RenderSettings.fogEndDistance;
		float initialFogDensity = RenderSettings.fogDensity;
		Color initialColor = RenderSettings.fogColor;

		float startDistance = initialStartDistance;
		float endDistance = initialEndDistance;
		float fogDensity = initialFogDensity;
		Color color = initialColor;
		while (timeToGo < 1)
		{
			startDistance = Mathf.Lerp(initialStartDistance, newStartDistanceToUse, timeToGo);
			endDistance = Mathf.Lerp(initialEndDistance, newEndDistanceToUse, timeToGo);
			fogDensity = Mathf.Lerp(initialFogDensity, newFogDensityToUse, timeToGo);
			color = Color.Lerp(initialColor, newColorToUse, timeToGo);

			if (enableFogToUse == true)
			{
				RenderSettings.fogStartDistance = startDistance;
				RenderSettings.fogEndDistance = endDistance;
				RenderSettings.fogColor = color;
				RenderSettings.fogDensity = fogDensity;
			}
			if (IController<PlayerStarter>.Instance.Player.MainCamera)
			{
				for (int i = 0; i < cameras.Length; i++)
				{
					ScreenFade.Instance.SetBackupColor(cameras[i], color);
				}
			}

			// Scaled delta time, so slow motion stretches the fade.
			timeToGo += interval * Time.deltaTime;

			yield return null;
		}

		// ensure that at end it reaches the target value
		if (enableFogToUse == true)
		{
			RenderSettings.fogStartDistance = newStartDistanceToUse;
			RenderSettings.fogEndDistance = newEndDistanceToUse;
			RenderSettings.fogColor = newColorToUse;
			RenderSettings.fogDensity = newFogDensityToUse;
		}
		if (IController<PlayerStarter>.Instance.Player.MainCamera)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				ScreenFade.Instance.SetBackupColor(cameras[i], newColorToUse);
			}
		}
		// if didn't already changedculling before closing, then change at final to ensure reaches correct value
		if (alreadyChangedCamera == false)
		{
			if (changeCameraFarToUse == true)
			{
				if (IController<PlayerStarter>.Instance.Player.MainCamera)
				{
					for (int i = 0; i < cameras.Length; i++)
					{
						cameras[i].farClipPlane = newFarObjectsFarToUse;
					}

					float[] layerCullDistances = new float[32];

					for (int i = 0; i < layerCullDistances.Length; i++)
					{
						layerCullDistances[i] = newFarToUse;
					}

					layerCullDistances[LayerMask.NameToLayer("Particles")] = 15;
					layerCullDistances[LayerMask.NameToLayer("SmallObjects")] = newSmallObjectsFarToUse;
					layerCullDistances[LayerMask.NameToLayer("FarObjects")] = newFarObjectsFarToUse;

					for (int i = 0; i < cameras.Length; i++)
					{
						cameras[i].layerCullDistances = layerCullDistances;
					}
				}
			}
		}
	}
}
