// Stand-in for the Facebook SDK for Unity: a plain local sign-in. The user and the friends come from
// settings a host sets (testUserId, testUserName, testLocale, testFriends); the Graph API
// answers the profile, friends and scores queries from them; scores posted are kept per user;
// app requests are only counted and feed posts only recorded. Callbacks are called at once.
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using Facebook;

namespace Facebook
{
	public enum HttpMethod { GET, POST }
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public readonly string Text;
	public readonly string Error;

	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public override string ToString()
	{
		return Error != null ? "error: " + Error : Text;
	}
}

public static class FB
{
	// Host settings: no testUserId means the login is cancelled.
	public static string testUserId;
	public static string testUserName = "Player";
	public static string testLocale = "en_US";
	public static List<KeyValuePair<string, string>> testFriends = new List<KeyValuePair<string, string>>();

	// State kept by the stand-in: scores per user id, the app requests sent, and what Feed was given.
	public static Dictionary<string, long> scores = new Dictionary<string, long>();
	static int requestsSent;
	public static List<Dictionary<string, string>> feeds = new List<Dictionary<string, string>>();

	public static string AppId = "app";
	public static bool IsLoggedIn;
	public static string UserId = "";
	public static string AccessToken = "";

	public static void Init(Action onInitComplete)
	{
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		JsonObject answer = new JsonObject();
		IsLoggedIn = !string.IsNullOrEmpty(testUserId);
		answer.Add("is_logged_in", IsLoggedIn);
		if (IsLoggedIn)
		{
			UserId = testUserId;
			AccessToken = "token-" + testUserId;
			answer.Add("user_id", UserId);
			answer.Add("access_token", AccessToken);
		}
		else
		{
			answer.Add("cancelled", true);
		}
		Answer(callback, answer.ToString(), null);
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback)
	{
		API(query, method, callback, null);
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
	{
		if (!IsLoggedIn)
		{
			Fail(callback, "not logged in");
			return;
		}
		int mark = query.IndexOf('?');
		string[] path = (mark < 0 ? query : query.Substring(0, mark)).Trim('/').Split('/');
		string node = path[0] == "me" ? UserId : path[0];
		if (path.Length == 1 && method == HttpMethod.GET && node == UserId)
		{
			JsonObject me = Person(UserId, false);
			me.Add("gender", "male");
			me.Add("locale", testLocale);
			Answer(callback, me.ToString(), null);
		}
		else if (path.Length == 2 && path[1] == "friends" && node == UserId)
		{
			JSONArray list = new JSONArray();
			foreach (KeyValuePair<string, string> friend in testFriends)
			{
				JsonObject item = Person(friend.Key, false);
				item.Add("installed", true);
				list.Add(item);
			}
			JsonObject answer = new JsonObject();
			answer.Add("data", list);
			Answer(callback, answer.ToString(), null);
		}
		else if (path.Length == 2 && path[1] == "scores" && method == HttpMethod.POST)
		{
			string score;
			if (formData == null || !formData.TryGetValue("score", out score))
			{
				Fail(callback, "score missing");
				return;
			}
			scores[node] = long.Parse(score);
			Answer(callback, "{\"success\":true}", null);
		}
		else if (path.Length == 2 && path[1] == "scores")
		{
			// The app's scores list every user, best first; a user's list holds that user only.
			List<KeyValuePair<string, long>> found = new List<KeyValuePair<string, long>>();
			foreach (KeyValuePair<string, long> pair in scores)
			{
				if (node == AppId || pair.Key == node) found.Add(pair);
			}
			found.Sort(delegate(KeyValuePair<string, long> a, KeyValuePair<string, long> b) { return b.Value.CompareTo(a.Value); });
			JSONArray list = new JSONArray();
			foreach (KeyValuePair<string, long> pair in found)
			{
				JsonObject item = new JsonObject();
				item.Add("user", Person(pair.Key, true));
				item.Add("score", pair.Value);
				list.Add(item);
			}
			Answer(callback, list.ToString(), null);
		}
		else
		{
			Fail(callback, "unsupported query " + method + " " + query);
		}
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		if (!IsLoggedIn)
		{
			Answer(callback, "{\"cancelled\":true}", null);
			return;
		}
		// Without explicit receivers the request goes to every friend, as if all were picked.
		JSONArray ids = new JSONArray();
		if (to != null)
		{
			foreach (string id in to) ids.Add(id);
		}
		else
		{
			foreach (KeyValuePair<string, string> friend in testFriends) ids.Add(friend.Key);
		}
		requestsSent++;
		JsonObject answer = new JsonObject();
		answer.Add("request", requestsSent.ToString());
		answer.Add("to", ids);
		Answer(callback, answer.ToString(), null);
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink)
	{
		Record(feeds, "toId", toId, "link", link, "linkName", linkName, "linkCaption", linkCaption, "linkDescription", linkDescription,
			"picture", picture, "mediaSource", mediaSource, "actionName", actionName, "actionLink", actionLink);
		UnityEngine.Debug.Log("FB.Feed posted: " + linkName + " - " + linkDescription);
	}

	static JsonObject Person(string id, bool nameOnly)
	{
		string name = id == testUserId ? testUserName : id;
		foreach (KeyValuePair<string, string> friend in testFriends)
		{
			if (friend.Key == id) name = friend.Value;
		}
		JsonObject person = new JsonObject();
		person.Add("id", id);
		if (!nameOnly) person.Add("first_name", name.Split(' ')[0]);
		person.Add("name", name);
		return person;
	}

	static void Record(List<Dictionary<string, string>> list, params string[] keysAndValues)
	{
		Dictionary<string, string> entry = new Dictionary<string, string>();
		for (int i = 0; i < keysAndValues.Length; i += 2) entry[keysAndValues[i]] = keysAndValues[i + 1];
		list.Add(entry);
	}

	static void Fail(FacebookDelegate callback, string message)
	{
		JsonObject error = new JsonObject();
		error.Add("message", message);
		JsonObject answer = new JsonObject();
		answer.Add("error", error);
		Answer(callback, answer.ToString(), message);
	}

	static void Answer(FacebookDelegate callback, string text, string error)
	{
		if (callback != null) callback(new FBResult(text, error));
	}
}
