/*
 * Shared base for browser-hosted platforms. It reads the user id and data from web page arguments,
 * starts server auth during Init, and after authorization polls the server wealth every 21
 * seconds. Local wealth change events are ignored; balances are pulled by SyncWealth instead. A
 * set of public methods, whose log lines mark them as called from outside or from JS, log the call
 * and forward to the matching game popup or share-popup state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

internal abstract class AbstractWebPlatform : AbstractPaymentService
{
	/// <summary>
	/// Starts as the userid argument and is replaced by the trimmed uid web argument when present;
	/// GetClientId returns it.
	/// </summary>
	protected string uid;

	/// <summary>
	/// Trimmed data web argument; left unchanged when the argument is absent.
	/// </summary>
	protected string data;

	/// <summary>
	/// Makes InitJsLocationCheck a one-time step.
	/// </summary>
	private bool jsChecked;

	public override void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType, DateTime updateTime)
	{
	}

	/// <summary>
	/// Removes the pending income entry for that type; balances on web platforms come from the
	/// server through SyncWealth.
	/// </summary>
	public override void IncomeTimerEnded(WealthType wealthType)
	{
		Wealth.RemoveNextIncome(wealthType);
	}

	/// <summary>
	/// Page arguments win over the passed id: ParseParams("42") with a page uid of " 7 " leaves uid
	/// as "7", and with no page uid leaves "42".
	/// </summary>
	public override void ParseParams(string userid = "")
	{
		uid = userid;
		string webArgument = Utils.GetWebArgument("uid");
		if (webArgument != null)
		{
			uid = webArgument.Trim();
		}
		webArgument = Utils.GetWebArgument("data");
		if (webArgument != null)
		{
			data = webArgument.Trim();
		}
	}

	public override void OverwriteUserId(string userid)
	{
		uid = userid;
	}

	/// <summary>
	/// userID is unused; the request comes from the subclass's GetAuthRequest.
	/// </summary>
	public override void Auth(string userID)
	{
		AuthRequest authRequest = GetAuthRequest();
		StartCoroutine(RequestAuthCoroutine(authRequest));
	}

	/// <summary>
	/// Each call starts another polling coroutine, so repeated authorization runs several of them
	/// side by side.
	/// </summary>
	public override void OnAuthorized()
	{
		Debug.Log("Authorized!");
		StartCoroutine(SyncWealthCoroutine());
	}

	/// <summary>
	/// Never ends on its own: every 21 seconds (1 + 20) it asks the server for wealth, until the
	/// object's coroutines are stopped.
	/// </summary>
	private IEnumerator SyncWealthCoroutine()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			SyncWealth();
			yield return new WaitForSeconds(20f);
		}
	}

	/// <summary>
	/// On a decoded Payment, onSuccess receives its externalLink; a null result or a server error
	/// is only logged, and onSuccess is not called.
	/// </summary>
	protected void ProcessPayment(InitPayment payment, Action<string> onSuccess)
	{
		Server.SendPostRequest(payment, delegate(WWWRequest request)
		{
			try
			{
				Payment payment2 = WWWRequestEncoder.DecodeResponse(request, Payment.Deserialize);
				if (payment2 != null)
				{
					onSuccess(payment2.externalLink);
				}
				else
				{
					Debug.Log("Failed to process a payment");
				}
			}
			catch (ErrorException ex)
			{
				Debug.Log("Error when processing payments:" + ex);
			}
		});
	}

	protected void SyncWealth()
	{
		AbstractRequest wealthRequest = GetWealthRequest.CreateWealthRequest();
		Server.SendPostRequest(wealthRequest, delegate(WWWRequest request)
		{
			// If any local transaction is still unreported, the whole server response is ignored.
			if (Wealth.GetUnreportedTransactionsCount() == 0)
			{
				try
				{
					List<W> list = WWWRequestEncoder.DecodeResponseArray(request, W.DeserializeJson);
					foreach (W item in list)
					{
						// A type name this game does not know is passed over.
						if (!Enum.IsDefined(typeof(WealthType), item.type))
						{
							continue;
						}
						WealthType wealthType = (WealthType)Enum.Parse(typeof(WealthType), item.type);
						Wealth.Set(wealthType, item.balance);
						// Only LIVES takes its countdown to the next income from the server.
						if (wealthType == WealthType.LIVES)
						{
							Wealth.SetSecondsTilNextIncome(wealthType, item.secondsTillNext);
						}
					}
				}
				catch (Exception ex)
				{
					Debug.LogError("Error while sync wealth: " + ex);
				}
			}
		});
	}

	/// <summary>
	/// Builds the pack lists first, then starts auth.
	/// </summary>
	public override void Init(string userid)
	{
		Debug.Log("Initializing " + GetType());
		Debug.Log("Registring Flash callbacks:");
		base.Init(userid);
		Auth(userid);
	}

	public override void OnFirstRun()
	{
	}

	public override string GetClientId()
	{
		return uid;
	}

	/// <summary>
	/// Only flips jsChecked once; domain is not used here.
	/// </summary>
	protected void InitJsLocationCheck(string domain)
	{
		if (!jsChecked)
		{
			jsChecked = true;
		}
	}

	/// <summary>
	/// Logs the reported location in a banner and sends it to GameStolenStat.
	/// </summary>
	public void SetGameStolen(string data)
	{
		Debug.Log("##########################################################################################");
		Debug.Log("##########################################################################################");
		Debug.Log("##########################################################################################");
		Debug.Log("#####################GAME IS STOLEN:CURRENT LOCATION:" + data + "#########################");
		Debug.Log("##########################################################################################");
		Debug.Log("##########################################################################################");
		Debug.Log("##########################################################################################");
		GameStolenStat.SendGameStolen(data);
	}

	/// <summary>
	/// Adds the one-ruby kind to the partner prices at most once, then rebuilds both pack arrays so
	/// the new kind can appear in them.
	/// </summary>
	public void Add1RubyTransaction()
	{
		Debug.Log("Call from outside! - Add1RubyTransaction");
		if (!PartnerSetup.currentPartnerConfig.prices.ContainsKey(PurchaseKind.purchase_1_rubies))
		{
			Debug.Log("Add1RubyTransaction added!");
			PartnerSetup.currentPartnerConfig.prices.Add(PurchaseKind.purchase_1_rubies, new ItemPrice(1f, 1, 0, 1f, 0));
			InitRubiesForSell();
		}
	}

	public void OpenPaymentWindow()
	{
		Debug.Log("Call from outside! - OpenPaymentWindow");
		BuyScreenNew.ShowPopup();
	}

	public void OpenLifeWindow()
	{
		Debug.Log("Call from outside! - OpenLifeWindow");
		GuiBase.ShowLifeAndVipPopup();
	}

	public void InviteFriendsWindow()
	{
		Debug.Log("Call from outside! - InviteFriendsWindow");
		InviteFriendsSimplePopup.ShowPopup();
	}

	/// <summary>
	/// The string argument is only logged before forwarding.
	/// </summary>
	public void OpenPaymentWindowString(string dummy)
	{
		Debug.Log("Dummy text:" + dummy);
		OpenPaymentWindow();
	}

	public void OpenLifeWindowString(string dummy)
	{
		Debug.Log("Dummy text:" + dummy);
		OpenLifeWindow();
	}

	public void InviteFriendsWindowString(string dummy)
	{
		Debug.Log("Dummy text:" + dummy);
		InviteFriendsWindow();
	}

	public void PopupOpened(string browserName = "")
	{
		Debug.Log("Message from JS: PopupOpened! Need to PAUSE game? Browser:" + browserName);
		// The share-wait popup opens only while a game logic object exists; PopupClosed closes it
		// in any case.
		if (The.gameLogic != null)
		{
			WaitingForSharePopup.ShowPopup();
		}
	}

	public void PopupClosed(string browserName = "")
	{
		Debug.Log("Message from JS: PopupClosed! Need to unpause game? Browser:" + browserName);
		WaitingForSharePopup.CloseShareInfoPopup();
	}

	public void PopupNotOpened(string browserName = "")
	{
		Debug.Log("Message from JS: PopupNotOpened! Need to show popup unblock!  Browser:" + browserName);
		PopupBlockedPopup.ShowPopup(browserName);
	}
}
