using System;
using UnityEngine;

/// <summary>
/// A life bonus: shows the reward, and closing the popup collects the lives. GlobalLogic leaves
/// such a bonus queued (its OnCollectBonusResponse never removes it), so it is taken off the queue
/// here as the popup opens, or a recheck while it is open would show it again. Prefab
/// "BonusPopupLife": UILabel "Text", buttons "OkButton" and optionally "CloseButton".
/// </summary>
public class BonusPopupLife : IngamePopup
{
	public static void ShowPopup(BonusResponse bonus, Action onClose)
	{
		if (Auth.loginData != null)
		{
			Auth.loginData.bonuses.Remove(bonus);
		}
		BonusPopupLife popup = Show<BonusPopupLife>(delegate
		{
			Wealth.Add(WealthType.LIVES, bonus.amount, TransactionType.BonusIncome);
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
