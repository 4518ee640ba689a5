/*
 * Runs ride physics and ride components in process, building each scene by hand and advancing
 * frames. Course builds the shared track, a cart and a player wired to a PlayerStarter, which
 * tests read back through IController<PlayerStarter>.Instance. The score, checkpoint and crash
 * checks hang off that player's OnShowScore event and the cart's state. Other tests set up a
 * leaderboard against PlayGamesPlatform, selfie sticks, a screen fade across scene loads, and the
 * engine scripts of two scenarios with short clips and fixed ranges.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using ZenFulcrum.Track;

public class RideRules : InProcess
{
	/// <summary>A straight run into a curve of 20 m radius, with a cart and its player ready to ride.</summary>
	static TrackCart Course(CoasterType mode)
	{
		var points = new List<Vector3>();
		// The straight holds 61 points from z = 0 to z = 60, 1 m apart.
		for (int i = 0; i <= 60; i++) points.Add(new Vector3(0, 0, i));
		// The curve adds 31 points on a circle of radius 20 centred at (20, 0, 60), at angles of
		// i/20 rad; each step of 1/20 rad keeps the points about 1 m apart, and the last one, at
		// 1.55 rad, turns the track nearly a quarter circle.
		for (int i = 1; i <= 31; i++) points.Add(new Vector3(20 - 20 * (float)System.Math.Cos(i / 20.0), 0, 60 + 20 * (float)System.Math.Sin(i / 20.0)));
		Track track = new GameObject("Track").AddComponent<Track>();
		track.Path = points.ToArray();
		var cartObject = new GameObject("Cart");
		TrackCart cart = cartObject.AddComponent<TrackCart>();
		cart.CurrentTrack = track;
		cart.CoasterMode = mode;
		cart.MaxTargetSpeed = 25f;
		cart.MinSecsOfAcceleration = 2f;
		var playerObject = new GameObject("Player");
		playerObject.transform.SetParent(cartObject.transform, false);
		Player player = playerObject.AddComponent<Player>();
		player.Cart = cart;
		player.MainCamera = new GameObject("Camera").AddComponent<Camera>();
		new GameObject("PlayerStarter").AddComponent<PlayerStarter>().Player = player;
		// Config is called once Cart and MainCamera are set; Playing and AccelerateInput then
		// start the cart accelerating toward 25 m/s at once.
		player.Config();
		player.Playing = true;
		player.AccelerateInput = true;
		return cart;
	}

	[Fact]
	public void ARacerTooFastForACurveIsThrownOffButARideIsNot()
	{
		// In NORMAL mode the cart enters the curve at up to 25 m/s, and after 240 frames it must
		// be off the track and removed from it.
		TrackCart race = Course(CoasterType.NORMAL);
		Frames(240);
		Assert.True(race.IsOutOffTrack);
		Assert.True(race.IsRemovedFromTrack);

		// Engine.Reset clears the first course before the second one is built.
		Engine.Reset();
		TrackCart ride = Course(CoasterType.CASUAL);
		// A force of 12 holding a target of 25 in both directions keeps the casual cart fast, so
		// staying on the track is not the result of slowing down.
		ride.CurrentTrack.acceleration = new Track.SpeedAndForce { direction = Track.SpeedAndForce.ActDirection.Both, maxForce = 12, targetSpeed = 25 };
		Frames(240);
		Assert.False(ride.IsOutOffTrack);
		Assert.True(ride.GetVelocityOnTrack().magnitude > 20);
	}

	[Fact]
	public void TheScoreEventHappensOnceAfterItsDelayAndStopsTheRide()
	{
		TrackCart cart = Course(CoasterType.NORMAL);
		Player player = IController<PlayerStarter>.Instance.Player;
		var scores = new List<(bool, float)>();
		player.OnShowScore += (won, time) => scores.Add((won, time));
		// The second call, which is not a win, must be ignored: only the first event is reported,
		// once.
		cart.ChangeToScoreEvent(true, 42.5f, 1f);
		cart.ChangeToScoreEvent(false);
		// Nothing arrives after 50 frames and one event after 70, so the 1 s delay ends between
		// them at 60 frames per second.
		Frames(50);
		Assert.Empty(scores);
		Frames(20);
		Assert.Equal(new[] { (true, 42.5f) }, scores);
		Assert.False(player.Playing);
	}

	[Fact]
	public void CheckpointTimesAddUpAreSavedAndTheLastOneEndsTheRaceAndClearsThem()
	{
		TrackCart cart = Course(CoasterType.NORMAL);
		var locations = new[] { "One", "Two", "Final" }.Select(n => new GameObject(n).AddComponent<TriggerCheckpoint>().transform).ToArray();
		var holder = new GameObject("Checkpoints");
		// The holder stays inactive while its fields are filled, so the controller's Awake and
		// OnEnable only run once RideName, Checkpoints and the HUD are set.
		holder.SetActive(false);
		CheckpointController controller = holder.AddComponent<CheckpointController>();
		controller.RideName = "RIDE";
		controller.Checkpoints = locations.Select(l => new CheckpointController.Checkpoint { Location = l, Triggers = new Transform[0] }).ToList();
		controller.CurrentTimeHUD = new GameObject("Time").AddComponent<TextMeshPro>();
		holder.SetActive(true);
		var scores = new List<float>();
		IController<PlayerStarter>.Instance.Player.OnShowScore += (won, time) => scores.Add(time);

		// The race clock starts at the current time.
		cart.StartTime = Time.time;
		Frames(150);
		controller.CheckThePoint(locations[0]);
		Frames(240);
		controller.CheckThePoint(locations[1]);
		// 390 frames after the start, the second checkpoint saves 6.5 s under RIDECP-1, which
		// matches 60 frames per second.
		Assert.Equal(6.5f, PlayerPrefs.GetFloat("RIDECP-1"), 2);
		Frames(240);
		// Another 240 frames makes 630 frames, shown on the HUD as 00:10.500.
		Assert.Equal("00:10.500", controller.CurrentTimeHUD.text);
		controller.CheckThePoint(locations[2]);
		Frames(120);
		// The last checkpoint ends the race with the 10.5 s total and clears both saved checkpoint
		// times.
		Assert.Equal(10.5f, scores.Single(), 2);
		Assert.Equal(0f, PlayerPrefs.GetFloat("RIDECP-0"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("RIDECP-1"));
	}

	[Fact]
	public void OnlyAWonTimeCountsForTheBestAndOfflineItIsKeptOnlyOnThePhone()
	{
		// A signed-in account, authenticated silently, lets the scores reach the board.
		PlayGamesPlatform.Account = AccountState.SignedIn;
		PlayGamesPlatform.Activate().Authenticate(ok => { }, true);
		var leaderboard = new GameObject("Leaderboards").AddComponent<LeaderboardControllerGooglePlay>();
		// Lower is better: 80000 does not replace 70000, and the lost 10000 is not counted at all.
		leaderboard.SubmitMatchScores("board_test", true, 70000);
		leaderboard.SubmitMatchScores("board_test", true, 80000);
		leaderboard.SubmitMatchScores("board_test", false, 10000);
		Assert.Equal(70000f, PlayerPrefs.GetFloat("board_test_LastLeaderboard"));
		Assert.Equal(70000, PlayGamesPlatform.Boards["board_test"][PlayGamesPlatform.PlayerId]);

		// Offline, the won 60000 is kept as the last local score but never reaches the board,
		// which stays at 70000.
		Application.internetReachability = NetworkReachability.NotReachable;
		leaderboard.SubmitMatchScores("board_test", true, 60000);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Assert.Equal(60000f, PlayerPrefs.GetFloat("board_test_LastLeaderboard"));
		Assert.Equal(70000, PlayGamesPlatform.Boards["board_test"][PlayGamesPlatform.PlayerId]);
	}

	[Fact]
	public void TheOtherRidersSelfieStickOpensThoughTheRidersOwnIsInTheSameHand()
	{
		// Each stick gets its own Animator, whose fired triggers the test reads back.
		Animator Stick(bool local)
		{
			var go = new GameObject("SelfieStick");
			SelfieStick stick = go.AddComponent<SelfieStick>();
			stick.IsLocalUser = local;
			return stick.Animator = go.AddComponent<Animator>();
		}
		Stick(true);
		Animator remote = Stick(false);
		// Exactly one Open trigger must reach the remote stick, even though a local stick exists
		// too.
		new GameObject("PictureCameras").AddComponent<PictureTaker>().ShowRemoteSelfieStick();
		Assert.Equal(new[] { "Open" }, remote.Triggers);
	}

	[Fact]
	public void TheScreenFadeCoversAHalfWidthViewOnceAfterSeveralLoadsAndTheLastFadeWins()
	{
		// The controller and the fade survive scene loads, and onPostRender is cleared so handlers
		// left by earlier tests don't count.
		Object.DontDestroyOnLoad(Controller().gameObject);
		Camera.onPostRender = null;
		Camera camera = null;
		// Each load of Half creates a camera covering the left half of the screen.
		Engine.AddScene("Half", () => (camera = new GameObject("Camera").AddComponent<Camera>()).rect = new Rect(0, 0, 0.5f, 1));
		var fade = new GameObject("ScreenFade").AddComponent<ScreenFade>();
		Object.DontDestroyOnLoad(fade.gameObject);
		SceneManager.LoadScene("Half");
		Frames(2);
		Vector3[] quad = camera.GetComponent<MeshFilter>().mesh.vertices;
		// The fade quad's corner must have the camera's pixel width-to-height ratio, so the quad
		// fits the half view without stretching.
		Assert.Equal(camera.pixelWidth / (float)camera.pixelHeight, quad[3].x / quad[3].y, 3);
		fade.UsePostFX = true;
		SceneManager.LoadScene("Half");
		Frames(2);
		SceneManager.LoadScene("Half");
		Frames(2);
		// After two more loads with post effects on, only one post-render handler may be
		// registered, not one per load.
		Assert.Single(Camera.onPostRender.GetInvocationList());
		// A 1 s fade out is overtaken after 10 frames by an instant fade in; 70 frames later the
		// camera must still render, so the fade out did not end on top.
		fade.FadeOut(1f);
		Frames(10);
		fade.FadeIn(0f);
		Frames(70);
		Assert.NotEqual(0, camera.cullingMask);
	}
}

public class ScenarioScriptRules : InProcess
{
	[Fact]
	public void TheHorrorCarRunsOneSawCycleAtATimeAndCutsAfterAStall()
	{
		// With no PlayerStarter instance, the engine script runs without a player.
		IController<PlayerStarter>.Instance = null;
		var go = new GameObject("HorrorEngine");
		go.AddComponent<Animator>();
		AudioSource saw = new GameObject("Saws").AddComponent<AudioSource>(), cutting = new GameObject("SawsCutting").AddComponent<AudioSource>();
		var speed = go.AddComponent<RenleRix.DreadBlood.PlayerAnimSpeed>();
		speed.EngineAudioSource = go.AddComponent<AudioSource>();
		speed.LeftSmoke = go.AddComponent<ParticleSystem>();
		speed.RightSmoke = new GameObject("SmokeRight").AddComponent<ParticleSystem>();
		speed.SawAudioSource = saw;
		speed.SawCuttingAudioSource = cutting;
		speed.SawStart = new AudioClip { name = "saw-start", length = 1.5f };
		speed.SawEnd = new AudioClip { name = "saw-end", length = 1f };
		speed.SawIdle = new AudioClip { name = "saw-idle", length = 3f };
		// Equal min and max fix the range at 20, which removes chance from the timing.
		speed.SawMinRange = speed.SawMaxRange = 20f;
		// Counts how many times the start clip was played on the saw source.
		int Starts() => saw.Played.Count(c => c == speed.SawStart);
		Frames(1);
		speed.StartEngine();
		Frames(600);
		// 600 frames after StartEngine, exactly one saw cycle has started.
		Assert.Equal(1, Starts());
		speed.PlaySaws();
		Frames(2100);
		// 2100 more frames after PlaySaws bring the count to three.
		Assert.Equal(3, Starts());
		speed.StopEngine();
		// Stopping, starting and stopping within a frame stalls the engine; PlaySaws must then
		// switch to the cutting sound.
		speed.StartEngine();
		Frames(1);
		speed.StopEngine();
		speed.PlaySaws();
		Frames(100);
		Assert.True(cutting.isPlaying);
	}

	[Fact]
	public void ArmageddonsIntroWithoutFlamesLeavesTheRandomFlamesRunning()
	{
		var go = new GameObject("ArmageddonEngine");
		go.AddComponent<Animator>();
		var speed = go.AddComponent<RenleRix.Armageddon.PlayerAnimSpeed>();
		speed.EngineAudioSource = go.AddComponent<AudioSource>();
		speed.EngineAudioEFX = new GameObject("EngineEffects").AddComponent<AudioSource>();
		speed.InitClip = new AudioClip { name = "engine-start", length = 17f };
		speed.MotorClip = new AudioClip { name = "engine-loop", length = 4f };
		// Constant 0.5 curves keep the volume fixed whatever the time.
		speed.InitClipAudioCurve = speed.EngineAudioCurve = new AnimationCurve(new Keyframe(0f, 0.5f));
		// With a single flame clip, any random pick has to be flame-run.
		speed.FlameRunsClips = new[] { new AudioClip { name = "flame-run", length = 2f } };
		// At 60 frames per second the 17 s intro takes 1020 frames, so 1100 frames run past it.
		Frames(1100);
		Assert.Empty(Engine.Errors);
		Assert.Equal("flame-run", speed.EngineAudioEFX.clip.name);
	}
}
