/*
 * Drives the game's menu end to end through Session and checks the log it prints. Each test gives
 * a list of commands (Session.Boot, show, click, wait, drag, over, out, press, call), sometimes
 * with switches such as --device, --language, --offline or --cdn, then asserts on the whole Output
 * or on what Line and After return for a named object or after a command. Several outcomes come
 * from the stubs: the store declines purchases unless test code sets Paid, restore answers false,
 * and Application.Quit only flags and prints. Two tests create files under the session's Data
 * folder before running.
 */
using System.IO;
using Xunit;

/// <summary>One test a menu-side job of JOBS.md, run from the start as a user would.</summary>
public class MenuJobs
{
	[Fact]
	public void BootReachesTheMenuThroughTheVrChooserOnCardboardWithTheMagicWindowTutorial()
	{
		var s = new Session().Run(new[] { Session.Boot, "show Title", "show ChooserButtons", "drag 500 0", "show MagicWindowCanvas", "twofingers", "show MagicWindowCanvas" },
			new[] { "--device", "cardboard", "--magic-window" });
		// Contains matches the joined lines, so the four states must come in this order with
		// nothing printed between them.
		Assert.Contains("[state] VR_CHOOSER\n[state] INTRODUCTION\n[state] AUTHENTICATE\n[state] MENU", s.Output);
		Assert.Contains("text=\"Rock Falls\"", s.Line("Title"));
		Assert.DoesNotContain("inactive", s.Line("Singleplayer"));
		Assert.Contains("(inactive)", s.Line("DragTutorial", "drag"));
		Assert.DoesNotContain("inactive", s.Line("RecenterTutorial", "drag"));
		// After picks the output following the two-finger gesture, where the magic-window canvas
		// must have been hidden.
		Assert.Contains("MagicWindowCanvas (inactive)", s.After("twofingers"));
	}

	[Fact]
	public void TheSystemLanguagePicksTheMenuTexts()
	{
		var s = new Session().Run(new[] { Session.Boot, "show Subtitle", "click Singleplayer", "wait 1", "show BuyDownloadText" }, new[] { "--language", "Japanese" });
		Assert.Contains("落石の中を走るライド", s.Line("Subtitle"));
		Assert.Contains("選択", s.Line("BuyDownloadText"));
	}

	[Fact]
	public void ASignedOutPlayerSignsInFromThePlayGamesButton()
	{
		var s = new Session().Run(new[] { Session.Boot, "show PlayGamesButton", "click PlayGamesButton", "wait 8", "show PlayGamesButton" }, new[] { "--account", "signed-out" });
		Assert.DoesNotContain("inactive", s.Line("PlayGamesButton"));
		// The sign-in message must sit between AUTHENTICATE and MENU, and eight seconds after the
		// click the button must be hidden.
		Assert.Contains("[state] AUTHENTICATE\n[MessageText] Take the phone out of the headset to sign in\n[state] MENU", s.Output);
		Assert.Contains("(inactive)", s.Line("PlayGamesButton", "wait 8"));
	}

	[Fact]
	public void TheStoreListingGivesPricesSalesBundleDiscountAndLockers()
	{
		var s = Session.Start(Session.Boot, "click SNOW_LAND", "wait 1", "show Subtitle", "show SNOW_LAND", "show ROCK_FALLS", "click ULTIMATE_PACK", "wait 1", "show Subtitle", "show CartStage");
		Assert.Contains("text=\"33% off!\"", s.Line("Subtitle"));
		Assert.DoesNotContain("inactive", s.Line("SNOW_LANDLocker"));
		Assert.Contains("(inactive)", s.Line("ROCK_FALLSLocker"));
		// The second argument of Line reads Subtitle and DiscountText from the show steps that
		// follow the ULTIMATE_PACK click.
		Assert.Contains("Every ride, 20% off", s.Line("Subtitle", "click ULTIMATE_PACK"));
		Assert.Contains("text=\"20% Off\"", s.Line("DiscountText", "click ULTIMATE_PACK"));
	}

