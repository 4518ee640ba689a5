/*
 * Drives the coaster example end to end through Session, one test per ride feature. Each test
 * builds a command script, runs it in a fresh process with its own data folder, and checks the
 * captured output. After returns the output from the first echo of a command onward, and Line
 * returns the first matching object line in that slice. The order of commands therefore decides
 * which output each assertion sees.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>One test a job of the ride scenes' own content: the shooter, the multiplayer choice, the selfie,
/// Santa Claus and the scenario scripts, run from the start as a user would.</summary>
public class ScenarioJobs
{
	/// <summary>
	/// Boots, clicks the scenario and the mode, buys or downloads, then waits 8 seconds before the
	/// extra commands. For example, Ride("ROCK_FALLS", "Shooter", "press touchpad") gives eight
	/// commands ending with the press.
	/// </summary>
	static string[] Ride(string sku, string mode, params string[] more) =>
		new[] { Session.Boot, "click " + sku, "wait 1", "click " + mode, "wait 1", "click BuyDownload", "wait 8" }.Concat(more).ToArray();

	[Fact]
	public void ShooterTargetsAppearInZonesShotsCountAndSlowMotionSpendsStamina()
	{
		// Two presses come after the target zone is shown and before "show Weapon", which is why
		// the hit count expected below is 2.
		var s = Session.Start(Ride("ROCK_FALLS", "Shooter", "press touchpad", "wait 1.5", "show TargetZoneStation", "press touchpad", "wait 0.5", "press touchpad", "wait 0.3",
			"show Weapon", "hold touchpad", "wait 1", "show StaminaBar", "release touchpad", "wait 4", "show StaminaBar", "wait 60", "show Weapon", "wait 40", "state"));
		Assert.Contains("TargetModel renderer=on", s.After("show TargetZoneStation"));
		Assert.Contains("HitsText text=\"2\"", s.After("show Weapon"));
		// The first StaminaBar line after the hold is the one shown after holding for 1 second.
		Assert.Contains("fill=0.50", s.Line("StaminaBar", "hold touchpad"));
		// The first StaminaBar line after the release is the one shown 4 seconds later.
		Assert.Contains("fill=0.75", s.Line("StaminaBar", "release touchpad"));
		// The slice from "wait 60" also contains the later Weapon output. The pattern accepts a
		// miss count of 1 to 9.
		Assert.Matches("MissesText text=\"[1-9]\"", s.After("wait 60"));
		Assert.Contains("state MENU", s.After("wait 40"));
	}

	[Fact]
	public void AMultiplayerRideLoadsWithItsTipItsPanelWorksAndBackGoesToTheMenu()
	{
		// Clicks Multiplayer from the menu directly and does not use Ride.
		var s = Session.Start(Session.Boot, "click Multiplayer", "wait 2", "show LoadingTip", "wait 7", "state", "call MultiplayerPanel MultiplayerInterfaceManager.StartInterface",
			"over ConnectWithAnyone", "show MultiplayerPanel", "click MultiplayerMenu", "wait 5", "state");
		Assert.Contains("Ride together with a friend", s.Line("LoadingTip"));
		Assert.Contains("state LOADED scene RockFalls", s.After("wait 7"));
		Assert.Contains("coaster CASUAL MULTIPLAYER", s.After("wait 7"));
		// Passing a from text limits the search to output after the hover command.
		Assert.Contains("animator=Over", s.Line("ConnectWithAnyone", "over ConnectWithAnyone"));
		Assert.Contains("state MENU", s.After("click MultiplayerMenu"));
	}

	[Fact]
	public void ASelfieWithTheSelfieStickSavesAPhotoAndSantaPoses()
	{
		var session = new Session();
		session.Run(Ride("ROCK_FALLS", "Singleplayer", "press touchpad", "wait 1", "call PictureCameras PictureTaker.ShowSelfieStick true",
			"call PictureCameras PictureTaker.TakeSelfie", "call PictureCameras PictureTaker.ShowSelfieStick", "show Santa",
			"call SelfieStick SelfieStick.ShowAfterOpen", "wait 1.5", "call PictureCameras PictureTaker.TakeSelfie", "wait 2", "show SelfieStick"));
		Assert.DoesNotContain("error:", session.Output);
		// The trailing newline is needed because After matches by prefix. It skips the earlier
		// "ShowSelfieStick true" call and selects the call that has no argument.
		Assert.Contains("animator=Pose", session.Line("Santa", "call PictureCameras PictureTaker.ShowSelfieStick\n"));
		Assert.Contains("animator=Close", session.Line("SelfieStick", "call PictureCameras PictureTaker.TakeSelfie"));
		// Single fails unless the photo folder holds exactly one file. RideJobs.Png must return
		// (1920, 1080) for that file.
		Assert.Equal((1920, 1080), RideJobs.Png(Directory.GetFiles(Path.Combine(session.Data, "epic-roller-coasters", "bigphotos")).Single()));
	}

	[Theory]
	[InlineData("ROCK_FALLS", "SantaNormal", "happy-christmas")]
	[InlineData("HALLOWEEN", "SantaZombie", "none")]
	public void SantaWearsTheScenariosMaterialSingsItsSongAndActsOnTimeFromTheRidesStart(string sku, string material, string song)
	{
		var s = Session.Start(Ride(sku, "Singleplayer", "press touchpad", "wait 1", "call SantaBody SkinnedMeshRenderer.get_sharedMaterial", "show SantaSleigh",
			"wait 12", "show Santa"));
		Assert.Contains(material + " (Material)", s.After("call SantaBody"));
		// For "none" the check only requires that the sleigh's line exists. Otherwise that line
		// must show the song playing.
		Assert.Contains(song == "none" ? "SantaSleigh at" : "playing=" + song, s.Line("SantaSleigh"));
		Assert.Contains("animator=Wave", s.Line("Santa", "show SantaSleigh"));
		// Only ROCK_FALLS expects Pointing after 12 seconds. Every other scenario expects Monster.
		Assert.Contains(sku == "ROCK_FALLS" ? "animator=Pointing" : "animator=Monster", s.Line("Santa", "wait 12"));
	}

	[Theory]
	[InlineData("HALLOWEEN", "wait 31|show BrokenFence", "played=fence-crash")]
	[InlineData("WYVERN_SIEGE", "wait 31|show CastleGate", "played=gate-crash")]
	[InlineData("WYVERN_SIEGE", "wait 74.5|call Cart TrackCart.get_IsRemovedFromTrack", "True")]
	[InlineData("DREAD_BLOOD", "wait 2|show HorrorEngine", "playing=")]
	[InlineData("NEON_RIDER", "wait 28|call PortalDoor OcclusionPortal.get_open", "True")]
	public void EachScenarioScriptActsInItsRide(string sku, string commands, string expected)
	{
		// For example, "wait 31|show BrokenFence" runs press touchpad, wait 31, show BrokenFence,
		// wait 100 and state.
		var s = Session.Start(Ride(sku, "Singleplayer", new[] { "press touchpad" }.Concat(commands.Split('|')).Concat(new[] { "wait 100", "state" }).ToArray()));
		// Index 1 is the show or call command, so its output is searched.
		Assert.Contains(expected, s.After(commands.Split('|')[1]));
		Assert.Contains("state MENU", s.After("wait 100"));
	}

	[Fact]
	public void NeonRiderEndsWithTheFinalChoiceForAnotherScenariosCart()
	{
		var s = Session.Start(Session.Boot, "click NEON_RIDER", "wait 1", "click Singleplayer", "wait 1", "click LeftArrow", "click BuyDownload", "wait 8", "press touchpad", "wait 70.2", "state");
		// The PLAYING and MENU state lines must come right before the echoed state command, so the
		// ride has ended within the 70.2 second wait.
		Assert.Contains("[state] PLAYING\n[state] MENU\n> state", s.Output);
	}

	[Fact]
	public void ArmageddonsCarFlamesAndBreaksThroughItsWall()
	{
		// BuyDownload is clicked twice, each time followed by a 10 second wait, once before and
		// once after choosing Singleplayer.
		var s = Session.Start(Session.Boot, "click ARMAGEDDON", "wait 1", "click BuyDownload", "wait 10", "click Singleplayer", "wait 1", "click BuyDownload", "wait 10",
			"show ArmageddonEngine", "press touchpad", "wait 12", "show ArmageddonEngine", "wait 30", "show BrokenWall", "wait 60", "state");
		// With no from text, this is the first engine line, shown before the touchpad press.
		Assert.Contains("playing=engine-start", s.Line("ArmageddonEngine"));
		Assert.Contains("playing=engine-loop", s.Line("ArmageddonEngine", "wait 12"));
		Assert.Contains("played=wall-crash", s.Line("BrokenWall"));
		Assert.Contains("state MENU", s.After("wait 60"));
	}
}
