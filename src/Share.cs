/*
 * Passes share requests to the payment service (The.paymentService). CanShare, AutoShare,
 * ShareBonus and ChooseShareButton first check for a missing service. In that case they log an
 * error and return false or return at once.
 */
using UnityEngine;

internal static class Share
{
    public static bool CanShare()
    {
        if (The.paymentService == null)
        {
            Debug.LogError("No paymentService exists!!");
            return false;
        }
        return The.paymentService.CanShare();
    }

    public static bool AutoShare()
    {
        if (The.paymentService == null)
        {
            Debug.LogError("No paymentService exists!!");
            return false;
        }
        return The.paymentService.AutoShare();
    }

    /// <summary>
    /// Builds the win share object from the stars and difficulty, then publishes it, posting on its
    /// own when automatic is true.
    /// </summary>
    public static void ShareWin(int starsCount, DifficultyLevel difficultyLevel, bool automatic)
    {
        The.paymentService.CallStreamPublish(GlobalLogic.GetShareObjectWin(starsCount, difficultyLevel), automatic);
    }

    public static void ShareBonus(BonusResponse bonusResponse, bool automatic)
    {
        if (The.paymentService == null)
        {
            Debug.LogError("No paymentService exists!!");
            return;
        }
        // Builds the bonus share object and publishes it; automatic is passed through.
        The.paymentService.CallStreamPublish(ShareFunctions.GetShareObjectBonus(bonusResponse), automatic);
    }

    public static string GetPartnerShareIcon()
    {
        // Reads the share icon from the current partner config.
        return PartnerSetup.currentPartnerConfig.partnerShareIcon;
    }

    /// <summary>
    /// Every button argument is optional and forwarded as-is, so the service gets null for any it
    /// was not given.
    /// </summary>
    public static void ChooseShareButton(EventDelegate.Callback shareAction,
        UIButton defaultShareButton = null, UIButton facebookShareButton = null, 
        UIButton okShareButton = null,   UIButton googleShareButton = null,   UIButton vkShareButton = null)
    {
        if (The.paymentService == null)
        {
            Debug.LogError("No paymentService exists!!");
            return;
        }
        The.paymentService.ChooseShareButton(shareAction, defaultShareButton, facebookShareButton, okShareButton, googleShareButton, vkShareButton);
    }
}
