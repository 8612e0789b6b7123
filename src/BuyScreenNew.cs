using UnityEngine;

/// <summary>
/// The ruby shop: one entry per ruby pack the payment service sells, with its rubies and price; a
/// click on an entry starts that purchase. Prefab "BuyScreenNew": a child "Pack" (the entry
/// template, hidden; it holds UILabels "Text" and "Price") and a button "CloseButton". Each entry
/// is a copy of "Pack" named after its PurchaseKind, for example "purchase_100_rubies".
/// </summary>
public class BuyScreenNew : IngamePopup
{
	public static void ShowPopup()
	{
		if (!Payments.PaymentServiceExists())
		{
			Debug.LogError("BuyScreenNew: no payment service");
			return;
		}
		PurchaseKind[] packs = The.paymentService.ListAvailableForSellRubiesPacks();
		BuyScreenNew popup = Show<BuyScreenNew>(null);
		if (popup == null)
		{
			return;
		}
		Transform template = FindChild(popup.transform, "Pack");
		if (template == null)
		{
			Debug.LogError("BuyScreenNew: the prefab has no Pack entry");
			return;
		}
		NGUITools.SetActive(template.gameObject, false);
		if (packs == null)
		{
			Debug.LogWarning("BuyScreenNew: no ruby packs for sale");
			return;
		}
		for (int i = 0; i < packs.Length; i++)
		{
			PurchaseKind pack = packs[i];
			GameObject entry = NGUITools.AddChild(template.parent.gameObject, template.gameObject);
			entry.name = pack.ToString();
			// Entries go down in a column from the template's place.
			entry.transform.localPosition = template.localPosition + new Vector3(0f, -100f * i, 0f);
			NGUITools.SetActive(entry, true);
			SetLabel(entry.transform, "Text", Payments.GetItemValue(pack) + " [ruby]");
			SetLabel(entry.transform, "Price", Payments.GetItemPrice(pack));
			UIEventListener.Get(entry).onClick = delegate(GameObject go)
			{
				Debug.Log("Buying " + pack);
				Payments.Purchase(pack);
			};
		}
	}
}
