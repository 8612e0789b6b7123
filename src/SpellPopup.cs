using System;
using UnityEngine;

/// <summary>
/// A spell (booster) with its count. The use button casts it and closes the popup; the buy button
/// (shown with showBuyButton) swaps this popup for BuySpellPopup, which then gets onClose. With
/// infoOnly there is no use button; with pauseGame the game is paused while it is open. Prefab
/// "SpellPopup": UISprite "Icon", UILabels "Title", "Text" and "Count", buttons "UseButton",
/// "BuyButton" and "CloseButton".
/// </summary>
public class SpellPopup : IngamePopup
{
	public static void ShowPopup(SpellKind spell, Action onClose, bool showBuyButton, bool infoOnly, bool pauseGame)
	{
		SpellPopup popup = Show<SpellPopup>("SpellPopup", onClose, pauseGame);
		if (popup == null)
		{
			return;
		}
		SetSpell(popup.transform, spell);
		int count = The.progress != null ? The.progress.GetBoosterCount(spell) : 0;
		SetLabel(popup.transform, "Count", count.ToString());
		SetChildActive(popup.transform, "UseButton", !infoOnly);
		SetChildActive(popup.transform, "BuyButton", showBuyButton);
		SetClick(popup.transform, "UseButton", delegate
		{
			if (The.progress == null || The.gameLogic == null)
			{
				Debug.LogError("SpellPopup: " + spell + " can be cast only during a match");
			}
			else if (!The.progress.CastBooster(spell))
			{
				Debug.Log("SpellPopup: no " + spell + " left to cast");
			}
			popup.Close();
		});
		SetClick(popup.transform, "BuyButton", delegate
		{
			Action next = popup.onClose;
			popup.onClose = null;
			popup.Close();
			BuySpellPopup.ShowPopup(spell, pauseGame, next);
		});
	}

	/// <summary>
	/// Icon, name and description of the spell; BuySpellPopup shows them the same way.
	/// </summary>
	internal static void SetSpell(Transform root, SpellKind spell)
	{
		Transform icon = FindChild(root, "Icon");
		UISprite sprite = icon != null ? icon.GetComponent<UISprite>() : null;
		if (sprite != null)
		{
			sprite.spriteName = "Booster" + spell;
		}
		SetLabel(root, "Title", Localization.Get("Booster" + spell));
		SetLabel(root, "Text", Localization.Get("BoosterDescription" + spell));
	}
}
