// The host's scenes: the wealth popups the map's prefab list holds (the ruby shop, the lives and
// premium offer), with blank placeholder art.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
	static void AddWealthPopups(List<PrefabConfig> list)
	{
		GameObject shop = Prefab("BuyScreenNew");
		GameObject pack = Make("Pack", shop);
		Label("Text", pack);
		Label("Price", pack);
		Button("CloseButton", shop);
		GameObject offer = Prefab("LifeAndVipPopup");
		Label("Lives", offer);
		Label("NextLife", offer);
		Label("PremiumPrice", offer);
		Button("BuyPremiumButton", offer);
		Button("CloseButton", offer);
		foreach (GameObject prefab in new GameObject[] { shop, offer })
		{
			PrefabConfig config = new PrefabConfig();
			config.name = prefab.name;
			config.prefab = prefab;
			list.Add(config);
		}
	}
}
