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
}
