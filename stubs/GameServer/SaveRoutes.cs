// Stand-in for the game's server: the save routes.
using System.Collections.Generic;
using Boomlagoon.JSON;

public static partial class Routes
{
	static void AddSaveRoutes(GameServer server, ServerState state)
	{
	}
}
