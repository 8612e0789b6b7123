using System;
using UnityEngine;

/// <summary>
/// A star bonus: shows the reward, and closing the popup collects the stars. GlobalLogic leaves
/// such a bonus queued (its OnCollectBonusResponse never removes it), so it is taken off the queue
/// here as the popup opens, or a recheck while it is open would show it again. Prefab
/// "BonusPopupStars": UILabel "Text", buttons "OkButton" and optionally "CloseButton".
/// </summary>
public class BonusPopupStars : IngamePopup
{
	public static void ShowPopup(BonusResponse bonus, Action onClose)
	{
		if (Auth.loginData != null)
		{
			Auth.loginData.bonuses.Remove(bonus);
		}
		BonusPopupStars popup = Show<BonusPopupStars>(delegate
		{
			ProgressLogic.AssignBoughtStars(bonus.amount);
			Saves.SaveProgressToServer();
			if (onClose != null)
			{
				onClose();
			}
		});
		if (popup == null)
		{
			return;
		}
		SetLabel(popup.transform, "Text", string.Format(Localization.Get("Reward" + bonus.rewardType), bonus.amount));
		SetClick(popup.transform, "OkButton", popup.Close);
	}
}