	[Fact]
	public void OfflineTheMenuAsksToConnect()
	{
		var s = new Session().Run(new[] { Session.Boot }, new[] { "--offline" });
		Assert.Contains("[MessageText] No internet connection. Connect to see every ride.", s.Output);
	}

	[Fact]
	public void ChoosingAScenarioShowsItsButtonAndItsLeaderboard()
	{
		var s = Session.Start(Session.Boot, "click TREX_KINGDOM", "wait 1", "show ChooserButtons", "click ARMAGEDDON", "wait 1", "show ChooserButtons", "show ScenarioChooser", "show MenuRank");
		Assert.Contains("text=\"SOON\"", s.Line("BuyDownloadText", "click TREX_KINGDOM"));
		Assert.Contains("text=\"DOWNLOAD\"", s.Line("BuyDownloadText", "click ARMAGEDDON"));
		Assert.Contains("playing=preview ARMAGEDDON", s.Line("ScenarioChooser", "click ARMAGEDDON"));
		Assert.Contains("01:01.250", s.After("show MenuRank"));
	}

	[Fact]
	public void TheArrowsCycleTheCartsAndACartOfAnUnboughtRideIsBlocked()
	{
		var s = Session.Start(Session.Boot, "click Singleplayer", "wait 1", "click LeftArrow", "show CartSpawnPoint", "click LeftArrow", "show BuyDownloadIcon", "click BuyDownload", "wait 1");
		// The first LeftArrow click must spawn the Sleigh cart; the second reaches a cart whose
		// icon is the blocked sprite, and BuyDownload then names the ride to buy.
		Assert.Contains("Sleigh", s.After("show CartSpawnPoint"));
		Assert.Contains("sprite=select-car-blocked", s.Line("BuyDownloadIcon"));
		Assert.Contains("[MessageText] Buy Snow Land before riding this cart", s.Output);
	}

	[Fact]
	public void BuyingIsAnsweredUnpaidAndTheRideStaysLocked()
	{
		var s = Session.Start("call PlayerConfiguration.SaveProduct SNOW_LAND x true", Session.Boot, "click SNOW_LAND", "wait 1", "click BuyDownload", "wait 6", "show SNOW_LANDLocker");
		// The first command tries to mark the product as bought directly and must be refused, so
		// the purchase below starts from an unbought ride.
		Assert.Contains("error: PlayerConfiguration.SaveProduct is refused: the purchase check stays in force", s.Output);
		// Nothing here sets UnityPurchasing.Paid, so the store answers PaymentDeclined on the next
		// frame and SNOW_LAND's locker stays visible.
		Assert.Contains("[state] BUYING\n[state] MENU\n[MessageText] The purchase failed (PaymentDeclined)", s.Output);
		Assert.DoesNotContain("inactive", s.Line("SNOW_LANDLocker"));
	}

	[Fact]
	public void RestoringClearsThePurchaseCache()
	{
		var session = new Session();
		string cache = Path.Combine(session.Data, "Unity", "UnityPurchasing");
		// The cache folder is made before the run so the test can check that Restore removes it;
		// the store's restore answers false and the button still reads BUY.
		Directory.CreateDirectory(cache);
		var s = session.Run(new[] { Session.Boot, "click SNOW_LAND", "wait 1", "click Restore", "wait 6", "show BuyDownloadText" });
		Assert.Contains("[state] BUYING\n[state] MENU", s.Output);
		Assert.Contains("text=\"BUY\"", s.Line("BuyDownloadText"));
		Assert.False(Directory.Exists(cache));
	}

