/*
 * Drives Google VR input and UI for Daydream and Cardboard through the game-state callbacks it
 * overrides for the menu, loaded and playing states, plus back handling. Entering the menu or a
 * loaded scenario instantiates controller, laser or reticle prefabs and hands the active one to
 * GvrPointerInputModule as its pointer. The loaded state also adds picture cameras or a pause rig,
 * and for arcade runs a checkpoint UI and HUD. Per-frame updates map the controller touchpad,
 * Fire1 or screen taps onto starting, accelerating and braking, shooting and taking photos,
 * depending on coaster type. Reticle counter values arrive through a static VRInteractiveItem
 * event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIManagerDaydream : UIManager
{

    /// <summary>
    /// Prefabs; copies of the controller, laser pointer and reticle are kept in the fields below,
    /// while headset and event system copies are not kept.
    /// </summary>
    public GameObject GvrControllerMain;
    public GameObject GvrControllerPointer;
    public GameObject GvrReticlePointer;
    public GameObject GvrHeadset;
    public GameObject GvrEventSystem;

    // Instanciate prefabs
    private GameObject gvrControllerMainInstace = null;
    private GameObject gvrControllerPointerInstance = null;
    private GameObject gvrReticlePointerInstance = null;

    /// <summary>
    /// Reticle of the Cardboard reticle copy, set in EnterMenu or SetPauseManager and fed by
    /// OnCounterPointerUpdate; it stays null on Daydream, which uses a laser pointer instead.
    /// </summary>
    GvrReticlePointer pointer;

    private Player player;
    PictureTaker pictureTaker;
    PauseManager pauseManager;

    GameObject currentHUD; 
    GameObject checkpointInterfaceUI;
    CheckpointInterfaceManager checkpointInterfaceManager;
    LeaderboardInterfaceMenuManager leaderboardInterfaceMenuManager;

    /// <summary>
    /// True means the current touch cannot count as a tap; it starts true so that a touch already
    /// under way when playing begins takes no picture.
    /// </summary>
    bool touchMoved = true;

    /// <summary>
    /// The handler is attached only while this component is enabled and removed in OnDisable.
    /// </summary>
    private void OnEnable()
    {
        VRInteractiveItem.OnCounterPointerUpdate += OnCounterPointerUpdate;
    }

    private void OnDisable()
    {
        VRInteractiveItem.OnCounterPointerUpdate -= OnCounterPointerUpdate;
    }

    /// <summary>
    /// Forwards the counter value and limit to the reticle, along with whether GameController wants
    /// the counter shown; it does nothing when no reticle exists.
    /// </summary>
    private void OnCounterPointerUpdate(float value, float limit)
    {
        if (pointer)
        {
            pointer.EnableCounter = GameController.Instance.ReticleWithCounter;
            pointer.CounterExternalTimer = value;
            pointer.CounterLimit = limit;
        }
    }

    /// <summary>
    /// Builds the controller objects only once, since the null check on the controller copy stops
    /// repeated menu entries from stacking copies. Daydream gets a laser pointer moved to the
    /// camera position, and Cardboard gets a reticle parented to the camera; whichever is made
    /// becomes the input module's pointer.
    /// </summary>
    public override void EnterMenu()
    {
        if(gvrControllerMainInstace == null){
            gvrControllerMainInstace = Instantiate(GvrControllerMain);
            if (GameController.Instance.IsDaydream)
            {
                gvrControllerPointerInstance = Instantiate(GvrControllerPointer, Camera.main.transform.parent);
                gvrControllerPointerInstance.transform.position = Camera.main.transform.position;

                // This local variable hides the field, so the laser pointer never reaches the
                // pointer field and counter updates are ignored on Daydream.
                GvrLaserPointer pointer = gvrControllerPointerInstance.GetComponentInChildren<GvrLaserPointer>();
                if (pointer != null)
                {
                    GvrPointerInputModule.Pointer = pointer;
                }
            }
            else if (GameController.Instance.IsCardboard)
            {
                // Cardboard has no controller button, so the reticle counter is switched on;
                // UpdateMenu switches it off once Fire1 is released.
                GameController.Instance.ReticleWithCounter = true;
                gvrReticlePointerInstance = Instantiate(GvrReticlePointer, Camera.main.transform);
                pointer = gvrReticlePointerInstance.GetComponent<GvrReticlePointer>();
                if (pointer != null)
                {
                    GvrPointerInputModule.Pointer = pointer;
                }
            }
        }

        // This runs on every menu entry, not only the first, so the hint is refreshed each time.
        if (GameController.Instance.IsDaydream)
        {
            UpdateTutorialForConfirm();
        }
    }

    /// <summary>
    /// Shows the localized CONFIRM hint on the laser pointer's tutorial labels; it does nothing
    /// when there is no laser copy, as on Cardboard.
    /// </summary>
    void UpdateTutorialForConfirm()
    {
        if (gvrControllerPointerInstance)
        {
            UITutorialChanger chooser = gvrControllerPointerInstance.GetComponent<UITutorialChanger>();
            if (chooser)
                chooser.UpdateTutorial(Language.Get("CONFIRM"));
        }
    }

    /// <summary>
    /// A Fire1 release shows the user has a button, so the gaze counter is turned off until
    /// something sets it again.
    /// </summary>
    public override void UpdateMenu()
    {
        if (Input.GetButtonUp("Fire1"))
        {
            GameController.Instance.ReticleWithCounter = false;
        }
    }

    public override void ExitMenu()
    {
    }

    /// <summary>
    /// Coroutine that builds the scenario rig for the player. Given a player, it adds the headset,
    /// an input module, the controller and, on Daydream, a laser pointer, then enables the camera.
    /// Casual coasters get picture cameras. Singleplayer arcade runs get the checkpoint UI,
    /// leaderboard, pause rig (starting paused) and HUD. Other singleplayer runs hide the laser,
    /// take a cubemap shot and post start hints, while multiplayer only posts the confirm hint.
    /// </summary>
    public override IEnumerator EnterLoaded(Player player)
    {
        this.player = player;
        if (player)
        {
            Instantiate(GvrHeadset);
            // An existing event system is reused by adding the GVR input module to it; otherwise
            // the GVR event system prefab supplies one.
            if (EventSystem.current == null)
            {
                Instantiate(GvrEventSystem);
            }
            else
            {
                EventSystem.current.gameObject.AddComponent<GvrPointerInputModule>();
            }

            // Unlike EnterMenu, this makes a new controller copy without checking the field first.
            gvrControllerMainInstace = Instantiate(GvrControllerMain);

            if (GameController.Instance.IsDaydream)
            {
                gvrControllerPointerInstance = Instantiate(GvrControllerPointer, player.MainCamera.transform.parent);
                gvrControllerPointerInstance.transform.position = player.MainCamera.transform.position;

                GvrLaserPointer pointer = gvrControllerPointerInstance.GetComponentInChildren<GvrLaserPointer>();
                if (pointer != null)
                {
                    GvrPointerInputModule.Pointer = pointer;
                }
            }

            player.EnableCamera();
        }

        if (GameController.Instance.CoasterType == CoasterType.CASUAL)
        {
            SetPictureCameras(player.MainCamera.transform, player.MainCamera.transform.parent);
        }

        if (GameController.Instance.SimulationType == SimulationType.SINGLEPLAYER)
        {
            if (GameController.Instance.CoasterType == CoasterType.ARCADE)
            {
                UpdateTutorialForConfirm();

                // The checkpoint UI must exist before SetPauseManager, which repositions
                // checkpointInterfaceUI for arcade runs.
                checkpointInterfaceUI = Instantiate(CheckpointInterfaceUI, player.transform);
                checkpointInterfaceManager = checkpointInterfaceUI.GetComponent<CheckpointInterfaceManager>();
                leaderboardInterfaceMenuManager = checkpointInterfaceUI.GetComponent<LeaderboardInterfaceMenuManager>();
                leaderboardInterfaceMenuManager.LoadLeaderboard(GameController.Instance.ScenarioManager.CurrentScenarioToLoad.ServerName);

                SetPauseManager(player.MainCamera.transform, player.MainCamera.transform.parent);
                pauseManager.PauseGame(player);

                // The HUD is created once per manager and reused on later loads.
                if (currentHUD == null)
                {
                    currentHUD = GameObject.Instantiate(
                            ArcadeHUD,
                            player.CartAnimator.transform.Find("SpawnPoint_Arcade_HUD")
                        );
                    // Finds the two HUD texts by object name and hands one to the checkpoint timer
                    // and the other to the cart's speed display; any other TextMeshPro children
                    // are ignored.
                    for (int i = 0; i < currentHUD.GetComponentsInChildren<TMPro.TextMeshPro>().Length; i++)
                    {
                        if (currentHUD.GetComponentsInChildren<TMPro.TextMeshPro>()[i].transform.name == "CurrentTimeText")
                        {
                            CheckpointController.Instance.CurrentTimeHUD = currentHUD.GetComponentsInChildren<TMPro.TextMeshPro>()[i];
                        }
                        else if (currentHUD.GetComponentsInChildren<TMPro.TextMeshPro>()[i].transform.name == "SpeedText")
                        {
                            PlayerStarter.Instance.Player.Cart.SpeedHUD = currentHUD.GetComponentsInChildren<TMPro.TextMeshPro>()[i];
                        }
                    }
                }
            }
            else
            {
                // Non-arcade runs start with the laser hidden but still registered as the input
                // pointer.
                if (gvrControllerPointerInstance)
                {
                    GvrLaserPointer pointer = gvrControllerPointerInstance.GetComponentInChildren<GvrLaserPointer>();
                    if (pointer != null)
                    {
                        GvrPointerInputModule.Pointer = pointer;
                        pointer.gameObject.SetActive(false);
                    }
                }

                SetPauseManager(player.MainCamera.transform, player.MainCamera.transform.parent);
                // Needs pauseManager, which SetPauseManager has just assigned.
                pauseManager.TakeCubemapScreenshot(player);

                // Because HasTrackedControllers returns IsDaydream, the tutorial panel is added
                // only on Cardboard.
                if (!HasTrackedControllers())
                {
                    if (Tutorial)
                    {
                        Instantiate(Tutorial, player.transform);
                    }
                }
                yield return new WaitForEndOfFrame();
                GameController.Instance.UpdateTutorial(
                    Language.Get("START"),
                    Language.Get("BACK_TO_MENU")
                );
            }
        }
        else if(GameController.Instance.SimulationType == SimulationType.MULTIPLAYER)
        {
            UpdateTutorialForConfirm();
        }
    }

    /// <summary>
    /// Only singleplayer reacts here. Casual and shooter runs start playing on a touchpad release
    /// on Daydream; on Cardboard they start on Fire1, or on the next frame whenever the counter
    /// flag is on. Arcade runs only clear the counter flag on a Fire1 release.
    /// </summary>
    public override void UpdateLoaded()
    {
        if (GameController.Instance.SimulationType == SimulationType.SINGLEPLAYER)
        {
            if (GameController.Instance.CoasterType == CoasterType.CASUAL || GameController.Instance.CoasterType == CoasterType.SHOOTER)
            {
                if (HasTrackedControllers())
                {
                    var device = GvrControllerInput.GetDevice(GvrControllerHand.Dominant);
                    if (device != null && device.GetButtonUp(GvrControllerButton.TouchPadButton))
                    {
                        GameController.Instance.ChangeState(GameStateEnum.PLAYING);
                    }
                }
                else if (GameController.Instance.ReticleWithCounter || Input.GetButtonDown("Fire1"))
                {
                    GameController.Instance.ChangeState(GameStateEnum.PLAYING);
                }
            }
            else
            {
                if(Input.GetButtonUp("Fire1"))
                {
                    GameController.Instance.ReticleWithCounter = false;
                }
            }
        }
    }

    /// <summary>
    /// The pause rig is unpaused and destroyed only when it is paused; otherwise it stays
    /// referenced. The checkpoint UI is hidden rather than destroyed, and the two yields let two
    /// frames pass before the coroutine ends.
    /// </summary>
    public override IEnumerator ExitLoaded()
    {
        if(pauseManager)
        {
            if(pauseManager.IsInPause)
            {
                pauseManager.UnpauseGame(player);
                Destroy(pauseManager.gameObject);
                pauseManager = null;
            }
        }
        if(checkpointInterfaceUI != null)
        {
            checkpointInterfaceUI.SetActive(false);
        }
        yield return null;
        yield return null;
    }

    /// <summary>
    /// Parents the picture rig to the camera and copies the camera's local position, rotation and
    /// scale onto it. It then moves the rig under parent; the parent setter keeps the world pose
    /// reached in that step. Both picture cameras start inactive.
    /// </summary>
    private void SetPictureCameras(Transform cameraTransform, Transform parent)
    {
        var camera = Instantiate(PictureCameras);
        camera.transform.parent = cameraTransform;
        camera.transform.localPosition = cameraTransform.localPosition;
        camera.transform.localEulerAngles = cameraTransform.localEulerAngles;
        camera.transform.localScale = cameraTransform.localScale;
        camera.transform.parent = parent;
        // UpdatePlaying calls TakeNormalPicture on this in casual runs.
        pictureTaker = camera.GetComponent<PictureTaker>();
        pictureTaker.CameraNormal.gameObject.SetActive(false);
        pictureTaker.CameraSelfie.gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates the pause rig, aligned the same way as SetPictureCameras, with its capture and view
    /// cameras inactive. On Cardboard it puts a new counting reticle on the pause camera as the
    /// input pointer. A physics raycaster masked to the UI layer is added to that camera.
    /// </summary>
    private void SetPauseManager(Transform cameraTransform, Transform parent)
    {
        var pauseCameras = Instantiate(PauseManager);
        pauseCameras.transform.parent = cameraTransform;
        pauseCameras.transform.localPosition = cameraTransform.localPosition;
        pauseCameras.transform.localEulerAngles = cameraTransform.localEulerAngles;
        pauseCameras.transform.localScale = cameraTransform.localScale;
        pauseCameras.transform.parent = parent;

        if (GameController.Instance.CoasterType == CoasterType.ARCADE)
        {
            // Arcade runs zero the checkpoint UI's x and y relative to parent while keeping its
            // local z, then return it to its previous parent without changing its world position.
            var currentParent = checkpointInterfaceUI.transform.parent;
            checkpointInterfaceUI.transform.parent = parent;
            checkpointInterfaceUI.transform.localPosition = new Vector3(0, 0, checkpointInterfaceUI.transform.localPosition.z);
            checkpointInterfaceUI.transform.parent = currentParent;
        }
        else if (GameController.Instance.SimulationType == SimulationType.MULTIPLAYER)
        {
        }

        pauseManager = pauseCameras.GetComponent<PauseManager>();
        pauseManager.CameraToCaptureCubemap.gameObject.SetActive(false);
        pauseManager.Camera.gameObject.SetActive(false);

        if (GameController.Instance.IsCardboard)
        {
            GameController.Instance.ReticleWithCounter = true;
            gvrReticlePointerInstance = Instantiate(GvrReticlePointer, pauseManager.Camera.transform);
            pointer = gvrReticlePointerInstance.GetComponent<GvrReticlePointer>();
            if (pointer != null)
            {
                GvrPointerInputModule.Pointer = pointer;
            }
        }

        GvrPointerPhysicsRaycaster raycaster = pauseManager.Camera.gameObject.AddComponent<GvrPointerPhysicsRaycaster>();
        raycaster.eventMask = LayerMask.GetMask("UI");
    }

    /// <summary>
    /// Arcade and multiplayer runs hide the laser during play. Arcade also removes the Cardboard
    /// reticle, adds the tutorial on Cardboard and, after the frame ends, posts the
    /// accelerate/brake and restart hints. Other runs post the picture and back hints. touchMoved
    /// is reset so that a touch begun earlier cannot count as a tap.
    /// </summary>
    public override IEnumerator EnterPlaying()
    {
        Debug.Log("EnterPlaying");

        if (GameController.Instance.CoasterType == CoasterType.ARCADE || GameController.Instance.SimulationType == SimulationType.MULTIPLAYER)
        {
            if (gvrControllerPointerInstance)
            {
                GvrLaserPointer pointer = gvrControllerPointerInstance.GetComponentInChildren<GvrLaserPointer>();
                if (pointer != null)
                {
                    pointer.gameObject.SetActive(false);
                }
            }
        }

        if (GameController.Instance.CoasterType == CoasterType.ARCADE)
        {
            if (gvrReticlePointerInstance)
            {
                // After Destroy, the pointer field holds a destroyed component, which Unity's bool
                // conversion treats as false in OnCounterPointerUpdate.
                Destroy(gvrReticlePointerInstance);
            }
            if (!HasTrackedControllers())
            {
                if (Tutorial)
                {
                    Instantiate(Tutorial, player.transform);
                }
            }
            yield return new WaitForEndOfFrame();
            GameController.Instance.UpdateTutorial(
                Language.Get("ACCELERATE_BRAKE"),
                Language.Get("RESTART")
            );
        }
        else
        {
            GameController.Instance.UpdateTutorial(
                Language.Get("TAKE_A_PICTURE"),
                Language.Get("BACK_TO_MENU")
            );
		}
        touchMoved = true;
    }

    /// <summary>
    /// Polls input each frame by coaster type. Arcade accelerates while the touchpad or Fire1 is
    /// held. Shooter fires on the press frame and slows while the button is held. Casual takes a
    /// picture on a touchpad release, on Fire1 for Cardboard outside magic-window mode, or on a
    /// magic-window tap.
    /// </summary>
    public override void UpdatePlaying()
    {
        var device = GvrControllerInput.GetDevice(GvrControllerHand.Dominant);
        if (GameController.Instance.CoasterType == CoasterType.ARCADE)
        {
            if (HasTrackedControllers() && device != null)
            {
                player.AccelerateInput = device.GetButton(GvrControllerButton.TouchPadButton);
                // Braking is the exact inverse of accelerating, so the cart is never doing both or
                // neither.
                player.BrakeInput = !player.AccelerateInput;
            }
            else
            {
                player.AccelerateInput = Input.GetButton("Fire1");
                player.BrakeInput = !player.AccelerateInput;
            }
        }
        else if (GameController.Instance.CoasterType == CoasterType.SHOOTER)
        {
            if (HasTrackedControllers() && device != null)
            {
                TargetShooterController.Instance.ShootInputRight = device.GetButtonDown(GvrControllerButton.TouchPadButton);
                TargetShooterController.Instance.SlowInput = device.GetButton(GvrControllerButton.TouchPadButton);
            }
            else
            {
                TargetShooterController.Instance.ShootInputRight = Input.GetButtonDown("Fire1");
                TargetShooterController.Instance.SlowInput = Input.GetButton("Fire1");
            }
        }
        else if (GameController.Instance.CoasterType == CoasterType.CASUAL)
        {
            if ((device != null && device.GetButtonUp(GvrControllerButton.TouchPadButton)) ||
                (
                    GameController.Instance.IsCardboard && 
                    Input.GetButtonDown("Fire1") &&
                    !GameController.Instance.MagicWindow
                )
                )
            {
                Debug.Log("[INPUT] TakeNormalPicture");
                pictureTaker.TakeNormalPicture();
            }
            else if (GameController.Instance.MagicWindow)
            {
                // A tap needs one touch that begins, never moves more than 5 pixels within a
                // single frame, and ends. For example, a 3-pixel frame delta keeps the tap, while
                // a 6-pixel delta cancels it for the rest of that touch. Any frame with zero
                // touches or with several touches also cancels it.
                if (Input.touchCount == 1)
                {
                    var theTouch = Input.GetTouch(0);
                    if (theTouch.phase == TouchPhase.Began)
                    {
                        touchMoved = false;
                    }
                    if (!touchMoved && theTouch.phase == TouchPhase.Moved)
                    {
                        touchMoved = theTouch.deltaPosition.magnitude > 5;
                    }
                    if (theTouch.phase == TouchPhase.Ended)
                    {
                        if (!touchMoved)
                        {
                            Debug.Log("[INPUT] TakeNormalPicture");
                            pictureTaker.TakeNormalPicture();
                        }
                    }
                }
                else
                {
                    touchMoved = true;
                }
            }
        }
    }

    /// <summary>
    /// Ignored in state NONE. Escape quits outright unless on Cardboard. The controller App button,
    /// or Escape on Cardboard, acts as back: it quits from the menu on Cardboard, and returns to
    /// the menu from the photo album or from buying or authenticating while a message box shows.
    /// Otherwise, unless loading, it leaves the current run.
    /// </summary>
    public override void BackToMenu()
    {
        if (GameController.Instance.StateMachine.GetCurrentState().State == GameStateEnum.NONE)
        {
            return;
        }

        if(Input.GetKeyUp(KeyCode.Escape) && !GameController.Instance.IsCardboard)
        {
            Application.Quit();
        }

        var device = GvrControllerInput.GetDevice(GvrControllerHand.Dominant);
        if ((device != null && device.GetButtonDown(GvrControllerButton.App)) ||
            (GameController.Instance.IsCardboard && Input.GetKeyUp(KeyCode.Escape))
        )
        {
            if (GameController.Instance.StateMachine.GetCurrentState().State == GameStateEnum.MENU)
            {
                if (GameController.Instance.IsCardboard)
                {
                    Application.Quit();
                }
            }
            else if (
                GameController.Instance.StateMachine.GetCurrentState().State == GameStateEnum.PHOTO_ALBUM ||
                (
                (GameController.Instance.StateMachine.GetCurrentState().State == GameStateEnum.BUYING ||
                GameController.Instance.StateMachine.GetCurrentState().State == GameStateEnum.AUTHENTICATE) &&
                MessageBoxManager.Instance.Showing
                )
            )
            {
                // Stops the 2D canvas manager's coroutines so none keep running across the state
                // change.
                if (UiCanvas2DManager.Instance)
                {
                    UiCanvas2DManager.Instance.StopAllCoroutines();
                }
				Debug.Log("BackToMenu()");
				GameController.Instance.ChangeState(GameStateEnum.MENU);
			}
            else if (GameController.Instance.StateMachine.GetCurrentState().State != GameStateEnum.LOADING)
            {
                Debug.LogFormat("BackToMenu() {0}, {1}", GameController.Instance.SimulationType.ToString(), GameController.Instance.StateMachine.GetCurrentState().State.ToString());

                // Multiplayer in the loaded state returns to the menu. Playing arcade or
                // multiplayer runs go to LOADING. Other playing runs end through PlayerStarter
                // when one exists, or else return to the menu. Every remaining state goes to the
                // menu.
                if (GameController.Instance.SimulationType == SimulationType.MULTIPLAYER &&
                    GameController.Instance.StateMachine.GetCurrentState().State == GameStateEnum.LOADED
                )
                {
                    GameController.Instance.ChangeState(GameStateEnum.MENU);
                }
                else if (GameController.Instance.StateMachine.GetCurrentState().State == GameStateEnum.PLAYING)
                {
                    if (GameController.Instance.CoasterType == CoasterType.ARCADE || GameController.Instance.SimulationType == SimulationType.MULTIPLAYER)
                    {
                        GameController.Instance.ChangeState(GameStateEnum.LOADING);
                    }
                    else
                    {
                        if (PlayerStarter.Instance)
                        {
                            PlayerStarter.Instance.EndScenario();
                        }
                        else
                        {
                            GameController.Instance.ChangeState(GameStateEnum.MENU);
                        }
                    }
                }
                else
                {
                    GameController.Instance.ChangeState(GameStateEnum.MENU);
                }
            }
        }
    }
    
    public override void Recenter()
    {
    }

    /// <summary>
    /// Only Daydream counts as tracked, so Cardboard takes the Fire1, reticle and tutorial paths
    /// above.
    /// </summary>
    public override bool HasTrackedControllers()
    {
        return GameController.Instance.IsDaydream;
    }

    public override void VerifyControllersAndShowMessage()
    {
    }

    /// <summary>
    /// Always applies the base settings without expensive changes, then sets anti-aliasing to 2 and
    /// raises LOD bias 1.75 times (1 becomes 1.75). On Daydream 6DOF it also enables
    /// high-resolution shadows out to 10 units with no cascades.
    /// </summary>
    public override void AdjustQuality(int index, bool applyExpensiveChanges = true)
    {
        base.AdjustQuality(index, false);
        AdjustOnlyAntiAliasing(2);
        QualitySettings.lodBias *= 1.75f;
        if (GameController.Instance.IsDaydream6DOF)
        {
            QualitySettings.shadows = ShadowQuality.All;
            QualitySettings.shadowResolution = ShadowResolution.High;
            QualitySettings.shadowDistance = 10f;
            QualitySettings.shadowCascades = 0;
        }
    }

    /// <summary>
    /// Requested values above 4 are clamped; for example, 8 becomes 4 before the base applies it.
    /// </summary>
    public override void AdjustOnlyAntiAliasing(int value)
    {
        value = Math.Min(value, 4); 
        base.AdjustOnlyAntiAliasing(value);
    }
}
