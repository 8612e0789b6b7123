// Stand-in for iTween, the tweening library: MoveTo and ScaleTo add a tween component that moves or
// scales its object evenly over the given time, frame by frame, then sends the "oncomplete" message;
// Stop cancels the tweens of an object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string type;
	Hashtable args;
	Vector3 from;
	Vector3 to;
	float time;
	float elapsed;
	bool local;
	bool stopped;

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Hashtable args = new Hashtable();
		args["position"] = position;
		args["time"] = time;
		MoveTo(target, args);
	}

	/// Keys: position, time, islocal, oncomplete, oncompleteparams, oncompletetarget.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "position", args);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Hashtable args = new Hashtable();
		args["scale"] = scale;
		args["time"] = time;
		ScaleTo(target, args);
	}

	/// Keys: scale, time, oncomplete, oncompleteparams, oncompletetarget.
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, "scale", args);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Cancel();
		}
	}

	static void Launch(GameObject target, string type, Hashtable args)
	{
		// A new tween of a kind replaces the running one of that kind.
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.type == type) old.Cancel();
		}
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.args = args;
		tween.local = args.ContainsKey("islocal") && (bool)args["islocal"];
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.from = tween.Value;
		tween.to = (Vector3)args[type];
	}

	Vector3 Value
	{
		get
		{
			if (type == "scale") return transform.localScale;
			return local ? transform.localPosition : transform.position;
		}
		set
		{
			if (type == "scale") transform.localScale = value;
			else if (local) transform.localPosition = value;
			else transform.position = value;
		}
	}

	void Update()
	{
		if (stopped) return;
		elapsed += Time.deltaTime;
		float t = time > 0 ? elapsed / time : 1f;
		Value = Vector3.Lerp(from, to, t);
		if (t < 1f) return;
		Cancel();
		if (args.ContainsKey("oncomplete"))
		{
			GameObject receiver = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
			receiver.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	void Cancel()
	{
		stopped = true;
		enabled = false;
		Destroy(this);
	}
}
