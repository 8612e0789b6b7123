using System;
using UnityEngine;

/// <summary>
/// The chained daily bonus: its day (bonus.day counts from 0) and its reward. Prefab
/// "DailyBonusPopup": UILabels "Title", "Day" and "Text", buttons "CollectButton", "ShareButton",
/// "FacebookShareButton" and optionally "CloseButton". Collect and close close it and run
/// onCollect, which applies the bonus.
/// </summary>
public class DailyBonusPopup : IngamePopup
{
	public static void ShowPopup(BonusResponse bonus, Action onCollect)
	{
		DailyBonusPopup popup = Show<DailyBonusPopup>(onCollect);
		if (popup == null)
		{
			return;
		}
		SetLabel(popup.transform, "Title", Localization.Get("DailyBonusTitle"));
		SetLabel(popup.transform, "Day", string.Format(Localization.Get("DailyBonusDay"), bonus.day + 1));
		SetLabel(popup.transform, "Text", string.Format(Localization.Get("Reward" + bonus.rewardType), bonus.amount));
		SetClick(popup.transform, "CollectButton", popup.Close);
		SetShareButtons(popup.transform, bonus);
	}
}
