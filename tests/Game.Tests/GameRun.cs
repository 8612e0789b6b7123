using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Runs the game as the host does: its settings, its scenes and its frame loop, in this process or
/// as a host process of its own; and the server stand-in on a free loopback port.
public static class GameRun
{
	public static readonly List<string> Log = new List<string>();
	static readonly List<string> tempFiles = new List<string>();

	/// The files handed out by TempFile go when the run ends.
	static GameRun()
	{
		AppDomain.CurrentDomain.ProcessExit += delegate { foreach (string file in tempFiles) File.Delete(file); };
	}

	/// Starts the game at the Loader scene with a fresh prefs file and runs it until the map is up.
	public static void Start(string partner)
	{
		Debug.handler = delegate(LogType type, string message) { Log.Add(type + ": " + message); };
		Dictionary<string, string> settings = new Dictionary<string, string>();
		settings["prefs"] = TempFile("prefs");
		settings["partner"] = partner;
		settings["server"] = "http://127.0.0.1:1";
		HostProgram.Configure(settings);
		// The save and the gifts of an earlier run in this process go with its prefs file.
		The.progress = null;
		The.level = null;
		Friends.currentGifts.Clear();
		Engine.LoadScene("Loader");
		Frames(1f);
	}

	public static void Frames(float seconds)
	{
		HostProgram.Wait(seconds);
	}

	public static string TempFile(string name)
	{
		string file = Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N") + ".json");
		tempFiles.Add(file);
		return file;
	}

	/// A server stand-in of its own on a free port (keeping the given state); returns its base address.
	public static string StartServer(out GameServer server, ServerState state = null)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new GameServer(port);
		Routes.AddAll(server, state ?? new ServerState());
		server.Start();
		return "http://127.0.0.1:" + port;
	}

	/// The account of Facebook user uid, as its first sign-in makes it.
	public static void FacebookAccount(ServerState state, string uid)
	{
		Account account = new Account();
		account.uid = uid;
		account.partner = "fba";
		state.accounts.Add(account);
	}

	/// Signed in as "p" on a server stand-in of its own, as the test partner (a partner with sign-in).
	public static ServerState Online(out GameServer server)
	{
		ServerState state = new ServerState();
		SignInTests.Boot(StartServer(out server, state));
		PartnerSetup.SetPartner(PartnerKind.Cheats);
		SignInTests.SignedIn(state);
		return state;
	}

	/// That partner for the build, with a payment service of its own.
	public static void Use(PartnerKind kind)
	{
		PartnerSetup.SetPartner(kind);
		The.paymentService = PaymentSystemFactory.CreatePaymentService(Integration.instance.gameObject, string.Empty, true);
	}

	/// Runs the host program as a player would, with its settings and a command script; returns
	/// everything it printed.
	public static string RunHost(string script, params string[] settings)
	{
		string scriptFile = TempFile("script");
		File.WriteAllText(scriptFile, script);
		ProcessStartInfo info = new ProcessStartInfo("dotnet");
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		info.ArgumentList.Add("--script");
		info.ArgumentList.Add(scriptFile);
		foreach (string s in settings) info.ArgumentList.Add(s);
		info.RedirectStandardOutput = true;
		info.WorkingDirectory = Path.GetTempPath();
		using (Process process = Process.Start(info))
		{
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}
}
