/*
 * Checks that starting the game runs the loader scene through to the world map with the first
 * campaign's five levels, and that quitting a Nopay game opens the URL stored in the play.url
 * resource file.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LoaderSceneReachesTheWorldMap()
	{
		GameRun.Start("Nopay");
		Assert.Equal("WorldMap", Application.loadedLevelName);
		Assert.NotNull(WorldMapLogic.GetInstance());
		Assert.Contains("Log: LoaderLogic: start", GameRun.Log);
		Assert.Equal(5, CampaignConfig.GetCampaign(Campaign.FirstCampaign).GetLevelCount());
	}

	[Fact]
	public void QuittingANopayGameOpensThePlayPage()
	{
		string output = GameRun.RunHost("wait 1\nquit\n", "--partner", "Nopay", "--server", "http://127.0.0.1:1", "--prefs", GameRun.TempFile("prefs"));
		Assert.Contains("OpenURL: " + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "play.url")), output);
	}
}
