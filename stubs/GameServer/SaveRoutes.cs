// Stand-in for the game's server: the save routes. Each account keeps its last save: the plain
// text, as save/load answers it, and its SaveLogInfo. An upload must name the stored save's hash as
// its last one, else a newer save exists.
using System;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;

public partial class ServerState
{
	/// By account uid: the save's text and its SaveLogInfo.
	public Dictionary<string, string> saveTexts = new Dictionary<string, string>();
	public Dictionary<string, JsonObject> saveInfos = new Dictionary<string, JsonObject>();
}

public static partial class Routes
{
	static void AddSaveRoutes(GameServer server, ServerState state)
	{
		server.Add("save/load", delegate(GameServer.Call call)
		{
			string text;
			state.saveTexts.TryGetValue(state.AccountOf(call).uid, out text);
			return text ?? "";
		});
		server.Add("save/info", delegate(GameServer.Call call)
		{
			JsonObject info;
			if (!state.saveInfos.TryGetValue(state.AccountOf(call).uid, out info)) throw new GameServer.ServerError("NoSave");
			return info.ToString();
		});
		server.Add("save/save", delegate(GameServer.Call call)
		{
			string uid = state.AccountOf(call).uid;
			JsonObject stored;
			if (state.saveInfos.TryGetValue(uid, out stored) && stored.GetString("saveHash") != call.body.GetString("lastSaveHash"))
			{
				throw new GameServer.ServerError("NewerSaveExists");
			}
			string text;
			try
			{
				text = Encoding.UTF8.GetString(Convert.FromBase64String(call.body.GetString("data") ?? ""));
			}
			catch (FormatException)
			{
				throw new GameServer.ServerError("InvalidArguments");
			}
			JsonObject info = new JsonObject();
			info.Add("_t", "SaveLogInfo");
			info.Add("description", call.body.GetString("desc"));
			info.Add("saveHash", call.body.GetString("currentSaveHash"));
			info.Add("createdAt", (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds);
			info.Add("format", call.body.GetLong("format"));
			state.saveTexts[uid] = text;
			state.saveInfos[uid] = info;
			return info.ToString();
		});
	}
}
