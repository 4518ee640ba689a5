/*
 * One leaderboard row; WaitForImagesToLoad replaces UserID with the display name.
 */
using UnityEngine;

public class LeaderboardItem
{
    public string ID;

    public string UserID;

    public int Rank;

    public long Score;

    public string UserImage;

    public Texture2D Texture2D;
}
