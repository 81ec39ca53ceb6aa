// Stand-in for DOTween (DG.Tweening): tweens advance with the simulated frames and set their end value;
// ease curves are not drawn (linear), loops and yoyo are kept, callbacks fire as in DOTween.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum Ease { Linear, InOutSine, OutQuad, InQuad }
	public enum LoopType { Restart, Yoyo }
	public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }
	public delegate void TweenCallback();

	public class Tween
	{
		internal UnityEngine.Object target;
		internal float duration, elapsed, delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal Action<float> apply;
		internal TweenCallback onComplete, onUpdate;
		internal bool killed;

		internal void Advance(float dt)
		{
			if (!target) { killed = true; return; }
			if (delay > 0) { delay -= dt; return; }
			elapsed += dt;
			float total = duration * loops;
			float e = Math.Min(elapsed, total);
			int loop = duration <= 0 ? loops - 1 : Math.Min((int)(e / duration), loops - 1);
			float t = duration <= 0 ? 1f : Mathf.Clamp01((e - loop * duration) / duration);
			if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
			apply(t);
			onUpdate?.Invoke();
			if (elapsed >= total) { killed = true; onComplete?.Invoke(); }
		}
	}

	public class Tweener : Tween { }

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static bool hooked;

		internal static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
		{
			if (!hooked)
			{
				hooked = true;
				Engine.FrameHooks += Update;
				Engine.Resetting += () => tweens.Clear();
			}
			var tw = new Tweener { target = target, duration = duration, apply = apply };
			tweens.Add(tw);
			return tw;
		}

		static void Update()
		{
			foreach (var tw in tweens.ToList()) if (!tw.killed) tw.Advance(Time.deltaTime);
			tweens.RemoveAll(tw => tw.killed);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = Math.Max(1, loops); t.loopType = loopType; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = target.localPosition;
			bool started = false;
			return DOTween.Add(target, duration, t => { if (!started) { from = target.localPosition; started = true; } target.localPosition = Vector3.Lerp(from, endValue, t); });
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			Color from = target.color;
			return DOTween.Add(target, duration, t => target.color = Color.Lerp(from, endValue, t));
		}

		public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled, ScrambleMode scrambleMode, string scrambleChars)
		{
			return DOTween.Add(target, duration, t => target.text = endValue.Substring(0, (int)Math.Round(endValue.Length * t)));
		}
	}

	/// <summary>A tween set up on an object in the editor; here restarting only counts the restarts.</summary>
	public class DOTweenAnimation : MonoBehaviour
	{
		public string id = string.Empty;
		public int restarts;
		public void DORestart() { restarts++; }
		public void DORestartById(string id) { if (this.id == id) restarts++; }
	}
}
