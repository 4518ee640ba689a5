/// <summary>
/// Test code only: loaded into the example's process through DOTNET_STARTUP_HOOKS when a test asks for the
/// paid purchase path, it switches the billing stand-in to paid before the game starts.
/// </summary>
internal class StartupHook
{
	public static void Initialize()
	{
		UnityEngine.Purchasing.UnityPurchasing.Paid = true;
	}
}
