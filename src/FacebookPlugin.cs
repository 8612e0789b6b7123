/*
 * Facebook platform service: it logs in through the Facebook SDK, fetches the user's profile, and
 * sends it Base64-encoded in an auth request to the game server. After the server authorizes, it
 * syncs profile, language and friends. Control runs Init, FB.Init, FbInit, FB.Login,
 * FacebookLoginCallback, the profile API call, RequestAuthCoroutine, then OnAuthorized; Auth
 * itself does nothing, so login starts only from Init. uid, textData and data carry the profile
 * between those steps, and sharing, leaderboards and score fetching go through Facebook or
 * LeaderboardAchievementService.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

internal class FacebookPlugin : ProxyPaymentService
{
	/// <summary>
	/// Stored by SetProgress together with localHash; this class does not read either.
	/// </summary>
	protected Progress localProgress;

	protected string localHash;

	/// <summary>
	/// Facebook user ID, null until login succeeds.
	/// </summary>
	protected string uid;

	/// <summary>
	/// Base64 of the UTF-8 profile JSON, sent as the auth request's data.
	/// </summary>
	protected string data;

	/// <summary>
	/// Raw profile JSON; OnAuthorized decodes it, so it must be set before authorization completes.
	/// </summary>
	protected string textData;

	/// <summary>
	/// A fixed 30 seconds, whatever the network state, unlike the base.
	/// </summary>
	public override float GetAuthTimeout()
	{
		return 30f;
	}

	public override string GetClientIdToDisplay()
	{
		return uid;
	}

	public override bool EnabledLeaderboards()
	{
		return LeaderboardAchievementService.IsAuthenticated();
	}

	public override void ShowLeaderboard(Campaign campaign, int levelIndex)
	{
		LeaderboardAchievementService.ShowLeaderboard(campaign.ToString(), levelIndex);
	}

	public override string GetPartnerName()
	{
		return "FACEBOOK";
	}

	public override void Init(string userid)
	{
		base.Init(userid);
		Debug.Log("FB id:" + FB.AppId);
		FB.Init(delegate
		{
			FbInit();
		});
	}

	/// <summary>
	/// Empty on purpose: auth starts from FacebookLoginCallback once login and the profile fetch
	/// finish.
	/// </summary>
	public override void Auth(string userID)
	{
	}

	public override bool AutoShare()
	{
		return true;
	}

	public override bool CanShare()
	{
		return true;
	}

	public override AuthRequest GetAuthRequest()
	{
		// Uses uid and data set by the login callback; before login both are null.
		AuthRequest result = new FbAuthRequest(uid, "fba", data, GlobalSetup.gameId);
		return result;
	}

	public override void InviteFriends()
	{
		Debug.Log("Invite!");
		FacebookDelegate callback = appRequestCallback;
		FB.AppRequest(Localization.Get("InviteFriendText"), null, new List<object>(), null, null, string.Empty, string.Empty, callback);
	}

	/// <summary>
	/// Logs whether the invite dialog was cancelled or sent; result.Text must decode to a JSON
	/// object.
	/// </summary>
	private void appRequestCallback(FBResult result)
	{
		Debug.Log("appRequestCallback");
		if (result != null)
		{
			Dictionary<string, object> dictionary = Json.Deserialize(result.Text) as Dictionary<string, object>;
			object value = 0;
			if (dictionary.TryGetValue("cancelled", out value))
			{
				Debug.Log("Request cancelled");
			}
			else if (dictionary.TryGetValue("request", out value))
			{
				Debug.Log("Request sent");
			}
		}
	}

	public override void ReportCampaignCompleted(Campaign campaign)
	{
		base.ReportCampaignCompleted(campaign);
	}

	public override void NotifyWhenLivesFull(bool onlyWhenEmpty)
	{
		base.NotifyWhenLivesFull(onlyWhenEmpty);
	}

	private void FbInit()
	{
		FB.Login("email,public_profile,user_friends", FacebookLoginCallback);
	}

	/// <summary>
	/// A failed or cancelled login is only logged; no auth starts and nothing retries.
	/// </summary>
	private void FacebookLoginCallback(FBResult result)
	{
		Debug.Log("Result: " + result + " isLoggedIn: " + FB.IsLoggedIn);
		if (FB.IsLoggedIn)
		{
			uid = FB.UserId;
			Debug.Log("FB info, userId:" + FB.UserId);
			string query = "/" + FB.UserId + "?fields=id,first_name,gender,locale";
			HttpMethod method = HttpMethod.GET;
			FacebookDelegate callback = delegate(FBResult aResult)
			{
				textData = aResult.Text;
				Debug.Log("user data:" + textData);
				// The profile text is UTF-8 encoded and then Base64 encoded before it goes into
				// the request.
				data = Convert.ToBase64String(Encoding.UTF8.GetBytes(textData));
				AuthRequest authRequest = GetAuthRequest();
				StartCoroutine(RequestAuthCoroutine(authRequest));
			};
			FB.API(query, method, callback);
		}
	}

	/// <summary>
	/// After the base polling starts, a first login on this device (no saved auth_info) initializes
	/// online saves and saves auth info, so that runs once. Then it sets the language from the
	/// profile locale, sends name, picture, gender and language to the server, and syncs friends
	/// who have the app.
	/// </summary>
	public override void OnAuthorized()
	{
		base.OnAuthorized();
		if (!HasBeenLoggedIn())
		{
			OnlineSaves.InitSystemCoroutine();
			AuthorizationInfo authorizationInfo = new AuthorizationInfo(uid, "FACEBOOK");
			SetAuthorizationInfo(authorizationInfo.Serialize());
		}
		Debug.Log("----------- userData:" + textData);
		Hashtable hashtable = (Hashtable)JSON.JsonDecode(textData);
		Debug.Log("----------- userData hashtable:" + hashtable);
		LanguageUtils.TrySetLanguage((string)hashtable["locale"], GetDefaultLanguage());
		// Copies first_name under name in the local table; only first_name is read afterwards.
		hashtable["name"] = hashtable["first_name"];
		AbstractRequest info = Friends.CreateSyncMyInfoRequest((string)hashtable["first_name"], "https://graph.facebook.com/" + (string)hashtable["id"] + "/picture?type=large&width=300&height=300", (string)hashtable["gender"], 0, LanguageConfig.CurrentLanguage.ToString());
		Server.SendPostRequest(info, delegate
		{
			Debug.Log("Sync my info done");
		});
		Debug.Log("Requesting friends...");
		FB.API("/me/friends?fields=id,first_name,name,installed", HttpMethod.GET, delegate(FBResult result)
		{
			Debug.Log("Friends received:" + result.Text);
			Hashtable hashtable2 = (Hashtable)JSON.JsonDecode(result.Text);
			List<AbstractRequest> list = new List<AbstractRequest>();
			ArrayList list2 = (ArrayList)hashtable2["data"];
			foreach (Hashtable item in list2)
			{
				// Only friend entries that have an installed key are synced.
				if (item.ContainsKey("installed"))
				{
					list.Add(new SyncFriend((string)item["id"], (string)item["first_name"], "https://graph.facebook.com/" + (string)item["id"] + "/picture?type=large&width=300&height=300", string.Empty));
				}
			}
			Debug.Log("Will sync " + list.Count + " friends");
			AbstractRequest syncRequest = SyncFriendsRequest.CreateSyncFriendsRequest();
			Server.SendPostRequestArray(syncRequest, list, delegate(WWWRequest request)
			{
				Debug.Log("Sync my friends done");
				GetFriendsResponse getFriendsResponse = WWWRequestEncoder.DecodeResponse(request, GetFriendsResponse.Deserialize);
				Friends.UpdateFriends(getFriendsResponse.friends);
			}, delegate(WWWRequest request)
			{
				Debug.Log("SyncFriendsRequest Failed");
			});
			// With no server auth, the friend list is built locally from the Facebook data
			// instead.
			if (global::Auth.currentAuth == null)
			{
				List<FriendInfo> list3 = new List<FriendInfo>();
				foreach (SyncFriend item2 in list)
				{
					FriendInfo friendInfo = new FriendInfo();
					friendInfo.uid = item2.uid;
					friendInfo.name = item2.name;
					friendInfo.lastName = item2.lastName;
					friendInfo.photo = item2.photo;
					list3.Add(friendInfo);
				}
				Friends.UpdateFriends(list3);
			}
		});
	}

	public override void CallStreamPublish(ShareObject shareObject, bool automatic)
	{
		Debug.Log("User: " + FB.UserId + " isLoggedIn: " + FB.IsLoggedIn);
		Debug.Log("Type: " + shareObject.type);
		// Automatic shares publish a score only for wins and do nothing otherwise; manual shares
		// open the feed dialog.
		if (automatic)
		{
			if (shareObject.type == ShareActionTypes.Win)
			{
				LeaderboardAchievementService.PublishScore(The.level.Campaign.ToString(), The.level.Index, ProgressLogic.GetCurrentScore());
			}
		}
		else
		{
			FB.Feed(FB.UserId, shareObject.imageHref, shareObject.title, shareObject.title, shareObject.message, shareObject.imageUrl, string.Empty, shareObject.actionText, shareObject.actionHref);
		}
	}

	/// <summary>
	/// Reads all app scores and calls scoreCallback for each entry whose user id matches friendId,
	/// or not at all if none matches.
	/// </summary>
	public override void FetchFriendScores(string friendId, Campaign campaign, int levelIndex, Action<FriendScores> scoreCallback)
	{
		string query = "/" + FB.AppId + "/scores";
		HttpMethod method = HttpMethod.GET;
		FacebookDelegate callback = delegate(FBResult result)
		{
			ArrayList arrayList = (ArrayList)JSON.JsonDecode(result.Text);
			foreach (JSONObject item in arrayList)
			{
				if (item.GetField("user").GetField("id").str == friendId)
				{
					scoreCallback(new FriendScores(friendId, (long)item.GetField("score").n));
				}
			}
		};
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("access_token", FB.AccessToken);
		Dictionary<string, string> formData = dictionary;
		FB.API(query, method, callback, formData);
	}

	/// <summary>
	/// auth_info in PlayerPrefs marks a completed first login; HasBeenLoggedIn checks that it is
	/// non-empty.
	/// </summary>
	protected void SetAuthorizationInfo(string data)
	{
		PlayerPrefs.SetString("auth_info", data);
		PlayerPrefs.Save();
	}

	protected string GetAuthorizationInfo()
	{
		return PlayerPrefs.GetString("auth_info");
	}

	protected bool HasBeenLoggedIn()
	{
		return !string.IsNullOrEmpty(GetAuthorizationInfo());
	}

	public override bool CanLoginWithFacebook()
	{
		return false;
	}

	public override bool CanLoginWithGoogle()
	{
		return false;
	}

	public override bool IsFriendsSupported()
	{
		return true;
	}

	public override bool CanLoginWithOk()
	{
		return false;
	}

	public void SetProgress(Progress save, string hash)
	{
		localProgress = save;
		localHash = hash;
	}

	/// <summary>
	/// After the base hides every button, this shows the Facebook button in place of the default
	/// one when it is given.
	/// </summary>
	public override void ChooseShareButton(EventDelegate.Callback shareAction, UIButton defaultShareButton, UIButton facebookShareButton, UIButton okShareButton, UIButton googleShareButton, UIButton vkShareButton)
	{
		base.ChooseShareButton(shareAction, defaultShareButton, facebookShareButton, okShareButton, googleShareButton, vkShareButton);
		if (facebookShareButton != null)
		{
			NGUITools.SetActive(facebookShareButton.gameObject, true);
			NGUITools.SetActive(defaultShareButton.gameObject, false);
		}
	}
}
