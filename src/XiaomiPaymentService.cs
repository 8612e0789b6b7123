/*
 * Handles the Xiaomi build: login completes locally through a delayed coroutine, Purchase passes
 * the kind's name to CallSdkApi, and OnPurchase later credits the product code it receives. The
 * client id is the device's unique identifier, and the default language is Chinese.
 */
using System.Collections;
using UnityEngine;
using System;

#pragma warning disable 0660
#pragma warning disable 0661
internal class XiaomiPaymentService : StandalonePaymentService
#pragma warning restore 0660
#pragma warning restore 0661
{
	private const string SDK_JAVA_CLASS = "com.dalderio.xiaomi.XiaomiAdapter";

	private void OnQuit(string tmp)
	{
		Application.Quit();
	}

	static void CallSdkApi(string apiName, params object [] args)
	{
		Debug.Log("Unity3D " + apiName + " calling...");
	}

	public override AuthRequest GetAuthRequest()
	{
		return null;
	}

	public override void Auth(string userID)
	{
		StartCoroutine(FakeAuth());
	}

	private IEnumerator FakeAuth()
	{
		// After 0.1 s the ready flag is set, then the save hook runs, then OnAuthorized.
		yield return new WaitForSeconds(0.1f);
		global::Auth.SetReady();
		Integration.OnAuthorizationSuccessSaveReady();
		OnAuthorized();
	}

	public override void InviteFriends()
	{
		// not used
	}

	public override string GetPartnerName()
	{
		return "xiaomi";
	}

	public override void OverwriteUserId(string userid)
	{
	}

	public override void Purchase(PurchaseKind type)
	{
		CallSdkApi("purchase", type.ToString());
	}

	public void OnPurchase(string productCode)
	{
		Debug.Log("Purchase OK: " + productCode);
		// productCode must match a PurchaseKind name exactly, case included; otherwise Enum.Parse
		// throws ArgumentException.
		var type = (PurchaseKind) Enum.Parse(typeof (PurchaseKind), productCode);
		// Balance is passed as 0 and amountAdded is the configured value, e.g. 0 for a kind
		// missing from the prices.
		Payments.PurchaseMade(type, 0, Payments.GetItemValue(type));
	}

	public override void OnFirstRun()
	{
		// do nothing at the moment
	}

	public override void SyncFriends(string syncData)
	{
		// do nothing at the moment
	}

    public override Language GetDefaultLanguage()
    {
        return Language.Chinese;
    }

    public override string GetClientId()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	public override void ParseParams(string userid = "")
	{
	// consider no user id available for now
	}
}
