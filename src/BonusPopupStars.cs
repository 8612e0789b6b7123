using System;
using UnityEngine;

/// <summary>
/// A star bonus: closing the popup collects the stars. Prefab "BonusPopupStars": UILabel "Text", buttons "OkButton", "ShareButton", "FacebookShareButton" and optionally "CloseButton".
/// </summary>
public class BonusPopupStars : IngamePopup
{
	public static void ShowPopup(BonusResponse bonus, Action onClose)
	{
		ShowReward<BonusPopupStars>(bonus, delegate
		{
			ProgressLogic.AssignBoughtStars(bonus.amount);
			Saves.SaveProgressToServer();
		}, onClose);
	}
}
