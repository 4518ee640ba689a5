/*
 * Drives the game through Session scripts of clicks, waits and shows, and through one in-process
 * check, to test buying rides. The cases are a paid purchase, the ultimate pack, failures before
 * the store is listed or without internet, leaderboard and Play Games messages, browsing carts and
 * saving photos. Session tests read the text log of a run, where "[state]" lines mark state
 * changes and "[MessageText]" lines are shown messages. Reusing one Session for several Run calls
 * keeps its Data folder, which is how remembered purchases are checked. StoreRules instead builds
 * the controller, state machine and menu by hand so the purchase manager can be called directly.
 */
using System.IO;
using Xunit;

/// <summary>The purchase records and the purchase check, and the paid path (test code switches the billing
/// stand-in to paid).</summary>
public class PurchaseRules
{
	[Fact]
	public void APaidPurchaseUnlocksTheRideAndIsRememberedButACopiedRecordIsNot()
	{
		var session = new Session();
		// paid: true lets the billing succeed; the six-second wait covers the BUYING state and the
		// return to MENU before the shows.
		session.Run(new[] { Session.Boot, "click SNOW_LAND", "wait 1", "click BuyDownload", "wait 6", "show SNOW_LAND", "show BuyDownloadText" }, paid: true);
		Assert.Contains("[state] BUYING\n[state] MENU\n[MessageText] Thank you for your purchase!", session.Output);
		// An inactive locker under the ride's button is the sign that the ride is unlocked.
		Assert.Contains("SNOW_LANDLocker (inactive)", session.Output);
		Assert.Contains("text=\"DOWNLOAD\"", session.Line("BuyDownloadText"));

		// This second run on the same session has no paid flag, so the unlock must come from the
		// saved record rather than from a new purchase.
		session.Run(new[] { Session.Boot, "click SNOW_LAND", "wait 1", "show SNOW_LAND" });
		Assert.Contains("SNOW_LANDLocker (inactive)", session.Output);

		// Renaming the saved key moves the SNOW_LAND record under TREX_KINGDOM; a record only
		// counts for its own product, so this neither unlocks TREX_KINGDOM nor keeps SNOW_LAND,
		// whose key is gone.
		string prefs = Path.Combine(session.Data, "PlayerPrefs.txt");
		File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("SNOW_LAND_ALLOWED", "TREX_KINGDOM_ALLOWED"));
		session.Run(new[] { Session.Boot, "click TREX_KINGDOM", "wait 1", "show TREX_KINGDOM", "show SNOW_LAND" });
		Assert.DoesNotContain("TREX_KINGDOMLocker (inactive)", session.Output);
		Assert.DoesNotContain("SNOW_LANDLocker (inactive)", session.Output);
	}
}

public class StoreRules : InProcess
{
	[Fact]
	public void BuyingBeforeTheStoreIsListedGoesBackToTheMenuWithTheFailMessage()
	{
		// Clearing the manager's statics leaves it uninitialized, as it is before the store has
		// listed its products.
		ResetStatics(typeof(InAppPurchaseManagerDaydream));
		GameController controller = Controller();
		// A state machine that starts in LIMBO gives the failure a state to leave, so the switch
		// back to the menu shows up as IsInTransition.
		var states = new UnityEngine.GameObject("States");
		controller.StateMachine = states.AddComponent<StateMachine>();
		controller.StateMachine.SetFirstState(states.AddComponent<LimboState>());
		var menu = new UnityEngine.GameObject("Menu");
		menu.SetActive(false);
		controller.MenuState = menu.AddComponent<MenuState>();

		// The purchase is started straight away, before any initialization, which must produce the
		// fail message naming the SKU.
		new UnityEngine.GameObject("Store").AddComponent<InAppPurchaseManagerDaydream>().InitiatePurchase("SNOW_LAND");

		Assert.Equal("FAIL! Not initialized. Product SKU 'SNOW_LAND'.", controller.MessageToShowOnMenuEnter);
		Assert.True(controller.StateMachine.IsInTransition);
	}
}

public class MenuRules
{
	[Fact]
	public void TheOwnedUltimatePackUnlocksEveryRideItHoldsAndShowsAlreadyBought()
	{
		var session = new Session();
		// Buys the pack, reopens it to read the discount label, then opens SNOW_LAND, which the
		// pack should already cover, and presses its button.
		session.Run(new[] { Session.Boot, "click ULTIMATE_PACK", "wait 1", "click BuyDownload", "wait 6", "click ULTIMATE_PACK", "wait 1", "show CartStage", "show SNOW_LAND", "show ChooserButtons",
			"click SNOW_LAND", "wait 1", "click BuyDownload", "wait 3" }, paid: true);
		// The discount label, read after the purchase wait, must say the pack is already owned.
		Assert.Contains("text=\"Already bought\"", session.Line("DiscountText", "wait 6"));
		Assert.Contains("SNOW_LANDLocker (inactive)", session.Output);
		Assert.Contains("BuyDownload (inactive)", session.After("show ChooserButtons"));
		// No connect message after clicking SNOW_LAND means no new purchase was attempted for a
		// ride the pack holds.
		Assert.DoesNotContain("[MessageText] Connect to the internet", session.After("click SNOW_LAND"));
	}

