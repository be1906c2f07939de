// Stand-in for NGUI's tweens (UITweener, TweenPosition), run on game time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	float mFactor;

	// Moves the factor on by the frame's time; at 1 the tween stops itself.
	protected void Update()
	{
		// This uses scaled Time.deltaTime and a linear factor, while NGUI tweens ignore the time
		// scale by default and follow an animation curve.
		mFactor = duration > 0f ? Mathf.Min(1f, mFactor + Time.deltaTime / duration) : 1f;
		OnUpdate(mFactor);
		if (mFactor >= 1f) enabled = false;
	}

	protected abstract void OnUpdate(float factor);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.enabled = true;
		return comp;
	}

	protected static T Finish<T>(T comp) where T : UITweener
	{
		if (comp.duration <= 0f) { comp.OnUpdate(1f); comp.enabled = false; }
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = factor >= 1f ? to : from + (to - from) * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return Finish(comp);
	}
}
