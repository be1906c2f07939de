// Stand-in for DOTween's DOTween class, its settings extensions and Transform shortcuts (run on game time).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenComponent runner;

		/// <summary>
		/// Takes no options and returns nothing here, while DOTween.Init accepts recycling,
		/// safe-mode and log settings and returns an object for further setup.
		/// </summary>
		public static void Init() { Live(true); }

		// The running tweens; a new runner (first use, or after the engine was reset) starts with none.
		static List<Tween> Live(bool createRunner)
		{
			if (runner == null)
			{
				tweens.Clear();
				// This runner object is not marked DontDestroyOnLoad, unlike DOTween's own
				// "[DOTween]" object, so a scene change destroys it and the next call starts over
				// with no tweens.
				if (createRunner) runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
			}
			return tweens;
		}

		static TweenerCore<T1, T2, TOptions> Add<T1, T2, TOptions>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp) where TOptions : struct
		{
			TweenerCore<T1, T2, TOptions> tween = new TweenerCore<T1, T2, TOptions> { getter = getter, setter = setter, endValue = endValue, duration = duration, lerp = lerp };
			Live(true).Add(tween);
			return tween;
		}

		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add<float, float, FloatOptions>(getter, setter, endValue, duration, (s, e, k) => k == 1f ? e : s + (e - s) * k);
		}

		public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return Add<Color, Color, ColorOptions>(getter, setter, endValue, duration, (s, e, k) => k == 1f ? e
				: new Color(s.r + (e.r - s.r) * k, s.g + (e.g - s.g) * k, s.b + (e.b - s.b) * k, s.a + (e.a - s.a) * k));
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Add<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, (s, e, k) => k == 1f ? e
				: new Vector3(s.x + (e.x - s.x) * k, s.y + (e.y - s.y) * k, s.z + (e.z - s.z) * k));
		}

		// Tweens only the alpha of the colour; r, g and b stay what they were at the start.
		public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return Add<Color, Color, ColorOptions>(getter, setter, new Color(0f, 0f, 0f, endValue), duration,
				(s, e, k) => new Color(s.r, s.g, s.b, k == 1f ? e.a : s.a + (e.a - s.a) * k));
		}

		static bool Matches(Tween tween, object targetOrId)
		{
			return tween.active && (Equals(tween.id, targetOrId) || Equals(tween.target, targetOrId));
		}

		// Kills the tweens with this id or target; returns how many.
		public static int Kill(object targetOrId, bool complete = false)
		{
			if (targetOrId == null) return 0;
			int count = 0;
			foreach (Tween tween in Live(false).ToArray())
			{
				if (!Matches(tween, targetOrId)) continue;
				tween.Kill(complete);
				count++;
			}
			return count;
		}

		public static bool IsTweening(object targetOrId)
		{
			if (targetOrId == null) return false;
			foreach (Tween tween in Live(false)) if (Matches(tween, targetOrId)) return true;
			return false;
		}

		// One frame for every tween running when it begins; callbacks may add or kill tweens.
		internal static void Update(float deltaTime)
		{
			foreach (Tween tween in tweens.ToArray()) if (tween.active) tween.Advance(deltaTime);
			tweens.RemoveAll(tween => !tween.active);
		}

		// Eases as In and Out (mirrored) of each family.
		internal static float Evaluate(Ease ease, float t)
		{
			string name = ease.ToString();
			if (name.StartsWith("In")) return In(name.Substring(2), t);
			if (name.StartsWith("Out")) return 1f - In(name.Substring(3), 1f - t);
			return t;
		}

		static float In(string family, float t)
		{
			switch (family)
			{
				case "Quad": return t * t;
				case "Back": return t * t * (2.70158f * t - 1.70158f);
				case "Elastic": return t <= 0f || t >= 1f ? t : -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
			}
			return t;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.curve = animCurve; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
		public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	// DOTween keeps these in ShortcutExtensions; that full name is the game's own class here.
	public static class DOTweenShortcuts
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration).SetTarget(target);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return DOTween.To(() => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration).SetTarget(target);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.To(() => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration).SetTarget(target);
		}
	}
}

namespace DG.Tweening.Core
{
	// The hidden runner on "[DOTween]" that advances the tweens each frame.
	public class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(Time.deltaTime); }
	}
}
