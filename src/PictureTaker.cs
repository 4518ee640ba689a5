/*
 * Takes in-game photos either from the player's viewpoint or from a selfie stick held in a tracked
 * hand. TakeNormalPicture and TakeSelfie start the TakePicture coroutine. That coroutine copies
 * the main camera's settings and color grading onto a hidden capture camera, freezes time behind
 * an instant fade, and calls SavePicture twice to write a small and a large PNG with the same file
 * name under persistent data. ShowSelfieStick must run before TakeSelfie, since it finds the local
 * stick through GetSelfieSticks, opens it and records when it opened. Remote sticks are opened and
 * closed separately and are tracked only by a flag.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;

/// <summary>
/// Derives from IController&lt;PictureTaker&gt;, the same generic base whose Instance is used here
/// to reach PlayerStarter, GameController, AchievementController and SantaClausConfig.
/// </summary>
public class PictureTaker : IController<PictureTaker>
{
    public Camera CameraSelfie;
    public Camera CameraNormal;
    public AudioSource CameraSound;

    public Texture2D WaterMark;

    /// <summary>
    /// Capture sizes in pixels, set in Start: 1920×1080 for big photos and 150×150 for small ones.
    /// </summary>
    int bigResolutionWidth;
    int smallResolutionWidth;

    int bigResolutionHeight;
    int smallResolutionHeight;

    /// <summary>
    /// Time.time when the local selfie stick was opened; reset to 0 at the end of TakeSelfie, so a
    /// selfie can only be taken after a fresh ShowSelfieStick.
    /// </summary>
    float timeStarted;

    enum PhotoType
    {
        NORMAL,
        SELFIE
    }

    /// <summary>
    /// Set when a stick opens and cleared when it closes or a selfie is shot; TakeNormalPicture is
    /// blocked while the local flag is set, and ShowSelfieStick won't run again until it clears.
    /// </summary>
    bool isShowingSelfieStick;
    bool isShowingRemoteSelfieStick;
    /// <summary>
    /// Cached by GetSelfieSticks; a search that finds no match leaves the previous reference in
    /// place.
    /// </summary>
    SelfieStick localSelfieStick;
    SelfieStick remoteSelfieStick;

    /// <summary>
    /// Color grading of the player's main camera, copied onto the two capture cameras' components
    /// before each photo.
    /// </summary>
    AmplifyColorBase playerPostFx;
    AmplifyColorBase selfiePostFx;
    AmplifyColorBase normalPostFx;

    //Avatar Things
    public bool PicturePose;

    //For Buttons
    float buttonDebounce = 0;

    /// <summary>
    /// The capture cameras start inactive and are only enabled briefly inside TakePicture. If no
    /// PlayerStarter exists yet, playerPostFx stays null and TakePicture looks it up again.
    /// </summary>
    void Start()
    {
        bigResolutionWidth = 1920;
        bigResolutionHeight = 1080;

        smallResolutionWidth = 150;
        smallResolutionHeight = 150;

        localSelfieStick = null;
        remoteSelfieStick = null;

        CameraSelfie.gameObject.SetActive(false);
        CameraNormal.gameObject.SetActive(false);

        selfiePostFx = CameraSelfie.transform.GetComponent<AmplifyColorBase>();
        normalPostFx = CameraNormal.transform.GetComponent<AmplifyColorBase>();

        if(IController<PlayerStarter>.Instance)
        {
            playerPostFx = IController<PlayerStarter>.Instance.Player.MainCamera.GetComponent<AmplifyColorBase>();
        }
    }

    public static string GetImagesBigPath()
    {
        string path = string.Format("{0}/epic-roller-coasters/bigphotos/", Application.persistentDataPath);
        return path;
    }

    public static string GetImagesSmallPath()
    {
        string path = string.Format("{0}/epic-roller-coasters/smallphotos/", Application.persistentDataPath);
        return path;
    }

    /// <summary>
    /// Builds the path from the chosen folder plus the current time to the second in the format
    /// yyyy-MM-dd_HH-mm-ss.
    /// </summary>
    public static string ScreenShotName(int width, int height, bool isBig)
    {
        string path = isBig ? GetImagesBigPath() : GetImagesSmallPath();
        return string.Format("{0}screen_{1}.png",
                             path,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    /// <summary>
    /// The whole body runs only if more than one second has passed since the last capture and no
    /// fade is in progress; otherwise the coroutine ends without doing anything.
    /// </summary>
    IEnumerator TakePicture(Camera camera, PhotoType photoType)
    {
        if ((Time.time - buttonDebounce) > 1f && !ScreenFade.Instance.IsFading)
        {
            if (IController<PlayerStarter>.Instance && IController<PlayerStarter>.Instance.Player.MainCamera)
            {
                CameraUtils.Copy(IController<PlayerStarter>.Instance.Player.MainCamera, camera);
                var photographyModeMask = LayerMask.GetMask("ExclusiveUI", "Watermark");
                var notRenderMask = ~LayerMask.GetMask("Player", "UI");
                // Keeps the copied mask minus the Player and UI layers, then adds ExclusiveUI and
                // Watermark, so photos show the watermark but not the player layer or regular UI.
                var finalMask = (camera.cullingMask & notRenderMask) | photographyModeMask;
                camera.cullingMask = finalMask;
                camera.nearClipPlane = 0.01f;
                // Moves the main camera's own object onto the UI layer, which the mask above hides
                // from the capture camera.
                IController<PlayerStarter>.Instance.Player.MainCamera.gameObject.layer = LayerMask.NameToLayer("UI");
                if (playerPostFx == null)
                {
                    playerPostFx = IController<PlayerStarter>.Instance.Player.MainCamera.GetComponent<AmplifyColorBase>();
                }
                // Grading is copied only when all three components exist; otherwise the capture
                // cameras keep their own settings.
                if (playerPostFx && selfiePostFx && normalPostFx)
                {
                    normalPostFx.Tonemapper = 
                        selfiePostFx.Tonemapper = playerPostFx.Tonemapper;
                    normalPostFx.Exposure = 
                        selfiePostFx.Exposure = playerPostFx.Exposure;
                    normalPostFx.QualityLevel = 
                        selfiePostFx.QualityLevel = playerPostFx.QualityLevel;
                    normalPostFx.BlendAmount = 
                        selfiePostFx.BlendAmount = playerPostFx.BlendAmount;
                    normalPostFx.LutTexture = 
                        selfiePostFx.LutTexture = playerPostFx.LutTexture;
                    normalPostFx.LutBlendTexture = 
                        selfiePostFx.LutBlendTexture = playerPostFx.LutBlendTexture;
                }
            }

            // Stamps the capture time used by the one-second check above.
            buttonDebounce = Time.time;

            // Lowers the volume, blacks out the screen instantly and stops game time while
            // capturing; all three are restored after the files are written.
            AudioListener.volume = 0.75f;
            ScreenFade.Instance.FadeOut(0f);
            Time.timeScale = 0f;

            // Selfies shoot from the stick's CameraPivot and normal photos from the main camera's
            // pose. A normal photo with no PlayerStarter keeps the capture camera's current pose
            // and skips the one-frame wait.
            if (photoType == PhotoType.SELFIE)
            {
                if (localSelfieStick != null)
                {
                    camera.transform.position = localSelfieStick.CameraPivot.position;
                    camera.transform.rotation = localSelfieStick.CameraPivot.rotation;
                }
                isShowingSelfieStick = false;
                ShowLocalAvatar(true);
                // Waits one frame after moving the camera and calling ShowLocalAvatar, before the
                // capture camera is enabled.
                yield return null;
            }
            else if (IController<PlayerStarter>.Instance != null)
            {
                if (IController<PlayerStarter>.Instance.Player.MainCamera)
                {
                    camera.transform.position = IController<PlayerStarter>.Instance.Player.MainCamera.transform.position;
                    camera.transform.rotation = IController<PlayerStarter>.Instance.Player.MainCamera.transform.rotation;                
                }

                yield return null;
            }

            camera.gameObject.SetActive(true);

            Debug.Log("[PHOTO] Camera: " + camera.name);

            if (CameraSound != null)
            {
                CameraSound.Play();
            }

            // Saves the small image first under a generated name, then swaps its folder for the
            // big one so both files share a name, e.g. smallphotos/screen_X.png and
            // bigphotos/screen_X.png.
            string filename = SavePicture(camera, false);
            filename = filename.Replace(GetImagesSmallPath(), GetImagesBigPath());
            SavePicture(camera, true, filename);

            if (photoType == PhotoType.SELFIE)
            {
                ShowLocalAvatar(false);
            }

            if (localSelfieStick != null)
            {
                Debug.Log("Closing Local Selfie Stick");
                localSelfieStick.Animator.SetTrigger("Close");
            }

            // After one more frame it forces a garbage collection, restores time and volume, and
            // then fades back in over 0.5 seconds.
            camera.gameObject.SetActive(false);
            yield return null;
            
            System.GC.Collect();
            Time.timeScale = 1f;
            AudioListener.volume = 1f;
            yield return ScreenFade.Instance.FadeIn(0.5f);

            // Achievements are credited only for selfies, and the friend one only when the
            // simulation type is MULTIPLAYER.
            if (photoType == PhotoType.SELFIE
                && IController<AchievementController>.Instance != null)
            {
                IController<AchievementController>.Instance.TookSelfie();
                if (IController<GameController>.Instance.SimulationType == SimulationType.MULTIPLAYER)
                {
                    IController<AchievementController>.Instance.GoTakeSelfieWithAFriend();
                }
            }
        }
    }

    /// <summary>
    /// Renders the camera once into a temporary RenderTexture of the chosen size, reads it back
    /// into an RGB24 texture and writes it as a PNG. An empty filename means a new timestamped name
    /// in the matching folder; the path written is returned.
    /// </summary>
    string SavePicture(Camera camera, bool isBig, string filename = "")
    {
        int width = isBig ? bigResolutionWidth : smallResolutionWidth;
        int height = isBig ? bigResolutionHeight : smallResolutionHeight;

        RenderTexture renderTexture = new RenderTexture(width,
                                                        height,
                                                        24);

        camera.targetTexture = renderTexture;

        Texture2D renderResult = new Texture2D(width,
                                                height,
                                                TextureFormat.RGB24,
                                                false);

        camera.Render();

        // ReadPixels reads from the active RenderTexture, so it is set here and then cleared along
        // with the camera's target.
        RenderTexture.active = renderTexture;
        renderResult.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        renderResult.Apply();
        camera.targetTexture = null;

        RenderTexture.active = null;
        Destroy(renderTexture); // added to avoid memory leaks

        if (filename == string.Empty)
        {
            filename = ScreenShotName(width, height, isBig);
        }

        // Encode texture into PNG
        byte[] bytes = renderResult.EncodeToPNG();
        Destroy(renderResult);

        if (!Directory.Exists(filename))
        {
            // Creates the big or small photo folder before writing.
            Directory.CreateDirectory(isBig ? GetImagesBigPath() : GetImagesSmallPath());
        }
        File.WriteAllBytes(filename, bytes);

        Debug.Log("Saved at: " + filename);

        return filename;
    }

	/// <summary>
	/// Ignored while the local selfie stick is showing.
	/// </summary>
	public void TakeNormalPicture()
    {
        if (!isShowingSelfieStick == true)
        {
            Debug.Log("Taking Normal Picture");
            StartCoroutine(TakePicture(CameraNormal, PhotoType.NORMAL));
        }
    }

    /// <summary>
    /// Needs tracked controllers and an open local stick. If the stick opened more than one second
    /// ago, the selfie is taken; a quicker press only closes the stick. In both cases the pose
    /// controller goes back to idle and timeStarted is reset.
    /// </summary>
    public void TakeSelfie()
    {
        if (IController<GameController>.Instance.UIManager.HasTrackedControllers() == true && isShowingSelfieStick == true)
        {

            if (localSelfieStick != null && localSelfieStick.IsShowing == true)
            {
                Debug.Log("[SELFIE] Taking Selfie");
                if ((timeStarted > 0f && (Time.time - timeStarted) > 1f) || IController<GameController>.Instance.UIManager.HasTrackedControllers() == false)
                {
                    StartCoroutine(TakePicture(CameraSelfie, PhotoType.SELFIE));
                }
                else
                {
                    Debug.Log("[SELFIE] Closing Selfie without taking Picture.");
                    if (localSelfieStick != null)
                    {
                        localSelfieStick.Animator.SetTrigger("Close");
                    }

                    isShowingSelfieStick = false;
                }
            }
            else
            {
                Debug.Log("[SELFIE] Selfie stick is not Showing.");
                isShowingSelfieStick = false;
                return;
            }
        }
        else
        {
            Debug.Log("[SELFIE] HasTrackedControllers is false");
            return;
        }          
               
        if(IController<SantaClausConfig>.Instance)
        {
            IController<SantaClausConfig>.Instance.ChangeBackToIdleFromPose();
        }

        timeStarted = 0.0f;       
    }

    public void ShowLocalAvatar(bool show)
    {
    }

    /// <summary>
    /// Refuses without tracked controllers or when a stick is already shown. It sets the flag and
    /// start time even if no matching stick is found, in which case nothing opens.
    /// </summary>
    public void ShowSelfieStick(bool isRightHand = false)
    {
        if (!IController<GameController>.Instance.UIManager.HasTrackedControllers())
        {
            Debug.Log("[SELFIE] HasTrackedControllers is false");
            return;
        }

        if (isShowingSelfieStick == true)
        {
            Debug.Log("[SELFIE] Already showing selfie stick");
            return;
        }
        
        GetSelfieSticks(true, isRightHand);

        timeStarted = Time.time;        
        isShowingSelfieStick = true;        

        if (localSelfieStick != null)
        {
            Debug.Log("[SELFIE] Selfie stick nao e nulo e estamos mostrando ele");
            localSelfieStick.Animator.SetTrigger("Open");
            if(IController<SantaClausConfig>.Instance)
            {
                IController<SantaClausConfig>.Instance.ChangeToPosePhoto(localSelfieStick.CameraPivot);
            }
        }
        else
        {
            Debug.Log("[SELFIE] Selfie stick IS null");
        }
    }

    public void ShowRemoteSelfieStick(bool isRightHand = false)
    {
        GetSelfieSticks(false, isRightHand);

        if(remoteSelfieStick != null)
        {
            Debug.Log("[SELFIE] Selfie stick is NOT null");
            remoteSelfieStick.Animator.SetTrigger("Open");
            isShowingRemoteSelfieStick = true;
        }
        else
        {
            Debug.Log("[SELFIE] Selfie stick IS null");
        }
    }

    /// <summary>
    /// Opens the remote stick only if it isn't already marked as shown; the method moves nothing
    /// itself.
    /// </summary>
    public void UpdateRemoteSelfieStickPosition(bool isRightHand)
    {
        if(isShowingRemoteSelfieStick == false)
        {
            Debug.Log("[SELFIE] Showing Remote Selfie Stick");
            ShowRemoteSelfieStick(isRightHand);
        }
    }

    /// <summary>
    /// Closes whichever remote stick was last found; if none was ever found, the flag is left
    /// unchanged.
    /// </summary>
    public void HideRemoteSelfieStick()
    {  
      
        if(remoteSelfieStick != null) //Remote selfie stick
        {
            Debug.Log("[SELFIE] Selfie stick não é nulo ");
            remoteSelfieStick.Animator.SetTrigger("Close");
            isShowingRemoteSelfieStick = false;
        }
        else
        {
            Debug.Log("[SELFIE] Selfie stick nulo");
        }         
    }

    /// <summary>
    /// Scans every SelfieStick in the scene and keeps the first one whose hand and IsLocalUser both
    /// match the request, storing it as the local or remote stick; if none matches, the cached
    /// field is left unchanged.
    /// </summary>
    void GetSelfieSticks(bool isLocal, bool isRightHand = false)
    {
        var selfiesStick = FindObjectsOfType<SelfieStick>();
        Debug.Log("[SELFIE] selfiesStick.Length: " + selfiesStick.Length);
        if (selfiesStick != null)
        {  
            for (int i = 0; i < selfiesStick.Length; i++)
            {
                Debug.Log("[SELFIE] IsRightHand: " + selfiesStick[i].IsRightHand +
                            " isRight: " + isRightHand + 
                            " IsLocalUser: " + selfiesStick[i].IsLocalUser + 
                            " isLocal: " + isLocal);

                if (selfiesStick[i].IsRightHand == isRightHand)
                {            
                    if(selfiesStick[i].IsLocalUser == true && isLocal == true)
                    {
                        localSelfieStick = selfiesStick[i];                  
                        Debug.Log("[SELFIE] Found Local Selfie Stick");
                        break;
                    }
                    else if(selfiesStick[i].IsLocalUser == false && isLocal == false)
                    {
                        remoteSelfieStick = selfiesStick[i];  
                        Debug.Log("[SELFIE] Found Remote Selfie Stick");
                        break;
                    }                                                                  
                }                
            }
        }
    }
}
