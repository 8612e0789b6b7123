using UnityEngine;

/// <summary>
/// Ends after the given seconds of game time (Time.time), so it stops while the game is paused.
/// </summary>
public class Timer
{
	private float endTime;

	public Timer(float seconds)
	{
		endTime = Time.time + seconds;
	}

	public bool IsEnded()
	{
		return Time.time >= endTime;
	}
}
