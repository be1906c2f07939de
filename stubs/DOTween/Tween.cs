// Stand-in for DOTween's tweens (Tween, Tweener, TweenerCore, Ease, callbacks, getters/setters, plug-in options).
using System;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { InQuad, OutQuad, InBack, OutBack, OutElastic }

	public abstract class Tween
	{
		public object id;
		public object target;
		internal float delay, duration, elapsed;
		internal Ease ease = Ease.OutQuad;
		internal AnimationCurve curve;
		internal TweenCallback onComplete;
		internal bool active = true;
		bool started;

		// Reads the start value (when the delay is over).
		internal abstract void Startup();

		// Sets the value at eased progress k (0 = start, 1 = end exactly; may overshoot in between).
		internal abstract void Apply(float k);

		// A killed tween calls OnComplete only when complete is true.
		public void Kill(bool complete = false)
		{
			if (complete) Complete();
			active = false;
		}

		// Jumps to the end value and calls OnComplete.
		public void Complete()
		{
			if (!active) return;
			if (!started) { started = true; Startup(); }
			Apply(1f);
			active = false;
			if (onComplete != null) onComplete();
		}

		// One frame: the delay first, then the value over the duration with the ease.
		internal void Advance(float deltaTime)
		{
			if (target is UnityEngine.Object destroyed && destroyed == null) { active = false; return; }
			elapsed += deltaTime;
			if (elapsed < delay) return;
			if (!started) { started = true; Startup(); }
			float time = elapsed - delay;
			if (duration <= 0f || time >= duration) { Complete(); return; }
			float p = time / duration;
			Apply(curve != null ? curve.Evaluate(p) : DOTween.Evaluate(ease, p));
		}
	}

	public abstract class Tweener : Tween
	{
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		internal DOGetter<T1> getter;
		internal DOSetter<T1> setter;
		internal T1 startValue;
		internal T2 endValue;
		internal Func<T1, T2, float, T1> lerp;

		internal override void Startup() { startValue = getter(); }

		internal override void Apply(float k) { setter(lerp(startValue, endValue, k)); }
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions { }
	public struct ColorOptions { }
	public struct VectorOptions { }
}
