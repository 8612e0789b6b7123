using System;
using UnityEngine;

/// <summary>
/// Offers the partner's sign-in. Prefab "LoginPopup": UILabel "Text", buttons
/// "FacebookLoginButton", "GoogleLoginButton" and "OkLoginButton" (each shown only when the partner
/// offers that login) and "CloseButton". Once the partner login is stored the popup closes and
/// onLogin runs instead of onClose; closing it before then runs onClose.
/// </summary>
public class LoginPopup : IngamePopup
{
	Action onLogin;

	public static void ShowPopup(Action onLogin, Action onClose)
	{
		if (Auth.HasLogedInWithPartner())
		{
			if (onLogin != null)
			{
				onLogin();
			}
			return;
		}
		LoginPopup popup = Show<LoginPopup>(onClose);
		if (popup == null)
		{
			return;
		}
		popup.onLogin = onLogin;
		SetLabel(popup.transform, "Text", Localization.Get("LoginPopupText"));
		SetChildActive(popup.transform, "FacebookLoginButton", Auth.CanLoginWithFacebook());
		SetChildActive(popup.transform, "GoogleLoginButton", Auth.CanLoginWithGoogle());
		SetChildActive(popup.transform, "OkLoginButton", Auth.CanLoginWithOk());
		SetClick(popup.transform, "FacebookLoginButton", popup.StartLogin);
		SetClick(popup.transform, "GoogleLoginButton", popup.StartLogin);
		SetClick(popup.transform, "OkLoginButton", popup.StartLogin);
	}

	void StartLogin()
	{
		if (!Payments.PaymentServiceExists())
		{
			Debug.LogError("LoginPopup: no payment service to sign in with");
			return;
		}
		Debug.Log("LoginPopup: signing in with " + The.paymentService.GetPartnerName());
		The.paymentService.Auth(Auth.GetClientUid());
	}

	void Update()
	{
		// The sign-in ends in the partner's callbacks, which store the partner login.
		if (Auth.HasLogedInWithPartner())
		{
			onClose = onLogin;
			onLogin = null;
			Close();
		}
	}
}
