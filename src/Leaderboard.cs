/*
 * Base for leaderboard back ends. It turns the player's end-of-match event into achievement
 * updates and a score submission in milliseconds. Subclasses raise ResultsFound and
 * LeaderboardError, which pass loaded results and errors to UI subscribers through two events.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class Leaderboard : IController<Leaderboard>
{
    public const int TOP_N_COUNT = 5;

    public event Action<SortedDictionary<int, LeaderboardItem>, bool, string> OnResultsFound;
    public event Action<string> OnLeaderboardError;

    /// <summary>
    /// Call once per player. Each extra call adds another handler, so one match would then submit
    /// its score twice. Pair it with RemoveOnAddScore.
    /// </summary>
    public void AddOnAddScore()
    {
        IController<PlayerStarter>.Instance.Player.OnShowScore += Player_OnShowScore;
    }

    public void RemoveOnAddScore()
    {
        IController<PlayerStarter>.Instance.Player.OnShowScore -= Player_OnShowScore;
    }

    private void Player_OnShowScore(bool won, float totalTime)
    {
        if (IController<AchievementController>.Instance != null)
        {
            if (won)
            {
                IController<AchievementController>.Instance.WinHundredTimes();
            }
            else
            {
                IController<AchievementController>.Instance.DiedHundredTimes();
            }
        }

        // Seconds become whole milliseconds, and the cast truncates: 12.3456 s gives 12345.
        SubmitMatchScores(IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad.ServerName, won, (long)(totalTime * 1000));
    }

    public string UserID;

    public void ResultsFound(SortedDictionary<int, LeaderboardItem> result, bool isFriends, string currentLeaderboardAPI)
    {
        UnityEngine.Debug.Log("[LEADERBOARD] ResultsFound users.Lenght: " + result.Count);

        if (OnResultsFound != null)
        {
            OnResultsFound(result, isFriends, currentLeaderboardAPI);
        }
    }

    public void LeaderboardError(string message)
    {
        if (OnLeaderboardError != null)
        {
            OnLeaderboardError(message);
        }
        else
        {
            // Unlike ResultsFound, an error with no listener is logged rather than dropped
            // silently.
            UnityEngine.Debug.Log("[LEADERBOARD] OnLeaderboardError has no subscriber.");
        }
    }

    public abstract IEnumerator LoadLeaderboard(string currentLeaderboardAPI);

    public abstract void SubmitMatchScores(string currentLeaderboardAPI, bool wonMatch, long score);
}
