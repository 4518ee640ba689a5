/*
 * Freezes the player's view for pausing by rendering the scene into a cubemap from a capture
 * camera and showing it on an element around the player. PauseGame first saves the tiled
 * multi-resolution level, render scale and anti-aliasing and raises them for the capture.
 * UnpauseGame restores those settings, hides the cubemap view and re-enables the main camera.
 * TakeCubemapScreenshot renders the same cubemap without showing it or changing quality, then
 * unpauses at once. Despite their names, both routines run synchronously.
 */
using UnityEngine;
using UnityEngine.XR;

public class PauseManager : MonoBehaviour
{
    public Cubemap PauseCubemap;
    public GameObject PauseCubemapElement;
    public Camera CameraToCaptureCubemap;
    public Camera Camera;

    [HideInInspector]
    public bool IsInPause;

    /// <summary>
    /// Saved only when pausing with the cube element and restored only on that path.
    /// </summary>
    private float oldRenderScale;
    private int oldAntiAliasing;
    private int oldTiledMultiResLevel;

    private void Start()
    {
        // In magic-window mode the pause camera gets a GyroController, added at most once.
        if (IController<GameController>.Instance.MagicWindow && this.Camera.gameObject.GetComponent<GyroController>() == null)
        {
            this.Camera.gameObject.AddComponent<GyroController>();
        }
    }

    public void PauseGame(Player player)
    {
        Debug.Log("PauseGame");
        PauseGameCoroutine(player, true);
    }

    public void TakeCubemapScreenshot(Player player)
    {
        Debug.Log("TakeCubemapScreenshot");
        PauseGameCoroutine(player, false);
    }

    private void PauseGameCoroutine(Player player, bool showCubeElement)
    {
        // Remembers whether the main camera was on so the screenshot path re-enables it only in
        // that case.
        bool turnOnCamera = player.MainCamera.enabled;
        player.MainCamera.enabled = false;

        if (showCubeElement)
        {
            // Each setting is saved just before it is changed. Anti-aliasing becomes 8 on Oculus
            // Go or Quest and 4 elsewhere.
            oldTiledMultiResLevel = IController<GameController>.Instance.UIManager.LastTiledMultiResLevel;
            IController<GameController>.Instance.UIManager.ChangeTiledMultiResLevel(1);

            oldRenderScale = XRSettings.eyeTextureResolutionScale;
            IController<GameController>.Instance.UIManager.AdjustRenderScale(RenderScaleAdjustment.GetBestfitRenderScale(1.5f));

            oldAntiAliasing = QualitySettings.antiAliasing;
            IController<GameController>.Instance.UIManager.AdjustOnlyAntiAliasing(IController<GameController>.Instance.IsOculusGo || IController<GameController>.Instance.IsOculusQuest ? 8 : 4);
        }

        #region TAKE A SCREEN SHOT AND SHOW TO USER
        // The capture camera copies the main camera's clear settings, clip planes and cull
        // distances so the cubemap matches what the player saw.
        CameraToCaptureCubemap.clearFlags = ScreenFade.Instance.GetBackupClearFlags(player.MainCamera);
        CameraToCaptureCubemap.backgroundColor = ScreenFade.Instance.GetBackupColor(player.MainCamera);

        CameraToCaptureCubemap.farClipPlane = player.MainCamera.farClipPlane;
        CameraToCaptureCubemap.nearClipPlane = player.MainCamera.nearClipPlane;
        CameraToCaptureCubemap.layerCullDistances = player.MainCamera.layerCullDistances;

        // The cart is hidden only for the render, and the capture camera is active only during it.
        player.CartAnimator.gameObject.SetActive(false);
        CameraToCaptureCubemap.gameObject.SetActive(true);
        CameraToCaptureCubemap.RenderToCubemap(PauseCubemap);
        CameraToCaptureCubemap.gameObject.SetActive(false);
        player.CartAnimator.gameObject.SetActive(true);

        if (showCubeElement)
        {
            // Parented to the player at local zero with zero world rotation, so the frozen scene
            // stays world-aligned around the player's position.
            PauseCubemapElement.SetActive(true);
            PauseCubemapElement.transform.parent = player.transform;
            PauseCubemapElement.transform.localPosition = Vector3.zero;
            PauseCubemapElement.transform.eulerAngles = Vector3.zero;

            Camera.gameObject.SetActive(true);
        }

        IsInPause = true;

        if (!showCubeElement)
        {
            // The screenshot path unpauses immediately with showedCubeElement false, so the
            // quality settings, which were not changed, are not restored.
            UnpauseGameCoroutine(player, showCubeElement, turnOnCamera);
        }
        #endregion
    }

    public void UnpauseGame(Player player)
    {
        // Always re-enables the main camera, whatever its state was before pausing.
        UnpauseGameCoroutine(player, true, true);
    }

    private void UnpauseGameCoroutine(Player player, bool showedCubeElement, bool turnOnCamera)
    {
        Camera.gameObject.SetActive(false);
        if (showedCubeElement)
        {
            IController<GameController>.Instance.UIManager.ChangeTiledMultiResLevel(oldTiledMultiResLevel);
            IController<GameController>.Instance.UIManager.AdjustRenderScale(oldRenderScale);
            IController<GameController>.Instance.UIManager.AdjustOnlyAntiAliasing(oldAntiAliasing);
        }

        // The cube element is hidden on both paths, even when it was never shown.
        PauseCubemapElement.SetActive(false);
        if (turnOnCamera)
        {
            player.MainCamera.enabled = true;
        }
        IsInPause = false;
    }
}
