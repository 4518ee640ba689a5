/*
 * Plays whole rides and races through Session scripts, then checks the log, the saved photo files
 * and the Play Games and analytics lines a run prints. Ride and RaceWon are shared starting
 * scripts. Ride boots, picks singleplayer, then loads and starts Rock Falls. RaceWon loads a race
 * and holds the touchpad long enough to finish it. Then appends further steps to such a start
 * without changing the shared array, and RaceRules reuses a race start to check crashes,
 * checkpoint restarts and hits on enemies.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>One test a ride-side job of JOBS.md, run from the start as a user would. Rides are of the first
/// scenario, Rock Falls, on a Daydream phone unless said.</summary>
public class RideJobs
{
	/// <summary>
	/// The touchpad press starts the ride after the eight-second load.
	/// </summary>
	public static readonly string[] Ride = { Session.Boot, "click Singleplayer", "wait 1", "click BuyDownload", "wait 8", "press touchpad", "wait 2" };
	/// <summary>
	/// Two holds of 24 s and 25 s, with a 2 s coast between them, carry the cart through the whole
	/// race; the won-race tests rely on this timing.
	/// </summary>
	public static readonly string[] RaceWon = { Session.Boot, "click Race", "wait 1", "click BuyDownload", "wait 8", "click CheckpointPlay", "wait 1",
		"hold touchpad", "wait 24", "release touchpad", "wait 2", "hold touchpad", "wait 25", "release touchpad" };

	/// <summary>
	/// Concat builds a new array, so the static scripts stay untouched from test to test.
	/// </summary>
	static string[] Then(string[] start, params string[] more) => start.Concat(more).ToArray();

	[Fact]
	public void ARideLoadsStartsRunsTheTrackAndEndsInTheMenu()
	{
		// The waits place the shows during loading, at 1.5 s and 2.7 s after the buy click, and
		// after the ride has loaded, at 7.5 s.
		var s = Session.Start(Session.Boot, "click Singleplayer", "wait 1", "click BuyDownload", "wait 1.5", "show LoadingUI", "wait 1.2", "show LoadingPercent",
			"wait 4.8", "show Player", "show TutorialOne", "press touchpad", "wait 90");
		Assert.Contains("text=\"Rock Falls\"", s.Line("LoadingTitle"));
		// The percent must be a positive whole number, so loading has visibly progressed by 2.7 s.
		Assert.Matches("text=\"[1-9]\\d*%\"", s.Line("LoadingPercent", "show LoadingPercent"));
		Assert.Contains("LoadingItem ROCK_FALLS(Clone)", s.Output);
		Assert.Contains("RockFallsCartOriginal(Clone)", s.After("show Player"));
		Assert.Contains("text=\"Start\"", s.Line("ControllerTipOneText"));
		Assert.Contains("[state] LOADING\n> show LoadingUI", s.Output);
		// Ninety seconds is long enough for the ride to play through and return to the menu.
		Assert.Contains("> press touchpad\n> wait 90\n[state] PLAYING\n[state] MENU\n", s.Output);
	}

	[Fact]
	public void APressDuringARideSavesABigAndASmallPhoto()
	{
		var session = new Session();
		session.Run(Then(Ride, "press touchpad", "wait 2"));
		// Single fails unless exactly one photo of each size was saved.
		var big = Directory.GetFiles(Path.Combine(session.Data, "epic-roller-coasters", "bigphotos")).Single();
		var small = Directory.GetFiles(Path.Combine(session.Data, "epic-roller-coasters", "smallphotos")).Single();
		Assert.Equal((1920, 1080), Png(big));
		Assert.Equal((150, 150), Png(small));
	}

	/// <summary>
	/// Reads width and height from a PNG's IHDR chunk: after the 8-byte signature, the 4-byte chunk
	/// length and the 4-byte type, bytes 16 to 19 and 20 to 23 hold them as big-endian 32-bit
	/// integers, so 00 00 07 80 gives 1920. It throws on files shorter than 24 bytes, such as the
	/// empty files Photos writes.
	/// </summary>
	public static (int, int) Png(string file)
	{
		byte[] b = File.ReadAllBytes(file);
		return (b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
	}

	[Fact]
	public void ARaceIsTimedAtItsCheckpointsAndWonAtTheLast()
	{
		var session = new Session();
		// Take(8) stops RaceWon after its first "hold touchpad", so the HUD is read 20 s into that
		// hold; the remaining steps repeat RaceWon's timing and then press back after the finish.
		session.Run(Then(RaceWon.Take(8).ToArray(), "wait 20", "show ArcadeHUD", "wait 4", "release touchpad", "wait 2", "hold touchpad", "wait 25", "press app", "wait 10"));
		Assert.Contains("[state] LOADED\n> click CheckpointPlay\n> wait 1\n[state] PLAYING", session.Output);
		// The HUD is read after the 1 s play wait and 20 s of holding, so either 19 or 20 s is
		// accepted.
		Assert.Matches("CurrentTimeText text=\"00:(19|20)\\.\\d{3}\"", session.After("show ArcadeHUD"));
		Assert.Matches("SpeedText text=\"1\\d\\d\"", session.After("show ArcadeHUD"));
		// A five-digit score starting with 4 must be sent to the Rock Falls board.
		Assert.Matches("\\[play games\\] score 4\\d{4} on board_rock_falls", session.Output);
		// After the finish, the back button reloads the race, and the arcade achievement is
		// reported between LOADING and LOADED.
		Assert.Contains("[state] LOADING\n[play games] achievement YOUR_ACHIEVEMENT_ID_ARCADE_MODE 100%\n[state] LOADED", session.After("press app"));
	}

	[Fact]
	public void TheLeaderboardShowsTheRidersTimeAsYou()
	{
		var s = Session.Start(Then(RaceWon, "press app", "wait 10", "show CheckpointRank"));
		// The rider's own row is marked "(You)", shows a race time in the forties of seconds and
		// has no user image.
		Assert.Contains("text=\"Rider (You)\"", s.After("show CheckpointRank"));
		Assert.Matches("Score text=\"00:4\\d\\.\\d{3}\"", s.After("show CheckpointRank"));
		Assert.Contains("UserImage texture=none", s.After("show CheckpointRank"));
	}

	[Fact]
	public void RaceCollectablesAndUnlocksCountForTheAchievements()
	{
		var session = new Session();
		session.Run(RaceWon);
		Assert.Contains("[play games] achievement YOUR_ACHIEVEMENT_ID_ROCK_FALLS_COLLECTABLES 100%", session.Output);
		Assert.Contains("[play games] achievement YOUR_ACHIEVEMENT_ID_REACH_THE_LEADERBOARD 100%", session.Output);
		Assert.Contains("[play games] achievement YOUR_ACHIEVEMENT_ID_WIN_100_TIMES 1%", session.Output);
		Assert.Contains("[play games] achievement YOUR_ACHIEVEMENT_ID_ARCADE_MODE 100%", session.Output);
		// A second race on the same session must not print any collectable, since the earlier run
		// took them all.
		session.Run(new[] { Session.Boot, "click Race", "wait 1", "click BuyDownload", "wait 8", "show Checkpoints" });
		Assert.DoesNotContain("Collectable", session.Output);
	}

	[Fact]
	public void TheRenderScaleFollowsTheDeviceAndTheScenarioAndTheFpsIsReported()
	{
		// The model and GPU options feed the device lookup, and the FPS report then carries them
		// in its device_info field.
		var s = new Session().Run(new[] { Session.Boot, "click NEON_RIDER", "wait 1", "click Singleplayer", "wait 1", "click BuyDownload", "wait 8",
			"call XRSettings.get_eyeTextureResolutionScale", "call ResolutionSettings.ApplyBestResolutionScale 1", "call Devices.ReportDeviceFPS NEON_RIDER 58.5 120" }, new[] { "--model", "SM-G965F", "--gpu", "Mali-G72" });
		// The eye texture scale is read before ApplyBestResolutionScale is called, so 0.99 is the
		// value already in place once the scenario has loaded.
		Assert.Contains("> call XRSettings.get_eyeTextureResolutionScale\n0.99", s.Output);
		Assert.Matches("\\[analytics\\] welnenix_device device_info=NEON_RIDER,58.5,120,Daydream Android,1.5,SM-G965F,Mali-G72,", s.Output);
	}

	[Fact]
	public void TheTrackTriggersActAsTheCartPasses()
	{
		// The waits are spaced so the cart passes each trigger before its show; CanyonFog is
		// entered by command, not by the cart.
		var s = Session.Start(Then(Ride, "wait 4", "show StationMusic", "wait 10", "show StationBuilding", "wait 8", "call RenderSettings.get_fog", "enter CanyonFog", "call RenderSettings.get_fog", "wait 4",
			"show ValleyMusic", "call MainCamera Camera.get_farClipPlane", "wait 4", "show Waterfall", "wait 28.8", "show Head", "wait 50", "call RenderSettings.get_fog"));
		Assert.Contains("playing=station-music", s.Line("StationMusic"));
		Assert.Contains("(inactive)", s.Line("StationBuilding"));
		// Fog is on before CanyonFog, off once it is entered, and still off after the ride has
		// ended in the menu.
		Assert.Contains("> call RenderSettings.get_fog\nTrue", s.Output);
		Assert.Contains("> enter CanyonFog\n> call RenderSettings.get_fog\nFalse", s.Output);
		Assert.Contains("get_farClipPlane\n1000\n", s.Output);
		Assert.Contains("playing=valley-music", s.Line("ValleyMusic"));
		Assert.Contains("playing=waterfall", s.Line("Waterfall"));
		// The indentation shows FollowBanner as a child of FollowGuide in the Head subtree.
		Assert.Contains("FollowGuide\n  FollowBanner", s.After("show Head"));
		Assert.EndsWith("[state] MENU\n> call RenderSettings.get_fog\nFalse\n", s.Output);
	}

	[Fact]
	public void SceneHelpersBakeFollowAndLookAt()
	{
		var s = Session.Start(Then(Ride, "wait 8", "show Spectators", "show CartFollower", "show Cart", "call MineLamp Light.get_intensity"));
		Assert.Contains("Spectators-mesh renderer=on", s.After("show Spectators"));
		Assert.Contains("Spectator1 renderer=off", s.After("show Spectators"));
		// Z takes the third comma-separated part of a printed position such as (1.0, 2.0, 3.0),
		// trims spaces and the closing bracket, and parses with the invariant culture so a dot is
		// the decimal mark.
		float Z(string line) => float.Parse(line.Split(',')[2].Trim(' ', ')'), System.Globalization.CultureInfo.InvariantCulture);
		// Along z, the follower may trail the cart by up to 2 m or lead it by up to 0.5 m.
		Assert.InRange(Z(s.Line("CartFollower")) - Z(s.Line("Cart", "show Cart")), -2f, 0.5f);
		// The lamp's intensity must not read exactly 1.
		Assert.DoesNotMatch("> call MineLamp Light.get_intensity\n1\n", s.Output);
	}

	[Fact]
	public void JoinTerrainsLodsJoinsTheTerrainsIntoLodGroups()
	{
		// Setting Run to true starts the join; a tenth of a second later the LOD objects exist and
		// no TerrainHigh remains.
		var s = Session.Start(Then(Ride, "set Terrains JoinTerrainsLODs.Run true", "wait 0.1", "show Terrains"));
		Assert.Contains("NorthRidge_LOD0", s.After("show Terrains"));
		Assert.Contains("NorthRidge_LOD2", s.After("show Terrains"));
		Assert.DoesNotContain("TerrainHigh", s.After("show Terrains"));
	}

	[Fact]
	public void TheBackButtonEndsARideAndRestartsARaceOrAMultiplayerRide()
	{
		// On a plain ride, the back button goes straight to MENU.
		var ride = Session.Start(Then(Ride, "press app", "wait 6"));
		Assert.Contains("> press app\n> wait 6\n[state] MENU", ride.Output);
		var race = Session.Start(Session.Boot, "click Race", "wait 1", "click BuyDownload", "wait 8", "click CheckpointPlay", "wait 1", "press app", "wait 10");
		Assert.Contains("> press app\n> wait 10\n[state] LOADING\n[play games] achievement YOUR_ACHIEVEMENT_ID_ARCADE_MODE 100%\n[state] LOADED", race.Output);
		// Multiplayer is forced into PLAYING through a direct ChangeState call rather than by
		// riding into it.
		var together = Session.Start(Session.Boot, "click Multiplayer", "wait 10", "call GameController GameController.ChangeState PLAYING", "wait 2", "press app", "wait 8");
		Assert.Contains("> press app\n> wait 8\n[state] LOADING\n[state] LOADED", together.Output);
	}
}

public class RaceRules
{
	/// <summary>
	/// Ends with the touchpad held, so each test chooses how long to accelerate and what happens
	/// next.
	/// </summary>
	static readonly string[] Race = { Session.Boot, "click Race", "wait 1", "click BuyDownload", "wait 8", "click CheckpointPlay", "wait 1", "hold touchpad" };

	[Fact]
	public void ACrashLosesThenContinueStartsAtTheLastCheckpointAndRestartClearsIt()
	{
		// A 40 s hold drives the cart into a crash; the back button then returns to the checkpoint
		// screen before Restart is clicked.
		var s = Session.Start(Race.Concat(new[] { "wait 40", "release touchpad", "press app", "wait 10", "show CheckpointPlayText", "show Cart", "show Checkpoint2",
			"click CheckpointRestart", "wait 10", "show CheckpointPlayText", "show CheckpointRestart" }).ToArray());
		Assert.Contains("[play games] achievement YOUR_ACHIEVEMENT_ID_DIE_100_TIMES 1%", s.Output);
		Assert.DoesNotContain("[play games] score", s.Output);
		Assert.Contains("text=\"CONTINUE\"", s.Line("CheckpointPlayText"));
		// X takes the text between the opening bracket and the first comma, which is the x of a
		// printed position.
		float X(string line) => float.Parse(line.Split(',')[0].Split('(')[1], System.Globalization.CultureInfo.InvariantCulture);
		// Continue must place the cart within 1 m of Checkpoint2 along x.
		Assert.InRange(X(s.Line("Cart", "show Cart")) - X(s.Line("Checkpoint2")), -1f, 1f);
		Assert.Contains("text=\"PLAY\"", s.Line("CheckpointPlayText", "click CheckpointRestart"));
		// Restart clears the saved checkpoint, so the restart button must no longer be shown.
		Assert.Contains("(inactive)", s.Line("CheckpointRestart", "click CheckpointRestart\n> wait"));
	}

	[Fact]
	public void HittingAnEnemyEndsTheRaceLost()
	{
		// The enemy is entered by command after 5 s of acceleration.
		var s = Session.Start(Race.Concat(new[] { "wait 5", "enter Enemy", "wait 1", "show Cart", "wait 3", "show Cart" }).ToArray());
		Assert.Contains("[play games] achievement YOUR_ACHIEVEMENT_ID_DIE_100_TIMES 1%", s.Output);
		// Two cart positions printed 3 s apart must be equal, which shows the cart stopped when it
		// hit the enemy.
		string[] carts = s.Output.Split('\n').Where(l => l.StartsWith("Cart at")).ToArray();
		Assert.Equal(carts[0], carts[1]);
	}
}
