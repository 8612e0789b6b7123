using UnityEngine;
using Xunit;

/// The rules the later jobs rest on, through the game's own code.
public class RulesTests
{
	static LevelConfig LoadLevel(string name)
	{
		TextAsset text = Resources.Load<TextAsset>(name);
		return LevelConfig.Deserialize(text.text, new GameObject(name).AddComponent<LevelConfig>());
	}

	[Fact]
	public void ShippedLevelRoundTripsThroughItsJson()
	{
		string json = Resources.Load<TextAsset>("Levels/FirstCampaign04").text;
		LevelConfig level = LoadLevel("Levels/FirstCampaign04");
		Assert.Equal(json, level.Serialize());
		Assert.Equal(WinCondition.Scores, level.WinCondition);
	}

	[Fact]
	public void StarThresholdsFollowTheTargetScore()
	{
		LevelConfig level = LoadLevel("Levels/FirstCampaign01");
		level.TargetScore = 2000;
		Assert.Equal(2000, level.GetNeededScoreFor(1));
		Assert.Equal(2500, level.GetNeededScoreFor(2));
		Assert.Equal(3000, level.GetNeededScoreFor(3));
	}

	[Fact]
	public void CompletingALevelUnlocksTheNextAndSurvivesTheSave()
	{
		GameRun.Start("Nopay");
		CampaignConfig campaign = CampaignConfig.GetCampaign(Campaign.FirstCampaign);
		LevelConfig first = campaign.GetLevelByIndex(1);
		LevelConfig second = campaign.GetLevelByIndex(2);
		Assert.False(ProgressLogic.IsLevelUnlocked(second));
		The.level = first;
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 2600);
		Assert.True(ProgressLogic.IsLevelCompleted(first));
		Assert.True(ProgressLogic.IsLevelUnlocked(second));
		Progress loaded = Progress.Deserialize(The.progress.Serialize());
		Assert.True(loaded.IsLevelCompleted(first));
		Assert.True(loaded.IsLevelUnlocked(second));
		Assert.False(loaded.IsLevelCompleted(second));
	}
}
