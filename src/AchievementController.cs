/*
 * Abstract base for achievement back ends: Config gathers every loaded AchievementItem, configures
 * each and routes its OnChanged event to the subclass handler. Subclasses supply loading and one
 * hook per gameplay milestone that the rest of the game calls.
 */
using UnityEngine;

public abstract class AchievementController : IController<AchievementController>
{
    protected AchievementItem[] achievementsItems;
    public abstract void AchievementController_OnChanged(AchievementType achievementType, string API_NAME);
    public abstract void LoadAchievements();
    public abstract void TookSelfie();
    public abstract void GoToLeaderboard();
    public abstract void GoToRockFallsWithDifferentCar();
    public abstract void GoWithFriendMultiplayer();
    public abstract void GoArcadeMode();
    public abstract void GoTakeSelfieWithAFriend();
    public abstract void DiedHundredTimes();
    public abstract void WinHundredTimes();

    public virtual void Config()
    {
        // FindObjectsOfTypeAll also returns inactive objects, so items are wired even when their
        // objects are disabled; each Config call subscribes the handler again.
        this.achievementsItems = Resources.FindObjectsOfTypeAll<AchievementItem>();
        for (int i = 0; i < this.achievementsItems.Length; i++)
        {
            this.achievementsItems[i].Config(false);
            this.achievementsItems[i].OnChanged += AchievementController_OnChanged;
        }
    }
}
