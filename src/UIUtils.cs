using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Small GUI helpers. Delayed and animated work runs as coroutines on a hidden object of the
/// current scene, made on first use, so it ends with the scene (the map's invite offer is tried
/// again on the next load when the map is left within its delay).
/// </summary>
public class UIUtils : MonoBehaviour
{
	static UIUtils instance;

	static UIUtils GetInstance()
	{
		if (instance == null)
		{
			instance = new GameObject("UIUtils").AddComponent<UIUtils>();
		}
		return instance;
	}

	/// <summary>
	/// Runs the action after that many milliseconds of game time; 0 or less means the next frame.
	/// </summary>
	public static void SetTimeout(Action action, int milliseconds)
	{
		if (action == null)
		{
			return;
		}
		GetInstance().StartCoroutine(RunLater(action, milliseconds));
	}

	static IEnumerator RunLater(Action action, int milliseconds)
	{
		if (milliseconds > 0)
		{
			yield return new WaitForSeconds(milliseconds / 1000f);
		}
		else
		{
			yield return null;
		}
		action();
	}

	/// <summary>
	/// Switches the NGUI buttons under the transform (inactive ones too) and the transform's own
	/// colliders on or off, so a disabled control takes no clicks.
	/// </summary>
	public static void SetEnabled(Transform target, bool enabled)
	{
		if (target == null)
		{
			return;
		}
		foreach (UIButton button in target.GetComponentsInChildren<UIButton>(true))
		{
			button.isEnabled = enabled;
		}
		Collider collider = target.GetComponent<Collider>();
		if (collider != null)
		{
			collider.enabled = enabled;
		}
		Collider2D collider2d = target.GetComponent<Collider2D>();
		if (collider2d != null)
		{
			collider2d.enabled = enabled;
		}
	}

	/// <summary>
	/// A copy of the object grows to scale times its size and fades out over duration seconds,
	/// then is destroyed; the object itself does not change. For example (icon, 2, 0.5f) doubles
	/// the ghost in half a second.
	/// </summary>
	public static void AnimateGhost(GameObject target, float scale, float duration)
	{
		if (target == null)
		{
			return;
		}
		Transform parent = target.transform.parent;
		GameObject ghost = parent != null ? NGUITools.AddChild(parent.gameObject, target) : (GameObject)Object.Instantiate(target);
		ghost.name = target.name + "Ghost";
		ghost.transform.localPosition = target.transform.localPosition;
		ghost.transform.localScale = target.transform.localScale;
		GetInstance().StartCoroutine(Ghost(ghost, target.transform.localScale, target.transform.localScale * scale, duration));
	}

	static IEnumerator Ghost(GameObject ghost, Vector3 from, Vector3 to, float duration)
	{
		UIWidget[] widgets = ghost.GetComponentsInChildren<UIWidget>(true);
		float passed = 0f;
		while (passed < duration && ghost != null)
		{
			passed += Time.deltaTime;
			float t = duration > 0f ? Mathf.Clamp01(passed / duration) : 1f;
			ghost.transform.localScale = Vector3.Lerp(from, to, t);
			foreach (UIWidget widget in widgets)
			{
				widget.alpha = 1f - t;
			}
			yield return null;
		}
		if (ghost != null)
		{
			Destroy(ghost);
		}
	}
}