	[Fact]
	public void ADownloadShowsItsProgressThenPlayAndIsCachedForTheNextRun()
	{
		var session = new Session();
		session.Run(new[] { Session.Boot, "click ARMAGEDDON", "wait 1", "click BuyDownload", "wait 0.5", "show BuyDownloadText", "wait 2", "show Singleplayer" });
		Assert.Contains("text=\"25%\"", session.Line("BuyDownloadText"));
		Assert.DoesNotContain("inactive", session.Line("Singleplayer"));
		// The second Run reuses the same session and its Data folder, so a visible Singleplayer
		// without a new download shows the download was kept.
		session.Run(new[] { Session.Boot, "click ARMAGEDDON", "wait 1", "show Singleplayer" });
		Assert.DoesNotContain("inactive", session.Line("Singleplayer"));

		var failing = new Session();
		failing.Run(new[] { Session.Boot, "click ARMAGEDDON", "wait 1", "click BuyDownload", "wait 3", "show ChooserButtons", "click ROCK_FALLS", "wait 1", "click Singleplayer", "wait 1", "show BuyDownloadText" },
			new[] { "--cdn", Path.Combine(failing.Data, "no-cdn") });
		Assert.Contains("[MessageText] Connect to the internet and try again.", failing.Output);
		Assert.Contains("(inactive)", failing.Line("Singleplayer", "show ChooserButtons"));
		Assert.Contains("text=\"DOWNLOAD\"", failing.Line("BuyDownloadText", "show ChooserButtons"));
		Assert.Contains("text=\"SELECT\"", failing.Line("BuyDownloadText", "click Singleplayer"));
	}
}

public class MenuJobsMore
{
	/// <summary>
	/// Writes count files into both the bigphotos and smallphotos folders; with 7 the names end
	/// 00-00-01 to 00-00-07, and a count above 9 would give 00-00-010.
	/// </summary>
	static Session WithPhotos(int count)
	{
		var session = new Session();
		foreach (string size in new[] { "bigphotos", "smallphotos" })
		{
			string folder = Path.Combine(session.Data, "epic-roller-coasters", size);
			Directory.CreateDirectory(folder);
			for (int i = 1; i <= count; i++) File.WriteAllBytes(Path.Combine(folder, "screen_2026-01-01_00-00-0" + i + ".png"), new byte[] { 137, 80, 78, 71 });
		}
		return session;
	}

	[Fact]
	public void TheLeaderboardShowsTheTopFiveAndTheFriends()
	{
		var s = Session.Start(Session.Boot, "show MenuRank", "click FriendsToggle", "wait 1", "show MenuRank");
		// top is the Output from the first show MenuRank up to the FriendsToggle click.
		string top = s.Output.Substring(s.Output.IndexOf("> show MenuRank"), s.Output.IndexOf("> click FriendsToggle") - s.Output.IndexOf("> show MenuRank"));
		// Split yields one more part than there are matches, so five scores give Length 6 and the
		// subtraction 5.
		Assert.Equal(5, top.Split("Score text=").Length - 1);
		Assert.Contains("text=\"01:22.040\"", top);
		Assert.Contains("Bruno", s.After("click FriendsToggle"));
		Assert.DoesNotContain("Ana", s.After("click FriendsToggle"));
	}

	[Fact]
	public void TheAchievementsButtonOpensThePlayGamesAchievements()
	{
		var s = new Session().Run(new[] { Session.Boot, "click AchievementsButton" }, new[] { "--model", "Lenovo Mirage Solo" });
		Assert.Contains("[play games] achievements shown", s.Output);
	}

	[Fact]
	public void ThePhotoAlbumPagesSelectsDeletesAndSavesToTheGallery()
	{
		var session = WithPhotos(7);
		var s = session.Run(new[] { Session.Boot, "click AlbumButton", "wait 3", "show AlbumRightHolder", "click AlbumRight", "wait 1", "click Photo",
			"click DeletePhoto", "wait 1", "show Photos", "over PrincipalPhoto", "click SaveToGallery", "wait 1", "click AlbumBack", "wait 3" });
		Assert.Contains("[state] PHOTO_ALBUM", s.Output);
		Assert.DoesNotContain("inactive", s.Line("AlbumRightHolder"));
		Assert.Contains("PhotoMask RectMask2D disabled", s.Line("PhotoMask", "show Photos"));
		// Seven photos with one deleted leave six files in bigphotos, and the save must add
		// exactly one file to Gallery.
		Assert.Equal(6, Directory.GetFiles(Path.Combine(session.Data, "epic-roller-coasters", "bigphotos")).Length);
		Assert.Equal(5, s.After("show Photos").Split("PhotoImage").Length - 1);
		Assert.Contains("[MessageText] Photo saved in the gallery", s.Output);
		Assert.Single(Directory.GetFiles(Path.Combine(session.Data, "Gallery")));
		// EndsWith checks that leaving the album returns to MENU as the very last output.
		Assert.EndsWith("[state] MENU\n", s.Output);
	}

