// Stand-in for the game's server: the state it keeps in memory and the routes that serve it.
using System.Collections.Generic;
using Boomlagoon.JSON;

public class ServerState
{
}

public static class Routes
{
	public static void AddAll(GameServer server, ServerState state)
	{
	}
}
