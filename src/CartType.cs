/// <summary>
/// Which carts a trigger acts for: any, the scenario's own (original) cart, or another one.
/// </summary>
public enum CartType
{
	BOTH,
	ORIGINAL,
	NOT_ORIGINAL
}
