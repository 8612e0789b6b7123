/*
 * Tests the world map scene: level button states built from the save, the Play button, the scroll
 * bar, the timed invite popup, the closest-button lookup and where friends' avatars stand. State
 * reads a level button's icon and, when shown, its star sprite. Avatar finds a friend's avatar and
 * the nearest level button. Visit refreshes the friend list, reloads the map and polls until that
 * avatar appears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// The world map: the level states it shows from the save, Play, the bars, the invite popup, and
/// the rules it places buttons and friends by.
public class WorldMapTests
{
	static string State(int level)
	{
		LevelButtonNewUnity button = CampaignMapUnity.GetInstance().GetLevelButtonList()[level - 1];
		// This gives strings such as LevelMapDone StarMap2, or just the icon name when the stars
		// are hidden.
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
		// Worked: scores 2500, 4500, 100 and 2 give 2, 3, 1 and 0 stars on levels 1 to 4, and
		// level 5 becomes current.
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
		// With all five levels done, Play stays on WorldMap, as it also does from the Menu scene.
		HostProgram.Run("click PlayButton");
		Assert.Equal("WorldMap", Application.loadedLevelName);
		HostProgram.Run("scene Menu");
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
		// Splitting on the dump command gives the text after each dump: at 1.4 s, at 1.6 s and
		// after the click.
		string[] dumps = output.Split(new string[] { "> dump InviteFriendsSimplePopup" }, StringSplitOptions.None);
		// No InviteButton at 1.4 s but one at 1.6 s places the popup's opening between the two.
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
		// Worked: sublevel 2 has no button, so the highest sublevel below it, 1, is taken, and 99
		// takes 3. Level 4 sublevel 0 has nothing at or below it, and another campaign or a
		// negative index finds null.
		Assert.Same(buttons[1], Find(Campaign.FirstCampaign, 2, 2, buttons));
		Assert.Same(buttons[2], Find(Campaign.FirstCampaign, 2, 99, buttons));
		Assert.Null(Find(Campaign.FirstCampaign, 4, 0, buttons));
		Assert.Null(Find(Campaign.Update, 2, 0, buttons));
		Assert.Null(Find(Campaign.FirstCampaign, -1, 0, buttons));
		Assert.Null(Find(Campaign.FirstCampaign, 2, -1, buttons));
	}

	/// The avatar of that friend on the map: the level it stands on and the level nearest to it.
	static string Avatar(string uid)
	{
		foreach (FriendButtonUnity avatar in UnityEngine.Object.FindObjectsOfType(typeof(FriendButtonUnity)))
		{
			if (avatar.friendInfo.uid != uid) continue;
			Transform near = null;
			foreach (LevelButtonNewUnity button in CampaignMapUnity.GetInstance().GetLevelButtonList())
			{
				if (near == null || Vector3.Distance(button.transform.position, avatar.transform.position) < Vector3.Distance(near.position, avatar.transform.position)) near = button.transform;
			}
			return avatar.transform.parent.parent.name + " at " + near.name;
		}
		return "none";
	}

	/// Loads the map with that friend, fetched anew, and runs it until the friend stands on it or a
	/// second has passed.
	static string Visit(string uid)
	{
		FriendInfo friend = new FriendInfo();
		friend.uid = uid;
		Friends.UpdateFriends(null);
		Friends.UpdateFriends(new List<FriendInfo> { friend });
		Engine.LoadScene("WorldMap");
		for (int frame = 0; frame < 50 && Avatar(uid) == "none"; frame++) GameRun.Frames(HostProgram.FrameTime);
		return Avatar(uid);
	}

	/// A friend stands past its last level of the highest campaign it scored in, and slides there
	/// from where it was last seen, in the highest campaign it was seen in.
	[Fact]
	public void FriendsStandPastTheirLastLevelAndSlideFromWhereTheyWereLastSeen()
	{
		GameServer server;
		ServerState state = GameRun.Online(out server);
		foreach (string uid in new string[] { "f", "g" })
		{
			Account account = new Account();
			account.uid = uid;
			state.accounts.Add(account);
			// Both friends score on FirstCampaign levels 1 and 2, so they stand at Level3, past
			// their last level.
			state.levelScores[uid] = new Dictionary<string, Dictionary<int, int>>();
			state.levelScores[uid]["FirstCampaign"] = new Dictionary<int, int> { { 1, 120 }, { 2, 300 } };
		}
		// A score of 0 in Update level 1 leaves f in FirstCampaign, while g's 50 puts it in
		// Update.
		state.levelScores["f"]["Update"] = new Dictionary<int, int> { { 1, 0 } };
		state.levelScores["g"]["Update"] = new Dictionary<int, int> { { 1, 50 } };
		Assert.Equal("Level3 at Level3", Visit("f"));
		state.levelScores["f"]["FirstCampaign"][4] = 100;
		// With level 4 scored, f stands past it at Level5, yet when first found it is still next
		// to Level3, its last-seen place, from which it slides.
		Assert.Equal("Level5 at Level3", Visit("f"));
		// The map has no Update levels: g stands nowhere, but is seen in Update.
		Assert.Equal("none", Visit("g"));
		state.levelScores["f"]["FirstCampaign"].Remove(4);
		// Removing level 4 puts f back at Level3, starting from Level5 where it was last seen.
		Assert.Equal("Level3 at Level5", Visit("f"));
		server.Stop();
		// Resets the partner, friend list and sign-in that this online test changed.
		PartnerSetup.SetPartner(PartnerKind.Nopay);
		Friends.UpdateFriends(null);
		Auth.currentAuth = null;
	}
}
