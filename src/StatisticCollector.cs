using System.Text;
using UnityEngine;

/// <summary>
/// Reports the game's errors to the statistics backend chosen in StatisticsSetup. The PHP backend
/// is the one built in: a form POST to StatisticsSetup.PhpUrl, sent and not waited for. What is
/// sent follows StatisticsSetup.levelOfStatistic (the server sets it through the ping): errors and
/// exceptions at any level, warnings from level 1, plain messages from level 2.
/// </summary>
public static class StatisticCollector
{
	static bool initialized;

	static string sessionId;

	public static void Init()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		sessionId = System.Guid.NewGuid().ToString("N");
		if (StatisticsSetup.statisticEnabled)
		{
			Debug.Log("Statistics: " + StatisticsSetup.statisticsKind + ", level " + StatisticsSetup.levelOfStatistic + ", session " + sessionId);
		}
		else
		{
			Debug.Log("Statistics: disabled");
		}
	}

	public static void Error(LogType type, string message)
	{
		Error(type, message, string.Empty);
	}

	/// <summary>
	/// where names the place that met the error, e.g. the method.
	/// </summary>
	public static void Error(LogType type, string message, string where)
	{
		if (!initialized)
		{
			Init();
		}
		if (!StatisticsSetup.statisticEnabled || !IsSentAtLevel(type, StatisticsSetup.levelOfStatistic))
		{
			return;
		}
		switch (StatisticsSetup.statisticsKind)
		{
		case StatisticsKind.PHP:
			SendPhp(type, message, where);
			break;
		case StatisticsKind.None:
			break;
		default:
			Debug.Log("Statistics: " + StatisticsSetup.statisticsKind + " is not built in, not sent: " + message);
			break;
		}
	}

	static bool IsSentAtLevel(LogType type, int level)
	{
		switch (type)
		{
		case LogType.Error:
		case LogType.Exception:
		case LogType.Assert:
			return true;
		case LogType.Warning:
			return level >= 1;
		default:
			return level >= 2;
		}
	}

	static void SendPhp(LogType type, string message, string where)
	{
		StringBuilder body = new StringBuilder();
		body.Append("type=").Append(Escape(type.ToString()));
		body.Append("&message=").Append(Escape(message));
		body.Append("&where=").Append(Escape(where));
		body.Append("&level=").Append(StatisticsSetup.levelOfStatistic);
		body.Append("&deviceId=").Append(Escape(GlobalSetup.deviceID));
		body.Append("&gameId=").Append(Escape(GlobalSetup.gameId));
		body.Append("&session=").Append(Escape(sessionId));
		body.Append("&platform=").Append(Escape(Application.platform.ToString()));
		Debug.Log("Statistics: sending " + type + " \"" + message + "\" (" + where + ") to " + StatisticsSetup.PhpUrl);
		HTTP.Request request = new HTTP.Request("POST", StatisticsSetup.PhpUrl, Encoding.UTF8.GetBytes(body.ToString()));
		request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
		request.Send();
	}

	static string Escape(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		return WWW.EscapeURL(text);
	}
}
