using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// Facebook: the sign-in through the plugin to the server stand-in, the store calls it forwards,
/// and sharing: the texts of a win and a bonus, a won level's score, the share buttons.
public class FacebookTests : IDisposable
{
	/// <summary>
	/// The payment service in place before the swap, kept so Dispose can put it back.
	/// </summary>
	readonly AbstractPaymentService original;

	public FacebookTests()
	{
		GameRun.Start("Nopay");
		original = The.paymentService;
		GameRun.Use(PartnerKind.Facebook);
		Friends.myFriendInfo = new FriendInfo();
		Friends.myFriendInfo.name = "Anna";
		// Clearing the log means a search of it sees only this test's lines.
		GameRun.Log.Clear();
	}

	public void Dispose()
	{
		// The Facebook service is destroyed before the saved one comes back, so the next test
		// starts without it.
		UnityEngine.Object.Destroy(The.paymentService);
		PartnerSetup.SetPartner(PartnerKind.Nopay);
		The.paymentService = original;
		Friends.myFriendInfo = null;
		The.level = null;
		The.progress = null;
	}

	static Dictionary<string, string> LastFeed()
	{
		return FB.feeds[FB.feeds.Count - 1];
	}

	[Fact]
	public void FacebookUserSignsInWithItsProfileStaysSignedInAndSeesItsFriendOnTheMap()
	{
		// The server already knows Boris (uid 1002), with a score of 120 on level 1.
		ServerState state = new ServerState();
		Account boris = new Account();
		boris.uid = "1002";
		boris.partner = "fba";
		state.accounts.Add(boris);
		state.levelScores["1002"] = new Dictionary<string, Dictionary<int, int>>();
		state.levelScores["1002"]["FirstCampaign"] = new Dictionary<int, int>();
		state.levelScores["1002"]["FirstCampaign"][1] = 120;
		GameServer server;
		string url = GameRun.StartServer(out server, state);
		// Anna (1001) signs in through the host with Boris as her one friend; the asserts then
		// read her account, profile and friend list from the server state.
		string output = GameRun.RunHost("wait 3\nscene WorldMap\nwait 1\ndump Level2\nquit\n", "--partner", "Facebook", "--server", url, "--prefs", GameRun.TempFile("prefs"),
			"--device", "A", "--fb-user", "1001", "--fb-name", "Anna Smith", "--fb-locale", "en_US", "--fb-friends", "1002:Boris");
		server.Stop();
		// accounts[1] is the account this sign-in added after Boris's.
		Assert.Equal("1001 fba", state.accounts[1].uid + " " + state.accounts[1].partner);
		Assert.Equal("Anna", state.profiles["1001"].GetString("name"));
		Assert.Equal(new List<string> { "1002" }, state.friends["1001"]);
		Assert.Contains("Language set from locale en_US: English", output);
		Assert.Contains("partner FACEBOOK, rubies", output);
		Assert.Contains("logged in True", output);
		// Only the text after the dump command is searched, so the label has to come from the
		// map's Level2 entry.
		Assert.Contains("[label \"Boris\"]", output.Split(new string[] { "> dump Level2" }, StringSplitOptions.None)[1]);
	}

	[Fact]
	public void APurchaseGoesToTheWrappedServiceAndStaysUnpaid()
	{
		GameServer server;
		ServerState state = new ServerState();
		ServerSetup.LobbyServerAddress = GameRun.StartServer(out server, state) + GameServer.Path;
		int rubies = Wealth.Get(WealthType.RUBIES);
		Payments.Purchase(PurchaseKind.purchase_100_rubies);
		GameRun.Frames(1f);
		server.Stop();
		// The server records exactly one payment of that type, yet the rubies do not change.
		Assert.Equal("purchase_100_rubies", Assert.Single(state.payments).GetString("type"));
		Assert.Equal(rubies, Wealth.Get(WealthType.RUBIES));
	}

