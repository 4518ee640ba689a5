/*
 * Fades the screen to and from a solid color by drawing the fade material over every scene camera.
 * It draws either as a quad mesh attached to the camera or, with UsePostFX, as a GL quad after
 * each camera renders. After each scene load the cameras are collected, blanked, and given an
 * overlay renderer. FadeOut ramps the overlay alpha up and then blanks the cameras, while FadeIn
 * restores their saved settings and ramps the alpha down. A shared fadeNumber lets the newest call
 * end older coroutines, and the Backup accessors let other code edit settings that are currently
 * held in a backup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenFade : MonoBehaviour
{
	/// <summary>
	/// Per-camera record of the camera's saved background color, clear flags and culling mask, plus
	/// the overlay renderer and filter added to its GameObject.
	/// </summary>
	public struct CameraState
	{
		public Camera camera;

		/// <summary>
		/// True while the camera is blanked and the three saved fields hold its real settings,
		/// which FadeIn restores before clearing this flag.
		/// </summary>
		public bool hasBackup;

		public Color cameraBackgroundColor;

		public CameraClearFlags cameraClearFlags;

		public int cameraCullingMask;

		public MeshRenderer renderer;

		public MeshFilter filter;
	}

	/// <summary>
	/// Holds the first ScreenFade to wake; a later one removes its own component in Awake.
	/// </summary>
	private static ScreenFade instance = null;

	public bool UsePostFX;

	public float fadeTime = 2f;

	public Color fadeColor = new Color(0.01f, 0.01f, 0.01f, 1f);

	private Material fadeMaterial;

	private bool isFading = false;

	private bool isInFadeIn;

	/// <summary>
	/// Set once a fade-out has completed and cleared when a FadeIn coroutine starts its ramp, so
	/// IsFading stays true while the screen is blanked.
	/// </summary>
	private bool isInFadeOut = false;

	private bool isDestroing = false;

	/// <summary>
	/// Incremented by every accepted FadeIn or FadeOut call. Each coroutine keeps the value it
	/// started with and stops once the two differ, so only the latest call finishes.
	/// </summary>
	private int fadeNumber;

	/// <summary>
	/// Null until the first scene load, indexed like the camera array found for that scene.
	/// </summary>
	private CameraState[] cameras;

    /// <summary>
    /// Reused by every ramp step so that each frame does not create a new WaitForEndOfFrame.
    /// </summary>
    private YieldInstruction waitEndFrame = new WaitForEndOfFrame();

	public static ScreenFade Instance => instance;

	public bool IsFading => isFading || isInFadeOut;

	private void Awake()
	{
		// The duplicate returns before subscribing, so only the first instance reacts to scene
		// loads.
		if (instance != null)
		{
			UnityEngine.Object.Destroy(this);
			return;
		}
		instance = this;
		fadeMaterial = Resources.Load<Material>("FadeMaterial");
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		Debug.Log("[SCREEN_FADE] OnLevelFinishedLoading ScreenFade SetCameras");
		Camera[] sceneCameras = UnityEngine.Object.FindObjectsOfType<Camera>();
        // When the scene has no cameras, this falls back to the player's main camera, but only if
        // the PlayerStarter controller instance exists.
        if (sceneCameras.Length == 0 && IController<PlayerStarter>.Instance) {
            sceneCameras = new Camera[] { IController<PlayerStarter>.Instance.Player.MainCamera };
        }
		SetCameras(sceneCameras);
	}

	private void SetCameras(Camera[] sceneCameras)
	{
		isInFadeIn = false;
		CameraState[] previousCameras = cameras;
		cameras = new CameraState[sceneCameras.Length];
		for (int i = 0; i < sceneCameras.Length; i++)
		{
			// A camera that already carries a MeshRenderer is treated as set up by an earlier
			// call, and its old record is carried over by instance ID. If no ID matches, the slot
			// stays default with a null camera.
			if (sceneCameras[i].gameObject.GetComponent<MeshRenderer>() != null)
			{
				for (int j = 0; j < previousCameras.Length; j++)
				{
					if (sceneCameras[i].GetInstanceID() == previousCameras[j].camera.GetInstanceID())
					{
						cameras[i] = previousCameras[j];
					}
				}
			}
			else
			{
				// A near clip of 0.1 keeps the overlay quad, which sits at distance 1, in front of
				// the near plane.
				sceneCameras[i].nearClipPlane = 0.1f;
				// A new camera is blanked immediately with hasBackup set, so it shows black until
				// a FadeIn restores it.
				cameras[i] = MakeCameraBackup(sceneCameras[i]);
				if (cameras[i].camera.gameObject.GetComponent<MeshRenderer>())
				{
					Destroy(cameras[i].camera.gameObject.GetComponent<MeshRenderer>());
				}
				if (cameras[i].camera.gameObject.GetComponent<MeshFilter>())
				{
					Destroy(cameras[i].camera.gameObject.GetComponent<MeshFilter>());
				}
				cameras[i].renderer = cameras[i].camera.gameObject.AddComponent<MeshRenderer>();
				cameras[i].filter = cameras[i].camera.gameObject.AddComponent<MeshFilter>();
				cameras[i].renderer.material = fadeMaterial;
				cameras[i].renderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
				cameras[i].renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
				cameras[i].renderer.receiveShadows = false;
				cameras[i].renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
				cameras[i].renderer.sortingOrder = 4;
				// The overlay is shown only for enabled cameras.
				cameras[i].renderer.enabled = sceneCameras[i].enabled;
				// With UsePostFX no mesh is built, because OnInternalPostRender draws the overlay
				// instead.
				if (!UsePostFX)
				{
					CreatePlane(cameras[i]);
				}
			}

            if (IController<GameController>.Instance.MagicWindow && !sceneCameras[i].gameObject.GetComponent<GyroController>()) sceneCameras[i].gameObject.AddComponent<GyroController>();
		}
		if (UsePostFX)
		{
			// Removing the handler before adding it keeps a single subscription across repeated
			// scene loads.
			Camera.onPostRender -= OnInternalPostRender;
			Camera.onPostRender += OnInternalPostRender;
		}
	}

	/// <summary>
	/// Builds a quad in camera-local space at z = 1, sized by NearPlaneDimensions so that it
	/// overfills the view.
	/// </summary>
	private void CreatePlane(CameraState camera)
	{
		if (camera.camera == null)
		{
			return;
		}
		float distance = 1f;
		Mesh mesh = camera.filter.mesh;
		Rect rect = NearPlaneDimensions(camera.camera);
		mesh.vertices = new Vector3[4]
		{
			new Vector3(rect.xMin, rect.yMin, distance),
			new Vector3(rect.xMax, rect.yMin, distance),
			new Vector3(rect.xMin, rect.yMax, distance),
			new Vector3(rect.xMax, rect.yMax, distance)
		};
		// Both triangles wind clockwise as seen from the camera, for example bottom-left,
		// top-left, bottom-right, which Unity treats as front-facing.
		mesh.triangles = new int[6]
		{
			0,
			2,
			1,
			2,
			3,
			1
		};
		mesh.normals = new Vector3[4]
		{
			-Vector3.forward,
			-Vector3.forward,
			-Vector3.forward,
			-Vector3.forward
		};
		mesh.uv = new Vector2[4]
		{
			new Vector2(0f, 0f),
			new Vector2(1f, 0f),
			new Vector2(0f, 1f),
			new Vector2(1f, 1f)
		};
		camera.filter.mesh = mesh;
	}

	/// <summary>
	/// Gives the view rectangle at distance 1, enlarged by 1.25 so the quad covers the edges. For
	/// example, a 60° field of view on 1920×1080 gives halfHeight tan 30° ≈ 0.577 and halfWidth ≈
	/// 1.026, so x spans ±1.283 and y spans ±0.722.
	/// </summary>
	private Rect NearPlaneDimensions(Camera cam)
	{
		Rect result = default(Rect);
		float distance = 1f;
		float halfFov = cam.fieldOfView * 0.5f;
		halfFov *= (float)Math.PI / 180f;
		float halfHeight = Mathf.Tan(halfFov) * distance;
		float halfWidth = halfHeight / cam.pixelHeight * cam.pixelWidth;
		result.xMin = -halfWidth * 1.25f;
		result.xMax = halfWidth * 1.25f;
		result.yMin = -halfHeight * 1.25f;
		result.yMax = halfHeight * 1.25f;
		return result;
	}

	public void SetMaterial()
	{
		// Puts the fade material back and hides every overlay.
		SetMaterial(fadeMaterial, false);
	}

	public void SetMaterial(Material mat, bool enable)
	{
		// If no cameras are recorded, the material's render queue is left unchanged. With
		// UsePostFX only the render queue is changed.
		for (int i = 0; i < cameras.Length; i++)
		{
			mat.renderQueue = 5000;
			if (!UsePostFX)
			{
				cameras[i].renderer.sharedMaterial = mat;
				cameras[i].renderer.enabled = cameras[i].camera.enabled && enable;
			}
		}
	}

	private void OnDestroy()
	{
		// After this flag is set, FadeIn and FadeOut return null without starting anything.
		isDestroing = true;
		StopAllCoroutines();
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
		if (UsePostFX)
		{
			Camera.onPostRender -= OnInternalPostRender;
		}
	}

	/// <summary>
	/// Returns the running coroutine so callers can yield on it, or null when the component is
	/// being destroyed or the time is zero.
	/// </summary>
	public Coroutine FadeIn(float time = 1f)
	{
		Debug.Log("[SCREEN FADE] FadeIn, time: " + time);
		if (isDestroing)
		{
			Debug.Log("[SCREEN FADE] Escaping FadeIn because another fade is running");
			return null;
		}
		fadeNumber++;
		// With zero time, the saved camera settings are restored and the overlays are hidden in
		// the same call.
		if (time == 0f)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				if (cameras[i].camera != null && cameras[i].hasBackup)
				{
					cameras[i].hasBackup = false;
					cameras[i].camera.backgroundColor = cameras[i].cameraBackgroundColor;
					cameras[i].camera.clearFlags = cameras[i].cameraClearFlags;
					cameras[i].camera.cullingMask = cameras[i].cameraCullingMask;
				}
			}
			InstantlyFadeIn();
			return null;
		}
		fadeTime = time;
		return StartCoroutine(FadeIn());
	}

	private IEnumerator FadeIn()
	{
		int number = fadeNumber;
		// Waiting one frame means that a later FadeIn or FadeOut call made in the same frame bumps
		// fadeNumber, and this coroutine then does nothing.
		yield return null;
		if (cameras != null && number == fadeNumber)
		{
			isInFadeOut = false;
			isFading = true;
			for (int i = 0; i < cameras.Length; i++)
			{
				if (cameras[i].camera != null)
				{
					// The overlay is switched on before the camera settings are restored, so the
					// scene comes back hidden under it.
					if (cameras[i].camera.enabled && cameras[i].renderer && !UsePostFX)
					{
						cameras[i].renderer.sharedMaterial = fadeMaterial;
						cameras[i].renderer.enabled = true;
					}
					if (cameras[i].hasBackup)
					{
						cameras[i].hasBackup = false;
						cameras[i].camera.backgroundColor = cameras[i].cameraBackgroundColor;
						cameras[i].camera.clearFlags = cameras[i].cameraClearFlags;
						cameras[i].camera.cullingMask = cameras[i].cameraCullingMask;
					}
				}
			}
			float elapsedTime = 0f;
			fadeMaterial.color = fadeColor;
			Color c = fadeColor;
			while (elapsedTime < fadeTime && number == fadeNumber)
			{
				elapsedTime += Time.deltaTime;
				// Alpha falls from 1 to 0. For example, with fadeTime 2 and 0.5 s elapsed, alpha
				// is 0.75.
				c.a = 1f - Mathf.Clamp01(elapsedTime / fadeTime);
				fadeMaterial.color = c;
				yield return waitEndFrame;
			}
			// isInFadeIn marks the screen as fully visible. A later fade that took over finishes instead.
			if (number == fadeNumber) InstantlyFadeIn();
		}
	}

	/// <summary>
	/// Only hides the overlays; callers restore the camera settings first.
	/// </summary>
	private void InstantlyFadeIn()
	{
		for (int i = 0; i < cameras.Length; i++)
		{
			if (cameras[i].renderer)
			{
				cameras[i].renderer.enabled = false;
			}
		}
		isFading = false;
		isInFadeIn = true;
	}

	public Coroutine FadeOut(float time = 1f)
	{
		Debug.Log("[SCREEN FADE] FadeOut, time: " + time);
		if (isDestroing)
		{
			Debug.Log("[SCREEN FADE] Escaping FadeOut because another fade is running");
			return null;
		}
		fadeNumber++;
		isInFadeIn = false;
		if (time == 0f)
		{
			InstantlyFadeOut();
			return null;
		}
		fadeTime = time;
		return StartCoroutine(FadeOut());
	}

	/// <summary>
	/// Unlike FadeIn, this starts its ramp in the frame it was called.
	/// </summary>
	private IEnumerator FadeOut()
	{
		int number = fadeNumber;
		if (cameras != null)
		{
			isFading = true;
			for (int i = 0; i < cameras.Length; i++)
			{
				if (cameras[i].camera != null && cameras[i].camera.enabled && cameras[i].renderer && !UsePostFX)
				{
					cameras[i].renderer.sharedMaterial = fadeMaterial;
					cameras[i].renderer.enabled = true;
				}
			}
			float elapsedTime = 0f;
			fadeMaterial.color = fadeColor;
			Color c = fadeColor;
			while (elapsedTime < fadeTime && number == fadeNumber)
			{
				elapsedTime += Time.deltaTime;
				// Alpha rises from 0 to 1. For example, with fadeTime 2 and 0.5 s elapsed, alpha
				// is 0.25.
				c.a = Mathf.Clamp01(elapsedTime / fadeTime);
				fadeMaterial.color = c;
				yield return waitEndFrame;
			}
			// Once the overlay is opaque, the cameras are blanked and the overlay is hidden, since
			// the blanked cameras already show black. A later fade that took over finishes instead.
			if (number == fadeNumber) InstantlyFadeOut();
		}
	}

	private void InstantlyFadeOut()
	{
		for (int i = 0; i < cameras.Length; i++)
		{
			// Skipping cameras that are already backed up stops their real settings from being
			// overwritten with the blanked values.
			if (!cameras[i].hasBackup)
			{
				// Passing the existing record keeps its renderer and filter.
				cameras[i] = MakeCameraBackup(cameras[i].camera, cameras[i]);
			}
			if (cameras[i].renderer && !UsePostFX)
			{
				cameras[i].renderer.enabled = false;
			}
		}
		isFading = false;
		isInFadeOut = true;
	}

	private CameraState MakeCameraBackup(Camera cam)
	{
		return MakeCameraBackup(cam, default(CameraState));
	}

	/// <summary>
	/// Copies the camera's settings into the record, then blanks the camera with solid black and an
	/// empty culling mask. Because CameraState is a struct, the returned copy must be stored. A
	/// null camera returns the record unchanged.
	/// </summary>
	private CameraState MakeCameraBackup(Camera cam, CameraState camera)
	{
		Debug.Log("[SCREEN FADE] MakeCameraBackup");
		if (cam == null)
		{
			Debug.Log("[SCREEN FADE] MakeCameraBackup cam is NULL");
			return camera;
		}
		camera.hasBackup = true;
		camera.camera = cam;
		camera.cameraBackgroundColor = cam.backgroundColor;
		camera.cameraClearFlags = cam.clearFlags;
		camera.cameraCullingMask = cam.cullingMask;
		cam.clearFlags = CameraClearFlags.SolidColor;
		cam.backgroundColor = Color.black;
		cam.cullingMask = 0;
		return camera;
	}

	public bool HasBackup(Camera camera)
	{
		if (cameras != null)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				// Cameras are matched by instance ID, and the method returns false when the camera
				// is not recorded.
				if (cameras[i].camera.GetInstanceID() == camera.GetInstanceID())
				{
					return cameras[i].hasBackup;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// While a camera is blanked, this returns the saved color, because the live color is black.
	/// Otherwise it returns the camera's own value.
	/// </summary>
	public Color GetBackupColor(Camera camera)
	{
		if (cameras != null)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				if (cameras[i].hasBackup && cameras[i].camera.GetInstanceID() == camera.GetInstanceID())
				{
					return cameras[i].cameraBackgroundColor;
				}
			}
		}
		return camera.backgroundColor;
	}

	/// <summary>
	/// While a camera is blanked, the new value goes into the backup so that FadeIn applies it on
	/// restore. Otherwise it is set on the camera directly.
	/// </summary>
	public void SetBackupColor(Camera camera, Color color)
	{
		if (cameras != null)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				if (cameras[i].hasBackup && cameras[i].camera.GetInstanceID() == camera.GetInstanceID())
				{
					cameras[i].cameraBackgroundColor = color;
					return;
				}
			}
		}
		camera.backgroundColor = color;
	}

	public CameraClearFlags GetBackupClearFlags(Camera camera)
	{
		if (cameras != null)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				if (cameras[i].hasBackup && cameras[i].camera.GetInstanceID() == camera.GetInstanceID())
				{
					return cameras[i].cameraClearFlags;
				}
			}
		}
		return camera.clearFlags;
	}

	public void SetBackupClearFlags(Camera camera, CameraClearFlags clearFlags)
	{
		if (cameras != null)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				if (cameras[i].hasBackup && cameras[i].camera.GetInstanceID() == camera.GetInstanceID())
				{
					cameras[i].cameraClearFlags = clearFlags;
					return;
				}
			}
		}
		camera.clearFlags = clearFlags;
	}

	public int GetBackupCullingMask(Camera camera)
	{
		if (cameras != null)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				if (cameras[i].hasBackup && cameras[i].camera.GetInstanceID() == camera.GetInstanceID())
				{
					return cameras[i].cameraCullingMask;
				}
			}
		}
		return camera.cullingMask;
	}

	public void SetBackupCullingMask(Camera camera, int cullingMask)
	{
		if (cameras != null)
		{
			for (int i = 0; i < cameras.Length; i++)
			{
				if (cameras[i].hasBackup && cameras[i].camera.GetInstanceID() == camera.GetInstanceID())
				{
					cameras[i].cameraCullingMask = cullingMask;
					return;
				}
			}
		}
		camera.cullingMask = cullingMask;
	}

	/// <summary>
	/// Runs after every camera renders, but draws only during a ramp: a full-screen quad in 0..1
	/// orthographic space, in the material's current color.
	/// </summary>
	private void OnInternalPostRender(Camera cam)
	{
		if (isFading)
		{
			GL.PushMatrix();
			fadeMaterial.SetPass(0);
			GL.LoadOrtho();
			GL.Color(fadeMaterial.color);
			GL.Begin(GL.QUADS);
			GL.Vertex3(0f, 0f, -1f);
			GL.Vertex3(0f, 1f, -1f);
			GL.Vertex3(1f, 1f, -1f);
			GL.Vertex3(1f, 0f, -1f);
			GL.End();
			GL.PopMatrix();
		}
	}
}
