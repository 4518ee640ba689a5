/// <summary>
/// Two simulation kinds, SINGLEPLAYER (0) and MULTIPLAYER (1), by declaration order.
/// </summary>
public enum SimulationType
{
	SINGLEPLAYER,
	MULTIPLAYER
}
