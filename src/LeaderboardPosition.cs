/*
 * Holds the UI text and image fields for one displayed leaderboard row.
 */
using UnityEngine.UI;

public class LeaderboardPosition : UnityEngine.MonoBehaviour
{
    public Text UserRanking;

    public UnityEngine.UI.RawImage UserImage;

    public Text UserName;

    public Text UserScore;
}
