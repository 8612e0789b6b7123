/// <summary>
/// Platform contract for authenticating, showing leaderboards and mapping campaign levels to ids.
/// </summary>
public abstract class LeaderboardAchievementAbstract
{
    public abstract void Authenticate();

    public abstract void ShowLeaderboard(string leaderboardName);

    public abstract string GetLeaderboardId(string campaign, int index);
}
