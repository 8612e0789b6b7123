/*
 * Tests the wallet through Wealth, Payments and the partner payment services. The constructor runs
 * for each test; it boots the game, deletes the saved wallet and reinits, so every test starts at
 * 55 rubies and full lives. Dispose destroys any payment service a test installed, returns to the
 * Nopay partner and restores the service, the sign-in and the life delay. Run sleeps between
 * frames so answers from the local server can arrive.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

/// Wealth and purchases: each test starts a fresh wallet (new prefs) under the partner it names.
public class WealthTests : IDisposable
{
	readonly AbstractPaymentService original;
	/// <summary>
	/// This is read when the instance is made, before any test changes the delay, so Dispose can
	/// put it back.
	/// </summary>
	readonly int lifeDelay = RubySetup.LifeIncomeDelay;

	public WealthTests()
	{
		GameRun.Start("Nopay");
		GameRun.Log.Clear();
		original = The.paymentService;
		PlayerPrefs.DeleteKey("wealth");
		Wealth.Init();
	}

	public void Dispose()
	{
		// Only a service that a test swapped in is destroyed; the original is kept and reinstated.
		if (The.paymentService != original) UnityEngine.Object.Destroy(The.paymentService);
		PartnerSetup.SetPartner(PartnerKind.Nopay);
		The.paymentService = original;
		Auth.currentAuth = null;
		RubySetup.LifeIncomeDelay = lifeDelay;
	}

	/// Frames with real time between them, for the server's answers: for that much game time, or
	/// until done (at most 5 s of real time).
	static void Run(float seconds, Func<bool> done)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(5);
		// With done null, the loop runs for the given seconds of game time and has no real-time
		// limit. When done is given, seconds is ignored and the loop stops once done is true or 5
		// s of real time have passed.
		for (float t = 0; done == null ? t < seconds : !done() && DateTime.UtcNow < end; t += HostProgram.FrameTime)
		{
			Engine.Step(HostProgram.FrameTime);
			Thread.Sleep(1);
		}
	}

	static int Rubies()
	{
		return Wealth.Get(WealthType.RUBIES);
	}

	[Fact]
	public void NopayPurchaseGivesNothing()
	{
		Payments.Purchase(PurchaseKind.purchase_100_rubies);
		Assert.Equal(55, Rubies());
	}

	/// A saved wallet is read back, passing over a resource name that this game does not know.
	[Fact]
	public void ASavedWalletIsReadBackWithoutANameItDoesNotKnow()
	{
		PlayerPrefs.SetString("wealth", "{\"Resources\":{\"RUBIES\":40,\"GEMS\":7,\"LIVES\":3}}");
		Wealth.Init();
		Assert.Equal(40, Rubies());
		Assert.Equal(3, Wealth.Get(WealthType.LIVES));
	}

	[Fact]
	public void CheatsShopPackAndPremiumAreGrantedAtOnce()
	{
		GameRun.Use(PartnerKind.Cheats);
		The.paymentService.InitRubiesForSell();
		BuyScreenNew.ShowPopup();
		HostProgram.Run("click purchase_250_rubies");
		Assert.Equal(305, Rubies());
		Payments.Purchase(PurchaseKind.premium_account);
		Assert.True(Wealth.playerWealth.HasEnchant(WealthType.PREMIUM_ACCOUNT));
	}

	[Fact]
	public void DalderioOpensTheServersPaymentPageAndGivesNothing()
	{
		GameServer server;
		ServerSetup.LobbyServerAddress = GameRun.StartServer(out server) + GameServer.Path;
		GameRun.Use(PartnerKind.DalderioStandalone);
		Application.lastOpenedUrl = null;
		Payments.Purchase(PurchaseKind.purchase_55_rubies);
		Run(0, delegate { return Application.lastOpenedUrl != null; });
		server.Stop();
		Assert.StartsWith("http://game.example/payments.php?payment=xsolla&type=ruby", Application.lastOpenedUrl);
		Assert.Contains(WWW.EscapeURL(GameServer.Path + "payment/1"), Application.lastOpenedUrl);
		Assert.Equal(55, Rubies());
	}

	[Fact]
	public void XiaomiCallsItsSdkAndIsPaidOnlyByOnPurchase()
	{
		GameRun.Use(PartnerKind.Xiaomi);
		Payments.Purchase(PurchaseKind.purchase_100_rubies);
		Assert.Contains("Log: Unity3D purchase calling...", GameRun.Log);
		Assert.Equal(55, Rubies());
		((XiaomiPaymentService)The.paymentService).OnPurchase("purchase_100_rubies");
		Assert.Equal(155, Rubies());
	}

	[Fact]
	public void LivesComeBackByTimerAndOnReturnAndStayCapped()
	{
		RubySetup.LifeIncomeDelay = 60;
		Assert.True(Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife));
		// With LifeIncomeDelay at 60, the next life is 60 s away right after one is spent; the
		// third argument is the comparison precision.
		Assert.Equal(60, Wealth.GetNextWealthUpdateDelay(WealthType.LIVES), 0);
		GameRun.Frames(59);
		Assert.Equal(4, Wealth.Get(WealthType.LIVES));
		GameRun.Frames(2);
		Assert.Equal(5, Wealth.Get(WealthType.LIVES));
		Assert.Equal(0, Wealth.GetNextWealthUpdateDelay(WealthType.LIVES));

		Wealth.Consume(WealthType.LIVES, 1, TransactionType.SpendLife);
		Wealth.ReturnLife();
		Assert.Equal(0, Wealth.GetNextWealthUpdateDelay(WealthType.LIVES));
		Wealth.AddLocally(WealthType.LIVES, 3, TransactionType.LifeGift, DateTime.UtcNow);
		Assert.Equal(5, Wealth.Get(WealthType.LIVES));

		// Away for 140 s with 2 lives: 2 more, the next in 40 s; away for a day: full.
		Wealth.Set(WealthType.LIVES, 2);
		Wealth.LastHeartIncrease = DateTime.UtcNow.AddSeconds(-140);
		// Worked: 140 s at 60 s per life gives 2 lives (120 s) with 20 s left over, so 2 becomes 4
		// and the next life is 60 - 20 = 40 s away.
		Wealth.CheckAndGiveLives();
		Assert.Equal(4, Wealth.Get(WealthType.LIVES));
		Assert.Equal(40, Wealth.GetNextWealthUpdateDelay(WealthType.LIVES), 0);
		Wealth.Set(WealthType.LIVES, 2);
		Wealth.LastHeartIncrease = DateTime.UtcNow.AddDays(-1);
		Wealth.CheckAndGiveLives();
		Assert.Equal(5, Wealth.Get(WealthType.LIVES));
	}

	[Fact]
	public void CampaignPlayWithNoLifeLeftOpensTheLifeWindowAndStartsNoMatch()
	{
		Wealth.Set(WealthType.LIVES, 0);
		HostProgram.Run("click PlayButton");
		Assert.Equal("WorldMap", Application.loadedLevelName);
		Assert.Equal(0, Wealth.Get(WealthType.LIVES));
		Assert.NotNull(GameObject.Find("LifeAndVipPopup"));
		Wealth.Set(WealthType.LIVES, RubySetup.MaxLives);
	}

	[Fact]
	public void ConversionsTakeRubiesAtTheirRatesAndRefuseWhatIsNotThere()
	{
		Wealth.Set(WealthType.RUBIES, 30);
		// Worked from 30 rubies: ConvertRubies(3) and Pack50 add 3*5 and 50 gold.
		// ConvertRubiestoStarsWithBonus(3) and ConvertRubiesToStars(5) add 3 and 1 bought stars.
		// In all 25 rubies are spent, leaving 5.
		Assert.True(Integration.ConvertRubies(3));
		Assert.True(Integration.ConvertRubiesToGold(GoldPack.Pack50));
		Assert.True(Integration.ConvertRubiestoStarsWithBonus(3));
		Assert.True(Integration.ConvertRubiesToStars(5));
		Assert.Equal(5, Rubies());
		Assert.Equal(3 * 5 + 50, PlayerPrefs.GetInt("gold"));
		Assert.Equal(3 + 1, PlayerPrefs.GetInt("boughtStars"));

		Assert.False(Integration.ConvertRubies(0));
		Assert.False(Integration.ConvertRubiestoStarsWithBonus(2));
		Assert.False(Integration.ConvertRubiesToGold(GoldPack.Pack100));
		Assert.False(Integration.ConvertRubiesToStars(6));
		Assert.Equal(5, Rubies());
		Assert.Equal(65, PlayerPrefs.GetInt("gold"));
		Assert.Equal(4, PlayerPrefs.GetInt("boughtStars"));
	}

	[Fact]
	public void ServerBalanceIsAppliedOnlyWhenNoTransactionIsUnreported()
	{
		GameServer server;
		ServerState state = new ServerState();
		string address = GameRun.StartServer(out server, state) + GameServer.Path;
		GameRun.Use(PartnerKind.DalderioStandalone);
		SignInTests.SignedIn(state);
		Wealth.Set(WealthType.LIVES, 3);
		// The server is not reached yet: the change stays unreported and is sent again 10 s later.
		Wealth.Consume(WealthType.RUBIES, 5, TransactionType.ConvertRubies);
		// The lobby address does not point at this server yet, so the report fails with
		// ConnectionFailed.
		Run(0, delegate { return GameRun.Log.Exists(delegate(string s) { return s.EndsWith("not reported: ConnectionFailed"); }); });
		ServerSetup.LobbyServerAddress = address;
		The.paymentService.OnAuthorized();
		// After 8 s the change is still pending, so the server's balance of 5 lives is not applied
		// and the local 3 remain.
		Run(8, null);
		Assert.Equal(1, Wealth.GetUnreportedTransactionsCount());
		Assert.Equal(3, Wealth.Get(WealthType.LIVES));
		// By 30 s the resend has gone through, so no transaction is unreported and the server's
		// balance replaces the local lives; rubies show 55 - 5 = 50.
		Run(22, null);
		server.Stop();
		Assert.Equal(0, Wealth.GetUnreportedTransactionsCount());
		Assert.Equal(5, Wealth.Get(WealthType.LIVES));
		Assert.Equal(50, Rubies());
	}
}
