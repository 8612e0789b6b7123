using UnityEngine;

/// <summary>
/// Ends after the given seconds of real time (Time.realtimeSinceStartup), whatever the time scale.
/// </summary>
public class RealTimer
{
	private float endTime;

	public RealTimer(float seconds)
	{
		endTime = Time.realtimeSinceStartup + seconds;
	}

	public bool IsEnded()
	{
		return Time.realtimeSinceStartup >= endTime;
	}
}
