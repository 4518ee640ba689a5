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
		session.Run(new[] { Session.Boot, "click SNOW_LAND", "wait 1", "click BuyDownload", "wait 6", "show SNOW_LAND", "show BuyDownloadText" }, paid: true);
		Assert.Contains("[state] BUYING\n[state] MENU\n[MessageText] Thank you for your purchase!", session.Output);
		Assert.Contains("SNOW_LANDLocker (inactive)", session.Output);
		Assert.Contains("text=\"DOWNLOAD\"", session.Line("BuyDownloadText"));

		session.Run(new[] { Session.Boot, "click SNOW_LAND", "wait 1", "show SNOW_LAND" });
		Assert.Contains("SNOW_LANDLocker (inactive)", session.Output);

		string prefs = Path.Combine(session.Data, "PlayerPrefs.txt");
		File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("SNOW_LAND_ALLOWED", "TREX_KINGDOM_ALLOWED"));
		session.Run(new[] { Session.Boot, "click TREX_KINGDOM", "wait 1", "show TREX_KINGDOM", "show SNOW_LAND" });
		Assert.DoesNotContain("TREX_KINGDOMLocker (inactive)", session.Output);
		Assert.DoesNotContain("SNOW_LANDLocker (inactive)", session.Output);
	}
}
