using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Balance of one campaign, as built in CampaignSetup.Campaigns.
/// </summary>
public class CampaignConfig
{
	public Campaign Campaign;

	public Race Race;

	public List<MusicTrackKind> MusicTrack = new List<MusicTrackKind>();

	/// <summary>
	/// Campaigns that must be completed before this one opens. With none, the campaign is unlocked
	/// by default.
	/// </summary>
	public List<Campaign> Requirements = new List<Campaign>();

	public string OutroScene;

	/// <summary>
	/// The campaign's levels in map order; each level's Index is its place on the map, from 1.
	/// </summary>
	public List<LevelConfig> Levels = new List<LevelConfig>();

	/// <summary>
	/// By level index: how many failures earn one step of DynamicDifficultyBonus.
	/// </summary>
	public qfloat DynamicDifficultyFailInterval;

	/// <summary>
	/// By level index: the share added to a level's limit for each step of failures.
	/// </summary>
	public qfloat DynamicDifficultyBonus;

	public CampaignConfig()
	{
	}

	/// <summary>
	/// Null, with an error logged, for a campaign that CampaignSetup does not configure.
	/// </summary>
	public static CampaignConfig GetCampaign(Campaign campaign)
	{
		CampaignConfig campaignConfig;
		if (!CampaignSetup.Campaigns.TryGetValue(campaign, out campaignConfig))
		{
			Debug.LogError("No campaign config: " + campaign);
			return null;
		}
		return campaignConfig;
	}

	public int GetLevelCount()
	{
		if (Levels == null)
		{
			return 0;
		}
		return Levels.Count;
	}

	public bool IsUnlockedByDefault()
	{
		return Requirements == null || Requirements.Count == 0;
	}

	/// <summary>
	/// The level whose Index is levelIndex, or null when the campaign has none; the miss is logged
	/// unless silent is set.
	/// </summary>
	public LevelConfig GetLevelByIndex(int levelIndex, bool silent = false)
	{
		if (Levels != null)
		{
			foreach (LevelConfig level in Levels)
			{
				if (level != null && level.Index == levelIndex)
				{
					return level;
				}
			}
		}
		if (!silent)
		{
			Debug.LogError("No level " + levelIndex + " in campaign " + Campaign);
		}
		return null;
	}
}
