using System;

/// <summary>
/// Ends after the given seconds of wall-clock time (DateTime.UtcNow).
/// </summary>
public class DateTimeTimer
{
	private DateTime endTime;

	public DateTimeTimer(float seconds)
	{
		endTime = DateTime.UtcNow.AddSeconds(seconds);
	}

	public bool IsEnded()
	{
		return DateTime.UtcNow >= endTime;
	}
}
