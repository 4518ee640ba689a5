/*
 * Google Play back end for the achievement hooks. LoadAchievements builds a local list from the
 * Social API in two asynchronous steps: descriptions first, then the player's results merged into
 * them by ID. Milestone hooks either unlock an achievement outright through Social.ReportProgress
 * or add steps to an incremental one through PlayGamesPlatform. Collectable events arrive through
 * AchievementController_OnChanged and are mapped from item API names to achievement IDs. Every
 * report is skipped while the local user is not authenticated, and report results are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;

public class AchievementControllerGooglePlay : AchievementController
{
    /// <summary>
    /// Filled by LoadAchievements; entries are appended on each call and never removed.
    /// </summary>
    private List<Achievement> achievements = new List<Achievement>();

    public override void LoadAchievements()
    {
        Achievement achievementAux = new Achievement();
        // The results request is made inside the descriptions callback, so the list is complete
        // before any result is merged into it.
        Social.LoadAchievementDescriptions((achievementsDescriptions) =>
        {
            #region ADDING ACHIEVEMENT 
            for (int i = 0; i < achievementsDescriptions.Length; i++)
            {
                achievementAux = new Achievement();
                achievementAux.ID = achievementsDescriptions[i].id;
                achievementAux.Title = achievementsDescriptions[i].title;
                // Only the unachieved description text is kept.
                achievementAux.Description = achievementsDescriptions[i].unachievedDescription;
                achievements.Add(achievementAux);
            }
            #endregion

            Social.LoadAchievements((results) =>
            {
                #region ADDING RESULT TO ADDED ACHIEVEMENT 
                for (int i = 0; i < results.Length; i++)
                {
                    for (int j = 0; j < achievements.Count; j++)
                    {
                        // Linear search by ID; break stops at the first match, and results with no
                        // matching description are ignored.
                        if (results[i].id.Equals(achievements[j].ID))
                        {
                            achievements[j].Completed = results[i].completed;
                            // percentCompleted is a double and is narrowed to float here.
                            achievements[j].Progress = (float)results[i].percentCompleted;
                            Debug.Log("Achievement ID = " + achievements[j].ID + " " + achievements[j].Title + " " + achievements[j].Progress);
                            break;
                        }
                    }
                }
                #endregion
            });
        });
    }

    public override void AchievementController_OnChanged(AchievementType achievementType, string API_NAME)
    {
        // Only COUNT changes are reported; every other AchievementType is ignored.
        if (achievementType == AchievementType.COUNT)
        {
            string ID = string.Empty;

            // Maps an item's API name to its Play achievement ID; a name with no case leaves ID at
            // its initial value, which is still passed on.
            switch (API_NAME)
            {
                case "ARMAGEDDON_COLLECTABLES":
                    ID = "YOUR_ACHIEVEMENT_ID_ARMAGEDDON_COLLECTABLES";
                    break;
                case "ROCK_FALLS_COLLECTABLES":
                    ID = "YOUR_ACHIEVEMENT_ID_ROCK_FALLS_COLLECTABLES";
                    break;
                case "T-REX_KINGDOM_COLLECTABLES":
                    ID = "YOUR_ACHIEVEMENT_ID_T_REX_KINGDOM_COLLECTABLES";
                    break;
                case "WYVERN_SIEGE_COLLECTABLES":
                    ID = "YOUR_ACHIEVEMENT_ID_WYVERN_SIEGE_COLLECTABLES";
                    break;
                case "SNOWLAND_COLLECTABLES":
                    ID = "YOUR_ACHIEVEMENT_ID_SNOWLAND_COLLECTABLES";
                    break;
                case "HALLOWEEN_COLLECTABLES":
                    ID = "YOUR_ACHIEVEMENT_ID_HALLOWEEN_COLLECTABLES";
                    break;
                case "NEON_RIDER_COLLECTABLES":
                    ID = "YOUR_ACHIEVEMENT_ID_NEON_RIDER_COLLECTABLES";
                    break;
            }
            // Each collectable event adds exactly one step.
            this.AddCountToAchievement(ID, 1);
        }
    }

    public override void TookSelfie()
    {

    }

    public override void GoToLeaderboard()
    {
        UnlockAchievement("YOUR_ACHIEVEMENT_ID_REACH_THE_LEADERBOARD");
    }

    public override void GoToRockFallsWithDifferentCar()
    {
        UnlockAchievement("YOUR_ACHIEVEMENT_ID_ROCK_FALLS_DIFFERENT_CAR");
    }

    public override void GoWithFriendMultiplayer()
    {

    }

    public override void GoArcadeMode()
    {
        UnlockAchievement("YOUR_ACHIEVEMENT_ID_ARCADE_MODE");
    }

    public override void GoTakeSelfieWithAFriend()
    {

    }

    public override void DiedHundredTimes()
    {
        Debug.Log("DiedHundredTimes");
        // Adds one step per call through the default total of 1.
        this.AddCountToAchievement("YOUR_ACHIEVEMENT_ID_DIE_100_TIMES");
    }

    public override void WinHundredTimes()
    {
        Debug.Log("WinHundredTimes");
        this.AddCountToAchievement("YOUR_ACHIEVEMENT_ID_WIN_100_TIMES");
    }

    /// <summary>
    /// total is the number of steps added to an incremental achievement; nothing is sent or queued
    /// when the user is not signed in.
    /// </summary>
    public void AddCountToAchievement(string API_NAME, int total = 1)
    {
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.IncrementAchievement(API_NAME, total, (success) =>
            {
            });
        }
    }

    public void UnlockAchievement(string API_NAME)
    {
        if (Social.localUser.authenticated)
        {
            // A progress value of 100 reports the achievement as fully completed.
            Social.ReportProgress(API_NAME, 100, success => {
            });
        }
    }

    public void AchievemenetProgressCallback()
    {
    }
}
