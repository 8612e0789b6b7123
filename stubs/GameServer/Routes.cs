// Stand-in for the game's server: the state it keeps in memory and the routes that serve it. Each
// part of the game adds its routes and its state in a file of its own.
using System.Collections.Generic;
using Boomlagoon.JSON;

public partial class ServerState
{
}

public static partial class Routes
{
	public static void AddAll(GameServer server, ServerState state)
	{
		AddAccountRoutes(server, state);
		AddSaveRoutes(server, state);
		AddWealthRoutes(server, state);
		AddFriendRoutes(server, state);
		AddLevelRoutes(server, state);
		AddStatisticsRoutes(server, state);
	}
}
