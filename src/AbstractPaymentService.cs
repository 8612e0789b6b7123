/*
 * Base class for platform payment and login services. It builds the lists of purchasable ruby
 * packs from the current partner config and runs the server authorization coroutine with its
 * endless retry loop. It also gives default answers for sharing, leaderboards and login options,
 * which subclasses override. Init fills the pack arrays, so the two list getters return null until
 * it has run. Subclasses supply GetAuthRequest and OnAuthorized; RequestAuthCoroutine posts the
 * request, stores the token in Auth, then calls OnAuthorized, and sends server error codes through
 * RequestAuthCoroutineCheckError, with loginCredintialsWrong carrying a rejected login over to the
 * coroutine that follows it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public abstract class AbstractPaymentService : MonoBehaviour
{
	/// <summary>
	/// This class only reads it, in GetClientName; it starts as an empty string.
	/// </summary>
	internal string playerName = string.Empty;

	/// <summary>
	/// Kinds offered for sale: every priced kind except premium_account and no_ads whose price is
	/// not hidden; null until InitRubiesForSell runs.
	/// </summary>
	private PurchaseKind[] rubiesForSell;

	/// <summary>
	/// Same kinds as rubiesForSell, but including those with a hidden price.
	/// </summary>
	private PurchaseKind[] allRubies;

	/// <summary>
	/// Set when the server answered LoginCredentialsWrong; the next token received by the first
	/// attempt of RequestAuthCoroutine is then reported through OnLoginFailed instead of the usual
	/// success callback, and the flag is cleared.
	/// </summary>
	private bool loginCredintialsWrong;

	/// <summary>
	/// The base only builds the pack lists; overrides call it before starting their own auth.
	/// </summary>
	public virtual void Init(string userid)
	{
		InitRubiesForSell();
	}

	/// <summary>
	/// Rebuilds both arrays from scratch, so it can run again after the price table changes, as
	/// Add1RubyTransaction does. Order follows the dictionary's enumeration. Example: prices
	/// {premium_account, p10 visible, p50 hidden} give allRubies [p10, p50] and rubiesForSell
	/// [p10].
	/// </summary>
	internal void InitRubiesForSell()
	{
		List<PurchaseKind> list = new List<PurchaseKind>();
		List<PurchaseKind> list2 = new List<PurchaseKind>();
		foreach (KeyValuePair<PurchaseKind, ItemPrice> price in PartnerSetup.currentPartnerConfig.prices)
		{
			// These two kinds are not ruby packs and are left out of both arrays.
			if (price.Key == PurchaseKind.premium_account || price.Key == PurchaseKind.no_ads)
			{
				continue;
			}
			list2.Add(price.Key);
			if (!price.Value.hidden)
			{
				list.Add(price.Key);
			}
		}
		rubiesForSell = list.ToArray();
		allRubies = list2.ToArray();
	}

	public abstract AuthRequest GetAuthRequest();

	public abstract void Auth(string userID);

	public abstract void InviteFriends();

	/// <summary>
	/// Default share target: the store page built from the project's bundle ID.
	/// </summary>
	public virtual string GetPartnerUrl()
	{
		return "https://play.google.com/store/apps/details?id=" + GlobalSetup.projectConfig.bundleID;
	}

	/// <summary>
	/// First attempt outcomes: a token stores the auth and calls OnAuthorized; an ErrorException is
	/// logged and passed to RequestAuthCoroutineCheckError; any other exception turns off the
	/// global fallback flag and leads to the retry loop.
	/// </summary>
	public IEnumerator RequestAuthCoroutine(AuthRequest request)
	{
		yield return new WaitForSeconds(0.1f);
		WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPost(request);
		// A request that cannot be encoded ends the coroutine at once after marking Auth ready,
		// with no retries.
		if (www == null)
		{
			global::Auth.SetReady();
			yield break;
		}
		// Timing is measured only for the log line below.
		float startTime = Time.time;
		yield return StartCoroutine(www.www.WaitForResponse());
		float finishTime = Time.time - startTime;
		LoginToken loginToken = null;
		try
		{
			if (www.www.exception != null)
			{
				// Thrown as a plain Exception, so it reaches the second catch rather than the
				// error-code handling.
				throw new Exception("Connection problems: " + www.www.exception);
			}
			loginToken = WWWRequestEncoder.DecodeResponse(www, LoginToken.Deserialize);
			Debug.LogWarning(string.Concat(Time.time, ": (", finishTime, ") loginToken: ", loginToken, ". DeviceID: ", GlobalSetup.deviceID));
		}
		catch (ErrorException ex2)
		{
			ErrorException error = ex2;
			Debug.LogWarning(Time.time + ": Error" + error);
			StatisticCollector.Error(LogType.Error, error.error, "RequestAuthCoroutine");
			// Errors the check handles fully end the coroutine here (wrong credentials start a new
			// one without them); "Signature is wrong" and "InvalidArguments" fall through to
			// SetReady and then the retry loop.
			if (RequestAuthCoroutineCheckError(request, error))
			{
				yield break;
			}
			global::Auth.SetReady();
		}
		catch (Exception ex3)
		{
			Exception localError = ex3;
			Debug.LogError("Error while connecting:" + localError);
			HTTP.Request.wwwGlobalFallback = false;
		}
		if (loginToken != null)
		{
			global::Auth.currentAuth = new AuthData(loginToken.loginToken);
			global::Auth.loginData = new LoginData(loginToken);
			// After LoginCredentialsWrong, the new coroutine sends empty credentials; its success
			// is still reported as a login failure, and the flag is reset so later logins report
			// normally.
			if (loginCredintialsWrong)
			{
				loginCredintialsWrong = false;
				IntegrationCallbacks.OnLoginFailed("LoginCredentialsWrong");
			}
			else
			{
				Integration.OnAuthorizationSuccessSaveReady();
			}
			OnAuthorized();
			yield break;
		}
		// With no network, Auth is marked ready right away; otherwise, unless an error branch
		// already did so, the first SetReady comes only after the next attempt fails.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			global::Auth.SetReady();
		}
		yield return new WaitForSeconds(1f);
		// Retry every 60 seconds with no upper limit. An error answer only waits for the next try:
		// this loop does not run the error-code checks or the wrong-credentials reporting from the
		// first attempt.
		while (true)
		{
			www = WWWRequestEncoder.EncodeRequestWWWPost(request);
			yield return StartCoroutine(www.www.WaitForResponse());
			// A connection exception skips decoding and goes straight to SetReady and the
			// 60-second wait.
			if (www.www.exception == null)
			{
				try
				{
					loginToken = WWWRequestEncoder.DecodeResponse(www, LoginToken.Deserialize);
				}
				catch (ErrorException ex)
				{
					Debug.LogWarning(Time.time + ": Error" + ex);
				}
				if (loginToken != null)
				{
					global::Auth.currentAuth = new AuthData(loginToken.loginToken);
					global::Auth.loginData = new LoginData(loginToken);
					OnAuthorized();
					yield break;
				}
			}
			// Runs on every failed pass, so Auth may be marked ready many times.
			global::Auth.SetReady();
			yield return new WaitForSeconds(60f);
		}
	}

	/// <summary>
	/// Returns true when the error is final and the auth coroutine should stop. Returns false for
	/// "Signature is wrong", which turns off the global fallback and keeps retrying, and for
	/// "InvalidArguments", whose retries go without the cleared credentials.
	/// </summary>
	private bool RequestAuthCoroutineCheckError(AuthRequest request, ErrorException ex)
	{
		switch (ex.error)
		{
		case "TooManyDevices":
		case "AuthenticationException":
			IntegrationCallbacks.OnConnectionFailed(ex.error);
			global::Auth.SetReady();
			return true;
		case "InvalidArguments":
		case "LoginCredentialsWrong":
			// Stored credentials are cleared so they are not sent again; the retry reuses the
			// request with empty credentials.
			PlayerPrefs.DeleteKey("login");
			PlayerPrefs.DeleteKey("password");
			request.email = string.Empty;
			request.password = string.Empty;
			IntegrationCallbacks.OnLoginFailed(ex.error);
			// The new coroutine reuses this request object, already emptied above, and the flag
			// set here is read by its success branch.
			if (ex.error == "LoginCredentialsWrong")
			{
				loginCredintialsWrong = true;
				StartCoroutine(RequestAuthCoroutine(request));
				return true;
			}
			break;
		case "Signature is wrong":
			HTTP.Request.wwwGlobalFallback = false;
			IntegrationCallbacks.OnConnectionFailed(ex.error);
			break;
		// An unknown code is handled like the final connection errors: reported, Auth marked
		// ready, coroutine stopped.
		default:
			IntegrationCallbacks.OnConnectionFailed(ex.error);
			global::Auth.SetReady();
			return true;
		}
		return false;
	}

	public virtual void NotifyWhenLivesFull(bool onlyWhenEmpty)
	{
	}

	public virtual void ShowLeaderboard(Campaign campaign, int levelIndex)
	{
		// Builds a leaderboard key, e.g. a campaign named Main at level 3 gives LEAD_MAIN3, but
		// the base only logs it.
		string text = "LEAD_" + campaign.ToString().ToUpperInvariant() + levelIndex;
		Debug.Log("Abstract payment service! Leaderboard " + text);
	}

	public virtual void FetchFriendScores(string uid, Campaign campaign, int levelIndex, Action<FriendScores> scoreCallback)
	{
	}

	/// <summary>
	/// The synchronous overload returns 0 unless overridden.
	/// </summary>
	public virtual int FetchFriendScores(string uid, Campaign campaign, int levelIndex)
	{
		return 0;
	}

	public virtual string GetClientIdToDisplay()
	{
		return GetClientId();
	}

	public string GetClientName()
	{
		return playerName;
	}

	public virtual string GetItemPrice(PurchaseKind type)
	{
		// Fills the localized template with the float price from Payments.
		return string.Format(Localization.Get("msa_item_name_template"), Payments.GetItemPriceFloat(type));
	}

	public virtual bool IsFriendsSupported()
	{
		return PartnerSetup.currentPartnerConfig.isFriendsSupported;
	}

	public virtual void ReportCampaignCompleted(Campaign campaign)
	{
	}

	public abstract string GetPartnerName();

	public PurchaseKind[] ListAvailableForSellRubiesPacks()
	{
		return rubiesForSell;
	}

	public PurchaseKind[] GetAllRubiesPacks()
	{
		return allRubies;
	}

	/// <summary>
	/// Auth wait limit in seconds: 1 when the device reports no network, 8 otherwise.
	/// </summary>
	public virtual float GetAuthTimeout()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return 1f;
		}
		return 8f;
	}

	public abstract void OverwriteUserId(string userid);

	public abstract void Purchase(PurchaseKind type);

	public abstract void OnFirstRun();

	public abstract void SyncFriends(string syncData);

	public virtual bool CanLoginWithFacebook()
	{
		return PartnerSetup.currentPartnerConfig.canLoginWithFb;
	}

	public virtual bool CanLoginWithOk()
	{
		return PartnerSetup.currentPartnerConfig.canLoginWithOk;
	}

	public virtual bool CanLoginWithGoogle()
	{
		return PartnerSetup.currentPartnerConfig.canLoginWithGoogle;
	}

	public virtual bool CanShare()
	{
		return PartnerSetup.currentPartnerConfig.canShare;
	}

	public virtual bool AutoShare()
	{
		return PartnerSetup.currentPartnerConfig.autoShare;
	}

	public virtual bool EnabledLeaderboards()
	{
		return PartnerSetup.currentPartnerConfig.enabledLeaderboards;
	}

	/// <summary>
	/// Hides each partner button that was passed and wires it to shareAction, then shows the
	/// default button only if CanShare; overrides can re-enable their own button after calling
	/// this. The default button is used without a null check, unlike the others.
	/// </summary>
	public virtual void ChooseShareButton(EventDelegate.Callback shareAction, UIButton defaultShareButton, UIButton facebookShareButton, UIButton okShareButton, UIButton googleShareButton, UIButton vkShareButton)
	{
		if (facebookShareButton != null)
		{
			NGUITools.SetActive(facebookShareButton.gameObject, false);
			EventDelegate.Set(facebookShareButton.onClick, shareAction);
		}
		if (okShareButton != null)
		{
			NGUITools.SetActive(okShareButton.gameObject, false);
			EventDelegate.Set(okShareButton.onClick, shareAction);
		}
		if (googleShareButton != null)
		{
			NGUITools.SetActive(googleShareButton.gameObject, false);
			EventDelegate.Set(googleShareButton.onClick, shareAction);
		}
		if (vkShareButton != null)
		{
			NGUITools.SetActive(vkShareButton.gameObject, false);
			EventDelegate.Set(vkShareButton.onClick, shareAction);
		}
		NGUITools.SetActive(defaultShareButton.gameObject, CanShare());
		EventDelegate.Set(defaultShareButton.onClick, shareAction);
	}

	public abstract void OnAuthorized();

	/// <summary>
	/// Builds a Facebook sharer link with title, summary, page URL and image, each URL-escaped;
	/// newlines become a space plus CRLF before escaping. The automatic flag is not used here.
	/// </summary>
	public virtual void CallStreamPublish(ShareObject shareObject, bool automatic)
	{
		string text = shareObject.imageUrl;
		string partnerUrl = GetPartnerUrl();
		string text2 = WWW.EscapeURL(shareObject.message.Replace("\n", " \r\n"));
		string text3 = WWW.EscapeURL(shareObject.title.Replace("\n", " \r\n"));
		text = WWW.EscapeURL(text);
		partnerUrl = WWW.EscapeURL(partnerUrl);
		string url = "http://www.facebook.com/sharer.php?m2w&s=100&p[title]=" + text3 + "&p[summary]=" + text2 + "&p[url]=" + partnerUrl + "&p[images][0]=" + text;
		Utils.OpenUrl(url, 723, 325);
	}

	/// <summary>
	/// Shorter share: only the escaped partner URL is passed to the sharer.
	/// </summary>
	public void CallStreamPublish()
	{
		string url = "http://www.facebook.com/sharer.php?u=" + WWW.EscapeURL(GetPartnerUrl());
		Utils.OpenUrl(url, 723, 325);
	}

	public virtual void ProcessGift(GiftResponse giftResponse)
	{
	}

	public abstract Language GetDefaultLanguage();

	public abstract string GetClientId();

	public abstract void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType, DateTime updateTime);

	public abstract void ParseParams(string userid = "");

	public abstract void IncomeTimerEnded(WealthType wealthType);
}
