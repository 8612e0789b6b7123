using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Runs the game as the host does: its settings, its scenes and its frame loop.
public static class GameRun
{
	public static readonly List<string> Log = new List<string>();

	/// Starts the game at the Loader scene with a fresh prefs file and runs it until the map is up.
	public static void Start(string partner)
	{
		Debug.handler = delegate(LogType type, string message) { Log.Add(type + ": " + message); };
		string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
		Dictionary<string, string> settings = new Dictionary<string, string>();
		settings["prefs"] = prefs;
		settings["partner"] = partner;
		settings["server"] = "http://127.0.0.1:1";
		HostProgram.Configure(settings);
		Engine.LoadScene("Loader");
		Frames(1f);
	}

	public static void Frames(float seconds)
	{
		HostProgram.Wait(seconds);
	}
}
