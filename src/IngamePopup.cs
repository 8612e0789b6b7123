using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Base of the in-game popups. A popup is a clone of the prefab that PrefabLibrary holds under the
/// popup's class name (the clone gets the popup component when the prefab lacks it). It finds its
/// labels and buttons among its children by name; a child "CloseButton" always closes it. Close
/// destroys the popup, then runs the close callback it was shown with. When the prefab is missing
/// the error is logged and the close callback runs on the next frame, after the caller's own work,
/// so the game goes on.
/// </summary>
public class IngamePopup : MonoBehaviour
{
	static List<IngamePopup> shownPopups = new List<IngamePopup>();

	protected Action onClose;

	bool pauseGame;

	bool closed;

	/// <summary>
	/// True while any popup is open. Popups destroyed by a scene load no longer count.
	/// </summary>
	public static bool PopupsShown()
	{
		shownPopups.RemoveAll(delegate(IngamePopup popup) { return popup == null; });
		return shownPopups.Count > 0;
	}

	public static T Show<T>(Action onClose) where T : IngamePopup
	{
		return Show<T>(typeof(T).Name, onClose, false);
	}

	/// <summary>
	/// With pauseGame the game is paused (GlobalLogic.Pause) until the popup goes away. Returns null
	/// when the prefab is missing.
	/// </summary>
	public static T Show<T>(string prefabName, Action onClose, bool pauseGame) where T : IngamePopup
	{
		GameObject prefab = PrefabLibrary.Get(prefabName);
		if (prefab == null)
		{
			Debug.LogError("Popup prefab not found in PrefabLibrary: " + prefabName);
			if (onClose != null)
			{
				UIUtils.SetTimeout(onClose, 0);
			}
			return null;
		}
		GameObject go = (GameObject)Object.Instantiate(prefab);
		go.name = prefabName;
		NGUITools.SetActive(go, true);
		T popup = go.GetComponent<T>();
		if (popup == null)
		{
			popup = go.AddComponent<T>();
		}
		popup.onClose = onClose;
		popup.closed = false;
		shownPopups.Add(popup);
		if (pauseGame)
		{
			popup.pauseGame = true;
			GlobalLogic.Pause();
		}
		SetClick(popup.transform, "CloseButton", popup.Close);
		Debug.Log("Popup shown: " + prefabName);
		return popup;
	}

	/// <summary>
	/// Runs once: later calls do nothing.
	/// </summary>
	public void Close()
	{
		if (closed)
		{
			return;
		}
		closed = true;
		Release();
		Destroy(gameObject);
		Action callback = onClose;
		onClose = null;
		if (callback != null)
		{
			callback();
		}
	}

	void OnDestroy()
	{
		// A scene load destroys the popup without Close: it stops counting and releases its
		// pause, but its callback does not run.
		closed = true;
		Release();
	}

	void Release()
	{
		shownPopups.Remove(this);
		if (pauseGame)
		{
			pauseGame = false;
			GlobalLogic.Unpause();
		}
	}

	/// <summary>
	/// The first child of root (at any depth, inactive ones too) with that name, or null.
	/// </summary>
	public static Transform FindChild(Transform root, string childName)
	{
		foreach (Transform child in root.GetComponentsInChildren<Transform>(true))
		{
			if (child != root && child.name == childName)
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Shows a bonus's reward in the popup T; its "OkButton" closes it, and closing runs collect (if
	/// any), then onClose.
	/// </summary>
	protected static void ShowReward<T>(BonusResponse bonus, Action collect, Action onClose) where T : IngamePopup
	{
		T popup = Show<T>(delegate
		{
			if (collect != null)
			{
				collect();
			}
			if (onClose != null)
			{
				onClose();
			}
		});
		if (popup == null)
		{
			return;
		}
		// The text of the amount's form ("RewardLIFE1" for one life), as GetUnits picks it.
		SetLabel(popup.transform, "Text", string.Format(LanguageUtils.GetUnits(bonus.amount, "Reward" + bonus.rewardType, "{1}"), bonus.amount));
		SetClick(popup.transform, "OkButton", popup.Close);
		SetShareButtons(popup.transform, bonus);
	}

	/// <summary>
	/// Hands the popup's "ShareButton" and "FacebookShareButton" to Share.ChooseShareButton, which
	/// shows the one that fits the partner (or none); a click on it shares the bonus.
	/// </summary>
	protected static void SetShareButtons(Transform root, BonusResponse bonus)
	{
		Share.ChooseShareButton(delegate { Share.ShareBonus(bonus, false); }, FindChild(root, "ShareButton").GetComponent<UIButton>(), FindChild(root, "FacebookShareButton").GetComponent<UIButton>());
	}

	public static void SetLabel(Transform root, string childName, string text)
	{
		Transform child = FindChild(root, childName);
		UILabel label = child != null ? child.GetComponent<UILabel>() : null;
		if (label == null)
		{
			Debug.LogWarning(root.name + ": no label " + childName);
			return;
		}
		label.text = text;
	}

	/// <summary>
	/// A click on the child runs the action. False when root has no such child.
	/// </summary>
	public static bool SetClick(Transform root, string childName, Action action)
	{
		Transform child = FindChild(root, childName);
		if (child == null)
		{
			return false;
		}
		UIEventListener.Get(child.gameObject).onClick = delegate(GameObject go)
		{
			action();
		};
		return true;
	}

	public static void SetChildActive(Transform root, string childName, bool state)
	{
		Transform child = FindChild(root, childName);
		if (child != null)
		{
			NGUITools.SetActive(child.gameObject, state);
		}
	}
}
