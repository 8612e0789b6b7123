// Stand-in for the game's server: the account routes.
using System.Collections.Generic;
using Boomlagoon.JSON;

public static partial class Routes
{
	static void AddAccountRoutes(GameServer server, ServerState state)
	{
	}
}
