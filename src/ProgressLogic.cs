using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Progress queries and changes over the current save (The.progress) and the campaign setup.
/// </summary>
public static class ProgressLogic
{
	public static CampaignProgress GetCampaignProgress(Campaign campaign)
	{
		return The.progress.GetCampaignProgress(campaign);
	}

	/// <summary>
	/// A level never played gets an entry with a score of 0, as CampaignProgress.GetLevelProgress
	/// stores it.
	/// </summary>
	public static LevelProgress GetLevelProgress(Campaign campaign, int levelIndex)
	{
		return GetCampaignProgress(campaign).GetLevelProgress(levelIndex);
	}

	/// <summary>
	/// The best score saved for the level, or 0 when it has none. Reading adds no entry to the save.
	/// </summary>
	public static int GetLevelScores(Campaign campaign, int levelIndex)
	{
		if (The.progress == null)
		{
			return 0;
		}
		CampaignProgress campaignProgress;
		LevelProgress levelProgress;
		if (The.progress.ProgressByCampaign.TryGetValue(campaign, out campaignProgress) && campaignProgress != null
			&& campaignProgress.levelProgress.TryGetValue(levelIndex, out levelProgress) && levelProgress != null)
		{
			return levelProgress.MaxScores;
		}
		return 0;
	}

	/// <summary>
	/// The best score saved for the current level.
	/// </summary>
	public static int GetCurrentScore()
	{
		if (The.level == null)
		{
			return 0;
		}
		return GetLevelScores(The.level.Campaign, The.level.Index);
	}

	public static LevelsStatus GetAllLevelScores()
	{
		return The.progress.GetAllLevelScores();
	}

	public static void SetLevelCompleted(Campaign campaign, int levelIndex, int scores)
	{
		The.progress.SetLevelCompleted(campaign, levelIndex, scores);
	}

	public static bool IsLevelCompleted(LevelConfig level)
	{
		if (The.progress == null)
		{
			return false;
		}
		return The.progress.IsLevelCompleted(level);
	}

	public static bool IsLevelUnlocked(LevelConfig level)
	{
		if (The.progress == null)
		{
			return false;
		}
		return The.progress.IsLevelUnlocked(level);
	}

	/// <summary>
	/// The current level is the highest unlocked one, while it is not completed yet.
	/// </summary>
	public static bool IsLevelCurrent(LevelConfig level)
	{
		if (level == null || The.progress == null)
		{
			return false;
		}
		CampaignLevelIndex maxUnlocked = GetMaxUnlockedLevelAndCampaign();
		return level.Campaign == maxUnlocked.campaign && level.Index == maxUnlocked.levelIndex && !IsLevelCompleted(level);
	}

	/// <summary>
	/// Unlocked levels are Unlocked. The first level of a campaign whose required campaigns are not
	/// completed yet is RequirementsNotMet; any other level is Locked until the one before it is
	/// completed.
	/// </summary>
	public static UnlockState GetLevelUnlockState(LevelConfig level)
	{
		if (IsLevelUnlocked(level))
		{
			return UnlockState.Unlocked;
		}
		if (level != null && The.progress != null && level.Index == 1 && !The.progress.IsCampaignUnlocked(level.Campaign))
		{
			return UnlockState.RequirementsNotMet;
		}
		return UnlockState.Locked;
	}

	/// <summary>
	/// The unlocked campaign that comes last in enum order, or Campaign.None when none is. Without
	/// progress only the campaigns unlocked by default count.
	/// </summary>
	public static Campaign GetMaxUnlockedCampaign()
	{
		Campaign maxCampaign = Campaign.None;
		foreach (KeyValuePair<Campaign, CampaignConfig> pair in CampaignSetup.Campaigns)
		{
			bool unlocked = The.progress != null ? The.progress.IsCampaignUnlocked(pair.Key) : pair.Value.IsUnlockedByDefault();
			if (unlocked && pair.Key > maxCampaign)
			{
				maxCampaign = pair.Key;
			}
		}
		return maxCampaign;
	}

	public static CampaignLevelIndex GetMaxUnlockedLevelAndCampaign()
	{
		return The.progress.GetMaxUnlockedLevelAndCampaign();
	}

	/// <summary>
	/// Null when there is no progress or no unlocked level left to complete.
	/// </summary>
	public static LevelConfig GetNextUnlockedLevel()
	{
		if (The.progress == null)
		{
			return null;
		}
		return The.progress.DetectNextUnlockedLevel();
	}

	public static bool IsCampaignCompleted(Campaign campaign)
	{
		return The.progress.IsCampaignCompleted(campaign);
	}

	public static bool IsGameCompleted()
	{
		if (The.progress == null)
		{
			return false;
		}
		foreach (Campaign campaign in CampaignSetup.Campaigns.Keys)
		{
			if (!The.progress.IsCampaignCompleted(campaign))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Gold and stars bought with rubies are counted in PlayerPrefs ("gold", "boughtStars").
	/// </summary>
	public static void AddGold(int gold)
	{
		PlayerPrefs.SetInt("gold", PlayerPrefs.GetInt("gold", 0) + gold);
	}

	public static void AssignBoughtStars(int stars)
	{
		PlayerPrefs.SetInt("boughtStars", PlayerPrefs.GetInt("boughtStars", 0) + stars);
	}
}
