/*
 * Drives the game in two ways: as a separate host process fed a script of commands, and in-process
 * through GameRun, Engine and HostProgram. It then checks popup names, wealth and log text. The
 * in-process tests each start from OnMap or Chained, which reset the static state the popup queue
 * reads: login data, gifts, the prefs path and the popup callback. Several tests also put back
 * statics they swap in, such as the payment service, the game logic and the friend list. Shown
 * runs frames before listing open popups, so a queued popup has time to appear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// Bonuses, gifts and their popups: the bonuses granted at start (once), the popup queue,
/// BonusSetup's day rules, and the order GlobalLogic shows them in.
public class BonusesTests
{
	[Fact]
	public void FreshStartShowsTheRegistrationAndFirstDailyBonusAndCollectingPaysThem()
	{
		string prefs = GameRun.TempFile("prefs");
		// One host run on its own prefs file waits 2 s and dumps both popups. It then clicks OK on
		// the ruby popup and Collect on the daily one, and dumps the daily popup again.
		string output = GameRun.RunHost("wait 2\ndump BonusPopupRuby\ndump DailyBonusPopup\nclick OkButton\nclick CollectButton\ndump DailyBonusPopup\nquit\n", "--prefs", prefs);
		Assert.Contains("Text (0, 0) [label \"You get 10 rubies!\"]", output);
		Assert.Contains("Day (0, 0) [label \"Day 1\"]", output);
		Assert.Contains("Text (0, 0) [label \"You get 5 rubies!\"]", output);
		// Nothing was printed between the last dump and quit, so the daily popup was gone after
		// collecting.
		Assert.Contains("> dump DailyBonusPopup\n> quit\n", output.Replace("\r", ""));
		// A second run on the same prefs file must not offer the bonuses the first run paid.
		output = GameRun.RunHost("wait 2\ndump DailyBonusPopup\nquit\n", "--prefs", prefs);
		Assert.Contains("Wealth: rubies 35,", output);
		Assert.DoesNotContain("DailyBonusPopup (", output);
		Assert.DoesNotContain("Popup shown: BonusPopupRuby", output);
	}

	/// The game on its map, offline, with no bonus or gift queued and no popup open.
	static void OnMap()
	{
		GameRun.Start("Nopay");
		GameRun.Frames(1f);
		Engine.LoadScene("WorldMap");
		Auth.loginData = new LoginData(null);
		Friends.currentGifts.Clear();
	}

	static string Shown()
	{
		// A short run of frames lets a popup that was just queued be created before the scan.
		GameRun.Frames(0.05f);
		List<string> names = new List<string>();
		foreach (Object popup in Object.FindObjectsOfType(typeof(IngamePopup))) names.Add(popup.name);
		return string.Join(" ", names.ToArray());
	}

	[Fact]
	public void QueueShowsADailyBonusThenAGiftAndAnswersTheGift()
	{
		OnMap();
		// Day 1 of the chain pays 10 rubies, as the table in
		// ChainedBonusComesOnceADayAndGoesRoundTheChain shows and the check after Collect
		// confirms.
		Auth.loginData.bonuses.Add(BonusResponse.GetAsBonusResponse(BonusSetup.GetBonus(BonusKind.ChainedBonus), 1));
		GiftResponse gift = new GiftResponse();
		gift.id = "g1";
		gift.uid = "ann";
		gift.type = GiftType.LIFE;
		Friends.AddGifts(new List<GiftResponse> { gift });
		Assert.Equal("DailyBonusPopup", Shown());
		int rubies = Wealth.Get(WealthType.RUBIES);
		HostProgram.Run("click CollectButton");
		Assert.Equal(rubies + 10, Wealth.Get(WealthType.RUBIES));
		Assert.Equal("GiftResponsePopup", Shown());
		HostProgram.Run("click AcceptButton");
		Assert.Equal("", Shown());
		Assert.Contains("Log: Accepting gift request with id: g1", GameRun.Log);
	}

	[Fact]
	public void VipAndOtherBonusesArePaidOnce()
	{
		OnMap();
		AbstractPaymentService service = The.paymentService;
		// The cheats service lets the purchase go through in-process; the real service is put back
		// before anything is checked, so later tests keep it.
		The.paymentService = new GameObject("Cheats").AddComponent<CheatsPaymentService>();
		int rubies = Wealth.Get(WealthType.RUBIES);
		Payments.Purchase(PurchaseKind.premium_account);
		Object.Destroy(The.paymentService.gameObject);
		The.paymentService = service;
		Assert.Equal("BonusPopupRuby", Shown());
		HostProgram.Run("click OkButton");
		Assert.Equal(rubies + 100, Wealth.Get(WealthType.RUBIES));
		Wealth.Set(WealthType.LIVES, 3);
		BonusResponse life = new BonusResponse();
		life.rewardType = RewardType.LIFE;
		life.amount = 1;
		Auth.loginData.bonuses.Add(life);
		// Queuing twice still gives one life popup and one life (3 to 4), so a pending bonus is
		// not shown twice.
		GlobalLogic.ShowGiftsAndBonusesPopup();
		GlobalLogic.ShowGiftsAndBonusesPopup();
		Assert.Equal("BonusPopupLife", Shown());
		HostProgram.Run("click OkButton");
		Assert.Equal(4, Wealth.Get(WealthType.LIVES));
		Assert.Equal("", Shown());
	}

	[Fact]
	public void AServerBonusTheOperatorQueuesIsShownAndPaidOnce()
	{
		OnMap();
		GameServer server;
		ServerState state = new ServerState();
		ServerSetup.LobbyServerAddress = GameRun.StartServer(out server, state) + GameServer.Path;
		SignInTests.SignedIn(state);
		Routes.Command(state, "bonus p STARS 3");
		Integration.OnAuthorizationSuccessSaveReady();
		GameRun.Frames(1.5f);
		Assert.Equal("BonusPopupStars", Shown());
		HostProgram.Run("click OkButton");
		// The bonus must stay gone through these frames, and the 3 stars it paid end up in the
		// boughtStars pref.
		GameRun.Frames(21f);
		Integration.instance.StopCoroutine("PingCoroutine");
		server.Stop();
		Assert.Equal("", Shown());
		Assert.Equal(3, PlayerPrefs.GetInt("boughtStars"));
		Auth.currentAuth = null;
	}

	[Fact]
	public void AServerWealthPartnerIsShownTheBonusOfItsSignInAndGrantedNoLocalBonus()
	{
		GameServer server;
		ServerState state = new ServerState();
		string url = GameRun.StartServer(out server, state);
		GameRun.FacebookAccount(state, "1001");
		Routes.Command(state, "bonus 1001 STARS 3");
		string output = GameRun.RunHost("wait 3\nquit\n", "--partner", "Facebook", "--fb-user", "1001", "--server", url, "--prefs", GameRun.TempFile("prefs"));
		server.Stop();
		Assert.Contains("Popup shown: BonusPopupStars", output);
		// A partner sign-in shows only the server's bonus: no local income or daily bonus.
		Assert.DoesNotContain("BonusIncome", output);
		Assert.DoesNotContain("DailyBonusPopup", output);
	}

	[Fact]
	public void NothingIsShownDuringAMatchAndTheMassGiftOnlyOnceToAllFriends()
	{
		OnMap();
		GiftResponse gift = new GiftResponse();
		Friends.currentGifts.Add(gift);
		// While The.gameLogic is set, as during a match, the queued gift is not shown.
		The.gameLogic = new GameObject("Game").AddComponent<GameLogic>();
		GlobalLogic.ShowGiftsAndBonusesPopup();
		Assert.Equal("", Shown());
		Object.Destroy(The.gameLogic.gameObject);
		The.gameLogic = null;
		Friends.currentGifts.Clear();
		FriendInfo friend = new FriendInfo();
		friend.uid = "ann";
		Friends.UpdateFriends(new List<FriendInfo> { friend });
		Auth.loginData = new LoginData(new LoginToken());
		GlobalLogic.shownMassGiftRequest = false;
		GlobalLogic.ShowGiftsAndBonusesPopup();
		Assert.Equal("SendMassGiftPopup", Shown());
		GameServer server;
		List<string> sent = new List<string>();
		ServerSetup.LobbyServerAddress = GameRun.StartServer(out server) + "/adlobby1/rest/";
		server.Add("integration/gift", delegate(GameServer.Call call) { sent.Add(call.text); return "{}"; });
		HostProgram.Run("click SendButton");
		Assert.Equal("", Shown());
		server.Stop();
		Assert.Contains("\"uids\":[\"ann\"],\"type\":\"GIFT\"", sent[0]);
		// The mass gift request is offered only once, so a second call shows nothing.
		GlobalLogic.ShowGiftsAndBonusesPopup();
		Assert.Equal("", Shown());
		Friends.UpdateFriends(null);
	}

	/// BonusSetup on prefs of its own whose chained bonus was last used daysAgo at chainedUse (no
	/// history when chainedUse is negative), with the popups left out: what one grant queues, and
	/// the chainedUse it keeps.
	static string Chained(int daysAgo, int chainedUse)
	{
		PlayerPrefs.path = GameRun.TempFile("prefs");
		// The popup callback is silenced during the grant, so only the queued bonus is read; it is
		// restored afterwards.
		IntegrationCallbacks.ShowGiftsAndBonusesPopup = delegate { };
		Auth.loginData = new LoginData(null);
		if (chainedUse >= 0)
		{
			BonusHistoryHolder holder = new BonusHistoryHolder();
			holder.AddHistory("chainedBonus", new BonusHistory(DateTime.UtcNow.AddDays(-daysAgo), chainedUse));
			BonusSetup.SetHistoryInPrefs(holder);
		}
		BonusSetup.GrantChainedBonusIfAvailable();
		IntegrationCallbacks.ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;
		string granted = "none";
		foreach (BonusResponse bonus in Auth.loginData.bonuses) granted = "day " + bonus.day + " (" + bonus.amount + ")";
		return granted + ", then " + BonusSetup.GetBonusHistory().GetHistory("chainedBonus").chainedUse;
	}

	[Fact]
	public void ChainedBonusComesOnceADayAndGoesRoundTheChain()
	{
		Assert.Equal("day 0 (5), then 1", Chained(0, -1));
		Assert.Equal("none, then 3", Chained(0, 3));
		// A use yesterday at step 3 gives day 3 (20) and keeps 4. Step 8 gives day 1 and step 7
		// gives day 0, so the chain goes round seven days. A three-day gap restarts at day 0, and
		// a second grant on the same day gives none.
		Assert.Equal("day 3 (20), then 4", Chained(1, 3));
		Assert.Equal("day 6 (50), then 7", Chained(1, 6));
		Assert.Equal("day 0 (5), then 1", Chained(1, 7));
		Assert.Equal("day 0 (5), then 1", Chained(3, 3));
		Assert.Equal("day 1 (10), then 2", Chained(1, 8));
	}
}
