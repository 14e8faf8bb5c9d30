// Stand-in for DOTween: the tweens the game starts, moved each frame by the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Only two eases exist in this stub; DOTween's Ease enum has many more, such as Linear and the
	/// sine and cubic curves.
	/// </summary>
	public enum Ease { InQuad, OutQuad }

	public class Tweener
	{
		internal UnityEngine.Object target;
		internal float duration, elapsed;
		internal Action<float> apply;
		internal Ease ease = Ease.OutQuad;
		Action onComplete;

		public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
		public Tweener OnComplete(Action action) { onComplete = action; return this; }
		public void Kill() => DOTween.tweens.Remove(this);

		internal void Tick(float deltaTime)
		{
			if (!target) { Kill(); return; }
			elapsed += deltaTime;
			float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
			apply(ease == Ease.InQuad ? t * t : t * (2 - t));
			if (t < 1) return;
			Kill();
			onComplete?.Invoke();
		}
	}

	public static class DOTween
	{
		internal static List<Tweener> tweens = new List<Tweener>();

		internal static void Tick(float deltaTime)
		{
			foreach (var t in tweens.ToList())
				if (tweens.Contains(t)) t.Tick(deltaTime);
		}

		internal static Tweener To(UnityEngine.Object target, float duration, Action<float> apply)
		{
			var t = new Tweener { target = target, duration = duration, apply = apply };
			tweens.Add(t);
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			float start = target.alpha;
			return DOTween.To(target, duration, t => target.alpha = start + (endValue - start) * t);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			var start = target.localPosition;
			return DOTween.To(target, duration, t => target.localPosition = Lerp(start, endValue, t));
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			var start = target.localPosition;
			return DOTween.To(target, duration, t => target.localPosition = Lerp(start, new Vector3(endValue, start.y, start.z), t));
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
		{
			Vector2 start = target.anchoredPosition;
			return DOTween.To(target, duration, t => target.anchoredPosition = Lerp(start, endValue, t));
		}
	}
}
