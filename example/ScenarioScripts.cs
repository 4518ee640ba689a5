/// <summary>The objects of each scenario's own scripts (src/RenleRix), the shooter, Santa Claus, the selfie
/// stick and the multiplayer panel.</summary>
public static class ScenarioScripts
{
	public static void Add(Rides.Ride ride)
	{
	}
}
