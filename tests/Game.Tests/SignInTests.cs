/*
 * Tests sign-in and the server link against a local test server. Boot starts the game offline,
 * repoints the lobby and statistics addresses at the server and clears any sign-in. SignedIn
 * registers player p with token tok on the server and makes it the current sign-in. Tests that
 * replace the device id, partner or payment service put the originals back before asserting, so a
 * failing assertion does not carry them into later tests.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

/// Sign-in and the server link: device login, the decoder, the sign-in errors and the ping loop.
public class SignInTests
{
	/// The game booted offline, then pointed at the given server.
	internal static void Boot(string url)
	{
		GameRun.Start("Nopay");
		// Statistics go to the statistics path under the same lobby address, so both follow the
		// given server.
		ServerSetup.LobbyServerAddress = url + "/adlobby1/rest/";
		StatisticsSetup.PhpUrl = ServerSetup.LobbyServerAddress + "statistics";
		Auth.currentAuth = null;
		Auth.isReady = false;
	}

	/// The player "p", signed in on the server.
	internal static Account SignedIn(ServerState state)
	{
		Account account = new Account();
		account.uid = "p";
		account.token = "tok";
		state.accounts.Add(account);
		Auth.currentAuth = new AuthData("tok");
		return account;
	}

	[Fact]
	public void CheatsPartnerSignsInWithItsDevice()
	{
		GameServer server;
		ServerState state = new ServerState();
		Boot(GameRun.StartServer(out server, state));
		// The real device id is kept so it can be restored, and SetDeviceID is called after each
		// change.
		string device = SystemInfo.deviceUniqueIdentifier;
		SystemInfo.deviceUniqueIdentifier = "dev-1";
		Integration.SetDeviceID();
		AbstractPaymentService original = The.paymentService;
		GameRun.Use(PartnerKind.Cheats);
		Payments.InitPaymentService();
		GameRun.Frames(1f);
		server.Stop();
		Object.Destroy(The.paymentService);
		The.paymentService = original;
		PartnerSetup.SetPartner(PartnerKind.Nopay);
		SystemInfo.deviceUniqueIdentifier = device;
		Integration.SetDeviceID();
		// The server created one account whose uid is the device id, and the game holds that
		// account's token.
		Assert.Equal("dev-1", Assert.Single(state.accounts).uid);
		Assert.Equal(state.accounts[0].token, Auth.currentAuth.loginToken);
		Auth.currentAuth = null;
	}

	[Fact]
	public void ErrorAnswersAndNoAnswerBecomeErrorException()
	{
		GameServer server;
		Boot(GameRun.StartServer(out server));
		WWWRequest www = PingRequest.GetPingRequest().EncodeRequestWWWPost();
		www.www.WaitForResponse().MoveNext();
		server.Stop();
		// No sign-in is current after Boot, so the first request is refused as
		// AuthenticationException; the second runs after Stop, finds no server and decodes as
		// ConnectionFailed.
		Assert.Equal("AuthenticationException", Assert.Throws<ErrorException>(delegate { www.DecodeResponse(PingResponse.Deserialize); }).error);
		www = PingRequest.GetPingRequest().EncodeRequestWWWPost();
		www.www.WaitForResponse().MoveNext();
		Assert.Equal("ConnectionFailed", Assert.Throws<ErrorException>(delegate { www.DecodeResponse(PingResponse.Deserialize); }).error);
	}

	/// The first two sign-ins (the first try and the first retry) are answered with the error, any
	/// later one with a token.
	[Theory]
	[InlineData("TooManyDevices", "connection", true, false, false)]
	[InlineData("InvalidArguments", "login", true, true, true)]
	[InlineData("LoginCredentialsWrong", "login", false, true, true)]
	[InlineData("Signature is wrong", "connection", true, true, false)]
	public void SignInErrorsTakeTheirBranch(string error, string failure, bool ready, bool signedIn, bool credentialsCleared)
	{
		GameServer server = null;
		int calls = 0;
		List<string> failures = new List<string>();
		Boot(GameRun.StartServer(out server));
		server.Add("account/deviceAuth", delegate(GameServer.Call call)
		{
			// calls counts every deviceAuth request, so the first two throw the error and the
			// third answers with a token built from the email sent.
			if (calls++ < 2) throw new GameServer.ServerError(error);
			return "{\"loginToken\":\"t-" + call.body.GetString("email") + "\"}";
		});
		IntegrationCallbacks.OnLoginFailed = delegate(string s) { failures.Add("login " + s); };
		IntegrationCallbacks.OnConnectionFailed = delegate(string s) { failures.Add("connection " + s); };
		PlayerPrefs.SetString("login", "ann");
		PlayerPrefs.SetString("password", "pw");
		CheatsPaymentService service = new GameObject("service").AddComponent<CheatsPaymentService>();
		service.StartCoroutine(service.RequestAuthCoroutine(service.GetAuthRequest()));
		// 62 seconds of game time are run so the retries that follow the failures have time to
		// happen.
		GameRun.Frames(62f);
		server.Stop();
		Object.Destroy(service.gameObject);
		Assert.Equal(failure + " " + error, failures[0]);
		Assert.Equal(ready, Auth.isReady);
		// The expected token is t- plus the email sent, which is empty once the stored credentials
		// are cleared. So Signature is wrong keeps ann and ends with t-ann, both login errors end
		// with t-, and TooManyDevices leaves no sign-in.
		Assert.Equal(signedIn ? "t-" + (credentialsCleared ? "" : "ann") : null, Auth.currentAuth == null ? null : Auth.currentAuth.loginToken);
		Assert.Equal(credentialsCleared, !PlayerPrefs.HasKey("password"));
	}

	[Fact]
	public void PingHandsOverQueuedGiftsAndBonuses()
	{
		GameServer server;
		ServerState state = new ServerState();
		Boot(GameRun.StartServer(out server, state));
		Account account = SignedIn(state);
		account.bonuses.Add(JsonObject.Parse("{\"bonusType\":\"ONE_TIME\",\"rewardType\":\"LIFE\",\"amount\":1,\"name\":\"b1\"}"));
		account.gifts.Add(JsonObject.Parse("{\"id\":\"g1\",\"uid\":\"friend\",\"type\":\"GIFT\"}"));
		state.statisticsLevel = 7;
		int level = StatisticsSetup.levelOfStatistic;
		Auth.loginData = new LoginData(null);
		Friends.currentGifts.Clear();
		int shown = 0;
		IntegrationCallbacks.ShowGiftsAndBonusesPopup = delegate { shown++; };
		Integration.OnAuthorizationSuccessSaveReady();
		GameRun.Frames(1.5f);
		Integration.instance.StopCoroutine("PingCoroutine");
		server.Stop();
		Assert.Equal("b1", Auth.loginData.bonuses[0].name);
		Assert.Equal("g1", Friends.currentGifts[0].id);
		Assert.Equal(7, StatisticsSetup.levelOfStatistic);
		Assert.Equal(2, shown);
		StatisticsSetup.levelOfStatistic = level;
		// The server's bonus and gift queues are expected to be empty after the hand-over.
		Assert.Empty(account.bonuses);
		Assert.Empty(account.gifts);
	}
}
