/*
 * Unit checks of smaller game parts run in process: the state machine's queue of changes,
 * per-device purchase records, album pagination, language lookup, device tiers and render scales,
 * and the object pool. Each test first sets the statics it depends on, through ResetStatics or by
 * assigning SystemInfo, XRSettings and AndroidJavaObject.Values, and only then calls the code
 * under test. Recorded and Item are minimal subclasses that log or toggle state, so that the
 * behaviour of their base classes can be observed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElnoTor;
using Extensions;
using UnityEngine;
using UnityEngine.XR;
using Xunit;
using ZenFulcrum.Track;

public class StateMachineRules : InProcess
{
	/// <summary>A state that records its enter and exit and takes a few frames to enter.</summary>
	class Recorded : GameState
	{
		public List<string> Log;
		/// <summary>
		/// Enter yields twice and Exit once, so each transition spans frames and later requests
		/// arrive while one is still running; Log must be set before the first change.
		/// </summary>
		public override IEnumerator Enter(GameStateEnum old) { Log.Add("enter " + State + " from " + old); yield return null; yield return null; }
		public override IEnumerator Exit(GameStateEnum next) { Log.Add("exit " + State); yield return null; }
		public override void UpdateState() { }
	}

	[Fact]
	public void ChangesDuringATransitionWaitTheirTurnAndLoadedPassesFirstAfterLoading()
	{
		var log = new List<string>();
		var go = new GameObject("States");
		Recorded Make(GameStateEnum s) { var r = go.AddComponent<Recorded>(); r.State = s; r.Log = log; return r; }
		Recorded menu = Make(GameStateEnum.MENU), loading = Make(GameStateEnum.LOADING), loaded = Make(GameStateEnum.LOADED), playing = Make(GameStateEnum.PLAYING);
		StateMachine machine = go.AddComponent<StateMachine>();
		// A second SetFirstState, called while the first state is still entering, results in a
		// change from MENU to LOADING, as the log shows.
		machine.SetFirstState(menu);
		machine.SetFirstState(loading);
		Frames(3);
		// Asking for LOADING while already in it adds nothing to the log.
		machine.ChangeState(loading);
		machine.ChangeState(menu);
		Frames(1);
		// PLAYING is requested before LOADED, yet LOADED runs first after LOADING, followed by the
		// queued MENU and then PLAYING.
		machine.ChangeState(playing);
		machine.ChangeState(loaded);
		// Thirty frames let every queued transition finish.
		Frames(30);
		Assert.Equal(new[] { "enter MENU from LIMBO", "exit MENU", "enter LOADING from MENU", "exit LOADING", "enter LOADED from LOADING", "exit LOADED",
			"enter MENU from LOADED", "exit MENU", "enter PLAYING from MENU" }, log);
		Assert.False(machine.IsInTransition);
	}
}

public class PurchaseRecordRules : InProcess
{
	[Fact]
	public void AProductIsAllowedOnlyWithItsOwnRecordOnThisDevice()
	{
		// Without any record the product is not allowed.
		Assert.False(PlayerConfiguration.GetProductAllowed("SNOW_LAND"));
		// The third argument is the allowed flag, so TREX_KINGDOM, saved with false, stays locked.
		PlayerConfiguration.SaveProduct("SNOW_LAND", "$1.99", true);
		PlayerConfiguration.SaveProduct("TREX_KINGDOM", "$2.99", false);
		Assert.True(PlayerConfiguration.GetProductAllowed("SNOW_LAND"));
		Assert.False(PlayerConfiguration.GetProductAllowed("TREX_KINGDOM"));
		Assert.Equal("$1.99", PlayerConfiguration.GetProductPrice("SNOW_LAND"));

		// The record is bound to the device id: under another id SNOW_LAND is not allowed, and the
		// id is put back for the rest of the test.
		string device = SystemInfo.deviceUniqueIdentifier;
		SystemInfo.deviceUniqueIdentifier = "another-phone";
		Assert.False(PlayerConfiguration.GetProductAllowed("SNOW_LAND"));
		SystemInfo.deviceUniqueIdentifier = device;

		// IsFirstTime answers true once and false from then on.
		Assert.True(PlayerConfiguration.IsFirstTime());
		Assert.False(PlayerConfiguration.IsFirstTime());
	}
}

public class PaginationRules : InProcess
{
	[Fact]
	public void PagesOfFiveShowTheirItemsAndTheArrowsThatLeadSomewhere()
	{
		var left = new GameObject("Left");
		var right = new GameObject("Right");
		Pagination pagination = new GameObject("Album").AddComponent<Pagination>();
		var shown = new List<int>();
		pagination.OnElementReadyToShow += shown.Add;

		// Pages hold five items; after this setup the first call shows items 10 to 14, with the
		// left arrow on and the right arrow off because no page lies beyond.
		pagination.Configure(5, 11, left, right, 7);
		pagination.NextPage(false, false);
		Assert.Equal(new[] { 10, 11, 12, 13, 14 }, shown);
		Assert.True(left.activeSelf);
		Assert.False(right.activeSelf);

		shown.Clear();
		// Each NextPage(false) moves back one page: page 1 starts at item 5 with both arrows on,
		// and page 0 turns the left arrow off.
		pagination.NextPage(false);
		Assert.Equal(1, pagination.GetCurrentPage());
		Assert.Equal(5, shown.First());
		Assert.True(left.activeSelf && right.activeSelf);

		pagination.NextPage(false);
		Assert.Equal(0, pagination.GetCurrentPage());
		Assert.False(left.activeSelf);
		Assert.True(right.activeSelf);

		// With zero items only page 0 exists, and the right arrow stays off.
		pagination.Configure(5, 0, left, right, 0);
		pagination.NextPage(false, false);
		Assert.Equal(0, pagination.GetCurrentPage());
		Assert.False(right.activeSelf);
	}
}

public class LanguageRules : InProcess
{
	[Fact]
	public void AKeyGivesTheTextOfTheLanguageAndAnythingElseComesBackAsItIs()
	{
		// A known key gives the French text, while a string that is not a key comes back
		// unchanged.
		Language.SwitchLanguage(LanguageCode.FR);
		Assert.Equal("Acheter", Language.Get("BUY"));
		Assert.Equal("Rock Falls", Language.Get("Rock Falls"));
		var text = new GameObject("Label").AddComponent<UnityEngine.UI.Text>();
		Language.SwitchLanguage(LanguageCode.ZH_CN);
		// Passing the Text also switches its font to the one named after the language.
		Assert.Equal("购买", Language.Get("BUY", text));
		Assert.Equal("ZH_CN", text.font.name);
	}
}

public class DeviceRules : InProcess
{
	/// <summary>
	/// Each row gives a GPU name and a model, with the power and tier expected for them.
	/// </summary>
	[Theory]
	[InlineData("Adreno (TM) 405", "SM-G920F", 0.9f, Devices.Tiers.Tier1_GalaxyS6)]
	[InlineData("Mali-T760", "SM-G925I", 1f, Devices.Tiers.Tier1_GalaxyS6)]
	[InlineData("Adreno (TM) 330", "SM-N910F", 0.7f, Devices.Tiers.Tier1_GalaxyS6)]
	[InlineData("Mali-G71", "SM-G950F", 1.4f, Devices.Tiers.Tier3_GalaxyS8)]
	[InlineData("Adreno (TM) 640", "SM-G973F", 1.6f, Devices.Tiers.Tier5_GalaxyS10)]
	[InlineData("Adreno (TM) 540", "Oculus Quest", 1.45f, Devices.Tiers.Tier4_GalaxyS9)]
	[InlineData("PowerVR GE8320", "Nokia 7", 0.9f, Devices.Tiers.None)]
	public void TheGpuGivesThePowerAndTierOnceAndHeadsetsOverrideIt(string gpu, string model, float power, Devices.Tiers tier)
	{
		// Clearing the statics forces a fresh lookup for every row.
		ResetStatics(typeof(Devices));
		SystemInfo.graphicsDeviceName = gpu;
		SystemInfo.deviceModel = model;
		Assert.Equal(power, Devices.GetGPUPower(), 3);
		Assert.Equal(tier, Devices.CurrentTier);
		// Only the None tier marks the device as unknown.
		Assert.Equal(tier == Devices.Tiers.None, Devices.UnknowDevice);
		// Changing the GPU afterwards must leave the power unchanged, because the first result is
		// kept.
		SystemInfo.graphicsDeviceName = "Adreno (TM) 640";
		Assert.Equal(power, Devices.GetGPUPower(), 3);
	}

	[Fact]
	public void TheFpsReportNamesTheDaydreamPlatformThoughNothingAskedForItBefore()
	{
		// The statics describe a Daydream-ready phone on Android SDK 26, and nothing has queried
		// the platform before the report.
		ResetStatics(typeof(Devices));
		XRSettings.loadedDeviceName = "daydream";
		XRSettings.supportedDevices = new[] { "daydream", "cardboard" };
		GvrSettings.ViewerPlatform = GvrSettings.ViewerPlatformType.Daydream;
		AndroidJavaObject.Values["android.os.Build$VERSION.SDK_INT"] = 26;
		AndroidJavaObject.Values["com.google.vr.ndk.base.DaydreamApi.isDaydreamReadyPlatform"] = true;
		Controller();
		Devices.ReportDeviceFPS("ROCK_FALLS", 60f, 90f);
		// The device_info field must start with the scenario, the two fps values and the platform
		// name.
		Assert.StartsWith("ROCK_FALLS,60,90,Daydream Android,", (string)UnityEngine.Analytics.AnalyticsEvent.Sent.Last().data["device_info"]);
	}

	/// <summary>
	/// Each row gives the loaded XR device, the model, the standard scale passed in, the mode, and
	/// the scale expected back.
	/// </summary>
	[Theory]
	[InlineData("daydream", "SM-G965F", 1f, CoasterType.CASUAL, 0.9f)]
	[InlineData("daydream", "SM-G965F", 1f, CoasterType.NORMAL, 0.855f)]
	[InlineData("daydream", "Pixel 3", 2f, CoasterType.CASUAL, 1f)]
	[InlineData("daydream", "Pixel 3", 0.5f, CoasterType.CASUAL, 0.4f)]
	[InlineData("cardboard", "Pixel 3", 2f, CoasterType.CASUAL, 1.5f)]
	[InlineData("cardboard", "G011C", 0.5f, CoasterType.CASUAL, 0.5f)]
	public void TheRenderScaleFollowsTheModelAndTheModeWithinTheDeviceLimits(string device, string model, float standard, CoasterType mode, float expected)
	{
		ResetStatics(typeof(Devices));
		XRSettings.loadedDeviceName = device;
		XRSettings.supportedDevices = new[] { "daydream", "cardboard" };
		GvrSettings.ViewerPlatform = device == "daydream" ? GvrSettings.ViewerPlatformType.Daydream : GvrSettings.ViewerPlatformType.Cardboard;
		AndroidJavaObject.Values["android.os.Build$VERSION.SDK_INT"] = 26;
		AndroidJavaObject.Values["com.google.vr.ndk.base.DaydreamApi.isDaydreamReadyPlatform"] = true;
		SystemInfo.deviceModel = model;
		// The controller's CoasterType is the mode that the expected scale depends on.
		Controller().CoasterType = mode;
		Assert.Equal(expected, RenderScaleAdjustment.GetBestfitRenderScale(standard), 3);
	}
}

public class PoolRules : InProcess
{
	/// <summary>
	/// Use and Disable only flip IsAtive, which, as the assertions show, decides whether Get may
	/// hand an item out.
	/// </summary>
	class Item : PoolObject
	{
		public void Use() { IsAtive = true; }
		protected override void DisableByHit(bool hit) { }
		protected override void DisableByTimeOrDistance() { }
		public override void Disable() { IsAtive = false; }
	}

	[Fact]
	public void APoolHandsOutOnlyWhatIsNotActiveAndNothingWhenAllAre()
	{
		var pool = new Pool<Item>();
		Item first = new GameObject("First").AddComponent<Item>(), second = new GameObject("Second").AddComponent<Item>();
		pool.Add(first);
		pool.Add(second);
		// The first Get returns first, since the next call returns second.
		pool.Get().Use();
		Assert.Same(second, pool.Get());
		second.Use();
		// With both items active, Get returns null.
		Assert.Null(pool.Get());
		first.Disable();
		// Disabling first makes it available again.
		Assert.Same(first, pool.Get());
	}
}
