using UnityEngine;

/// <summary>
/// Reports a copy of the game running on a page it was not made for, once per run.
/// </summary>
public static class GameStolenStat
{
	static bool sent;

	/// <summary>
	/// location is the page the game runs on, as the page tells it.
	/// </summary>
	public static void SendGameStolen(string location)
	{
		if (sent)
		{
			return;
		}
		sent = true;
		StatisticCollector.Error(LogType.Error, "GameStolen: " + location, "GameStolenStat");
	}
}
