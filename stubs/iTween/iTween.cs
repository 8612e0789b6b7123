// Stand-in for iTween, the tweening library: MoveTo and ScaleTo add a tween component that moves or
// scales its object evenly over the given time, frame by frame; Stop cancels the tweens of an object.
using UnityEngine;

public class iTween : MonoBehaviour
{
	bool scale;
	Vector3 from;
	Vector3 to;
	float time;
	float elapsed;

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		Launch(target, false, position, time);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		Launch(target, true, scale, time);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Cancel();
		}
	}

	static void Launch(GameObject target, bool scale, Vector3 to, float time)
	{
		// A new tween of a kind replaces the running one of that kind.
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.scale == scale) old.Cancel();
		}
		iTween tween = target.AddComponent<iTween>();
		tween.scale = scale;
		tween.time = time;
		tween.from = tween.Value;
		tween.to = to;
	}

	Vector3 Value
	{
		get { return scale ? transform.localScale : transform.position; }
		set
		{
			if (scale) transform.localScale = value;
			else transform.position = value;
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = time > 0 ? elapsed / time : 1f;
		Value = Vector3.Lerp(from, to, t);
		if (t >= 1f) Cancel();
	}

	void Cancel()
	{
		enabled = false;
		Destroy(this);
	}
}
