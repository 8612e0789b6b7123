/*
 * Test payment service that signs in with the device ID and grants purchases locally without any
 * store. Purchase reports premium_account and no_ads to Payments with 1 and 1, and ruby packs with
 * the current ruby balance plus the pack value as the new total. SyncFriends parses a JSON array
 * of friends and posts them to the server's friend sync, updating Friends from the answer.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

internal class CheatsPaymentService : StandalonePaymentService
{
	public override AuthRequest GetAuthRequest()
	{
		// Device-ID auth with a fixed ANDROID platform string, whatever platform is running.
		return new DeviceAuthRequest(GlobalSetup.deviceID, "ANDROID");
	}

	public override void Auth(string userID)
	{
		StartCoroutine(RequestAuthCoroutine(GetAuthRequest()));
	}

	public override void ParseParams(string userid = "")
	{
	}

	public override void InviteFriends()
	{
		Debug.Log("Inviting friends:" + GetPartnerName());
	}

	public override string GetPartnerName()
	{
		return "DUA";
	}

	public override void OverwriteUserId(string userid)
	{
	}

	public override void Init(string userid)
	{
		base.Init(userid);
		Auth(userid);
	}

	public override void Purchase(PurchaseKind type)
	{
		switch (type)
		{
		case PurchaseKind.premium_account:
			Payments.PurchaseMade(type, 1, 1);
			break;
		case PurchaseKind.no_ads:
			Payments.PurchaseMade(type, 1, 1);
			break;
		default:
			// Example: a balance of 40 and a pack worth 10 give PurchaseMade(type, 50, 10).
			Payments.PurchaseMade(type, Wealth.Get(WealthType.RUBIES) + Payments.GetItemValue(type), Payments.GetItemValue(type));
			break;
		}
	}

	public override void OnFirstRun()
	{
	}

	public override void SyncFriends(string syncData)
	{
		// Empty input and the literal TestVKFriends value are ignored, as is an empty array.
		if (string.IsNullOrEmpty(syncData) || syncData == "TestVKFriends")
		{
			return;
		}
		JSONArray jSONArray = JSONArray.Parse(syncData);
		if (jSONArray.Length <= 0)
		{
			return;
		}
		List<SyncFriend> list = new List<SyncFriend>();
		foreach (JSONValue item in jSONArray)
		{
			// Each element is re-serialized and decoded, then copied into a new SyncFriend for the
			// request list.
			SyncFriend syncFriend = SyncFriend.Deserialize(item.ToString());
			list.Add(syncFriend);
		}
		List<AbstractRequest> list2 = new List<AbstractRequest>();
		foreach (SyncFriend item2 in list)
		{
			list2.Add(new SyncFriend(item2.uid, item2.name, item2.photo, item2.lastName));
		}
		AbstractRequest syncRequest = SyncFriendsRequest.CreateSyncFriendsRequest();
		Server.SendPostRequestArray(syncRequest, list2, delegate(WWWRequest request)
		{
			// Friends are updated only when the answer has a friends list; the failure callback
			// does nothing.
			GetFriendsResponse getFriendsResponse = WWWRequestEncoder.DecodeResponse(request, GetFriendsResponse.Deserialize);
			if (getFriendsResponse.friends != null)
			{
				Friends.UpdateFriends(getFriendsResponse.friends);
			}
		}, delegate(WWWRequest request)
		{
		});
	}

	public override string GetClientId()
	{
		return GlobalSetup.deviceID;
	}

	public override Language GetDefaultLanguage()
	{
		return Language.English;
	}

	public override bool EnabledLeaderboards()
	{
		return true;
	}
}
