// Stand-in for the game's server: the account routes. A sign-in finds or creates the account of its
// login (whose password must then match) or else of its uid (the device, or the partner's user)
// and hands out its login token; ping hands out and empties what is queued for the player.
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class Account
{
	public string uid;
	/// The sign-in that made it: "deviceAuth", "fba".
	public string partner;
	public string login;
	public string password;
	public string token;
	/// When the player may send gifts again.
	public DateTime giftsAt;
	/// BonusResponse and GiftResponse objects waiting for the player's next ping.
	public List<JsonObject> bonuses = new List<JsonObject>();
	public List<JsonObject> gifts = new List<JsonObject>();
}

public partial class ServerState
{
	public List<Account> accounts = new List<Account>();
	/// The best score of each completed level, by account uid, campaign and level index.
	public Dictionary<string, Dictionary<string, Dictionary<int, int>>> levelScores = new Dictionary<string, Dictionary<string, Dictionary<int, int>>>();
	/// The statistics level that ping hands out (10 turns on the game's request logging).
	public int statisticsLevel;

	/// The account of the request's login token.
	public Account AccountOf(GameServer.Call call)
	{
		string token = call.headers.Get("loginToken");
		foreach (Account account in accounts)
		{
			if (token != null && account.token == token) return account;
		}
		throw new GameServer.ServerError("AuthenticationException");
	}
}

public static partial class Routes
{
	static void AddAccountRoutes(GameServer server, ServerState state)
	{
		server.Add("account/deviceAuth", delegate(GameServer.Call call) { return SignIn(state, call, "deviceAuth"); });
		server.Add("account/fba", delegate(GameServer.Call call) { return SignIn(state, call, "fba"); });
		server.Add("ping", delegate(GameServer.Call call)
		{
			Account account = state.AccountOf(call);
			JsonObject answer = new JsonObject();
			answer.Add("_t", "PingResponse");
			answer.Add("bonuses", Hand(account.bonuses));
			answer.Add("gifts", Hand(account.gifts));
			answer.Add("sl", (long)state.statisticsLevel);
			return answer.ToString();
		});
		server.Add("integration/updateLastLevel", delegate(GameServer.Call call)
		{
			Account account = state.AccountOf(call);
			if (!state.levelScores.ContainsKey(account.uid)) state.levelScores[account.uid] = new Dictionary<string, Dictionary<int, int>>();
			Dictionary<string, Dictionary<int, int>> campaigns = state.levelScores[account.uid];
			string campaign = call.body.GetString("campaign");
			if (!campaigns.ContainsKey(campaign)) campaigns[campaign] = new Dictionary<int, int>();
			int level = (int)call.body.GetLong("levelIndex");
			int best;
			campaigns[campaign].TryGetValue(level, out best);
			campaigns[campaign][level] = Math.Max(best, (int)call.body.GetLong("scores"));
			return "{}";
		});
	}

	static string SignIn(ServerState state, GameServer.Call call, string partner)
	{
		string uid = call.body.GetString("uid");
		string login = call.body.GetString("email");
		string password = call.body.GetString("password") ?? "";
		if (string.IsNullOrEmpty(uid)) throw new GameServer.ServerError("InvalidArguments");
		Account found = null;
		foreach (Account account in state.accounts)
		{
			if (string.IsNullOrEmpty(login) ? account.partner == partner && account.uid == uid : account.login == login) found = account;
		}
		if (found != null && !string.IsNullOrEmpty(login) && found.password != password) throw new GameServer.ServerError("LoginCredentialsWrong");
		if (found == null)
		{
			found = new Account();
			found.uid = uid;
			found.partner = partner;
			found.login = string.IsNullOrEmpty(login) ? null : login;
			found.password = found.login == null ? null : password;
			state.accounts.Add(found);
		}
		if (found.token == null) found.token = Guid.NewGuid().ToString("N");
		JsonObject answer = new JsonObject();
		answer.Add("_t", "LoginToken");
		answer.Add("loginToken", found.token);
		answer.Add("bonuses", Hand(found.bonuses));
		answer.Add("giftAfter", (long)Math.Max(0, (found.giftsAt - DateTime.UtcNow).TotalSeconds));
		return answer.ToString();
	}

	/// The queued objects as an array; the queue is emptied.
	static JSONArray Hand(List<JsonObject> queue)
	{
		JSONArray array = new JSONArray();
		foreach (JsonObject item in queue) array.Add(item);
		queue.Clear();
		return array;
	}
}
