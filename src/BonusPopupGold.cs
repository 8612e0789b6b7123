using System;
using UnityEngine;

/// <summary>
/// A gold bonus: closing the popup collects the gold. Prefab "BonusPopupGold": UILabel "Text", buttons "OkButton", "ShareButton", "FacebookShareButton" and optionally "CloseButton".
/// </summary>
public class BonusPopupGold : IngamePopup
{
	public static void ShowPopup(BonusResponse bonus, Action onClose)
	{
		ShowReward<BonusPopupGold>(bonus, delegate
		{
			ProgressLogic.AddGold(bonus.amount);
			Saves.SaveProgressToServer();
		}, onClose);
	}
}
