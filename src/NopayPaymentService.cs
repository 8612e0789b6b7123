/*
 * Runs the game without a partner backend or payments. Login completes locally after a short
 * coroutine delay, a first run starts with fixed lives and rubies, authorization grants the
 * premium enchant, and quitting opens the URL stored in a play.url file beside the build.
 */
using System.Collections;
using System.IO;
using UnityEngine;

#pragma warning disable 0660
#pragma warning disable 0661
internal class NopayPaymentService : StandalonePaymentService
#pragma warning restore 0660
#pragma warning restore 0661
{
	void OnApplicationQuit()
	{
		var progUrlPath = Application.dataPath;
		// On macOS dataPath points inside the app bundle and on Windows at the _Data folder, so
		// climbing two or one levels reaches the folder holding the executable; other platforms
		// use dataPath itself.
		if (Application.platform == RuntimePlatform.OSXPlayer)
			progUrlPath += "/../../";
		else if (Application.platform == RuntimePlatform.WindowsPlayer)
			progUrlPath += "/../";
		else
			progUrlPath += "/";
		var url = File.ReadAllText(progUrlPath + "play.url");
		Application.OpenURL(url);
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
		// After 0.1 s the session is marked ready, the save hook runs, and OnAuthorized grants
		// premium, in that order.
		yield return new WaitForSeconds(0.1f);
		global::Auth.SetReady();
		Integration.OnAuthorizationSuccessSaveReady();
		OnAuthorized();
	}

	public override void InviteFriends()
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override void ParseParams(string userid = "")
	{
	// not used for now
	}

	public override string GetPartnerName()
	{
		return "NOPAY";
	}

	public override void OverwriteUserId(string userid)
	{
	}

	public override void Init(string userid)
	{
		base.Init(userid);
		// Init starts login itself, so the userid is not needed here.
		Auth(userid);
	}

	public override void Purchase(PurchaseKind type)
	{
	}

	public override void OnFirstRun()
	{
		Wealth.Set(WealthType.LIVES, 5);
		Wealth.Set(WealthType.RUBIES, 20);
	}

	public override void SyncFriends(string syncData)
	{
	}

	public override string GetClientId()
	{
		return GlobalSetup.deviceID;
	}

	public override void OnAuthorized()
	{
		base.OnAuthorized();
		Wealth.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
	}

    public override Language GetDefaultLanguage()
    {
        return Language.English;
    }

    public override string GetItemPrice(PurchaseKind type)
	{
		// A price of 4.99 becomes "4.99 [ruby]" before it is placed in the template.
		return string.Format(Localization.Get("no_item_name_template"), Payments.GetItemPriceFloat(type) + " [ruby]");
	}
}
