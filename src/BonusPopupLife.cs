using System;
using UnityEngine;

/// <summary>
/// A life bonus: closing the popup collects the lives. Prefab "BonusPopupLife": UILabel "Text", buttons "OkButton", "ShareButton", "FacebookShareButton" and optionally "CloseButton".
/// </summary>
public class BonusPopupLife : IngamePopup
{
	public static void ShowPopup(BonusResponse bonus, Action onClose)
	{
		ShowReward<BonusPopupLife>(bonus, delegate
		{
			Wealth.Add(WealthType.LIVES, bonus.amount, TransactionType.BonusIncome);
		}, onClose);
	}
}
