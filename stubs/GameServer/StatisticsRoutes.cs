// Stand-in for the game's server: the statistics routes. The game's reports (StatisticCollector) come
// as a form post; each is kept with its fields decoded, and printed.
using System.Collections.Generic;
using System.Net;
using Boomlagoon.JSON;

public partial class ServerState
{
	/// The reports received, oldest first: type, message, where, level, deviceId, gameId, session, platform.
	public List<Dictionary<string, string>> statistics = new List<Dictionary<string, string>>();
}

public static partial class Routes
{
	static void AddStatisticsRoutes(GameServer server, ServerState state)
	{
		server.Add("statistics", delegate(GameServer.Call call)
		{
			Dictionary<string, string> report = new Dictionary<string, string>();
			foreach (string field in call.text.Split('&'))
			{
				int split = field.IndexOf('=');
				if (split > 0) report[WebUtility.UrlDecode(field.Substring(0, split))] = WebUtility.UrlDecode(field.Substring(split + 1));
			}
			state.statistics.Add(report);
			string type, message, where, device;
			report.TryGetValue("type", out type);
			report.TryGetValue("message", out message);
			report.TryGetValue("where", out where);
			report.TryGetValue("deviceId", out device);
			System.Console.WriteLine("statistics: " + type + " \"" + message + "\" (" + where + ") from device " + device + ", reports held: " + state.statistics.Count);
			return "{}";
		});
	}
}
