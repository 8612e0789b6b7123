using UnityEngine;

/// <summary>
/// Watches the screen size and raises onScreenSizeChanged from Update when Screen.width or
/// Screen.height changes. The size at Awake counts as known, so the owner sizes its screen once
/// itself.
/// </summary>
public class ScreenManager : MonoBehaviour
{
	public OnScreenSizeChange onScreenSizeChanged;

	int lastWidth;
	int lastHeight;

	void Awake()
	{
		lastWidth = Screen.width;
		lastHeight = Screen.height;
	}

	void Update()
	{
		if (Screen.width != lastWidth || Screen.height != lastHeight)
		{
			lastWidth = Screen.width;
			lastHeight = Screen.height;
			Debug.Log("Screen size changed: " + lastWidth + "x" + lastHeight);
			if (onScreenSizeChanged != null)
			{
				onScreenSizeChanged();
			}
		}
	}
}
