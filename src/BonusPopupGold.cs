using System;
using UnityEngine;

/// <summary>
/// A gold bonus: closing the popup collects the gold. Prefab "BonusPopupGold": UILabel "Text", buttons "OkButton" and optionally "CloseButton".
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
