using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared GUI helpers of the map and the game: the gift popups, the lives and premium offer,
/// the GUI's scale and the resource change notices.
/// </summary>
public static class GuiBase
{
	/// <summary>
	/// Screen size against the 1024x768 the GUI was laid out for: the smaller of the two ratios,
	/// so 2048x768 gives 1. Set by UpdateResizeKoef.
	/// </summary>
	internal static float resizeKoef = 1f;

	/// <summary>
	/// A received gift, from its sender. Prefab "GiftResponsePopup": UILabel "Text", buttons
	/// "AcceptButton" and "RejectButton" (each answers the gift through the server, then closes)
	/// and "CloseButton" (leaves it unanswered). gifts is the queue the gift heads.
	/// </summary>
	public static void GiftResponsePopups(GiftResponse gift, List<GiftResponse> gifts, Action onClose)
	{
		Debug.Log("Gift popup: " + gift + ", gifts queued: " + (gifts != null ? gifts.Count : 0));
		IngamePopup popup = IngamePopup.Show<IngamePopup>("GiftResponsePopup", onClose, false);
		if (popup == null)
		{
			return;
		}
		FriendInfo sender = Friends.GetFriendInfo(gift.uid);
		if (sender == null)
		{
			sender = new FriendInfo();
			sender.uid = gift.uid;
			sender.name = gift.uid;
		}
		List<FriendInfo> senders = new List<FriendInfo>();
		senders.Add(sender);
		IngamePopup.SetLabel(popup.transform, "Text", string.Format(Localization.Get("Gift" + gift.type), sender.name));
		IngamePopup.SetClick(popup.transform, "AcceptButton", delegate
		{
			Friends.AcceptGiftRequest(senders, gift.id);
			popup.Close();
		});
		IngamePopup.SetClick(popup.transform, "RejectButton", delegate
		{
			Friends.RejectGiftRequest(senders, gift.id);
			popup.Close();
		});
	}

	/// <summary>
	/// The GUI point over a point of the game world, such as a cell's globalPosition. The board
	/// and the GUI share one camera, so the point keeps its x and y; z is 0.
	/// </summary>
	public static Vector3 SetPosition(Vector2 globalPosition)
	{
		return new Vector3(globalPosition.x, globalPosition.y, 0f);
	}

	/// <summary>
	/// The lives (count and wait for the next one) and the premium account offer, bought through
	/// the partner's payment. Prefab "LifeAndVipPopup": UILabels "Lives", "NextLife" and
	/// "PremiumPrice", buttons "BuyPremiumButton" (hidden once premium is owned) and "CloseButton".
	/// </summary>
	public static void ShowLifeAndVipPopup()
	{
		IngamePopup popup = IngamePopup.Show<IngamePopup>("LifeAndVipPopup", null, false);
		if (popup == null)
		{
			return;
		}
		int lives = Wealth.Get(WealthType.LIVES);
		IngamePopup.SetLabel(popup.transform, "Lives", lives + "/" + RubySetup.MaxLives);
		if (lives < RubySetup.MaxLives)
		{
			int seconds = Mathf.RoundToInt(Wealth.GetNextWealthUpdateDelay(WealthType.LIVES));
			IngamePopup.SetLabel(popup.transform, "NextLife", string.Format(Localization.Get("NextLifeIn"), LanguageUtils.ToFullStringTime(seconds)));
		}
		else
		{
			IngamePopup.SetLabel(popup.transform, "NextLife", Localization.Get("LivesFull"));
		}
		bool premium = Wealth.Get(WealthType.PREMIUM_ACCOUNT) > 0;
		IngamePopup.SetChildActive(popup.transform, "BuyPremiumButton", !premium);
		IngamePopup.SetLabel(popup.transform, "PremiumPrice", premium ? string.Empty : Payments.GetItemPrice(PurchaseKind.premium_account));
		IngamePopup.SetClick(popup.transform, "BuyPremiumButton", delegate
		{
			Payments.Purchase(PurchaseKind.premium_account);
			popup.Close();
		});
	}

	public static void UpdateResizeKoef()
	{
		resizeKoef = Mathf.Min(Screen.width / 1024f, Screen.height / 768f);
		Debug.Log("GUI resize koef: " + resizeKoef + " for " + Screen.width + "x" + Screen.height);
	}

	/// <summary>
	/// Nothing in the GUI listens to resource changes yet, so the change is only logged.
	/// </summary>
	public static void UpdateResourceListeners(ResourceType type, string reason)
	{
		Debug.Log("Resource changed: " + type + " (" + reason + ")");
	}
}
