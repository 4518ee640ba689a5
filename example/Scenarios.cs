/// <summary>What each scenario's ride scene holds beside the course.</summary>
public static class Scenarios
{
	public static void Add(Rides.Ride ride)
	{
		Triggers.Add(ride);
		ScenarioScripts.Add(ride);
	}
}