	[Fact]
	public void TheRightArrowWrapsFromTheLastCartToTheFirst()
	{
		// Five right presses reach the last cart, the sleigh; the sixth press must wrap back to
		// the Rock Falls cart.
		var s = Session.Start(Session.Boot, "click Singleplayer", "wait 1", "click RightArrow", "click RightArrow", "click RightArrow", "click RightArrow", "click RightArrow", "show CartSpawnPoint", "click RightArrow", "show CartSpawnPoint");
		// last holds the output from the second show onward; removing it from everything after the
		// first show leaves only what the first show printed.
		string last = s.Output.Substring(s.Output.LastIndexOf("> show CartSpawnPoint"));
		Assert.Contains("SleighMenu(Clone)", s.After("show CartSpawnPoint").Replace(last, ""));
		Assert.Contains("RockFallsCartMenu(Clone)", last);
	}

	[Fact]
	public void SavingAPhotoAsksForTheStoragePermissionAndExplainsWhyAfterARefusal()
	{
		// SaveToGallery is clicked twice: the first click meets the permission answer, and the
		// second shows what follows from it.
		string[] save = { Session.Boot, "click AlbumButton", "wait 3", "over PrincipalPhoto", "click SaveToGallery", "wait 6", "click SaveToGallery", "wait 1" };
		// --storage denied refuses the permission, while ask grants it when asked, as the expected
		// messages show.
		var denied = Photos(1).Run(save, new[] { "--storage", "denied" });
		Assert.Contains("[MessageText] Permission denied: the photo was not saved\n", denied.Output);
		Assert.Contains("[MessageText] The game needs storage permission to save your photos", denied.Output);
		var asked = Photos(1).Run(save, new[] { "--storage", "ask" });
		Assert.Contains("[MessageText] Permission granted: save the photo again", asked.Output);
		// With no photo files the empty-album panel must be active.
		var none = Photos(0).Run(new[] { Session.Boot, "click AlbumButton", "wait 3", "show NoPhotosPanel" });
		Assert.DoesNotContain("inactive", none.Line("NoPhotosPanel"));
	}

	/// <summary>
	/// Creates count empty files named screen_1.png and up in both the bigphotos and smallphotos
	/// folders under the session's data; with a count of zero the folders exist but stay empty. The
	/// files hold no bytes, so only their names and number matter.
	/// </summary>
	static Session Photos(int count)
	{
		var session = new Session();
		foreach (string size in new[] { "bigphotos", "smallphotos" })
		{
			string folder = System.IO.Path.Combine(session.Data, "epic-roller-coasters", size);
			System.IO.Directory.CreateDirectory(folder);
			for (int i = 1; i <= count; i++) System.IO.File.WriteAllBytes(System.IO.Path.Combine(folder, "screen_" + i + ".png"), new byte[0]);
		}
		return session;
	}
}

public class ErrorRules
{
	[Fact]
	public void WithoutInternetOrBundleBuyingAndDownloadingSayToConnect()
	{
		// In an offline run the script buys SNOW_LAND, tries to download ARMAGEDDON, then selects
		// the owned ROCK_FALLS, whose button must still read SELECT.
		var offline = new Session().Run(new[] { Session.Boot, "wait 3", "click SNOW_LAND", "wait 1", "click BuyDownload", "wait 6",
			"click ARMAGEDDON", "wait 1", "click BuyDownload", "wait 3", "click ROCK_FALLS", "wait 1", "click Singleplayer", "wait 1", "show BuyDownloadText" }, new[] { "--offline" });
		Assert.Contains("[state] BUYING\n[state] MENU\n[MessageText] Connect to the internet and try again.", offline.Output);
		Assert.Contains("text=\"SELECT\"", offline.Line("BuyDownloadText"));
		// Pointing --cdn at the temp folder leaves the download without its bundle, which must
		// give the same connect message as being offline.
		var missing = new Session().Run(new[] { Session.Boot, "click ARMAGEDDON", "wait 1", "click BuyDownload", "wait 3" }, new[] { "--cdn", Path.GetTempPath() });
		Assert.Contains("[MessageText] Connect to the internet and try again.", missing.Output);
	}

	[Fact]
	public void TheLeaderboardSaysWhyItHasNoScores()
	{
		// Local helper: each call boots a fresh session with the given options and returns the
		// leaderboard message line shown for SNOW_LAND.
		string Message(params string[] options) => new Session().Run(new[] { Session.Boot, "click SNOW_LAND", "wait 1", "show MenuLeaderboardMessageText" }, options).Line("MenuLeaderboardMessageText");
		Assert.Contains("No data available", Message());
		Assert.Contains("Install Google Play Games", Message("--account", "not-installed"));
		Assert.Contains("Sign in to Google Play Games", Message("--account", "signed-out"));
		Assert.Contains("No internet connection.", Message("--offline"));
	}

	[Fact]
	public void WithoutPlayGamesTheButtonOpensItsStorePage()
	{
		// With Play Games missing on a cardboard device, the button must warn to take the phone
		// out, open the Play Games store page and return to MENU.
		var s = new Session().Run(new[] { Session.Boot, "click PlayGamesButton", "wait 8" }, new[] { "--account", "not-installed", "--device", "cardboard" });
		Assert.Contains("[MessageText] Take the phone out of the headset to install Google Play Games\n[app] open url https://play.google.com/store/apps/details?id=com.google.android.play.games\n[state] MENU", s.Output);
	}
}
