using System;
using UnityEngine;

/// <summary>
/// A ruby bonus. GlobalLogic takes ruby bonuses off the queue without applying them, so the rubies
/// are added here as the popup opens (also when its prefab is missing). Prefab "BonusPopupRuby":
/// UILabel "Text", buttons "OkButton" and optionally "CloseButton".
/// </summary>
public class BonusPopupRuby : IngamePopup
{
	public static void ShowPopup(BonusResponse bonus, Action onClose)
	{
		Wealth.Add(WealthType.RUBIES, bonus.amount, TransactionType.BonusIncome);
		BonusPopupRuby popup = Show<BonusPopupRuby>(onClose);
		if (popup == null)
		{
			return;
		}
		SetLabel(popup.transform, "Text", string.Format(Localization.Get("Reward" + bonus.rewardType), bonus.amount));
		SetClick(popup.transform, "OkButton", popup.Close);
	}
}
