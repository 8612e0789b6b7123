using System;
using UnityEngine;

/// <summary>
/// Offers one booster of a spell for rubies (SpellSetup.SpellPrices). Buying spends the rubies and
/// adds the booster, then closes; without enough rubies the popup closes and the ruby shop opens.
/// With pauseGame the game is paused while it is open. Prefab "BuySpellPopup": UISprite "Icon",
/// UILabels "Title", "Text" and "Price", buttons "BuyButton" and "CloseButton".
/// </summary>
public class BuySpellPopup : IngamePopup
{
	public static void ShowPopup(SpellKind spell, bool pauseGame, Action onClose)
	{
		int price;
		if (!SpellSetup.SpellPrices.TryGetValue(spell, out price))
		{
			Debug.LogError("BuySpellPopup: no price for " + spell);
			if (onClose != null)
			{
				onClose();
			}
			return;
		}
		BuySpellPopup popup = Show<BuySpellPopup>("BuySpellPopup", onClose, pauseGame);
		if (popup == null)
		{
			return;
		}
		SpellPopup.SetSpell(popup.transform, spell);
		SetLabel(popup.transform, "Price", price + " [ruby]");
		SetClick(popup.transform, "BuyButton", delegate
		{
			if (The.progress == null)
			{
				Debug.LogError("BuySpellPopup: no progress to add " + spell + " to");
				popup.Close();
			}
			else if (Wealth.Consume(WealthType.RUBIES, price, TransactionType.ConvertRubies))
			{
				Debug.Log("Bought " + spell + " for " + price + " rubies");
				GlobalLogic.BuyBooster(spell, 1);
				popup.Close();
			}
			else
			{
				Debug.Log("Not enough rubies for " + spell + ": " + price);
				popup.Close();
				BuyScreenNew.ShowPopup();
			}
		});
	}
}
