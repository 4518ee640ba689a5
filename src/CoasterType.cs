/// <summary>
/// NORMAL is the race: checkpoints, collectables and crashes. The menu's race button calls it ARCADE.
/// CASUAL is the plain ride, which the scenario scripts call CLASSIC. BOTH lets a trigger act in any mode.
/// </summary>
public enum CoasterType
{
	NORMAL = 0,
	ARCADE = NORMAL,
	CASUAL,
	CLASSIC = CASUAL,
	SHOOTER,
	BOTH
}
