// Stand-in for the game's server: the friend routes.
using System.Collections.Generic;
using Boomlagoon.JSON;

public static partial class Routes
{
	static void AddFriendRoutes(GameServer server, ServerState state)
	{
	}
}
