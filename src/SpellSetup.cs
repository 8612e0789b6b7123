/// <summary>
/// The level index from which each spell is available, by campaign. Every spell needs an entry in
/// every configured campaign: GlobalLogic.IsSpellAvailable looks them up directly.
/// </summary>
public static class SpellSetup
{
	public static DictionaryFixed<Campaign, DictionaryFixed<SpellKind, int>> AvailableSpells = new DictionaryFixed<Campaign, DictionaryFixed<SpellKind, int>>
	{
		{
			Campaign.FirstCampaign,
			new DictionaryFixed<SpellKind, int>
			{
				{ SpellKind.AddMoves, 2 },
				{ SpellKind.AddTime, 2 },
				{ SpellKind.AdditionalBall, 3 },
				{ SpellKind.SuperAim, 4 },
				{ SpellKind.ExplosiveBall, 5 },
				{ SpellKind.TimeFreeze, 10 },
				{ SpellKind.Joker, 12 },
			}
		}
	};

	/// <summary>
	/// The ruby price of one booster of each spell, as BuySpellPopup offers it.
	/// </summary>
	public static DictionaryFixed<SpellKind, int> SpellPrices = new DictionaryFixed<SpellKind, int>
	{
		{ SpellKind.AddMoves, 10 },
		{ SpellKind.AddTime, 10 },
		{ SpellKind.AdditionalBall, 8 },
		{ SpellKind.SuperAim, 12 },
		{ SpellKind.ExplosiveBall, 15 },
		{ SpellKind.TimeFreeze, 12 },
		{ SpellKind.Joker, 15 },
	};
}
