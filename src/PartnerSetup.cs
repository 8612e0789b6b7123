/*
 * Holds the build's partner kind and the config built for it. The static constructor selects Nopay
 * before any member is read, and SetPartner replaces both values together so they stay in step.
 * CreateConfig starts from PartnerConfig's field defaults and turns on only the flags each kind
 * needs; a kind with no case gets auth disabled and an empty price table. Every call builds fresh
 * dictionaries, so editing one config's prices leaves other configs untouched.
 */
using System.Collections.Generic;

/// <summary>
/// The build's partner and its config; the build's default partner is Nopay.
/// </summary>
public static class PartnerSetup
{
	public static PartnerKind partner { get; private set; }
	public static PartnerConfig currentPartnerConfig;

	static PartnerSetup()
	{
		SetPartner(PartnerKind.Nopay);
	}

	/// <summary>
	/// Builds a new config object each time, so code still holding the previous
	/// currentPartnerConfig keeps the old values.
	/// </summary>
	public static void SetPartner(PartnerKind kind)
	{
		partner = kind;
		currentPartnerConfig = CreateConfig(kind);
	}

	static PartnerConfig CreateConfig(PartnerKind kind)
	{
		PartnerConfig config = new PartnerConfig();
		switch (kind)
		{
		case PartnerKind.Cheats:
			config.isFriendsSupported = true;
			config.enabledLeaderboards = true;
			config.prices = StorePrices();
			break;
		// Sign-in is off, wealth is kept locally and real-money purchases are off, yet this kind
		// still gets the full store price table.
		case PartnerKind.Nopay:
			config.authDisabled = true;
			config.localWealth = true;
			config.realMoneyPurchaseDisabled = true;
			config.prices = StorePrices();
			break;
		case PartnerKind.DalderioStandalone:
			config.isFriendsSupported = true;
			config.canShare = true;
			config.partnerCurrencyIcon = "msa_currency";
			// Each key names the ruby total that GetValue gives as base plus bonus:
			// purchase_55_rubies is 50 + 5 = 55, and purchase_1500_rubies is 1000 + 500.
			config.prices = new Dictionary<PurchaseKind, ItemPrice>
			{
				{ PurchaseKind.purchase_15_rubies, new ItemPrice(1f, 15, 0, 1f, 0) },
				{ PurchaseKind.purchase_30_rubies, new ItemPrice(2f, 30, 0, 2f, 0) },
				{ PurchaseKind.purchase_55_rubies, new ItemPrice(3f, 50, 5, 3f, 0) },
				{ PurchaseKind.purchase_120_rubies, new ItemPrice(6f, 100, 20, 6f, 0) },
				{ PurchaseKind.purchase_260_rubies, new ItemPrice(12f, 200, 60, 12f, 0) },
				{ PurchaseKind.purchase_700_rubies, new ItemPrice(30f, 500, 200, 30f, 0) },
				{ PurchaseKind.purchase_1500_rubies, new ItemPrice(60f, 1000, 500, 60f, 0) },
				{ PurchaseKind.premium_account, new ItemPrice(5f, 0, 0, 5f, 0) },
				{ PurchaseKind.no_ads, new ItemPrice(2f, 0, 0, 2f, 0) },
			};
			break;
		case PartnerKind.Facebook:
			config.isFriendsSupported = true;
			config.canLoginWithFb = true;
			config.canShare = true;
			config.autoShare = true;
			config.enabledLeaderboards = true;
			config.partnerShareIcon = "facebook";
			config.prices = StorePrices();
			break;
		case PartnerKind.Xiaomi:
			config.authDisabled = true;
			config.localWealth = true;
			config.prices = StorePrices();
			break;
		default:
			config.authDisabled = true;
			config.prices = new Dictionary<PurchaseKind, ItemPrice>();
			break;
		}
		return config;
	}

	/// <summary>
	/// The same rule holds here: purchase_250_rubies is 225 + 25 = 250, and purchase_2000_rubies is
	/// 1500 + 500. Each price equals its fullPrice with discountPercent 0, so no pack is
	/// discounted. The premium and no-ads entries give no rubies.
	/// </summary>
	static Dictionary<PurchaseKind, ItemPrice> StorePrices()
	{
		return new Dictionary<PurchaseKind, ItemPrice>
		{
			{ PurchaseKind.purchase_100_rubies, new ItemPrice(1.99f, 100, 0, 1.99f, 0) },
			{ PurchaseKind.purchase_250_rubies, new ItemPrice(4.99f, 225, 25, 4.99f, 0) },
			{ PurchaseKind.purchase_750_rubies, new ItemPrice(9.99f, 600, 150, 9.99f, 0) },
			{ PurchaseKind.purchase_2000_rubies, new ItemPrice(19.99f, 1500, 500, 19.99f, 0) },
			{ PurchaseKind.premium_account, new ItemPrice(4.99f, 0, 0, 4.99f, 0) },
			{ PurchaseKind.no_ads, new ItemPrice(1.99f, 0, 0, 1.99f, 0) },
		};
	}
}

/// <summary>
/// What a partner allows and sells.
/// </summary>
public class PartnerConfig
{
	public bool authDisabled;
	public bool localWealth;
	public bool isFriendsSupported;
	public bool canLoginWithFb;
	public bool canLoginWithOk;
	public bool canLoginWithGoogle;
	public bool canShare;
	public bool autoShare;
	public bool enabledLeaderboards;
	public bool profilesEnabled;
	public bool keyOptionsEnabled;
	public bool fullMultiplayer;
	/// <summary>
	/// This is the only flag that defaults to true, and no kind in CreateConfig clears it.
	/// </summary>
	public bool multiplayerDisabled = true;
	public bool realMoneyPurchaseDisabled;
	/// <summary>
	/// These icon names apply unless a kind overrides them, as DalderioStandalone does for currency
	/// and Facebook does for sharing.
	/// </summary>
	public string partnerCurrencyIcon = "ruby";
	public string partnerShareIcon = "share";
	/// <summary>
	/// Every branch of CreateConfig fills this, so it is never null there; the default branch uses
	/// an empty table.
	/// </summary>
	public Dictionary<PurchaseKind, ItemPrice> prices;
}
