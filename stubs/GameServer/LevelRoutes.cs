// Stand-in for the game's server: the level routes.
using System.Collections.Generic;
using Boomlagoon.JSON;

public static partial class Routes
{
	static void AddLevelRoutes(GameServer server, ServerState state)
	{
	}
}
