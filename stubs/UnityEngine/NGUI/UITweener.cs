// Stands in for NGUI's tweens (IgnoreTimeScale, UITweener, TweenPosition/Alpha/Color/Scale/Rotation, SpringPanel).
using UnityEngine;

/// <summary>Keeps its own clock in real time, so it runs while the game is paused (timeScale 0).</summary>
public class IgnoreTimeScale : MonoBehaviour
{
	float mRealTime;
	float mRealDelta;
	bool mTimeStarted;

	public float realTime { get { return mRealTime; } }
	public float realTimeDelta { get { return mRealDelta; } }

	protected virtual void OnEnable ()
	{
		mTimeStarted = true;
		mRealDelta = 0f;
		mRealTime = Time.realtimeSinceStartup;
	}

	/// <summary>Advances the clock; a step is never more than one second.</summary>
	protected float UpdateRealTimeDelta ()
	{
		float rt = Time.realtimeSinceStartup;
		if (mTimeStarted)
		{
			mRealDelta = Mathf.Clamp01(rt - mRealTime);
		}
		else
		{
			mTimeStarted = true;
			mRealDelta = 0f;
		}
		mRealTime = rt;
		return mRealDelta;
	}
}

/// <summary>
/// Runs its factor from 0 to 1 (or back) over duration; at the end it samples the end value, tells
/// eventReceiver (callWhenFinished, with itself) and disables itself.
/// </summary>
[AddComponentMenu("NGUI/Tween/Tweener")]
public abstract class UITweener : IgnoreTimeScale
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public Method method = Method.Linear;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mAmountPerDelta = 1f;
	float mFactor = 0f;

	float amountPerDelta { get { return Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta); } }

	void Update ()
	{
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
		mAmountPerDelta = amountPerDelta;
		mFactor += mAmountPerDelta * delta;

		// The tween always stops at either end: this stub has no style setting, while NGUI's
		// UITweener also has Loop and PingPong styles that carry the factor on past an end instead
		// of disabling the component.
		if (mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
			// The receiver may have restarted the tween.
			if ((mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f)) enabled = false;
		}
		else Sample(mFactor, false);
	}

	public void Sample (float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
		else if (method == Method.EaseOut) val = Mathf.Sin(0.5f * Mathf.PI * val);
		else if (method == Method.EaseInOut) val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
		OnUpdate(val, isFinished);
	}

	/// <summary>Plays forward or in reverse from where the factor stands.</summary>
	public void Play (bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
	}

	/// <summary>Rewinds to the start of the current direction and samples it.</summary>
	public void Reset ()
	{
		mFactor = (mAmountPerDelta < 0f) ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate (float factor, bool isFinished);

	public static T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.enabled = true;
		return comp;
	}

	/// <summary>A zero duration lands on the end value at once.</summary>
	protected static void FinishIfInstant (UITweener comp)
	{
		if (comp.duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate (float factor, bool isFinished) { position = from * (1f - factor) + to * factor; }

	public static TweenPosition Begin (GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.position;
		comp.to = pos;
		FinishIfInstant(comp);
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate (float factor, bool isFinished) { scale = from * (1f - factor) + to * factor; }

	public static TweenScale Begin (GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.scale;
		comp.to = scale;
		FinishIfInstant(comp);
		return comp;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion rotation { get { return transform.localRotation; } set { transform.localRotation = value; } }

	protected override void OnUpdate (float factor, bool isFinished)
	{
		rotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
	}

	public static TweenRotation Begin (GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = Begin<TweenRotation>(go, duration);
		comp.from = comp.rotation.eulerAngles;
		comp.to = rot.eulerAngles;
		FinishIfInstant(comp);
		return comp;
	}
}

/// <summary>Tweens the alpha of the widget (or the panel) on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float alpha
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.alpha = value;
			else
			{
				UIPanel p = GetComponent<UIPanel>();
				if (p != null) p.alpha = value;
			}
		}
	}

	protected override void OnUpdate (float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }
}

/// <summary>Tweens the colour of the widget on its object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color color
	{
		// Only a UIWidget on the same object is read or written: with none, the getter gives white
		// and the setter does nothing. NGUI's TweenColor can also tween a renderer's material or a
		// light.
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	protected override void OnUpdate (float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

	public static TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		FinishIfInstant(comp);
		return comp;
	}
}

/// <summary>Springs a panel's position to a target, moving its clip window the other way so the view follows.</summary>
public class SpringPanel : IgnoreTimeScale
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update ()
	{
		float delta = UpdateRealTimeDelta();
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * delta));
		if ((after - target).sqrMagnitude < 0.0001f)
		{
			after = target;
			enabled = false;
		}
		t.localPosition = after;

		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
		{
			Vector3 offset = after - before;
			Vector4 cr = panel.clipRange;
			cr.x -= offset.x;
			cr.y -= offset.y;
			panel.clipRange = cr;
		}
	}

	public static SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
