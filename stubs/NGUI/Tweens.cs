// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale): a tween eases its value from
// `from` to `to` over `duration` seconds of game time (Time.deltaTime), one step per Update; a Once
// tween then applies the end value, disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	/// The tween whose onFinished list is running.
	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	float direction = 1f;

	protected abstract void OnUpdate(float eased);

	/// Applies the value at factor t (0 start, 1 end) through the easing method.
	public void Sample(float t)
	{
		OnUpdate(Ease(method, Mathf.Clamp01(t)));
	}

	void Update()
	{
		factor += (duration > 0f ? Time.deltaTime / duration : 1f) * direction;
		if (style == Style.Once)
		{
			// The small margin absorbs the rounding of summed frame times.
			if (factor < 0.9999f)
			{
				Sample(factor);
				return;
			}
			factor = 1f;
			Sample(1f);
			enabled = false;
			UITweener previous = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = previous;
			return;
		}
		if (style == Style.Loop && factor > 1f) factor -= Mathf.Floor(factor);
		if (style == Style.PingPong && factor > 1f)
		{
			factor = Mathf.Clamp01(2f - factor);
			direction = -1f;
		}
		else if (style == Style.PingPong && factor < 0f)
		{
			factor = Mathf.Clamp01(-factor);
			direction = 1f;
		}
		Sample(factor);
	}

	static float Ease(Method m, float t)
	{
		switch (m)
		{
			case Method.EaseIn: return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - t));
			case Method.EaseOut: return Mathf.Sin(0.5f * Mathf.PI * t);
			case Method.EaseInOut: return t - Mathf.Sin(2f * Mathf.PI * t) / (2f * Mathf.PI);
			case Method.BounceIn: return 1f - Bounce(1f - t);
			case Method.BounceOut: return Bounce(t);
		}
		return t;
	}

	static float Bounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	/// The object's tween of type T (added when missing), restarted as a linear Once tween with no
	/// onFinished. The caller then sets from/to and calls ApplyIfInstant.
	protected static T Prepare<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.duration = duration;
		tween.method = Method.Linear;
		tween.style = Style.Once;
		tween.onFinished.Clear();
		tween.factor = 0f;
		tween.direction = 1f;
		tween.enabled = true;
		return tween;
	}

	/// A duration of 0 or less applies the end value at once.
	protected void ApplyIfInstant()
	{
		if (duration > 0f) return;
		factor = 1f;
		Sample(1f);
		enabled = false;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set
		{
			if (worldSpace) transform.position = value;
			else transform.localPosition = value;
		}
	}

	protected override void OnUpdate(float eased)
	{
		value = from + (to - from) * eased;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) { return Begin(go, duration, pos, false); }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		TweenPosition tween = Prepare<TweenPosition>(go, duration);
		tween.worldSpace = worldSpace;
		tween.from = tween.value;
		tween.to = pos;
		tween.ApplyIfInstant();
		return tween;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float eased)
	{
		transform.localScale = from + (to - from) * eased;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Prepare<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		tween.ApplyIfInstant();
		return tween;
	}
}
