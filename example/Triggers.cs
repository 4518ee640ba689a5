/// <summary>The track triggers and scene helpers of the ride scenes.</summary>
public static class Triggers
{
	public static void Add(Rides.Ride ride)
	{
	}
}
