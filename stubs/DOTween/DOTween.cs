// Stand-in for DOTween's DG.Tweening core (DOTween.To/Sequence, Tween, Sequence, the enums): tweens advance in the engine's simulated frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Tweens sit in a static list that the engine's onTweenUpdate event advances by
	/// Time.deltaTime, and a sequence advances the tweens inserted in it itself. Unlike DOTween,
	/// the enums hold only a few members, so their numeric values differ (DOTween's Ease begins
	/// with Unset), and DOTween.To returns a plain Tween rather than a TweenerCore.
	/// </summary>
	public delegate T TweenGetter<T>();
	public delegate void TweenSetter<T>(T x);

	// OutQuad is the default ease.
	public enum Ease { Linear, OutQuad, InCubic, OutSine, OutCubic, OutCirc, OutBack, OutElastic, OutBounce }
	public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
	public enum PathType { Linear }
	public enum PathMode { Sidescroller2D }

	public static class DOTween
	{
		static readonly List<Tween> playing = new List<Tween>();
		static float last_time;

		public static Tween To(TweenGetter<float> getter, TweenSetter<float> setter, float endValue, float duration)
		{
			return Make(null, getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
		}

		public static Tween To(TweenGetter<int> getter, TweenSetter<int> setter, int endValue, float duration)
		{
			return Make(null, getter, setter, endValue, duration, (a, b, k) => (int)Math.Round(a + (b - a) * (double)k));
		}

		public static Tween To(TweenGetter<Vector2> getter, TweenSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return Make(null, getter, setter, endValue, duration, Lerp);
		}

		public static Tween To(TweenGetter<Vector3> getter, TweenSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Make(null, getter, setter, endValue, duration, Lerp);
		}

		public static Tween To(TweenGetter<Color> getter, TweenSetter<Color> setter, Color endValue, float duration)
		{
			return Make(null, getter, setter, endValue, duration,
				(a, b, k) => new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k));
		}

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		internal static Vector2 Lerp(Vector2 a, Vector2 b, float k)
		{
			return new Vector2(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k);
		}

		internal static Vector3 Lerp(Vector3 a, Vector3 b, float k)
		{
			return new Vector3(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k, a.z + (b.z - a.z) * k);
		}

		// The start value is read when the tween starts; the last step sets exactly the end value.
		internal static Tween Make<T>(UnityEngine.Object target, TweenGetter<T> getter, TweenSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
		{
			T start = default(T);
			return Add(new Tween(target, duration, () => start = getter(), k => setter(k == 1f ? end : lerp(start, end, k))));
		}

		internal static T Add<T>(T tween) where T : Tween
		{
			Hook();
			playing.Add(tween);
			return tween;
		}

		static void Hook()
		{
			// Engine.Reset sets the time back: tweens of the earlier run are dropped.
			if (Time.time < last_time)
				playing.Clear();
			last_time = Time.time;
			Engine.onTweenUpdate -= Update;
			Engine.onTweenUpdate += Update;
		}

		static void Update()
		{
			Hook();
			float dt = Time.deltaTime;
			foreach (Tween t in playing.ToArray())
			{
				if (t.killed || t.owner != null || t.paused)
					continue;
				try
				{
					t.Goto(t.position + dt);
				}
				catch (Exception e)
				{
					Debug.LogWarning("DOTween: tween killed after an error: " + e);
					t.killed = true;
				}
			}
			playing.RemoveAll(t => t.killed || t.owner != null);
		}

		internal static void Fire(Action callback)
		{
			if (callback == null)
				return;
			try
			{
				callback();
			}
			catch (Exception e)
			{
				Debug.LogWarning("DOTween: error in a tween callback: " + e);
			}
		}
	}

	public class Tween
	{
		readonly UnityEngine.Object target;
		readonly bool has_target;
		readonly Action begin;          // reads the start value
		readonly Action<float> apply;   // eased progress to value; 1 sets the end value
		internal float duration, delay, position;
		internal Ease ease = Ease.OutQuad;
		internal float overshoot = 1.70158f, period;
		internal Action on_complete, on_kill;
		internal bool started, paused, killed;
		internal Sequence owner;

		internal Tween(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
		{
			this.target = target;
			has_target = (object)target != null;
			this.duration = duration;
			this.begin = begin;
			this.apply = apply;
		}

		internal bool TargetGone
		{
			get { return has_target && target == null; }
		}

		// Moves to `time` seconds after the tween began playing (delay included).
		internal virtual void Goto(float time)
		{
			if (killed)
				return;
			if (TargetGone)
			{
				killed = true;
				return;
			}
			position = time;
			if (position < delay)
				return;
			if (!started)
			{
				started = true;
				begin();
			}
			float t = position - delay;
			if (t < duration)
				apply(Eases.Evaluate(ease, t / duration, overshoot, period));
			else
				Finish();
		}

		internal virtual void Finish()
		{
			if (TargetGone)
			{
				killed = true;
				return;
			}
			if (!started)
			{
				started = true;
				begin();
			}
			apply(1f);
			killed = true;
			DOTween.Fire(on_complete);
			DOTween.Fire(on_kill);
		}

		internal virtual void DoKill(bool complete)
		{
			if (killed)
				return;
			if (complete)
			{
				Finish();
				return;
			}
			killed = true;
			DOTween.Fire(on_kill);
		}
	}

	/// <summary>
	/// SetEase has no effect on this Sequence, which finishes once all its children are killed,
	/// unlike DOTween's, which eases its whole timeline and finishes at the end of its duration.
	/// </summary>
	public class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> children = new List<KeyValuePair<float, Tween>>();

		internal Sequence() : base(null, 0f, null, null)
		{
		}

		public Sequence Insert(float atPosition, Tween t)
		{
			if (t != null)
			{
				t.owner = this;
				children.Add(new KeyValuePair<float, Tween>(atPosition, t));
			}
			return this;
		}

		internal override void Goto(float time)
		{
			if (killed)
				return;
			position = time;
			if (position < delay)
				return;
			bool done = true;
			foreach (var child in children.ToArray())
			{
				float local = position - delay - child.Key;
				if (!child.Value.killed && local >= 0f)
					child.Value.Goto(local);
				done &= child.Value.killed;
			}
			if (done && !killed)
			{
				killed = true;
				DOTween.Fire(on_complete);
				DOTween.Fire(on_kill);
			}
		}

		internal override void Finish()
		{
			foreach (var child in children.ToArray())
				child.Value.DoKill(true);
			killed = true;
			DOTween.Fire(on_complete);
			DOTween.Fire(on_kill);
		}

		internal override void DoKill(bool complete)
		{
			if (!killed && !complete)
				foreach (var child in children.ToArray())
					child.Value.DoKill(false);
			base.DoKill(complete);
		}
	}

	static class Eases
	{
		internal static float Evaluate(Ease ease, float t, float overshoot, float period)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InCubic: return t * t * t;
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.OutCubic: t -= 1; return t * t * t + 1;
				case Ease.OutCirc: t -= 1; return (float)Math.Sqrt(1 - t * t);
				case Ease.OutBack: t -= 1; return t * t * ((overshoot + 1) * t + overshoot) + 1;
				case Ease.OutElastic: return OutElastic(t, overshoot, period);
				case Ease.OutBounce: return OutBounce(t);
				default: return 1 - (1 - t) * (1 - t);
			}
		}

		// Amplitude a and period p (in units of the duration, 0.3 when unset).
		static float OutElastic(float t, float a, float p)
		{
			if (t <= 0f || t >= 1f)
				return t <= 0f ? 0f : 1f;
			if (p <= 0f)
				p = 0.3f;
			double s;
			if (a < 1f)
			{
				a = 1f;
				s = p / 4;
			}
			else
				s = p / (2 * Math.PI) * Math.Asin(1 / a);
			return (float)(a * Math.Pow(2, -10 * t) * Math.Sin((t - s) * (2 * Math.PI) / p) + 1);
		}

		static float OutBounce(float t)
		{
			if (t < 1 / 2.75f)
				return 7.5625f * t * t;
			if (t < 2 / 2.75f)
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
	}
}
