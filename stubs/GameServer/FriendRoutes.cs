// Stand-in for the game's server: the friend routes. A sync makes the listed uids that are accounts
// the player's friends, both ways. A friend's info carries the level scores that updateLastLevel
// stored, its rating their sum. A gift waits in each receiving friend's queue for ping and stays
// open until the receiver accepts or rejects it; accepting a GIFT queues a LIFE from its sender.
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public partial class ServerState
{
	/// Friends' uids by account uid.
	public Dictionary<string, List<string>> friends = new Dictionary<string, List<string>>();
	/// Name, last name and photo by uid: the player's own (syncMyInfo), else as a friend's sync named it.
	public Dictionary<string, JsonObject> profiles = new Dictionary<string, JsonObject>();
	/// Gifts handed out and not answered yet, by "receiver uid/gift id".
	public Dictionary<string, JsonObject> openGifts = new Dictionary<string, JsonObject>();
	public int giftCount;
}

public static partial class Routes
{
	/// The wait between two gifts of a player, as the game's RubySetup.GiftsInterval.
	const int GiftsInterval = 86400;

	static void AddFriendRoutes(GameServer server, ServerState state)
	{
		server.Add("integration/syncFriends", delegate(GameServer.Call call)
		{
			Account account = state.AccountOf(call);
			JSONArray items = call.body.GetArray("items") ?? new JSONArray();
			foreach (JSONValue item in items)
			{
				string uid = item.Obj.GetString("uid");
				if (uid == account.uid || AccountOfUid(state, uid) == null) continue;
				if (!state.profiles.ContainsKey(uid)) state.profiles[uid] = item.Obj;
				if (!FriendsOf(state, account.uid).Contains(uid)) FriendsOf(state, account.uid).Add(uid);
				if (!FriendsOf(state, uid).Contains(account.uid)) FriendsOf(state, uid).Add(account.uid);
			}
			return FriendList(state, account.uid);
		});
		server.Add("integration/getFriends", delegate(GameServer.Call call)
		{
			return FriendList(state, state.AccountOf(call).uid);
		});
		server.Add("integration/getFriendInfo", delegate(GameServer.Call call)
		{
			state.AccountOf(call);
			string uid = call.body.GetString("uid");
			if (AccountOfUid(state, uid) == null) throw new GameServer.ServerError("UserNotFound");
			JsonObject answer = Profile(state, uid, "FriendInfoResponse");
			answer.Add("rating", (long)Rating(state, uid));
			JsonObject campaigns = new JsonObject();
			if (state.levelScores.ContainsKey(uid))
			{
				foreach (KeyValuePair<string, Dictionary<int, int>> campaign in state.levelScores[uid])
				{
					JsonObject scores = new JsonObject();
					int lastLevel = 0;
					foreach (KeyValuePair<int, int> level in campaign.Value)
					{
						if (level.Value <= 0) continue;
						scores.Add(level.Key.ToString(), (long)level.Value);
						lastLevel = Math.Max(lastLevel, level.Key);
					}
					JsonObject info = new JsonObject();
					info.Add("lastLevel", (long)lastLevel);
					info.Add("levelScores", scores);
					campaigns.Add(campaign.Key, info);
				}
			}
			answer.Add("campaigns", campaigns);
			return answer.ToString();
		});
		server.Add("integration/playerInfo", delegate(GameServer.Call call)
		{
			string uid = state.AccountOf(call).uid;
			JsonObject answer = Profile(state, uid, "PlayerInfoResponse");
			answer.Add("nick", answer.GetString("name"));
			answer.Add("rating", (long)Rating(state, uid));
			return answer.ToString();
		});
		server.Add("integration/syncMyInfo", delegate(GameServer.Call call)
		{
			state.profiles[state.AccountOf(call).uid] = call.body;
			return "{}";
		});
		server.Add("integration/gift", delegate(GameServer.Call call)
		{
			Account account = state.AccountOf(call);
			string type = call.body.GetString("type");
			if (type == "ACCEPT" || type == "REJECT")
			{
				string key = account.uid + "/" + call.body.GetString("id");
				JsonObject gift;
				if (!state.openGifts.TryGetValue(key, out gift)) throw new GameServer.ServerError("GiftNotFound");
				state.openGifts.Remove(key);
				if (type == "ACCEPT" && gift.GetString("type") == "GIFT") Give(state, gift.GetString("uid"), account, "LIFE", gift.GetString("data"));
				return "{}";
			}
			JSONArray uids = call.body.GetArray("uids") ?? new JSONArray();
			foreach (JSONValue uid in uids)
			{
				Account receiver = AccountOfUid(state, uid.Str);
				if (receiver != null && FriendsOf(state, account.uid).Contains(receiver.uid)) Give(state, account.uid, receiver, type, call.body.GetString("data"));
			}
			if (type == "GIFT") account.giftsAt = DateTime.UtcNow.AddSeconds(GiftsInterval);
			return "{}";
		});
	}

	static Account AccountOfUid(ServerState state, string uid)
	{
		foreach (Account account in state.accounts)
		{
			if (account.uid == uid) return account;
		}
		return null;
	}

	static List<string> FriendsOf(ServerState state, string uid)
	{
		if (!state.friends.ContainsKey(uid)) state.friends[uid] = new List<string>();
		return state.friends[uid];
	}

	/// The uid's name, last name and photo, tagged as the given class.
	static JsonObject Profile(ServerState state, string uid, string type)
	{
		JsonObject profile;
		state.profiles.TryGetValue(uid, out profile);
		JsonObject answer = new JsonObject();
		answer.Add("_t", type);
		answer.Add("uid", uid);
		foreach (string key in new string[] { "name", "lastName", "photo" })
		{
			answer.Add(key, profile == null ? null : profile.GetString(key));
		}
		return answer;
	}

	static string FriendList(ServerState state, string uid)
	{
		JSONArray list = new JSONArray();
		foreach (string friend in FriendsOf(state, uid)) list.Add(Profile(state, friend, "FriendInfo"));
		JsonObject answer = new JsonObject();
		answer.Add("_t", "GetFriendsResponse");
		answer.Add("friends", list);
		return answer.ToString();
	}

	static int Rating(ServerState state, string uid)
	{
		if (!state.levelScores.ContainsKey(uid)) return 0;
		int rating = 0;
		foreach (Dictionary<int, int> levels in state.levelScores[uid].Values)
		{
			foreach (int score in levels.Values) rating += score;
		}
		return rating;
	}

	/// Queues a gift from the uid for the receiver's ping and keeps it open until it is answered.
	static void Give(ServerState state, string from, Account to, string type, string data)
	{
		JsonObject gift = new JsonObject();
		gift.Add("_t", "GiftResponse");
		gift.Add("id", (++state.giftCount).ToString());
		gift.Add("uid", from);
		gift.Add("type", type);
		gift.Add("data", data);
		to.gifts.Add(gift);
		state.openGifts[to.uid + "/" + gift.GetString("id")] = gift;
	}
}
