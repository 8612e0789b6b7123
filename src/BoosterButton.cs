/*
 * Each booster button adds itself to a static list when it wakes and removes itself when
 * destroyed, so the static methods can find a button by its spell and refresh, hide or show it.
 * SetSpell draws the button from The.progress: a locked icon when the spell is unavailable,
 * otherwise the spell's icon with an active or passive count panel. A click opens the spell popup
 * when a usable count exists, else the buy popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UIUtilities;

public class BoosterButton : MonoBehaviour {
	public UISprite icon;
	public UISprite countPanel;
	public UILabel countLabel;
	public SpellKind spell;

	/// <summary>
	/// Lookups scan this list in order and return the first match, so if two buttons share a spell
	/// only the first one is updated, hidden or shown.
	/// </summary>
	public static List<BoosterButton> boosterButtons = new List<BoosterButton>();
	
	void Awake() {
		boosterButtons.Add(this);
		SetSpell();
	}

	void OnDestroy() {
		boosterButtons.Remove(this);
	}

	internal static BoosterButton GetBoosterButton(SpellKind spell) {
		foreach(var button in boosterButtons) {
			if (button.spell == spell) {
				return button;
			}
		}
		return null;
	}

	internal static void UpdateBoosterButton(SpellKind spell) {
		var button = GetBoosterButton (spell);
		if (button != null) {
			button.SetSpell();
		}
	}

	internal static void HideBoosterButton(SpellKind spell) {
		Debug.Log ("Hiding:"+spell);
		var button = GetBoosterButton (spell);
		if (button != null) {
			NGUITools.SetActive(button.gameObject, false);
		}
	}

	internal static void ShowBoosterButton(SpellKind spell) {
		var button = GetBoosterButton(spell);
		if (button != null) {
			NGUITools.SetActive(button.gameObject, true);
		}
	}

	/// <summary>
	/// Boosters that are owned but cannot be cast now still count as 0, so the button shows "0" and
	/// a click goes to the buy popup.
	/// </summary>
	int GetSpellCount() {
		var count = 0;
		if (The.progress == null) {
			return 0;
		}
		if (!The.progress.CanCastNow(spell)) {
			return count;
		}
		if (The.progress != null) {
			count = The.progress.GetBoosterCount(spell);
		}
		return count;
	}

	void SetSpell() {
		if (!IsSpellAvailable(spell)) {
			UIUtils.SetEnabled (transform, false);
			NGUITools.SetActive(countPanel.gameObject, false);
			icon.spriteName = "BoosterLocked";
		} else {
			UIUtils.SetEnabled(transform, true);
			NGUITools.SetActive(countPanel.gameObject, true);
			// The name is the spell's numeric enum value, then "Booster", then the spell's name.
			transform.name = (int)spell + "Booster" + spell; 
			if (countPanel == null) {
				Debug.Log ("no countPanel", this);
			}
			// A positive count gives the active panel and the number. Zero gives the passive panel
			// and "0".
			if (GetSpellCount() > 0) {
				icon.spriteName = "Booster" + spell;
				countPanel.spriteName = "CountPanelActive";
				countLabel.text = GetSpellCount().ToString();
			} else {
				icon.spriteName = "Booster" + spell;
				countPanel.spriteName = "CountPanelPassive";
				countLabel.text = "0";
			}
		}
	}



	/// <summary>
	/// SpellKind.None, or no progress at all, counts as unavailable and gives the locked look.
	/// </summary>
	bool IsSpellAvailable(SpellKind spellKind) {
		if (spellKind == SpellKind.None) {
			return false;
		}
		if (The.progress == null) {
			return false;
		}
		return The.progress.IsSpellAvailable(spellKind);
	}

	/// <summary>
	/// The count is read again on each click, so the choice of popup follows the current progress.
	/// </summary>
	void OnClick() {
		if (GetSpellCount() > 0) {
			SpellPopup.ShowPopup(spell, null, false, false, true);
		} else {
			BuySpellPopup.ShowPopup(spell, true, null);
		}
	}
}
