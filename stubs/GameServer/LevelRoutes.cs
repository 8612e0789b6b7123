// Stand-in for the game's server: the level routes.
using System.Collections.Generic;
using Boomlagoon.JSON;

public partial class ServerState
{
	// The published levels' JSON by level id; publishing a level again replaces it.
	public Dictionary<string, string> publishedLevels = new Dictionary<string, string>();
}

public static partial class Routes
{
	static void AddLevelRoutes(GameServer server, ServerState state)
	{
		server.Add("levels/publish", delegate(GameServer.Call call)
		{
			JsonObject level = call.body.GetObject("level");
			if (level == null || string.IsNullOrEmpty(level.GetString("id")))
			{
				throw new GameServer.ServerError("InvalidLevel");
			}
			if (string.IsNullOrEmpty(level.GetString("author")))
			{
				throw new GameServer.ServerError("NoLevelAuthor");
			}
			state.publishedLevels[level.GetString("id")] = level.ToString();
			System.Console.WriteLine("published level " + level.GetString("id") + " by " + level.GetString("author") + ", levels held: " + state.publishedLevels.Count);
			JsonObject answer = new JsonObject();
			answer.Add("_t", "PublishLevelResponse");
			answer.Add("id", level.GetString("id"));
			answer.Add("publishedLevels", (long)state.publishedLevels.Count);
			return answer.ToString();
		});
	}
}
