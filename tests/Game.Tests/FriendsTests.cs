using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// Friends: syncing them, the friend list, the player's own profile and gifts.
public class FriendsTests
{
	static FriendInfo Friend(string uid)
	{
		FriendInfo friend = new FriendInfo();
		friend.uid = uid;
		return friend;
	}

	static string Uids()
	{
		// Sorting makes the result independent of the order in which the list is kept.
		List<string> uids = new List<string>();
		foreach (FriendInfo friend in Friends.GetFriends()) uids.Add(friend.uid);
		uids.Sort();
		return string.Join(",", uids);
	}

	/// A Facebook player of the host process, with one Facebook friend.
	static string Host(string url, string user, string friend, string script)
	{
		// The same id is passed as both the device and the Facebook user.
		return GameRun.RunHost(script, "--partner", "Facebook", "--server", url, "--prefs", GameRun.TempFile("prefs"), "--device", user, "--fb-user", user, "--fb-friends", friend);
	}

	[Fact]
	public void ASyncedFriendAcceptingTheMassGiftGetsALife()
	{
		GameServer server;
		ServerState state = new ServerState();
		string url = GameRun.StartServer(out server, state);
		GameRun.FacebookAccount(state, "1002");
		// Player 1001 clicks SendButton after three seconds of startup.
		Host(url, "1001", "1002:Bob", "wait 3\nclick SendButton\nwait 1\n");
		AccountWealth wealth = new AccountWealth();
		// 1002 has 4 lives before accepting, so the accepted gift's life shows as 5/5.
		wealth.balances["RUBIES"] = 55;
		wealth.balances["LIVES"] = 4;
		wealth.livesFrom = DateTime.UtcNow;
		state.wealth["1002"] = wealth;
		// The 45-second wait gives the accepted gift time to become a life before the life window
		// is dumped.
		string bOutput = Host(url, "1002", "1001:Ann", "wait 3\nclick AcceptButton\nwait 45\nsend IntegrationService OpenLifeWindow\ndump LifeAndVipPopup\n");
		server.Stop();
		Assert.Contains("Friend:FriendInfo: 1001", bOutput);
		Assert.Contains("from 1001, type GIFT", bOutput);
		Assert.Contains("Lives (0, 0) [label \"5/5\"]", bOutput);
	}

	[Fact]
	public void GiftsAreAnsweredOneByOneAndAnAcceptedOneGivesALifeAtTheNextPing()
	{
		GameServer server;
		ServerState state = new ServerState();
		SignInTests.Boot(GameRun.StartServer(out server, state));
		Account me = SignInTests.SignedIn(state);
		Account friend = new Account();
		friend.uid = "f";
		friend.token = "ftok";
		state.accounts.Add(friend);
		// Friend f lists p, and both gift requests are sent while signed in as f.
		state.friends["f"] = new List<string>();
		state.friends["f"].Add("p");
		Auth.currentAuth = new AuthData("ftok");
		Auth.loginData = new LoginData(null);
		// One request goes to p and a stranger and one to p alone, and p ends with 2 gifts.
		Friends.GiveGiftRequest(new List<FriendInfo> { Friend("p"), Friend("stranger") }, GiftType.GIFT);
		Friends.GiveGiftRequest(new List<FriendInfo> { Friend("p") }, GiftType.GIFT);
		GameRun.Frames(0.5f);
		Assert.Equal(2, me.gifts.Count);
		// Signed in as p again with 3 lives; the loaded gifts are emptied before the sign-in
		// callback, so the popup gets them from the server.
		Auth.currentAuth = new AuthData("tok");
		Wealth.Set(WealthType.LIVES, 3);
		Friends.currentGifts.Clear();
		IntegrationCallbacks.ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;
		Integration.OnAuthorizationSuccessSaveReady();
		GameRun.Frames(1.5f);
		// The first gift is accepted and the second rejected, and lives stay at 3 right
		// afterwards.
		HostProgram.Run("click AcceptButton");
		GameRun.Frames(0.5f);
		HostProgram.Run("click RejectButton");
		GameRun.Frames(0.5f);
		Assert.Equal(3, Wealth.Get(WealthType.LIVES));
		// Waits up to 25 seconds for lives to reach 4, then stops the ping coroutine before the
		// server stops.
		for (int second = 0; second < 25 && Wealth.Get(WealthType.LIVES) == 3; second++) GameRun.Frames(1f);
		Integration.instance.StopCoroutine("PingCoroutine");
		server.Stop();
		Assert.Equal(4, Wealth.Get(WealthType.LIVES));
		// Only the accepted gift is opened, and it is opened as a LIFE.
		Assert.Equal("LIFE", Assert.Single(state.openGifts).Value.GetString("type"));
		Auth.loginData = null;
	}

