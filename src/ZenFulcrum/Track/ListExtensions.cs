using System.Collections.Generic;

namespace ZenFulcrum.Track
{
/// <summary>
/// Extensions to `List`.
/// </summary>
public static class ListExtensions
{
	/// <summary>
	/// Grows a list, if needed, so it can hold `neededCount` more items.
	/// </summary>
	public static void EnsureSpace<T>(this List<T> list, int neededCount)
	{
		int avail = list.Capacity - list.Count;

		// Grows by neededCount over the current capacity. For example, capacity 8, count 6 and
		// need 5 gives capacity 13.
		if (avail < neededCount) list.Capacity = list.Capacity + neededCount;
	}
}
}
