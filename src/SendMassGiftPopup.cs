using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offers to send a gift to friends: the given ones, or all of them when friends is null.
/// Prefab "SendMassGiftPopup": UILabel "Text", buttons "SendButton" (sends, then closes) and
/// "CloseButton".
/// </summary>
public class SendMassGiftPopup : IngamePopup
{
	public static void ShowPopup(List<FriendInfo> friends, Action onClose)
	{
		SendMassGiftPopup popup = Show<SendMassGiftPopup>(onClose);
		if (popup == null)
		{
			return;
		}
		SetLabel(popup.transform, "Text", Localization.Get("SendMassGiftText"));
		SetClick(popup.transform, "SendButton", delegate
		{
			List<FriendInfo> receivers = friends != null ? friends : Friends.GetFriends();
			Debug.Log("Sending a gift to " + receivers.Count + " friends");
			if (receivers.Count > 0)
			{
				Friends.GiveGiftRequest(receivers, GiftType.GIFT);
			}
			popup.Close();
		});
	}
}
