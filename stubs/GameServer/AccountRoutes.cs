// Stand-in for the game's server: the account routes. A sign-in finds or creates the account of its
// login (whose password must then match) or else of its uid (the device, or the partner's user)
// and hands out its login token; ping hands out and empties what is queued for the player. As they
// are handed out, a rubies bonus is paid into the account's balance and a LIFE gift adds a life.
// The operator's console lines queue a bonus or set the statistics level.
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
			answer.Add("bonuses", Hand(state, account, account.bonuses));
			answer.Add("gifts", Hand(state, account, account.gifts));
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
		Console.WriteLine("account " + found.uid + " signs in");
		JsonObject answer = new JsonObject();
		answer.Add("_t", "LoginToken");
		answer.Add("loginToken", found.token);
		answer.Add("bonuses", Hand(state, found, found.bonuses));
		answer.Add("giftAfter", (long)Math.Max(0, (found.giftsAt - DateTime.UtcNow).TotalSeconds));
		return answer.ToString();
	}

	/// The queued objects as an array; the queue is emptied. A rubies bonus is paid into the
	/// account's balance, and a LIFE gift adds a life up to the most lives.
	static JSONArray Hand(ServerState state, Account account, List<JsonObject> queue)
	{
		JSONArray array = new JSONArray();
		foreach (JsonObject item in queue)
		{
			array.Add(item);
			AccountWealth wealth = state.WealthOf(account.uid);
			if (item.GetString("rewardType") == "RUBIES") wealth.balances["RUBIES"] += (int)item.GetLong("amount");
			if (item.GetString("type") == "LIFE") wealth.balances["LIVES"] = Math.Min(wealth.balances["LIVES"] + 1, ServerState.MaxLives);
		}
		queue.Clear();
		return array;
	}

	/// An operator's console line: "bonus UID REWARD AMOUNT [ITEM]" queues a bonus for the account's
	/// next sign-in or ping, "daily UID DAY REWARD AMOUNT" a chained daily bonus of that day (from 0)
	/// likewise, "statistics LEVEL" sets the statistics level that ping hands out.
	/// Returns the line to print.
	public static string Command(ServerState state, string line)
	{
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		int number;
		int day = -1;
		if (words.Length == 5 && words[0] == "daily" && int.TryParse(words[2], out day))
		{
			words = new string[] { "bonus", words[1], words[3], words[4] };
		}
		if (words.Length >= 4 && words[0] == "bonus" && int.TryParse(words[3], out number))
		{
			Account account = AccountOfUid(state, words[1]);
			if (account == null) return "no account " + words[1];
			JsonObject bonus = new JsonObject();
			bonus.Add("_t", "BonusResponse");
			bonus.Add("bonusType", day >= 0 ? "PER_DAY_CHAINED" : "ONE_TIME");
			bonus.Add("rewardType", words[2]);
			bonus.Add("amount", (long)number);
			if (words.Length > 4) bonus.Add("name", words[4]);
			if (day >= 0) bonus.Add("day", (long)day);
			account.bonuses.Add(bonus);
			return "queued for " + account.uid + ": " + bonus;
		}
		if (words.Length == 2 && words[0] == "statistics" && int.TryParse(words[1], out number))
		{
			state.statisticsLevel = number;
			return "statistics level " + number;
		}
		return "commands: bonus UID REWARD AMOUNT [ITEM], daily UID DAY REWARD AMOUNT, statistics LEVEL";
	}
}
