/*
 * Maps game names to Game Center ids and reports scores and achievements through Unity's Social
 * API. Init stores a completion callback, loads the achievements and leaderboards text resources
 * suffixed with GlobalSetup.gameId into name-to-id tables via DictionaryParser, and starts
 * authentication through the platform backend. The backend's result comes back to
 * ProcessAuthentication, which loads achievements and then invokes the stored callback. Score and
 * achievement reports look up ids in the tables, and the campaign score path falls back to the
 * backend for an id. Init must run before any of them.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using System;
using System.Collections.Generic;

public class LeaderboardAchievementService : MonoBehaviour
{
    /// <summary>
    /// Platform backend used for authentication, for showing leaderboards and for the fallback
    /// campaign-level id; Integration assigns it before calling Init.
    /// </summary>
    public static LeaderboardAchievementAbstract instance;

    static ILeaderboard leaderboard;
    static Action<bool> onAuthenticated;
    /// <summary>
    /// Name-to-id tables filled by Init. A missing resource leaves an empty table, so lookups in it
    /// simply miss.
    /// </summary>
    internal static Dictionary<string, string> leaderboards;
    internal static Dictionary<string, string> achievements;

    public static void Init(Action<bool> onAuthenticated1)
    {
        onAuthenticated = onAuthenticated1;
        Debug.Log("initialize leaderboard/achievement service");

        var achievementsText = Resources.Load<TextAsset>("achievements" + GlobalSetup.gameId);
        var leaderboardText = Resources.Load<TextAsset>("leaderboards" + GlobalSetup.gameId);

        if (achievementsText != null)
        {
            achievements = DictionaryParser.Parse(achievementsText.text);
        }
        else
        {
            achievements = new Dictionary<string, string>();
        }
        if (leaderboardText != null)
        {
            leaderboards = DictionaryParser.Parse(leaderboardText.text);
        }
        else
        {
            leaderboards = new Dictionary<string, string>();
        }

        // With no backend, authentication never starts and the stored callback is never invoked.
        if (instance != null)
        { 
            instance.Authenticate();
        }
    }

    public static bool IsAuthenticated()
    {
        return Social.localUser.authenticated;
    }

    public static string GetUserId()
    {
        return Social.localUser.id;
    }

    public static void ShowLeaderboard(string leaderboardName)
    {
        instance.ShowLeaderboard(leaderboardName);
    }

    public static void ShowLeaderboard(string campaign, int levelIndex)
    {
        ShowLeaderboard(instance.GetLeaderboardId(campaign, levelIndex));
    }

    public static void PublishScore(string campaign, int levelIndex, long score)
    {
        if (!IsAuthenticated())
        {
            Debug.Log("not authenticated to report scores");
            return;
        }

        string leaderboardName;
        // The key joins LEAD_, the upper-cased campaign and the index with no separator: campaign
        // forest at level 3 gives LEAD_FOREST3.
        if(leaderboards.TryGetValue("LEAD_" + campaign.ToUpperInvariant() + levelIndex, out leaderboardName))
        {
            ReportScore(score, leaderboardName);
        }
        else
        {
            // Used when the table lacks the key. The Game Center backend returns null here, so the
            // score is only logged as unmapped.
            leaderboardName = instance.GetLeaderboardId(campaign, levelIndex);
            if(!string.IsNullOrEmpty(leaderboardName))
            {
                ReportScore(score, leaderboardName);
            }
            else
            {
                Debug.Log("No id found for leaderboard - " + leaderboardName);
            }
        }
    }

    public static void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    public static void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Game center authenticated for user: " + Social.localUser.id);
            Social.LoadAchievements(ProcessLoadedAchievements);
            Debug.Log("Show leaderboard");
        }
        else
        {
            Debug.Log("Failed to authenticate with Game Center.");
        }

        // The stored callback runs on success and on failure alike, so Init must have set it
        // first.
        onAuthenticated(success);
    }

    static void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        if (achievements.Length == 0)
        {
            Debug.Log("Error: no achievements found");
        }
        else
        {
            Debug.Log("Got " + achievements.Length + " achievements");
        }
    }

    /// <summary>
    /// ResetAchievementProgress and UnlockAchievement are instance methods, so unlike the static
    /// members they need a LeaderboardAchievementService component.
    /// </summary>
    public void ResetAchievementProgress()
    {
        GameCenterPlatform.ResetAllAchievements(resetResult =>
        {
            Debug.Log(resetResult ? "Achievements have been Reset" : "Achievement reset failure.");
        });
    }

    public void UnlockAchievement(string achievementName)
    {
        string achievementID;
        if(achievements.TryGetValue(achievementName, out achievementID))
        {
            // Unlocking reports full progress, 100.0, for the id mapped to the name.
            ReportAchievement(achievementID, 100.0);
        }
        else
        {
            Debug.Log("No id found for achievement - " + achievementName);
        }
    }

    public static void PublishScore(string leaderboardName, long score)
    {
        string leaderboardID;
        // Here the given name is used as the table key as it is, with no LEAD_ prefix.
        if(leaderboards.TryGetValue(leaderboardName, out leaderboardID))
        {
            ReportScore(score, leaderboardID);
        }
        else
        {
            Debug.Log("No id found for leaderboard - " + leaderboardName);
        }
    }

    static void ReportAchievement(string achievementId, double progress)
    {
        Social.ReportProgress(achievementId, progress, result =>
        {
            Debug.Log(
                result ? "Successfully reported achievement" + achievementId : "Failed to report achievement" + achievementId);
        });
    }

    static void ReportScore(long score, string leaderboardID)
    {
        Debug.Log("Reporting score " + score + " on leaderboard " + leaderboardID);

        Social.ReportScore(score, leaderboardID, success =>
        {
            Debug.Log(success ? "Reported score to leaderboard successfully" : "Failed to report score");
        });
    }

    static void LoadLeaderboard(string id)
    {
        // The leaderboard is kept in the static field so that DidLoadLeaderboard can read its
        // scores once loading completes.
        leaderboard = Social.CreateLeaderboard();
        leaderboard.id = id;
        leaderboard.LoadScores(result => DidLoadLeaderboard(result));
    }

    static void LoadLeaderboard2(string id)
    {
        Social.LoadScores(id, delegate(IScore[] scores) {
            if (scores.Length > 0) {
                Debug.Log("Received " + scores.Length + " scores");
            } else {
                Debug.Log("No scores have been loaded.");
            }
        });
    }

    static void DidLoadLeaderboard(bool result)
    {
        Debug.Log("Received " + leaderboard.scores.Length + " scores");
    }
}
