/*
 * Static entry point over The.paymentService: CreatePaymentService must run first, then
 * InitPaymentService, before purchases or lookups go through it. Purchase either forwards to the
 * service or, with fakePurchases on, credits the item at once through PurchaseMade, which is also
 * where granted goods are applied. Price and ruby lookups read
 * PartnerSetup.currentPartnerConfig.prices and fall back to zero with a warning when a kind is
 * missing.
 */
using System;
using UnityEngine;

public static class Payments
{
	public static void CreatePaymentService(GameObject holder)
	{
		The.paymentService = PaymentSystemFactory.CreatePaymentService(holder, string.Empty);
		// The factory must return a service here, since ParseParams is called on the result
		// without a check.
		The.paymentService.ParseParams(string.Empty);
	}

	public static void InitPaymentService()
	{
		// Exceptions from Init are logged and swallowed, so a failing partner setup does not stop
		// the caller.
		try
		{
			The.paymentService.Init(string.Empty);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
	}

    public static void PurchaseMade(PurchaseKind type, int balance, int amountAdded)
    {
        switch (type)
        {
            case PurchaseKind.premium_account:
                // Both premium and no_ads set the noads flag in PlayerPrefs; premium saves wealth
                // before and after adding bonuses and showing the popup, while no_ads saves only
                // at the end.
                PlayerPrefs.SetInt("noads", 1);
                Wealth.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
                Wealth.SaveCurrentState();
                // Without login data the premium bonuses are skipped with an error log, but the
                // popup still shows.
                if (Auth.loginData != null)
                {
                    Auth.loginData.bonuses.AddRange(BonusSetup.ProcessAndGetPremiumBonuses());
                }
                else
                {
                    Debug.LogError("Auth.loginData is null!");
                }
                Integration.ShowGiftsAndBonusesPopup();
                Wealth.SaveCurrentState();
                break;
            case PurchaseKind.no_ads:
                PlayerPrefs.SetInt("noads", 1);
                Wealth.GiveEnchant(WealthType.NO_ADS);
                if (Auth.loginData != null)
                {
                    Auth.loginData.bonuses.AddRange(BonusSetup.ProcessAndGetPremiumBonuses());
                }
                else
                {
                    Debug.LogError("Auth.loginData is null!");
                }
                Integration.ShowGiftsAndBonusesPopup();
                Wealth.SaveCurrentState();
                break;
            default:
                // Any other kind is treated as a ruby pack and adds amountAdded, e.g. a pack
                // valued 100 credits exactly 100 rubies.
                Wealth.Add(WealthType.RUBIES, amountAdded, TransactionType.PurchaseRubies);
                Wealth.SaveCurrentState();
                break;
        }
    }

    public static float GetItemPriceFloat(PurchaseKind type)
    {
        if (PartnerSetup.currentPartnerConfig.prices.ContainsKey(type))
        {
            return PartnerSetup.currentPartnerConfig.prices[type].price;
        }
        Debug.LogWarning("No price for: " + type + " Partner:" + PartnerSetup.partner);
        return 0f;
    }

    public static int GetItemValue(PurchaseKind type)
    {
        if (PartnerSetup.currentPartnerConfig.prices.ContainsKey(type))
        {
            // GetValue is used here, while base and bonus rubies are read separately by the two
            // lookups below.
            return PartnerSetup.currentPartnerConfig.prices[type].GetValue();
        }
        Debug.LogWarning("Unable to find currentParter config price for " + type + " while getting Item Value");
        return 0;
    }

    public static void Purchase(PurchaseKind type)
    {
        if (GlobalSetup.fakePurchases)
        {
            // The balance argument is the current rubies plus the item value, e.g. 20 held and a
            // pack worth 100 gives 120, with 100 added.
            PurchaseMade(type, Wealth.Get(WealthType.RUBIES) + GetItemValue(type), GetItemValue(type));
            return;
        }

        The.paymentService.Purchase(type);
    }

    public static string GetItemPrice(PurchaseKind type)
    {
        // Returns an empty string instead of calling a missing service; GetClientSystemUid does
        // the same.
        if (!PaymentServiceExists())
        {
            Debug.Log("Payment Service is null => while getting item price " + type);
            return string.Empty;
        }
        return The.paymentService.GetItemPrice(type);
    }

    internal static int GetItemBaseValue(PurchaseKind type)
    {
        if (PartnerSetup.currentPartnerConfig.prices.ContainsKey(type))
        {
            return PartnerSetup.currentPartnerConfig.prices[type].baseRubies;
        }
        Debug.LogWarning("Unable to find currentParter config price for " + type +
                         " while getting Base Ruby Value");
        return 0;
    }

    internal static int GetItemBonusValue(PurchaseKind type)
    {
        if (PartnerSetup.currentPartnerConfig.prices.ContainsKey(type))
        {
            return PartnerSetup.currentPartnerConfig.prices[type].bonusRubies;
        }
        Debug.LogWarning("Unable to find currentParter config price for " + type +
                         " while getting Bonus Ruby Value");
        return 0;
    }

    public static string GetPartnerCurrencyIcon()
    {
        return PartnerSetup.currentPartnerConfig.partnerCurrencyIcon;
    }

    public static bool PaymentServiceExists()
    {
        return The.paymentService != null;
    }

    public static string GetClientSystemUid()
    {
        if (!PaymentServiceExists())
        {
            Debug.Log("Payment Service is null => while getting ClientSystemUid");
            return string.Empty;
        }
        return The.paymentService.GetClientId();
    }
}
