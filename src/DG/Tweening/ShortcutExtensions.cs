/*
 * Adds DOFade to UISprite and UILabel: each returns a tweener that moves only the colour's alpha
 * to endValue over duration seconds, reading and writing the target's color property.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		#region UISprite

		public static Tweener DOFade(this UISprite target, float endValue, float duration)
		{
			return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration);
		}

		#endregion

		#region UILabel

		public static Tweener DOFade(this UILabel target, float endValue, float duration)
		{
			return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration);
		}

		#endregion
	}
}
