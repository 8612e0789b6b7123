using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// Cheat keys and pause, the web page's callbacks, the Xiaomi loader and statistics.
public class MiscTests
{
	/// On the map, F2 with shift, ctrl and alt turns on developer mode; the other cheat keys work only
	/// with GlobalSetup.cheats, and keypad plus and minus keep time between 0.01 and 99.
	[Fact]
	public void CheatKeysOnTheMap()
	{
		GameRun.Start("Nopay");
		try
		{
			HostProgram.Run("key KeypadPlus");
			HostProgram.Run("key F2 LeftShift LeftControl");
			Assert.Equal(1f, Time.timeScale);
			Assert.False(GlobalSetup.developer);
			HostProgram.Run("key F2 LeftShift LeftControl LeftAlt");
			Assert.True(GlobalSetup.developer);
			GlobalSetup.cheats = true;
			for (int i = 0; i < 12; i++) HostProgram.Run("key KeypadPlus");
			Assert.Equal(99f, Time.timeScale);
			for (int i = 0; i < 30; i++) HostProgram.Run("key KeypadMinus");
			Assert.Equal(0.01f, Time.timeScale);
		}
		finally
		{
			GlobalSetup.cheats = false;
			GlobalSetup.defaultTimeScale = 1f;
			Time.timeScale = 1f;
		}
	}

	/// Pauses nest; with no match playing, time keeps running.
	[Fact]
	public void PausesNest()
	{
		GameRun.Start("Nopay");
		GlobalLogic.ResetPause();
		GlobalLogic.Pause();
		GlobalLogic.Pause();
		GlobalLogic.Unpause();
		Assert.True(GlobalLogic.IsPaused() && GameLogic.paused);
		Assert.Equal(1f, Time.timeScale);
		GlobalLogic.Unpause();
		Assert.False(GlobalLogic.IsPaused() || GameLogic.paused);
	}

	/// The page's share window opened during a match stops time and the match clock until it closes.
	[Fact]
	public void TheShareWindowStopsARunningMatchUntilItCloses()
	{
		GameRun.Start("Nopay");
		GameLogic logic = MatchTests.Play(MatchTests.Level(WinCondition.Scores, 5, 0, 1000, "gg"));
		try
		{
			WaitingForSharePopup.ShowPopup();
			float passed = logic.passedTime;
			GameRun.Frames(1f);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(passed, logic.passedTime);
			WaitingForSharePopup.CloseShareInfoPopup();
			GameRun.Frames(1f);
			Assert.Equal(1f, Time.timeScale);
			Assert.True(logic.passedTime > passed);
		}
		finally
		{
			GlobalLogic.ResetPause();
		}
	}

	/// The mission popup stops the match clock while it is open.
	[Fact]
	public void TheMissionPopupStopsTheMatchClockUntilItCloses()
	{
		GameRun.Start("Nopay");
		GameLogic logic = MatchTests.Play(MatchTests.Level(WinCondition.Scores, 5, 0, 1000, "gg"));
		GameGui.instance.ShowObjectives();
		float passed = logic.passedTime;
		GameRun.Frames(1f);
		Assert.Equal(passed, logic.passedTime);
		HostProgram.Run("click OkButton");
		GameRun.Frames(1f);
		Assert.True(logic.passedTime > passed);
	}

	/// The page's calls: the one-ruby pack, sent twice, is added to the shop once, and the stolen
	/// game reaches the server's statistics.
	[Fact]
	public void PageCallbacksAddTheOneRubyPackOnceAndReportAStolenGame()
	{
		GameServer server;
		ServerState state = new ServerState();
		string url = GameRun.StartServer(out server, state);
		string twice = "send IntegrationService Add1RubyTransaction\nsend IntegrationService Add1RubyTransaction\n";
		string output = GameRun.RunHost("wait 2\n" + twice + "send IntegrationService SetGameStolen http://copy.example\nsend IntegrationService OpenPaymentWindow\ndump BuyScreenNew\nwait 1\nquit\n",
			"--partner", "DalderioStandalone", "--server", url, "--prefs", GameRun.TempFile("prefs"));
		server.Stop();
		Assert.Contains("purchase_15_rubies (", output);
		Assert.Single(Regex.Matches(output, "purchase_1_rubies \\("));
		Dictionary<string, string> report = Assert.Single(state.statistics);
		Assert.Equal("GameStolen: http://copy.example", report["message"]);
	}

	/// With the Xiaomi partner the loader waits, disabled, until the SDK's login answers.
	[Fact]
	public void XiaomiLoginEnablesTheLoader()
	{
		string output = GameRun.RunHost("wait 1\ndump Loader\nsend XiaomiLoader OnLogin {\"nick\":\"Mi\",\"uid\":7}\nwait 1\nquit\n",
			"--partner", "Xiaomi", "--server", "http://127.0.0.1:1", "--prefs", GameRun.TempFile("prefs"));
		int login = output.IndexOf("> send XiaomiLoader");
		Assert.Contains("Loader (0, 0) [LoaderLogic disabled]", output.Substring(0, login));
		Assert.DoesNotContain("LoaderLogic: start", output.Substring(0, login));
		Assert.Contains("Loading scene WorldMap", output.Substring(login));
	}
}
