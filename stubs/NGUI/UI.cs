// Stand-in for NGUI (the UI library): event delegates, NGUITools, widgets, labels, sprites,
// buttons, event listeners, progress and scroll bars. They keep their state (text, sprite name,
// colour, value) so that a dump can show it; nothing is drawn.
// The host clicks by sending OnClick to an object, presses with OnPress(bool) and drags a bar by
// setting its value, which runs the bar's onChange list with UIProgressBar.current set.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public Callback callback;
	public bool oneShot;

	public EventDelegate(Callback callback, bool oneShot)
	{
		this.callback = callback;
		this.oneShot = oneShot;
	}

	public void Execute()
	{
		if (callback != null) callback();
	}

	/// Replaces the list's delegates with this callback.
	public static void Set(List<EventDelegate> list, Callback callback) { Set(list, callback, false); }

	public static void Set(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return;
		list.Clear();
		list.Add(new EventDelegate(callback, oneShot));
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		if (list != null) list.Add(new EventDelegate(callback, false));
	}

	/// Runs every delegate of the list in order; one-shot ones are removed once run.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d.oneShot) list.Remove(d);
			d.Execute();
		}
	}
}

public static class NGUITools
{
	/// Clones the prefab under the parent, at the parent's origin.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void DestroyImmediate(Object obj)
	{
		if (obj != null) Object.DestroyImmediate(obj);
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool isEnabled = true;

	void OnClick()
	{
		if (enabled && isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null) onPress(gameObject, isPressed);
	}

	/// The object's listener, added when it has none.
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIProgressBar : MonoBehaviour
{
	/// The bar whose onChange list is running.
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue;

	/// From 0 to 1; a change runs onChange, as a drag does.
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			UIProgressBar previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = previous;
			}
		}
	}
}

public class UIScrollBar : UIProgressBar
{
	/// The visible part of the content, from 0 to 1.
	public float barSize = 1f;
}
