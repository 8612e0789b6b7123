using UnityEngine;

/// <summary>
/// Suggests inviting friends. Prefab "InviteFriendsSimplePopup": UILabel "Text", buttons
/// "InviteButton" (invites through the partner, then closes) and "CloseButton".
/// </summary>
public class InviteFriendsSimplePopup : IngamePopup
{
	public static void ShowPopup()
	{
		InviteFriendsSimplePopup popup = Show<InviteFriendsSimplePopup>(null);
		if (popup == null)
		{
			return;
		}
		SetLabel(popup.transform, "Text", Localization.Get("InviteFriendsPopupText"));
		SetClick(popup.transform, "InviteButton", delegate
		{
			if (Payments.PaymentServiceExists())
			{
				Friends.InviteFriends();
			}
			else
			{
				Debug.LogError("InviteFriendsSimplePopup: no payment service to invite through");
			}
			popup.Close();
		});
	}
}
