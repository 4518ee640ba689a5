/*
 * Prepares a freshly loaded scenario for play: it spawns the chosen cart under the player, applies
 * arcade stats when needed, configures the player and the optional checkpoint, achievement,
 * leaderboard and target-shooter controllers, then fades sound and screen in. ShowCar and
 * ChangeCarStats read GameController's cart prefab, cart item and coaster type, so those must be
 * set before entry. Exit picks whether to tear down the loaded UI, fade, unload the bundle or
 * force a garbage collection from the next state and game mode.
 */
using System.Collections;
using ZenFulcrum.Track;

public class LoadedState : GameState {

    void Awake() {
        State = GameStateEnum.LOADED;
    }

    public override IEnumerator Enter(GameStateEnum OldState) {
        // Coaster mode is copied first because the arcade check below reads it back from the cart.
        IController<PlayerStarter>.Instance.Player.Cart.CoasterMode = IController<GameController>.Instance.CoasterType;

        ShowCar(IController<PlayerStarter>.Instance.Player);
        if (IController<PlayerStarter>.Instance.Player.Cart.CoasterMode == CoasterType.ARCADE) {
            ChangeCarStats(IController<PlayerStarter>.Instance.Player.Cart);
        }

        // Set before Player.Config runs so the value is in place during configuration.
        IController<PlayerStarter>.Instance.Player.IsSimulationCartOriginal = IController<GameController>.Instance.IsSimulationCartOriginal;

        IController<PlayerStarter>.Instance.Player.Config();

        if (IController<CheckpointController>.Instance != null) {
            IController<CheckpointController>.Instance.Config();
        }

        if (IController<AchievementController>.Instance != null) {
            IController<AchievementController>.Instance.Config();
            // Only the ROCK_FALLS scenario played with a cart other than the original triggers
            // this achievement call.
            if (IController<GameController>.Instance.CurrentSKUToBuy == "ROCK_FALLS" && !IController<GameController>.Instance.IsSimulationCartOriginal) {
                IController<AchievementController>.Instance.GoToRockFallsWithDifferentCar();
            }
            if (IController<GameController>.Instance.CoasterType == CoasterType.ARCADE) {
                IController<AchievementController>.Instance.GoArcadeMode();
            }
        } else {
            UnityEngine.Debug.Log("[ACHIEVEMENTS] LoadedState AchievementController.Instance IS null");
        }

        if (IController<Leaderboard>.Instance != null) {
            IController<Leaderboard>.Instance.AddOnAddScore();
        }

        yield return StartCoroutine(IController<GameController>.Instance.UIManager.EnterLoaded(IController<PlayerStarter>.Instance.Player));

        // Target shooters are configured only after the loaded UI has finished entering.
        if (IController<TargetShooterController>.Instance != null) {
            IController<TargetShooterController>.Instance.Config();
        }

		SoundFade.Instance.FadeIn(1.0f);
        yield return ScreenFade.Instance.FadeIn(0.5f);
    }

    /// <summary>
    /// Instantiates the simulation cart as a child of the player with zero local position and
    /// rotation. The prefab needs children named SpawnPoint_Left and SpawnPoint_Right; they are
    /// reparented to the player itself, so the camera spawn points belong to the player rather than
    /// the cart before FixCameraPosition runs.
    /// </summary>
    public void ShowCar(Player player) {

        UnityEngine.GameObject cart = UnityEngine.GameObject.Instantiate(IController<GameController>.Instance.SimulationCart);
        cart.transform.parent = player.gameObject.transform;
        cart.transform.localPosition = UnityEngine.Vector3.zero;
        cart.transform.localEulerAngles = UnityEngine.Vector3.zero;

        player.CartAnimator = cart.GetComponent<UnityEngine.Animator>();

        player.LeftCameraSpawpoint = cart.transform.Find("SpawnPoint_Left").transform;
        player.LeftCameraSpawpoint.parent = player.transform;

        player.RightCameraSpawpoint = cart.transform.Find("SpawnPoint_Right").transform;
        player.RightCameraSpawpoint.parent = player.transform;

        player.FixCameraPosition();
    }

    /// <summary>
    /// Overwrites the cart's force, acceleration, timing and top-speed limits with the selected
    /// CartItem values; Enter calls it only in arcade mode.
    /// </summary>
    public void ChangeCarStats(TrackCart trackCart) {
        trackCart.MaxForceX = IController<GameController>.Instance.CartItem.MaxForceX;
        trackCart.MaxForceY = IController<GameController>.Instance.CartItem.MaxForceY;

        trackCart.MaxAccelerationForce = IController<GameController>.Instance.CartItem.MaxAccelerationForce;
        trackCart.MaxDesaccelerationForce = IController<GameController>.Instance.CartItem.MaxDesaccelerationForce;

        trackCart.MinSecsOfAcceleration = IController<GameController>.Instance.CartItem.MinSecsOfAcceleration;
        trackCart.MinSecsOfDesacceleration = IController<GameController>.Instance.CartItem.MinSecsOfDesacceleration;

        trackCart.MaxTargetSpeed = IController<GameController>.Instance.CartItem.MaxTargetSpeed;
    }

    public override IEnumerator Exit(GameStateEnum NewState) {

        // Leaving to MENU skips ExitLoaded; every other next state runs it first.
        if (NewState != GameStateEnum.MENU) {
            yield return StartCoroutine(IController<GameController>.Instance.UIManager.ExitLoaded());
        }

        if (NewState == GameStateEnum.MENU) {
            // Arcade and multiplayer sessions skip this fade before the bundle is unloaded.
            if (IController<GameController>.Instance.CoasterType != CoasterType.ARCADE && IController<GameController>.Instance.SimulationType != SimulationType.MULTIPLAYER) {
                yield return ScreenFade.Instance.FadeOut(0.75f);
            }
            yield return StartCoroutine(IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad.UnloadBundle(false));
        } else if (NewState == GameStateEnum.PLAYING) {
            if (IController<GameController>.Instance.CoasterType == CoasterType.ARCADE || IController<GameController>.Instance.SimulationType == SimulationType.MULTIPLAYER) {
                // A garbage collection is forced only when starting play in arcade or multiplayer
                // mode.
                System.GC.Collect();
            }
        }

        yield return null;
    }

    public override void UpdateState() {
        // StateMachine calls this each frame only while no transition is running.
        IController<GameController>.Instance.UIManager.UpdateLoaded();
    }
}
