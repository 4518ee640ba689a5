/*
 * Loads and submits Google Play Games leaderboard times. LoadLeaderboard clears two rank-keyed
 * dictionaries, one for the public board and one for friends, and starts a top-N query for each.
 * Each query's callback fills its dictionary; when the local player is missing, it runs one more
 * player-centred query that adds that player's row. The finished dictionary goes to
 * LoadUsersNames, which fetches profiles, and then to WaitForImagesToLoad, which swaps in display
 * names and avatars before ResultsFound hands it to subscribers. Submitting keeps the best,
 * lowest, time locally and reports it to Social when online.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardControllerGooglePlay : Leaderboard
{
    private volatile SortedDictionary<int, LeaderboardItem> m_minimumTime;
    private volatile SortedDictionary<int, LeaderboardItem> m_minimumTimeFriends;
    private bool m_foundLocalUserMinimumTimesEntry;
    /// <summary>
    /// Suffix on the leaderboard ID that forms the PlayerPrefs key for the best local time.
    /// </summary>
    private const string LAST_LEADERBOARD_NAME = "_LastLeaderboard";
    private string currentLeaderboardAPI = string.Empty;
    private string currentSendLeaderboardAPI = string.Empty;

    private bool isOnTransition, isOnTransitionFriends, isOnSendTransition;

    #region Control Operations

    public LeaderboardControllerGooglePlay()
    {
        ;
    }

    void Start()
    {
        isOnTransition = isOnTransitionFriends = isOnSendTransition = false;
    }

    public override IEnumerator LoadLeaderboard(string currentLeaderboardAPI)
    {
        UnityEngine.Debug.Log("[LEADERBOARD] LoadLeaderboard");
        // The rest of the load runs on the next frame.
        yield return null;

        // Fresh dictionaries on each load. The query callbacks write into these fields, so results
        // from a previous load are dropped.
        m_minimumTime = new SortedDictionary<int, LeaderboardItem>();
        m_minimumTimeFriends = new SortedDictionary<int, LeaderboardItem>();
        // The cast requires the game's PlatformManager to be a PlatformManagerDaydream; any other
        // type throws InvalidCastException.
        var platformManager = (PlatformManagerDaydream)IController<GameController>.Instance.PlatformManager;

        UnityEngine.Debug.Log("[LEADERBOARD] Social.localUser.authenticated is FALSE: " + platformManager.CurrentMessageType);

        if (Social.localUser.authenticated)
        {
            UnityEngine.Debug.Log("[LEADERBOARD] Social.localUser.authenticated");

            IController<AchievementController>.Instance.LoadAchievements();

            LoadLeaderboardAll(currentLeaderboardAPI, LeaderboardStart.TopScores, TOP_N_COUNT, LeaderboardCollection.Public, false);
            // Friends rankings are queried only from the menu state; elsewhere only the public
            // board loads.
            if (IController<GameController>.Instance.StateMachine.GetCurrentState().State == GameStateEnum.MENU)
            {
                LoadLeaderboardAll(currentLeaderboardAPI, LeaderboardStart.TopScores, TOP_N_COUNT, LeaderboardCollection.Social, false);
            }
        }
        else
        {
            // Maps the sign-in outcome recorded by the platform manager to an error key. NONE and
            // SUCCESS fall through to NO_DATA_AVAILABLE.
            switch (platformManager.CurrentMessageType)
            {
                case PlatformManagerDaydream.MessageType.INSTALL:
                    LeaderboardError("INSTALL_GOOGLE_PLAY_SERVICES");
                    yield break;
                case PlatformManagerDaydream.MessageType.PERMISSION_DENIED:
                    LeaderboardError("GOOGLE_PERMISSION_DENIED");
                    yield break;
                case PlatformManagerDaydream.MessageType.NOT_SUPPORTED:
                    LeaderboardError("GOOGLE_NOT_SUPPORTED");
                    yield break;
            }
            LeaderboardError("NO_DATA_AVAILABLE");
        }
    }

    /// <summary>
    /// The callback runs asynchronously. A rank already in the dictionary keeps its first item, so
    /// the follow-up player search never overwrites a top-N row.
    /// </summary>
    private void LoadLeaderboardAll(string currentLeaderboardAPI, LeaderboardStart leaderboardStart, int numberOfScores,LeaderboardCollection leaderboardCollection, bool isCurrentUserSearch)
    {
        UnityEngine.Debug.Log("[LEADERBOARD] LoadLeaderboardAll");
        PlayGamesPlatform.Instance.LoadScores(currentLeaderboardAPI, leaderboardStart,
            numberOfScores, leaderboardCollection, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
            {
                bool localUserFound = false;
                for (int i = 0; i < data.Scores.Length; i++)
                {
                    LeaderboardItem leaderboardItem = new LeaderboardItem();
                    leaderboardItem.ID = data.Scores[i].userID;
                    leaderboardItem.UserID = data.Scores[i].userID;
                    leaderboardItem.Rank = data.Scores[i].rank;
                    leaderboardItem.Score = data.Scores[i].value;

                    if (leaderboardCollection == LeaderboardCollection.Public)
                    {
                        if (!m_minimumTime.ContainsKey(data.Scores[i].rank))
                        {
                            m_minimumTime.Add(data.Scores[i].rank, leaderboardItem);
                        }
                    }
                    else
                    {
                        if (!m_minimumTimeFriends.ContainsKey(data.Scores[i].rank))
                        {
                            m_minimumTimeFriends.Add(data.Scores[i].rank, leaderboardItem);
                        }
                    }

                    if ((data.Scores[i].userID == Social.localUser.id))
                    {
                        localUserFound = true;
                    }

                    UnityEngine.Debug.Log("[LEADERBOARD] LoadLeaderboardAll UserID: " + data.Scores[i].userID);
                }

                // Example: the player is 37th and the top 5 were requested. No row matches
                // Social.localUser.id, so one PlayerCentered query for a single score runs and
                // adds that row after ranks 1 to 5. The true flag stops further recursion, and an
                // empty board skips the search.
                if (data.Scores.Length > 0 && !localUserFound && !isCurrentUserSearch)
                {
                    UnityEngine.Debug.Log("[LEADERBOARD] LoadLeaderboardAll Searching LocalUser recursively");
                    LoadLeaderboardAll(currentLeaderboardAPI, LeaderboardStart.PlayerCentered,
                        1, leaderboardCollection, true);
                }
                else
                {
                    UnityEngine.Debug.Log("[LEADERBOARD] LoadLeaderboardAll calling LoadUsersNames");

                    if (leaderboardCollection == LeaderboardCollection.Public)
                    {
                        // isFriends is true only for the Social collection.
                        LoadUsersNames(m_minimumTime, leaderboardCollection == LeaderboardCollection.Social, currentLeaderboardAPI);
                    }
                    else
                    {
                        LoadUsersNames(m_minimumTimeFriends, leaderboardCollection == LeaderboardCollection.Social, currentLeaderboardAPI);
                    }
                }
            });
    }

    /// <summary>
    /// Collects each item's player ID and requests all profiles in one call. An empty dictionary is
    /// reported at once with no lookup.
    /// </summary>
    public void LoadUsersNames(SortedDictionary<int, LeaderboardItem> leaderboardItems, bool isFriends, string currentLeaderboardAPI)
    {
        List<string> lstUsersToLoad = new List<string>();
        foreach (var leaderboardItem in leaderboardItems)
        {
            lstUsersToLoad.Add(leaderboardItem.Value.ID);
        }

        if (lstUsersToLoad.Count > 0)
        {
            Social.LoadUsers(lstUsersToLoad.ToArray(), (users) =>
            {
                // Profile images may arrive after LoadUsers returns, so the result is held back in
                // a coroutine until the images load or a timeout passes.
                StartCoroutine(WaitForImagesToLoad(users, leaderboardItems, isFriends, currentLeaderboardAPI));
            });
        }
        else
        {
            UnityEngine.Debug.Log("[LEADERBOARD] LoadUsersNames NO users found");
            ResultsFound(leaderboardItems, isFriends, currentLeaderboardAPI);
        }
    }

    public IEnumerator WaitForImagesToLoad(IUserProfile[] profiles, SortedDictionary<int, LeaderboardItem> leaderboardItems, bool isFriends, string currentLeaderboardAPI)
    {
        UnityEngine.Debug.Log("[LEADERBOARD] WaitForImagesToLoad 1 Time: " + Time.time);

        int cont = 0;
        // Unscaled time keeps the 5-second limit working when Time.timeScale is zero.
        float waitStart = Time.unscaledTime;
        do
        {
            cont = 0;
            for (int k = 0; k < profiles.Length; k++)
            {
                if (profiles[k].image == null)
                {
                    cont++;
                }
            }
            yield return null;
        } while (cont > 0 && Time.unscaledTime - waitStart < 5f); // A player with no profile picture never gets an image.

        UnityEngine.Debug.Log("[LEADERBOARD] WaitForImagesToLoad 2 Time: " + Time.time);

        foreach (var leaderboardItem in leaderboardItems)
        {
            for (int k = 0; k < profiles.Length; k++)
            {
                // An item with no matching profile keeps its raw user ID as UserID.
                if (profiles[k].id == leaderboardItem.Value.ID)
                {
                    leaderboardItem.Value.ID = profiles[k].id;
                    // UserID now holds the display name; the ID stays in ID.
                    leaderboardItem.Value.UserID = profiles[k].userName;
                    leaderboardItem.Value.Texture2D = profiles[k].image;
                    // The avatar comes from Texture2D, so the image path field is cleared.
                    leaderboardItem.Value.UserImage = string.Empty;
                }
            }
        }
        UnityEngine.Debug.Log("[LEADERBOARD] WaitForImagesToLoad 3");

        ResultsFound(leaderboardItems, isFriends, currentLeaderboardAPI);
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

        SubmitMatchScores(IController<GameController>.Instance.ScenarioManager.CurrentScenarioToLoad.ServerName, won, (long)(totalTime * 1000));
    }

    public override void SubmitMatchScores(string currentLeaderboardAPI, bool wonMatch, long score)
    {
        if (wonMatch)
        {
            // Times are in milliseconds, and lower is better. With no saved value the default of
            // score + 1 is read, so the first win is always saved: 42000 against a default of
            // 42001 stores 42000.
            float lastTimeLeaderboardScorePlayer = PlayerPrefs.GetFloat(currentLeaderboardAPI + LAST_LEADERBOARD_NAME, score + 1);
            // A stored 0 is also replaced, so a zero entry never blocks a real time.
            if ((score < lastTimeLeaderboardScorePlayer || lastTimeLeaderboardScorePlayer == 0))
            {
                PlayerPrefs.SetFloat(currentLeaderboardAPI + LAST_LEADERBOARD_NAME, score);
            }

            // The local best is kept even offline; only the online report is skipped.
            if (!WebConnection.HasInternetConnection())
            {
                UnityEngine.Debug.Log("No Internet Connection, skiping online save.");
                return;
            }

            currentSendLeaderboardAPI = currentLeaderboardAPI;
            isOnSendTransition = true;

            // Every win is reported, not just a new local best. On success the achievement
            // controller is asked to show the leaderboard.
            Social.ReportScore(score, currentLeaderboardAPI, (bool success) =>
            {
                if (success && IController<AchievementController>.Instance != null)
                {
                    IController<AchievementController>.Instance.GoToLeaderboard();
                }
            });
        }
    }

    #endregion
}