	[Fact]
	public void AWinSharedByHandPostsItsTextsAndSharedAutomaticallyPublishesTheLevelsScore()
	{
		The.level = CampaignConfig.GetCampaign(Campaign.FirstCampaign).GetLevelByIndex(1);
		// Completing level 1 with 987654 supplies the score that the automatic share publishes.
		ProgressLogic.SetLevelCompleted(Campaign.FirstCampaign, 1, 987654);
		// A share by hand (false) posts a feed in which the 3 stars read *** and the difficulty
		// reads Normal.
		Share.ShareWin(3, DifficultyLevel.Normal, false);
		Dictionary<string, string> feed = LastFeed();
		Assert.Equal("Anna won level 1!", feed["linkName"]);
		Assert.Equal("Anna won level 1 (Normal) with ***. Can you beat that?", feed["linkDescription"]);
		Assert.Equal(ShareFunctions.ImageFolder + "Win/FirstCampaign_3.png", feed["picture"]);
		Assert.Equal("Play now", feed["actionName"]);
		// The feed count is kept to show that the automatic share posts no feed and instead
		// reports 987654 to the level's board.
		int feeds = FB.feeds.Count;
		Share.ShareWin(3, DifficultyLevel.Normal, Share.AutoShare());
		IScore[] scores = null;
		Social.LoadScores("com.example.ballshooter.lead_firstcampaign01", delegate(IScore[] s) { scores = s; });
		Assert.Equal(987654, Assert.Single(scores).value);
		Assert.Equal(feeds, FB.feeds.Count);
	}

	[Fact]
	public void ALevelMissingFromTheTableFallsBackToTheBackendsIdAndWithoutOneReportsNothing()
	{
		// A campaign name missing from the table logs that no id was found and reports no score.
		LeaderboardAchievementService.PublishScore("Update", 1, 99);
		Assert.Contains("Log: No id found for leaderboard - ", GameRun.Log);
		Assert.DoesNotContain(GameRun.Log, delegate(string line) { return line.Contains("Reporting score"); });
	}

	[Fact]
	public void ABonusPopupsShareButtonPostsTheRewardAndTheDayAsThePopupShowsThem()
	{
		BonusResponse bonus = new BonusResponse();
		bonus.bonusType = BonusType.PER_DAY_CHAINED;
		bonus.rewardType = RewardType.RUBIES;
		bonus.amount = 5;
		bonus.day = 2;
		// The bonus has day 2, and the shared texts say day 3 along with the 5 rubies.
		DailyBonusPopup.ShowPopup(bonus, null);
		HostProgram.Run("click FacebookShareButton");
		Dictionary<string, string> feed = LastFeed();
		Assert.Equal("Anna got the day 3 bonus!", feed["linkName"]);
		Assert.Equal("Anna plays every day: day 3 brings a bonus. You get 5 rubies!", feed["linkDescription"]);
		Assert.Equal(ShareFunctions.ImageFolder + "Bonus/BonusDaily.png", feed["picture"]);
	}

	static UIButton Button(string name)
	{
		return new GameObject(name).AddComponent<UIButton>();
	}

	[Fact]
	public void FacebooksOwnShareButtonReplacesTheDefaultOneWhenThereIsOne()
	{
		UIButton defaultButton = Button("Default");
		UIButton facebookButton = Button("Facebook");
		UIButton okButton = Button("Ok");
		int shared = 0;
		// With a Facebook button given, only it is shown, and clicking it runs the share action
		// once.
		Share.ChooseShareButton(delegate { shared++; }, defaultButton, facebookButton, okButton);
		Assert.True(facebookButton.gameObject.activeSelf);
		Assert.False(defaultButton.gameObject.activeSelf);
		Assert.False(okButton.gameObject.activeSelf);
		EventDelegate.Execute(facebookButton.onClick);
		Assert.Equal(1, shared);
		defaultButton.gameObject.SetActive(false);
		// Given only the default button, the call shows it again even though it was hidden.
		Share.ChooseShareButton(delegate { shared++; }, defaultButton);
		Assert.True(defaultButton.gameObject.activeSelf);
	}
}
