/*
 * Handles login and purchases for this platform, with login only marking the session ready and
 * using the device id as identity. A purchase asks the server for a payment init through the
 * helper that PaymentSystem selects, then passes it to ProcessPayment. When data comes back, it
 * opens the matching payment page in a sized window, reading PaymentSystem again inside that
 * callback to pick the page.
 */
using System;
using UnityEngine;

#pragma warning disable 0660
#pragma warning disable 0661
internal class DalderioStandalonePaymentService : AbstractWebPlatform
#pragma warning restore 0660
#pragma warning restore 0661
{
    /// <summary>
    /// Any value other than Xsolla or Paypal leaves the init null, so Purchase shows the payment
    /// error and stops.
    /// </summary>
    private DaldeRioPaymentSystem PaymentSystem = DaldeRioPaymentSystem.Xsolla;

	public override AuthRequest GetAuthRequest()
	{
		InitJsLocationCheck("game.example");
		return new AuthRequest(GlobalSetup.deviceID, "msa");
	}

	public override void Auth(string userID)
	{
		// The userID argument is not read; the session is marked ready at once.
		global::Auth.SetReady();
	}

	public override void InviteFriends()
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
		Utils.SetFullscreen(false);
		CallStreamPublish();
	}

	public override string GetClientId()
	{
		return GlobalSetup.deviceID;
	}

	public override string GetPartnerName()
	{
		return "DALDERIO_COM";
	}

	public override void Purchase(PurchaseKind type)
	{
		Debug.Log("Purchase" + type);
		// Stays null when the helper failed, when Paypal has no current auth, or when the wrapped
		// request is not an InitPayment, since the as cast then yields null.
		InitPayment initPayment = null;
		switch (PaymentSystem)
		{
			case DaldeRioPaymentSystem.Paypal:
				initPayment = InitPaymentRequestPaypal() as InitPayment;
				break;
			case DaldeRioPaymentSystem.Xsolla:
				initPayment = InitPaymentRequestXsolla() as InitPayment;
				break;
		}
		if (initPayment == null)
		{
			Debug.Log("Payment = null");
			IntegrationCallbacks.ShowPopup(PopupKind.PaymentError);
			return;
		}

		initPayment.type = type.ToString();
		ProcessPayment(initPayment, delegate(string data)
			{
				// Null data shows the error popup instead of opening a page; fullscreen is
				// switched off in both cases.
				if (data != null)
				{
					Debug.Log("Process payment");
					Debug.Log(PaymentSystem);
					Debug.Log(data);
					switch (PaymentSystem)
					{
						case DaldeRioPaymentSystem.Xsolla:
							// The type query maps premium_account to vip, no_ads to no_ads and
							// every other kind to ruby; Xsolla pages add payment=xsolla and open
							// at 755x644, e.g. a premium purchase yields payment=xsolla&type=vip
							// plus the language and the escaped data.
							if (type == PurchaseKind.premium_account)
							{
							    var pageUrl = "http://game.example/payments.php?payment=xsolla&type=vip&lang=" +
							                  Localization.language + "&data=" + WWW.EscapeURL(data);
							    Utils.OpenUrl(pageUrl, 755, 644, true);
							} else if (type == PurchaseKind.no_ads)
							{
							    var pageUrl = "http://game.example/payments.php?payment=xsolla&type=no_ads&lang=" +
							                  Localization.language + "&data=" + WWW.EscapeURL(data);
							    Utils.OpenUrl(pageUrl, 755, 644, true);
							} else
							{
							    var pageUrl = "http://game.example/payments.php?payment=xsolla&type=ruby&lang=" +
							                  Localization.language + "&data=" + WWW.EscapeURL(data);
							    Utils.OpenUrl(pageUrl, 755, 644, true);
							}
							break;
						case DaldeRioPaymentSystem.Paypal:
							// Paypal pages carry no payment parameter and open at 740x600.
							if (type == PurchaseKind.premium_account)
							{
							    var pageUrl = "http://game.example/payments.php?type=vip&lang=" +
							                  Localization.language + "&data=" + WWW.EscapeURL(data);
							    Utils.OpenUrl(pageUrl, 740, 600, true);
							} else if (type == PurchaseKind.no_ads)
							{
							    var pageUrl = "http://game.example/payments.php?type=no_ads&lang=" +
							                  Localization.language + "&data=" + WWW.EscapeURL(data);
							    Utils.OpenUrl(pageUrl, 740, 600, true);
							} else
							{
							    var pageUrl = "http://game.example/payments.php?type=ruby&lang=" +
							                  Localization.language + "&data=" + WWW.EscapeURL(data);
							    Utils.OpenUrl(pageUrl, 740, 600, true);
							}
							break;
                        default:
						    throw new ArgumentOutOfRangeException();
					}
				}
				else
				{
					IntegrationCallbacks.ShowPopup(PopupKind.PaymentError);
					Debug.Log("Null on purchase");
				}
                Utils.SetFullscreen(false);
			}
		);
	}

	public override void SyncFriends(string syncData)
	{
		Debug.Log("Sync friends done:" + syncData);
	}

    public override Language GetDefaultLanguage()
    {
        return Language.English;
    }

	private AbstractRequest InitPaymentRequestXsolla()
	{
		Debug.Log("InitPaymentRequest xsolla");
		var request = new InitPayment("XSOLLA");
		try
		{
			// Exceptions thrown while wrapping are logged and turned into a null result.
			return Server.WrapRequest(request);
		}
		catch(Exception e)
		{
			Debug.LogError("Error:" + e);
		}
		return null;
	}

	private AbstractRequest InitPaymentRequestPaypal()
	{
		Debug.Log("InitPaymentRequest standalone");
		// Paypal needs a logged-in user; without one Purchase gets null and shows the payment
		// error.
		if (global::Auth.currentAuth == null)
			return null;
		var request = new InitPayment("PAYPAL");
		try
		{
			return Server.WrapRequest(request);
		}
		catch(Exception e)
		{
			Debug.LogError("Error:" + e);
		}
		return null;
	}

	public override string GetItemPrice(PurchaseKind type)
	{
		// A kind with no configured price formats as 0, since GetItemPriceFloat falls back to 0.
		return string.Format(Localization.Get("msa_item_name_template"), Payments.GetItemPriceFloat(type));
	}

	public override void ChooseShareButton(EventDelegate.Callback shareAction, UIButton defaultShareButton, UIButton facebookShareButton, UIButton okShareButton, UIButton googleShareButton, UIButton vkShareButton)
	{
		base.ChooseShareButton(shareAction, defaultShareButton, facebookShareButton, okShareButton, googleShareButton, vkShareButton);
		// When a Facebook button is supplied it replaces the default one, so defaultShareButton
		// must then be non-null as well.
		if (facebookShareButton != null)
		{
			NGUITools.SetActive(facebookShareButton.gameObject, true);
			NGUITools.SetActive(defaultShareButton.gameObject, false);
		}
	}
}