	[Fact]
	public void MessagesTipsTutorialsAndTheAboutPanelAreShownTranslatedAndClosedOnTime()
	{
		var s = new Session().Run(new[] { Session.Boot, "show ControllerTipOneText", "wait 3", "show MessageText", "over About", "show Site", "out About", "show Site",
			"click Singleplayer", "wait 1", "click BuyDownload", "wait 1.5", "show LoadingTip", "wait 8", "show ControllerTipOne",
			"call MessageBoxManager MessageBoxManager.ShowMessageBox UPDATE_INFO -1", "wait 1", "call MessageBoxManager MessageBoxManager.ShowMessageBox CORRUPTED_FILE 5 true", "wait 1" },
			new[] { "--offline", "--language", "Spanish" });
		Assert.Contains("text=\"Confirmar\"", s.Line("ControllerTipOneText"));
		Assert.Contains("[MessageText] Sin conexión a internet. Conéctate para ver todas las montañas.", s.Output);
		// The show taken after wait 3 must carry no text, so the offline message has closed by
		// then.
		Assert.DoesNotContain("text=", s.Line("MessageText", "show MessageText"));
		Assert.DoesNotContain("inactive", s.Line("Site", "over About"));
		Assert.Contains("(inactive)", s.Line("Site", "out About"));
		Assert.Matches("Mira alrededor|Cada carro", s.Line("LoadingTip"));
		Assert.Contains("text=\"Empezar\"", s.Line("ControllerTipOneText", "wait 8"));
		// The call steps show messages straight through MessageBoxManager; the CORRUPTED_FILE
		// message must appear translated to Spanish.
		Assert.Contains("[MessageText] Un archivo está dañado. Inténtalo de nuevo.", s.After("call MessageBoxManager MessageBoxManager.ShowMessageBox CORRUPTED_FILE"));
	}

	[Fact]
	public void AnInvalidStateShowsTheCorruptedFileMessageThenTheMenu()
	{
		var s = Session.Start(Session.Boot, "call GameController GameController.ChangeState INVALID", "wait 8");
		// Forcing the INVALID state must show the corrupted-file message and then return to MENU.
		Assert.Contains("[state] INVALID\n[MessageText] A file is corrupted. Please try again.\n[state] MENU", s.Output);
	}

	[Fact]
	public void TheBackButtonLeavesTheAlbumAndQuitsFromTheMenuOnCardboard()
	{
		var s = new Session().Run(new[] { Session.Boot, "click AlbumButton", "wait 3", "press Escape", "wait 3", "press Escape", "state" }, new[] { "--device", "cardboard" });
		// Escape in the album goes back to MENU and a second Escape quits.
		Assert.Contains("[state] PHOTO_ALBUM\n> press Escape\n> wait 3\n[state] MENU\n> press Escape\n[app] quit", s.Output);
		// The final state command must never be echoed, so the run stops once Application.Quit has
		// set quitting.
		Assert.DoesNotContain("> state", s.Output);
	}

	[Fact]
	public void BackDuringTheCardboardPurchaseMessageCancelsItInVr()
	{
		var s = new Session().Run(new[] { Session.Boot, "click SNOW_LAND", "wait 1", "click BuyDownload", "wait 1", "press Escape", "wait 6", "state", "call XRSettings.get_enabled" },
			new[] { "--device", "cardboard" });
		// Escape during the purchase message must return to MENU with SNOW_LAND still chosen and
		// no purchase failure reported.
		Assert.Contains("[state] BUYING\n[MessageText] Take the phone out of the headset to buy\n> press Escape\n> wait 6\n[state] MENU", s.Output);
		Assert.Contains("scenario SNOW_LAND", s.After("state"));
		Assert.DoesNotContain("purchase failed", s.Output);
		// The last command reads XRSettings.enabled, and the output must end with True, so VR is
		// back on after the cancel.
		Assert.EndsWith("True\n", s.Output);
	}
}
