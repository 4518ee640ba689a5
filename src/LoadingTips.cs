/*
 * Returns a random tip from one of four inspector-filled lists; integer Random.Range excludes its
 * maximum, so each index stays within the array.
 */
using UnityEngine;

public class LoadingTips : IController<LoadingTips>
{
	public string[] Menu;
	public string[] Multiplayer;
	public string[] Singleplayer;
	public string[] Race;

	public string GetMenuTip()
	{
		return Menu[Random.Range(0, Menu.Length)];
	}

	public string GetMultiplayerTip()
	{
		return Multiplayer[Random.Range(0, Multiplayer.Length)];
	}

	public string GetSingleplayerTip()
	{
		return Singleplayer[Random.Range(0, Singleplayer.Length)];
	}

	public string GetRaceTip()
	{
		return Race[Random.Range(0, Race.Length)];
	}
}
