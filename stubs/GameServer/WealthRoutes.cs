// Stand-in for the game's server: the wealth routes.
using System.Collections.Generic;
using Boomlagoon.JSON;

public static partial class Routes
{
	static void AddWealthRoutes(GameServer server, ServerState state)
	{
	}
}
