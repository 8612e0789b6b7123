/*
 * Static holder for sign-in state: currentAuth marks an authorized session, loginData supplies the
 * gift flags, and isReady is raised by SetReady and read by IsReady. Partner login checks go
 * through The.paymentService and answer false when Payments.PaymentServiceExists does not hold. A
 * partner login is recognised by a non-empty "auth_info" string in PlayerPrefs, which
 * GetAuthorizationInfo parses as AuthorizationInfo JSON.
 */
using UnityEngine;

internal static class Auth
{
    public static AuthData currentAuth;
    public static LoginData loginData;
    internal static bool isReady;
    /// <summary>
    /// Lets the missing-service message be logged once; later calls return the empty string without
    /// logging.
    /// </summary>
    static bool wasWarning;

    public static string GetClientUid()
    {
        if (The.paymentService == null)
        {
            if (!wasWarning)
            {
                wasWarning = true;
                Debug.Log("Payment service = NULL while getting client Uid");
            }
            return string.Empty;
        }

        return The.paymentService.GetClientId();
    }

    public static bool IsReady()
    {
        return isReady;
    }

    public static bool HasLogedInWithPartner()
    {
        return !string.IsNullOrEmpty(PlayerPrefs.GetString("auth_info"));
    }

    public static void SetReady()
    {
        isReady = true;
    }

    internal static AuthorizationInfo GetAuthorizationInfo()
    {
        return AuthorizationInfo.Deserialize(PlayerPrefs.GetString("auth_info"));
    }

    public static bool IsAuthorized()
    {
        return currentAuth != null;
    }

    public static bool CanLoginWithOk()
    {
        if (Payments.PaymentServiceExists())
        {
            return The.paymentService.CanLoginWithOk();
        }
        return false;
    }

    public static bool CanLoginWithGoogle()
    {
        if (Payments.PaymentServiceExists())
        {
            return The.paymentService.CanLoginWithGoogle();
        }
        return false;
    }

    public static bool CanLoginWithFacebook()
    {
        if (Payments.PaymentServiceExists())
        {
            return The.paymentService.CanLoginWithFacebook();
        }
        return false;
    }

    public static bool CanLogin()
    {
        // With GlobalSetup.fakeFriends set, no partner login is offered, whatever the payment
        // service reports.
        if (GlobalSetup.fakeFriends) return false;
        return CanLoginWithFacebook() || CanLoginWithGoogle() || CanLoginWithOk();
    }

    public static bool CanGiftsBeSentNow()
    {
        if (loginData == null) return false;
        return loginData.CanGiftsBeSentNow;
    }

    public static bool CanGiftsBeSentInGeneral()
    {
        if (loginData == null) return false;
        return loginData.CanGiftsBeSentInGeneral;
    }

    public static bool IsAuthEnabled()
    {
        // No partner config counts as auth disabled.
        if (PartnerSetup.currentPartnerConfig == null) return false;
        return PartnerSetup.currentPartnerConfig.authDisabled == false;
    }
}
