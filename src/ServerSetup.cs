using System;

using UnityEngine;

public static class ServerSetup {
	internal static string LobbyVersion = "1";
  /// <summary>
  /// Static initializers run in textual order, so LobbyVersion is set before this concatenation;
  /// changing LobbyVersion later leaves this address as it was.
  /// </summary>
  internal static string LobbyServerAddress = "http://lobby.example/adlobby" + LobbyVersion + "/rest/";
  public static readonly string LobbyServersUrl = String.Empty;
}
