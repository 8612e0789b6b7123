using System;
using UnityEngine;

/// <summary>
/// A ruby bonus: shows the reward, which is paid elsewhere (a local bonus by its Process, a server
/// bonus by the server). Prefab "BonusPopupRuby": UILabel "Text", buttons "OkButton", "ShareButton", "FacebookShareButton" and optionally "CloseButton".
/// </summary>
public class BonusPopupRuby : IngamePopup
{
	public static void ShowPopup(BonusResponse bonus, Action onClose)
	{
		ShowReward<BonusPopupRuby>(bonus, null, onClose);
	}
}
