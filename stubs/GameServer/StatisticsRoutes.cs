// Stand-in for the game's server: the statistics routes.
using System.Collections.Generic;
using Boomlagoon.JSON;

public static partial class Routes
{
	static void AddStatisticsRoutes(GameServer server, ServerState state)
	{
	}
}
