/// <summary>
/// COUNT: each item caught adds one to its achievement.
/// </summary>
public enum AchievementType
{
	COUNT
}
