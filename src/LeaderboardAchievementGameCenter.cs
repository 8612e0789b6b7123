/*
 * Backend over Unity's Social API. Authentication reports to
 * LeaderboardAchievementService.ProcessAuthentication, the leaderboard UI opens without using the
 * given name, and no campaign level maps to an id.
 */
using UnityEngine;

public class LeaderboardAchievementGameCenter : LeaderboardAchievementAbstract
{
    #region

    public override void Authenticate()
    {
        Social.localUser.Authenticate(LeaderboardAchievementService.ProcessAuthentication);
    }

    public override void ShowLeaderboard(string leaderboardName)
    {
        Social.ShowLeaderboardUI();
    }

    public override string GetLeaderboardId(string campaign, int index)
    {
        return null;
    }

    #endregion
}
