using UnityEngine;

/// <summary>
/// Shown while the page's share window is open; the game is paused until it closes. At most one
/// is open. Prefab "WaitingForSharePopup": UILabel "Text", optionally a button "CloseButton".
/// </summary>
public class WaitingForSharePopup : IngamePopup
{
	static WaitingForSharePopup instance;

	public static void ShowPopup()
	{
		if (instance != null)
		{
			return;
		}
		instance = Show<WaitingForSharePopup>("WaitingForSharePopup", null, true);
		if (instance == null)
		{
			return;
		}
		SetLabel(instance.transform, "Text", Localization.Get("WaitingForShareText"));
	}

	public static void CloseShareInfoPopup()
	{
		if (instance != null)
		{
			instance.Close();
		}
		instance = null;
	}
}
