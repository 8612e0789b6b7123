using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// The world map: the level states it shows from the save, Play, the bars, the invite popup, and
/// the rules it places buttons and friends by.
public class WorldMapTests
{
	static string State(int level)
	{
		LevelButtonNewUnity button = CampaignMapUnity.GetInstance().GetLevelButtonList()[level - 1];
		return button.icon.sprite.name + (button.starsDone.gameObject.activeSelf ? " " + button.starsDone.sprite.name : "");
	}

	[Fact]
	public void MapShowsTheSavedLevelsAndPlaysTheNextOne()
	{
		The.progress = null;
		The.level = null;
		GameRun.Start("Nopay");
		Assert.Equal("LevelMapCurrent", State(1));
		Assert.Equal("LevelMapLocked", State(2));
		The.level = null;
		int[] scores = { 2500, 4500, 100, 2 };
		for (int i = 0; i < scores.Length; i++) ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, i + 1, scores[i]);
		Saves.SaveProgress();
		The.progress = null;
		Engine.LoadScene("WorldMap");
		GameRun.Frames(0.1f);
		Assert.Equal("LevelMapDone StarMap2", State(1));
		Assert.Equal("LevelMapDone StarMap3", State(2));
		Assert.Equal("LevelMapDone StarMap1", State(3));
		Assert.Equal("LevelMapDone StarMap0", State(4));
		Assert.Equal("LevelMapCurrent", State(5));
		Assert.Equal(0f, WorldMapLogic.GetInstance().verticalScrollBar.value);
		HostProgram.Run("slide VerticalScrollBar 1");
		Assert.Equal(0f, CampaignMapUnity.GetInstance().GetCurrentMapYOffset());
		HostProgram.Run("click PlayButton");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(5, The.level.Index);
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 5, 3000);
		Engine.LoadScene("WorldMap");
		GameRun.Frames(0.1f);
		HostProgram.Run("click PlayButton");
		Assert.Equal("WorldMap", Application.loadedLevelName);
		The.progress = null;
		The.level = null;
	}

	[Fact]
	public void InvitePopupOpensAfterASecondAndAHalfAndClosesWithItsButton()
	{
		string output = GameRun.RunHost("wait 1.4\ndump InviteFriendsSimplePopup\nwait 0.2\ndump InviteFriendsSimplePopup\nclick InviteButton\ndump InviteFriendsSimplePopup\n",
			"--prefs", GameRun.TempFile("prefs"), "--server", "http://127.0.0.1:1");
		string[] dumps = output.Split(new string[] { "> dump InviteFriendsSimplePopup" }, StringSplitOptions.None);
		Assert.DoesNotContain("InviteButton (", dumps[1]);
		Assert.Contains("InviteButton (", dumps[2]);
		Assert.Contains("Inviting friends", dumps[2]);
		Assert.DoesNotContain("InviteButton (", dumps[3]);
	}

	static LevelButtonNewUnity Find(Campaign campaign, int level, int sub, List<LevelButtonNewUnity> buttons)
	{
		return LevelButtonNewUnity.FindButtonByClosestIndex(new CampaignLevelIndex(campaign, level), sub, buttons);
	}

	[Fact]
	public void ClosestButtonIsTheExactOneOrTheHighestSubLevelBelow()
	{
		List<LevelButtonNewUnity> buttons = new List<LevelButtonNewUnity>();
		int[,] places = { { 2, 0 }, { 2, 1 }, { 2, 3 }, { 4, 1 } };
		for (int i = 0; i < places.GetLength(0); i++)
		{
			LevelButtonNewUnity button = new GameObject("Button").AddComponent<LevelButtonNewUnity>();
			button.campaign = Campaign.FirstCampaign;
			button.levelIndex = places[i, 0];
			button.subLevelIndex = places[i, 1];
			buttons.Add(button);
		}
		Assert.Same(buttons[0], Find(Campaign.FirstCampaign, 2, 0, buttons));
		Assert.Same(buttons[1], Find(Campaign.FirstCampaign, 2, 2, buttons));
		Assert.Same(buttons[2], Find(Campaign.FirstCampaign, 2, 99, buttons));
		Assert.Null(Find(Campaign.FirstCampaign, 4, 0, buttons));
		Assert.Null(Find(Campaign.Update, 2, 0, buttons));
		Assert.Null(Find(Campaign.FirstCampaign, -1, 0, buttons));
		Assert.Null(Find(Campaign.FirstCampaign, 2, -1, buttons));
	}

	static object Call(string method, params object[] args)
	{
		return typeof(WorldMapLogic).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
	}

	static string LastKnown(FriendInfo friend)
	{
		return Call("GetFriendLastKnownPosition", friend).ToString();
	}

	[Fact]
	public void FriendsLastKnownPlaceIsLookedUpInTheHighestCampaignOnly()
	{
		FieldInfo cache = typeof(WorldMapLogic).GetField("friendsPositions", BindingFlags.NonPublic | BindingFlags.Static);
		object saved = cache.GetValue(null);
		cache.SetValue(null, null);
		FriendInfo a = new FriendInfo();
		a.uid = "a";
		FriendInfo b = new FriendInfo();
		b.uid = "b";
		Call("SetFriendLastKnownPosition", a, new CampaignLevelIndex(Campaign.FirstCampaign, 3));
		Call("SetFriendLastKnownPosition", a, new CampaignLevelIndex(Campaign.FirstCampaign, 5));
		Assert.Equal("FirstCampaign#5", LastKnown(a));
		Assert.Equal("None#0", LastKnown(b));
		Call("SetFriendLastKnownPosition", b, new CampaignLevelIndex(Campaign.Update, 2));
		Assert.Equal("Update#2", LastKnown(b));
		Assert.Equal("None#0", LastKnown(a));
		cache.SetValue(null, saved);
	}

	static CampaignInfo Scores(params int[] scores)
	{
		CampaignInfo info = new CampaignInfo();
		info.levelScores = new DictionaryFixed<int, int>();
		for (int i = 0; i < scores.Length; i++) info.levelScores.Add(i + 1, scores[i]);
		return info;
	}

	[Fact]
	public void FriendsCampaignIsTheHighestWithAScore()
	{
		DictionaryFixed<Campaign, CampaignInfo> levels = new DictionaryFixed<Campaign, CampaignInfo>();
		levels.Add(Campaign.Update, new CampaignInfo());
		Assert.Equal(Campaign.None, Call("GetMaxCampaignFromListWithLevels", levels));
		levels[Campaign.Update] = Scores(0);
		levels.Add(Campaign.FirstCampaign, Scores(0, 120));
		Assert.Equal(Campaign.FirstCampaign, Call("GetMaxCampaignFromListWithLevels", levels));
		levels[Campaign.Update] = Scores(50);
		Assert.Equal(Campaign.Update, Call("GetMaxCampaignFromListWithLevels", levels));
	}
}
