/*
 * Signs the player in to Google Play Games and records the outcome in CurrentMessageType, which
 * the leaderboard reads to choose its error message. InternalAwake activates the platform, and
 * InternalStart tries a silent sign-in. AuthenticationProcess retries silently and waits for a
 * result. Then it either sends the player to the Play Games store page when the platform is
 * unsupported, or runs an interactive sign-in when permission was denied. Headsets that are not
 * 6DOF are first switched to a 2D screen asking the player to remove the headset, then back to VR
 * afterwards, and the AUTHENTICATE state moves to MENU.
 */
using GooglePlayGames;
using GooglePlayGames.OurUtils;
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class PlatformManagerDaydream : PlatformManager
{
    #region Control Operations

    public override bool IsInitialized
    {
        get
        {
            return false;
        }
    }

    public override void InternalAwake()
    {
        PlayGamesPlatform.DebugLogEnabled = false;
        PlayGamesPlatform.Activate();
    }

    public override void InternalStart()
    {
        Login(true);
    }

    private void Login(bool isSilent)
    {
        CurrentMessageType = MessageType.NOT_SUPPORTED;

        // Resets to NONE so the WaitUntil loops in both coroutines block until this attempt
        // reports. A stale PERMISSION_DENIED would end them at once.
        CurrentMessageType = MessageType.NONE;

        // An unsupported platform sets INSTALL synchronously, so a following wait passes without
        // any callback.
        if (!PlatformUtils.Supported)
        {
            UnityEngine.Debug.Log("[GPG] !GooglePlayGames.OurUtils.PlatformUtils.Supported");
            CurrentMessageType = MessageType.INSTALL;
            return;
        }

        if (isSilent)
        {
            UnityEngine.Debug.Log("[GPG] Trying to do a Silent login");

            // The outcome arrives in this callback, possibly later; until then CurrentMessageType
            // stays NONE.
            PlayGamesPlatform.Instance.Authenticate((bool success) =>
            {
                if (success)
                {
                    CurrentMessageType = MessageType.SUCCESS;

                    if (IController<Leaderboard>.Instance != null)
                    {
                        // On success the signed-in player's ID is copied to the leaderboard, if
                        // one exists.
                        IController<Leaderboard>.Instance.UserID = Social.localUser.id;
                        UnityEngine.Debug.Log("[GPG] Leaderboard.Instance.UserID = " + IController<Leaderboard>.Instance.UserID);
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("[GPG] Not Success to login, probably without permission, 1.");
                    CurrentMessageType = MessageType.PERMISSION_DENIED;
                }
            }, isSilent);
        }
        else
        {
            // The interactive path goes through Social.localUser, which PlayGamesPlatform.Activate
            // made the Play Games platform.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    CurrentMessageType = MessageType.SUCCESS;

                    if (IController<Leaderboard>.Instance != null)
                    {
                        IController<Leaderboard>.Instance.UserID = Social.localUser.id;
                        UnityEngine.Debug.Log("[GPG] Leaderboard.Instance.UserID = " + IController<Leaderboard>.Instance.UserID);
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("[GPG] Not Success to login, probably without permission, 2.");
                    CurrentMessageType = MessageType.PERMISSION_DENIED;
                }
            });
        }
    }

    /// <summary>
    /// NONE means no result yet; the waits in this class end on any other value.
    /// </summary>
    public enum MessageType
    {
        NONE = 0,
        INSTALL = 1,
        PERMISSION_DENIED = 2,
        SUCCESS = 3,
        NOT_SUPPORTED = 4
    }

    public MessageType CurrentMessageType;

    public void AuthenticationProcess()
    {
        StartCoroutine(AuthenticationProcessRoutine());
    }

    private IEnumerator AuthenticationProcessRoutine()
    {
        UnityEngine.Debug.Log("AuthenticationProcess, trying to do a Silent login first");
        Login(true);

        UnityEngine.Debug.Log("[AUTHENTICATE] Waiting authenticate...");
        yield return new WaitUntil(() => {
            return CurrentMessageType != MessageType.NONE;
        });

        UnityEngine.Debug.Log("AuthenticationProcess, checking the new response: " + CurrentMessageType);

        // SUCCESS and the other values need no follow-up, so the routine simply ends.
        switch (CurrentMessageType)
        {
            case MessageType.INSTALL:
                // 6DOF headsets act at once. Others first move to a 2D screen with the given
                // message key and pass the action to that transition.
                if (IController<GameController>.Instance.IsDaydream6DOF)
                {
                    LaunchApp();
                }
                else
                {
                    IController<UiCanvas2DManager>.Instance.TransitionTo2D(LaunchApp, "REMOVE_DEVICE_HEADSET_3");
                }
                break;
            case MessageType.PERMISSION_DENIED:
                if (IController<GameController>.Instance.IsDaydream6DOF)
                {
                    CallingLogin();
                }
                else
                {
                    IController<UiCanvas2DManager>.Instance.TransitionTo2D(CallingLogin, "REMOVE_DEVICE_HEADSET_1");
                }
                break;
        }
    }

    private void CallingLogin()
    {
        UnityEngine.Debug.Log("[AUTHENTICATE] CallingLogin, without being Silent");
        // Login resets the state to NONE before the routine starts, so the wait sees only this
        // interactive attempt.
        Login(false);
        StartCoroutine(CallingLoginRoutine());
    }

    private IEnumerator CallingLoginRoutine()
    {
        UnityEngine.Debug.Log("[AUTHENTICATE] Waiting authenticate...");
        yield return new WaitUntil(() => {
            return CurrentMessageType != MessageType.NONE;
        });

        // Returns to VR only where the 2D transition was made.
        if (!IController<GameController>.Instance.IsDaydream6DOF)
        {
            IController<UiCanvas2DManager>.Instance.TransitionToVR();
        }

        // Moves on to the menu only if the game is still in the authentication state.
        if (IController<GameController>.Instance.StateMachine.GetCurrentState().State == GameStateEnum.AUTHENTICATE)
        {
            IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
        }
    }

    /// <summary>
    /// Opens the Play Games store listing, then makes the same VR and menu return as
    /// CallingLoginRoutine.
    /// </summary>
    private void LaunchApp()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.google.android.play.games");

        if (!IController<GameController>.Instance.IsDaydream6DOF)
        {
            IController<UiCanvas2DManager>.Instance.TransitionToVR();
        }

        if (IController<GameController>.Instance.StateMachine.GetCurrentState().State == GameStateEnum.AUTHENTICATE)
        {
            IController<GameController>.Instance.ChangeState(GameStateEnum.MENU);
        }
    }

    /// <summary>
    /// Opens Play Games through Android's PackageManager. A launch intent starts the installed app;
    /// if the lookup throws or returns a null intent (not installed), the store page opens instead.
    /// </summary>
    private void LaunchAndroidApp()
    {
        bool fail = false;
        string packageName = "com.google.android.play.games";
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
        }
        catch
        {
            fail = true;
        }

        if (fail || launchIntent == null)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.google.android.play.games");
        }
        else
        {
            ca.Call("startActivity", launchIntent);
        }

        // The Java object references are disposed after use; launchIntent may be null.
        up.Dispose();
        ca.Dispose();
        packageManager.Dispose();
        if (launchIntent != null)
        {
            launchIntent.Dispose();
        }
    }

    #endregion
}
