using System;
using UnityEngine;

/// <summary>
/// A star bonus: shows the reward. GlobalLogic leaves such a bonus queued (its
/// OnCollectBonusResponse never removes it), so closing the popup takes the bonus off the queue
/// before the close callback checks the queue again. Prefab "BonusPopupStars": UILabel "Text",
/// buttons "OkButton" and optionally "CloseButton".
/// </summary>
public class BonusPopupStars : IngamePopup
{
	public static void ShowPopup(BonusResponse bonus, Action onClose)
	{
		BonusPopupStars popup = Show<BonusPopupStars>(delegate
		{
			if (Auth.loginData != null)
			{
				Auth.loginData.bonuses.Remove(bonus);
			}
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
