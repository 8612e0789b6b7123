// Stand-in for the game's server: the wealth routes. An account's wealth, found by its login token's account,
// starts as the game's new wallet (55 rubies, full lives); its missing lives come back one every
// 30 minutes, as the game's RubySetup says. A transaction changes one balance and is refused with
// NotEnoughWealth below zero. payment records the payment it starts; nothing here pays one.
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AccountWealth
{
	public Dictionary<string, int> balances = new Dictionary<string, int>();
	/// Since when the next life is counted, while lives are not full.
	public DateTime livesFrom;
}

public partial class ServerState
{
	public const int MaxLives = 5;
	public const int LifeIncomeDelay = 1800;
	/// Wealth by account uid.
	public Dictionary<string, AccountWealth> wealth = new Dictionary<string, AccountWealth>();
	/// The InitPayment requests received, with the token that sent them; none is ever paid.
	public List<JsonObject> payments = new List<JsonObject>();

	/// The wealth of the request's account (new on first use), its lives refilled up to now.
	public AccountWealth WealthOf(GameServer.Call call)
	{
		return WealthOf(AccountOf(call).uid);
	}

	public AccountWealth WealthOf(string uid)
	{
		AccountWealth found;
		if (!wealth.TryGetValue(uid, out found))
		{
			found = new AccountWealth();
			found.balances["RUBIES"] = 55;
			found.balances["LIVES"] = MaxLives;
			wealth[uid] = found;
		}
		int lives = found.balances["LIVES"];
		int earned = Math.Min(MaxLives - lives, (int)((DateTime.UtcNow - found.livesFrom).TotalSeconds / LifeIncomeDelay));
		if (earned > 0)
		{
			found.balances["LIVES"] = lives + earned;
			found.livesFrom = found.livesFrom.AddSeconds(earned * LifeIncomeDelay);
		}
		return found;
	}
}

public static partial class Routes
{
	static void AddWealthRoutes(GameServer server, ServerState state)
	{
		server.Add("wealth/info", delegate(GameServer.Call call)
		{
			AccountWealth account = state.WealthOf(call);
			JSONArray answer = new JSONArray();
			foreach (string type in account.balances.Keys) answer.Add(WealthEntry(account, type));
			return answer.ToString();
		});
		server.Add("wealth/transaction", delegate(GameServer.Call call)
		{
			AccountWealth account = state.WealthOf(call);
			string type = call.body.GetString("type");
			int old;
			account.balances.TryGetValue(type, out old);
			int balance = old + (int)call.body.GetLong("amount");
			if (balance < 0) throw new GameServer.ServerError("NotEnoughWealth");
			if (type == "LIVES")
			{
				if (old >= ServerState.MaxLives) account.livesFrom = DateTime.UtcNow;
				balance = Math.Min(balance, ServerState.MaxLives);
			}
			account.balances[type] = balance;
			return WealthEntry(account, type).ToString();
		});
		server.Add("payment", delegate(GameServer.Call call)
		{
			call.body.Add("loginToken", call.headers.Get("loginToken") ?? "");
			state.payments.Add(call.body);
			JsonObject answer = new JsonObject();
			answer.Add("_t", "Payment");
			answer.Add("externalLink", "http://127.0.0.1:" + server.port + GameServer.Path + "payment/" + state.payments.Count);
			return answer.ToString();
		});
	}

	static JsonObject WealthEntry(AccountWealth account, string type)
	{
		JsonObject entry = new JsonObject();
		entry.Add("_t", "W");
		entry.Add("type", type);
		entry.Add("balance", (long)account.balances[type]);
		double seconds = 0;
		if (type == "LIVES" && account.balances[type] < ServerState.MaxLives)
		{
			seconds = ServerState.LifeIncomeDelay - (DateTime.UtcNow - account.livesFrom).TotalSeconds;
		}
		entry.Add("secondsTillNext", seconds);
		return entry;
	}
}
