using System;
using UnityEngine;

/// <summary>
/// The level's target; the match is paused while it is open. Prefab "MissionPopup": UILabels
/// "Title" (the level number) and "Text" (the full target text), buttons "OkButton",
/// "LeaderboardButton" (shown where the partner has leaderboards) and optionally "CloseButton".
/// </summary>
public class MissionPopup : IngamePopup
{
	public static void ShowPopup(LevelConfig level, Action onClose)
	{
		if (level == null)
		{
			Debug.LogError("MissionPopup: no level");
			if (onClose != null)
			{
				onClose();
			}
			return;
		}
		MissionPopup popup = Show<MissionPopup>("MissionPopup", onClose, true);
		if (popup == null)
		{
			return;
		}
		SetLabel(popup.transform, "Title", string.Format(Localization.Get("MissionTitle"), CampaignLevelIndex.GetLevelNumber(level)));
		SetLabel(popup.transform, "Text", level.GetFullTargetText());
		SetClick(popup.transform, "OkButton", popup.Close);
		SetChildActive(popup.transform, "LeaderboardButton", Integration.EnabledLeaderboards());
		SetClick(popup.transform, "LeaderboardButton", delegate { Integration.ShowLeaderboard(level.Campaign, level.Index); });
	}
}
