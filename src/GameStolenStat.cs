using UnityEngine;

/// <summary>
/// Reports a copy of the game running on a page it was not made for, to the statistics.
/// </summary>
public static class GameStolenStat
{
	/// <summary>
	/// location is the page the game runs on, as the page tells it.
	/// </summary>
	public static void SendGameStolen(string location)
	{
		StatisticCollector.Error(LogType.Error, "GameStolen: " + location, "GameStolenStat");
	}
}
