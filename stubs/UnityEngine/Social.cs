// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms and Game Center):
// a local user, with the scores and achievement progress reported kept in memory and loaded back.
// Callbacks are called at once; the UIs only log.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
		string id { get; }
	}

	public interface IScore
	{
		long value { get; }
	}

	public interface IAchievement {}

	public interface ILeaderboard
	{
		string id { get; set; }
		void LoadScores(Action<bool> callback);
		IScore[] scores { get; }
	}

	internal class LocalUser : ILocalUser
	{
		internal bool signedIn;

		public void Authenticate(Action<bool> callback)
		{
			// Sign-in succeeds whenever Social.localUserId is non-empty, with no service asked;
			// Unity goes through the active social platform.
			signedIn = !string.IsNullOrEmpty(Social.localUserId);
			callback(signedIn);
		}

		public bool authenticated { get { return signedIn; } }
		public string id { get { return signedIn ? Social.localUserId : "0"; } }
	}

	internal class Score : IScore
	{
		public string leaderboardID { get; set; }
		public long value { get; set; }
		public string userID { get; set; }
	}

	internal class Achievement : IAchievement
	{
		public double percentCompleted { get; set; }
	}

	internal class Leaderboard : ILeaderboard
	{
		IScore[] loaded = new IScore[0];

		public string id { get; set; }
		public IScore[] scores { get { return loaded; } }

		public void LoadScores(Action<bool> callback)
		{
			loaded = Social.ScoresOf(id);
			callback(true);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		/// <summary>
		/// This clears the in-memory progress and reports success; Game Center resets the player's
		/// achievements on its servers.
		/// </summary>
		public static void ResetAllAchievements(Action<bool> callback)
		{
			Social.achievements.Clear();
			callback(true);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		/// The local user's id (a host setting); empty makes authentication fail.
		public static string localUserId = "local";

		static readonly LocalUser user = new LocalUser();
		internal static readonly List<Score> scores = new List<Score>();
		internal static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

		public static ILocalUser localUser { get { return user; } }

		public static ILeaderboard CreateLeaderboard()
		{
			return new Leaderboard();
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!user.authenticated)
			{
				callback(false);
				return;
			}
			// One entry per user and leaderboard, holding the best score.
			Score entry = scores.Find(delegate(Score s) { return s.leaderboardID == board && s.userID == user.id; });
			if (entry == null)
			{
				entry = new Score();
				entry.leaderboardID = board;
				entry.userID = user.id;
				entry.value = long.MinValue;
				scores.Add(entry);
			}
			entry.value = Math.Max(entry.value, score);
			callback(true);
		}

		public static void LoadScores(string board, Action<IScore[]> callback)
		{
			callback(ScoresOf(board));
		}

		internal static IScore[] ScoresOf(string board)
		{
			List<Score> found = scores.FindAll(delegate(Score s) { return s.leaderboardID == board; });
			found.Sort(delegate(Score a, Score b) { return b.value.CompareTo(a.value); });
			return found.ToArray();
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!user.authenticated)
			{
				callback(false);
				return;
			}
			Achievement entry;
			if (!achievements.TryGetValue(achievementID, out entry))
			{
				entry = new Achievement();
				achievements[achievementID] = entry;
			}
			entry.percentCompleted = Math.Max(entry.percentCompleted, progress);
			callback(true);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			callback(new List<Achievement>(achievements.Values).ToArray());
		}

		/// <summary>
		/// This only logs; Unity opens the platform's achievements UI.
		/// </summary>
		public static void ShowAchievementsUI()
		{
			Debug.Log("Social: achievements UI (" + achievements.Count + " achievements)");
		}

		/// <summary>
		/// This only logs; Unity opens the platform's leaderboard UI.
		/// </summary>
		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social: leaderboard UI");
		}
	}
}
