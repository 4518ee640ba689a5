/// <summary>
/// The example's catalogue, as the menu scene's inspector would hold it: a free embedded ride, a free
/// downloadable one, the rides whose scenes hold the scenario scripts, a paid one, a "soon" one and the
/// ultimate pack bundle. Store prices are what the store stand-in lists.
/// </summary>
public sealed class ScenarioInfo
{
	/// <summary>
	/// Quality defaults to "Medium"; ARMAGEDDON overrides it to "High" and NEON_RIDER to "Low".
	/// Scene, DownloadUrl and Board stay null when unset, as on ULTIMATE_PACK.
	/// </summary>
	public string Sku, Name, Scene, DownloadUrl, Quality = "Medium", Board;
	/// <summary>
	/// StorePrice stays null on the free rides. Host registers a store price only where it is set,
	/// which covers SNOW_LAND, TREX_KINGDOM and ULTIMATE_PACK.
	/// </summary>
	public string Price = "0", StorePrice;
	public bool Free, Embedded, Soon, Bundle;
	public float RenderScale = 1f;
	/// <summary>
	/// Defaults to an empty array rather than null. SNOW_LAND and TREX_KINGDOM list ULTIMATE_PACK
	/// here.
	/// </summary>
	public string[] OtherSkus = new string[0];
	/// <summary>
	/// A key derived from the SKU, for example "DESCRIPTION_ROCK_FALLS".
	/// </summary>
	public string Description => "DESCRIPTION_" + Sku;
}

public sealed class CartInfo
{
	public string Name, Sku;
	public bool Christmas;
	/// <summary>
	/// These defaults apply unless a cart overrides them. Armageddon's cart, for example, uses 0.9,
	/// 28 and 4, and keeps MaxForceY at -0.75.
	/// </summary>
	public float MaxForceX = 0.75f, MaxForceY = -0.75f, MaxTargetSpeed = 25f, MinSecsOfAcceleration = 5f;
}

public static class Catalogue
{
	public const string Cdn = "https://bundles-cdn.example";

	/// <summary>
	/// Boot builds loading items by index into this array, so order counts. Host seeds a
	/// leaderboard for each free entry with a Board, which gives six boards.
	/// </summary>
	public static readonly ScenarioInfo[] Scenarios =
	{
		new ScenarioInfo { Sku = "ROCK_FALLS", Name = "Rock Falls", Scene = "RockFalls", Free = true, Embedded = true, DownloadUrl = "rockfalls.b4t", Board = "board_rock_falls" },
		new ScenarioInfo { Sku = "HALLOWEEN", Name = "Halloween", Scene = "Halloween", Free = true, Embedded = true, DownloadUrl = "halloween.b4t", Board = "board_halloween" },
		new ScenarioInfo { Sku = "ARMAGEDDON", Name = "Armageddon", Scene = "Armageddon", Free = true, DownloadUrl = "armageddon.b4t", Quality = "High", Board = "board_armageddon", RenderScale = 0.9f },
		new ScenarioInfo { Sku = "DREAD_BLOOD", Name = "Dread Blood", Scene = "DreadBlood", Free = true, Embedded = true, DownloadUrl = "dreadblood.b4t", Board = "board_dread_blood" },
		new ScenarioInfo { Sku = "NEON_RIDER", Name = "Neon Rider", Scene = "NeonRider", Free = true, Embedded = true, DownloadUrl = "neonrider.b4t", Quality = "Low", Board = "board_neon_rider", RenderScale = 1.1f },
		new ScenarioInfo { Sku = "WYVERN_SIEGE", Name = "Wyvern Siege", Scene = "WyvernSiege", Free = true, Embedded = true, DownloadUrl = "wyvernsiege.b4t", Board = "board_wyvern_siege" },
		new ScenarioInfo { Sku = "SNOW_LAND", Name = "Snow Land", Scene = "SnowLand", DownloadUrl = "snowland.b4t", Price = "2.99", StorePrice = "$1.99", Board = "board_snow_land", OtherSkus = new[] { "ULTIMATE_PACK" } },
		new ScenarioInfo { Sku = "TREX_KINGDOM", Name = "T-Rex Kingdom", Scene = "TRexKingdom", Soon = true, DownloadUrl = "trexkingdom.b4t", Price = "3.99", StorePrice = "$2.99", Board = "board_trex_kingdom", OtherSkus = new[] { "ULTIMATE_PACK" } },
		new ScenarioInfo { Sku = "ULTIMATE_PACK", Name = "Ultimate Pack", Bundle = true, Price = "5.99", StorePrice = "$3.99" },
	};

	/// <summary>
	/// Two carts carry SNOW_LAND: SnowLandCart and the Christmas Sleigh, which is capped at speed
	/// 20.
	/// </summary>
	public static readonly CartInfo[] Carts =
	{
		new CartInfo { Name = "RockFallsCart", Sku = "ROCK_FALLS" },
		new CartInfo { Name = "HalloweenCart", Sku = "HALLOWEEN", MaxTargetSpeed = 22f },
		new CartInfo { Name = "ArmageddonCart", Sku = "ARMAGEDDON", MaxForceX = 0.9f, MaxTargetSpeed = 28f, MinSecsOfAcceleration = 4f },
		new CartInfo { Name = "NeonRiderCart", Sku = "NEON_RIDER" },
		new CartInfo { Name = "SnowLandCart", Sku = "SNOW_LAND" },
		new CartInfo { Name = "Sleigh", Sku = "SNOW_LAND", Christmas = true, MaxTargetSpeed = 20f },
	};
}
