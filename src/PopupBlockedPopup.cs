using UnityEngine;

/// <summary>
/// Tells the player that the browser blocked the page's window. Prefab "PopupBlockedPopup":
/// UILabel "Text", buttons "OkButton" and optionally "CloseButton".
/// </summary>
public class PopupBlockedPopup : IngamePopup
{
	public static void ShowPopup(string browserName)
	{
		PopupBlockedPopup popup = Show<PopupBlockedPopup>(null);
		if (popup == null)
		{
			return;
		}
		SetLabel(popup.transform, "Text", string.Format(Localization.Get("PopupBlockedText"), browserName));
		SetClick(popup.transform, "OkButton", popup.Close);
	}
}