	[Fact]
	public void UpdateFriendsMatchesTheServersList()
	{
		Action saved = IntegrationCallbacks.OnFriendsReceived;
		int received = 0;
		IntegrationCallbacks.OnFriendsReceived = delegate { received++; };
		FriendInfo a = Friend("a");
		// The duplicate b appears once, giving a,b. The next list drops b, adds c and keeps the
		// same FriendInfo object for a.
		Friends.UpdateFriends(new List<FriendInfo> { a, Friend("b"), Friend("b") });
		Assert.Equal("a,b", Uids());
		Friends.UpdateFriends(new List<FriendInfo> { Friend("c"), Friend("a") });
		Assert.Equal("a,c", Uids());
		Assert.Same(a, Friends.GetFriendInfo("a"));
		// null empties the list, and each of the three updates fires OnFriendsReceived once.
		Friends.UpdateFriends(null);
		Assert.Equal(0, Friends.GetFriendsCount());
		Assert.Equal(3, received);
		IntegrationCallbacks.OnFriendsReceived = saved;
	}

	[Fact]
	public void MyInfoComesFromTheServiceOrFromTheFriendList()
	{
		GameRun.Start("Nopay");
		The.paymentService.playerName = "Ann";
		Friends.myFriendInfo = null;
		// With no cached info, the player's info takes its name from the payment service and its
		// uid from Auth.
		FriendInfo mine = Friends.GetMyInfo();
		Assert.Equal("Ann " + Auth.GetClientUid(), mine.name + " " + mine.uid);
		FriendInfo listed = Friend(Auth.GetClientUid());
		listed.name = string.Empty;
		// Once the list holds the player's uid, that entry itself is returned; its empty name
		// becomes Player and its campaigns are filled in.
		Friends.UpdateFriends(new List<FriendInfo> { listed });
		Friends.myFriendInfo = null;
		Assert.Same(listed, Friends.GetMyInfo());
		Assert.Equal("Player", listed.name);
		Assert.NotNull(listed.friendInfoResponse.campaigns);
		Friends.UpdateFriends(null);
		Friends.myFriendInfo = null;
	}

	[Fact]
	public void OnlyAGiftRestartsTheGiftTimer()
	{
		Auth.loginData = new LoginData(null);
		long before = Friends.giftAfter;
		List<FriendInfo> to = new List<FriendInfo> { Friend("f") };
		// A LIFE gift leaves the timer unset and giftAfter unchanged. A GIFT starts the timer and
		// puts giftAfter between 86390000 and 86400000 ms from now, which is just under 24 hours.
		Friends.GiveGiftRequest(to, GiftType.LIFE);
		Assert.Null(Auth.loginData.giftTimer);
		Assert.Equal(before, Friends.giftAfter);
		Friends.GiveGiftRequest(to, GiftType.GIFT);
		Assert.False(Auth.loginData.giftTimer.IsEnded());
		Assert.InRange(Friends.giftAfter - Notifications.TimeMillis(DateTime.UtcNow), 86390000L, 86400000L);
		Auth.loginData = null;
	}
}
