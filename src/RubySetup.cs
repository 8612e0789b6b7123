using System.Collections.Generic;

/// <summary>
/// Prices and timings of the player's wealth: lives and their refill, gifts, and what rubies buy.
/// </summary>
public static class RubySetup
{
	public static int MaxLives = 5;

	/// <summary>
	/// Seconds to get one life back: 30 minutes.
	/// </summary>
	public static int LifeIncomeDelay = 1800;

	/// <summary>
	/// Seconds between two gifts to friends: one day.
	/// </summary>
	public static int GiftsInterval = 86400;

	/// <summary>
	/// Gold for one ruby when converting any count of rubies.
	/// </summary>
	public static int RubiesToGoldRatio = 5;

	/// <summary>
	/// Rubies for one star when buying any count of stars.
	/// </summary>
	public static int StarToRubyRatio = 3;

	/// <summary>
	/// Gold packs cost fewer rubies than the plain ratio, more so for the bigger packs.
	/// </summary>
	public static DictionaryFixed<GoldPack, GoldPackConfig> GoldExchangeRatesDict = new DictionaryFixed<GoldPack, GoldPackConfig>
	{
		{ GoldPack.Pack25, new GoldPackConfig(25, 5) },
		{ GoldPack.Pack50, new GoldPackConfig(50, 9) },
		{ GoldPack.Pack100, new GoldPackConfig(100, 17) },
		{ GoldPack.Pack200, new GoldPackConfig(200, 32) },
		{ GoldPack.Pack500, new GoldPackConfig(500, 75) },
		{ GoldPack.Pack1000, new GoldPackConfig(1000, 140) },
	};

	/// <summary>
	/// Star count to its price in rubies; bigger packs cost less than StarToRubyRatio per star.
	/// </summary>
	public static DictionaryFixed<int, int> StarsExchangeRatesDict = new DictionaryFixed<int, int>
	{
		{ 1, 3 },
		{ 3, 8 },
		{ 5, 12 },
		{ 10, 22 },
	};
}
