using UnityEngine;

/// <summary>
/// A message with an OK button. Prefab "ConfirmPopup": UILabel "Text", buttons "OkButton" and
/// optionally "CloseButton".
/// </summary>
public class ConfirmPopup : IngamePopup
{
	public static void ShowPopup(string text)
	{
		ConfirmPopup popup = Show<ConfirmPopup>(null);
		if (popup == null)
		{
			Debug.Log("ConfirmPopup text: " + text);
			return;
		}
		SetLabel(popup.transform, "Text", text);
		SetClick(popup.transform, "OkButton", popup.Close);
	}
}
