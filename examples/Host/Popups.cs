// The popup prefabs the scenes list for PrefabLibrary: the map's (WorldMapLogic.prefabConfig) and
// the Game scene's, which share the confirmation and the ruby shop. PrefabLibrary keeps them across
// scene loads.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneBuilder
{
	static List<PrefabConfig> Popups()
	{
		List<PrefabConfig> list = SharedPopups();
		list.Add(PopupPrefab("InviteFriendsSimplePopup", "Text", "InviteButton", "CloseButton"));
		list.Add(PopupPrefab("LoginPopup", "Text", "FacebookLoginButton", "GoogleLoginButton", "OkLoginButton", "CloseButton"));
		list.Add(PopupPrefab("DailyBonusPopup", "Title", "Day", "Text", "CollectButton", "ShareButton", "FacebookShareButton"));
		foreach (string reward in new string[] { "Ruby", "Stars", "Gold", "Life", "Artifact" }) list.Add(PopupPrefab("BonusPopup" + reward, "Text", "OkButton", "ShareButton", "FacebookShareButton"));
		list.Add(PopupPrefab("GiftResponsePopup", "Text", "AcceptButton", "RejectButton", "CloseButton"));
		list.Add(PopupPrefab("SendMassGiftPopup", "Text", "SendButton", "CloseButton"));
		list.Add(PopupPrefab("WaitingForSharePopup", "Text"));
		list.Add(PopupPrefab("PopupBlockedPopup", "Text", "OkButton"));
		list.Add(PopupPrefab("LifeAndVipPopup", "Lives", "NextLife", "PremiumPrice", "BuyPremiumButton", "CloseButton"));
		return list;
	}

	/// The popups both the map and the match show: the confirmation and the ruby shop, whose entry
	/// template "Pack" holds the labels "Text" and "Price".
	static List<PrefabConfig> SharedPopups()
	{
		List<PrefabConfig> list = new List<PrefabConfig>();
		list.Add(PopupPrefab("ConfirmPopup", "Text", "OkButton"));
		PrefabConfig shop = PopupPrefab("BuyScreenNew", "CloseButton");
		GameObject pack = Make("Pack", shop.prefab);
		Label("Text", pack);
		Label("Price", pack);
		list.Add(shop);
		return list;
	}

	/// A popup prefab under its name (the popup's class name or the name it is shown by), with one
	/// child per name its class expects: a button for a name ending in "Button", a UISprite for
	/// "Icon", a UILabel otherwise. The popup's class adds its component to the clone it shows.
	public static PrefabConfig PopupPrefab(string name, params string[] children)
	{
		PrefabConfig config = new PrefabConfig();
		config.name = name;
		config.prefab = Prefab(name);
		foreach (string child in children)
		{
			if (child.EndsWith("Button")) Button(child, config.prefab);
			else if (child == "Icon") Make(child, config.prefab).AddComponent<UISprite>();
			else Label(child, config.prefab);
		}
		return config;
	}
}
