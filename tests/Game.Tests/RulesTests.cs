/*
 * Runs the game's own LevelConfig code on shipped level resources to check that a level's JSON
 * round-trips unchanged and that the star thresholds follow the target score.
 */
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
		// Worked: with TargetScore set to 2000, the test expects one star at 2000 and each further
		// star 500 higher.
		Assert.Equal(2500, level.GetNeededScoreFor(2));
		Assert.Equal(3000, level.GetNeededScoreFor(3));
	}
}
