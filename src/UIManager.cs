/*
 * Abstract base for a platform's UI, with hooks for the menu, loaded and playing states (some run
 * as coroutines), plus recentering and controller checks. HasTrackedControllers gates the selfie
 * features in PictureTaker, and the virtual helpers wrap Unity quality and XR settings.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.XR;

public abstract class UIManager : MonoBehaviour
{
    public bool HasMultiplayer = true;
    public bool HasRaceMode = true;
    public bool HasShooterMode = true;

    public GameObject Tutorial;
    public GameObject PictureCameras;
    public GameObject CheckpointInterfaceUI;
    public GameObject ArcadeHUD;
    public GameObject PauseManager;

    [HideInInspector]
    public int LastTiledMultiResLevel = 0;

    public abstract void EnterMenu();
    public abstract void UpdateMenu();
    public abstract void ExitMenu();

    public abstract IEnumerator EnterLoaded(Player player);
    public abstract void UpdateLoaded();
    public abstract IEnumerator ExitLoaded();

    public abstract IEnumerator EnterPlaying();
    public abstract void UpdatePlaying();

    public abstract void BackToMenu();
    public abstract void Recenter();

    public abstract bool HasTrackedControllers();
    public abstract void VerifyControllersAndShowMessage();

    /// <summary>
    /// The default does nothing, and LastTiledMultiResLevel isn't updated here.
    /// </summary>
    public virtual void ChangeTiledMultiResLevel(int level)
    {
    }

    /// <summary>
    /// Passes applyExpensiveChanges straight through to QualitySettings.SetQualityLevel.
    /// </summary>
    public virtual void AdjustQuality(int index, bool applyExpensiveChanges = true)
    {
        QualitySettings.SetQualityLevel(index, applyExpensiveChanges);
    }

    public virtual void AdjustOnlyAntiAliasing(int value)
    {
        QualitySettings.antiAliasing = value;
        Debug.Log("[QualitySettings] AntiAlising: " + QualitySettings.antiAliasing);
    }

    /// <summary>
    /// Scales the XR eye texture and logs the per-eye size that results.
    /// </summary>
    public virtual void AdjustRenderScale(float renderScale)
    {
        XRSettings.eyeTextureResolutionScale = renderScale;
        Debug.Log("[RS] Resolution Scale changed to: " + XRSettings.eyeTextureResolutionScale);
        Debug.Log("[RS] New Eye Resolution: " + XRSettings.eyeTextureWidth + " x " + XRSettings.eyeTextureHeight);
    }
}
