using System;
using UnityEngine;

/// <summary>
/// The time left in the match, in a label; it follows the clock every frame while shown.
/// </summary>
public class TimePanel : MonoBehaviour
{
	public UILabel time;

	void Update()
	{
		Sync();
	}

	public void Sync()
	{
		if (The.gameLogic == null)
		{
			return;
		}
		if (time == null)
		{
			time = GetComponentInChildren<UILabel>();
		}
		time.text = FormatTime(The.gameLogic.TimeLeft);
	}

	/// <summary>
	/// Whole seconds as "m:ss", with hours only from one hour up: 79.8 gives "1:19", 3725 gives
	/// "1:02:05".
	/// </summary>
	internal static string FormatTime(float secondsLeft)
	{
		int total = Mathf.FloorToInt(Mathf.Max(0f, secondsLeft));
		int hours = total / 3600;
		int minutes = total % 3600 / 60;
		int seconds = total % 60;
		if (hours > 0)
		{
			return String.Format("{0:0}:{1:00}:{2:00}", hours, minutes, seconds);
		}
		return String.Format("{0:0}:{1:00}", minutes, seconds);
	}
}
