// Stand-in for DOTween's tween control and settings extensions (Kill, Pause, Play, SetEase, SetDelay, OnComplete, OnKill); all accept a null tween.
using System;

namespace DG.Tweening
{
	/// <summary>
	/// Pause and Play return nothing here, unlike DOTween, where both return the tween so calls can
	/// be chained.
	/// </summary>
	public static class TweenExtensions
	{
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t != null)
				t.DoKill(complete);
		}

		public static void Pause(this Tween t)
		{
			if (t != null)
				t.paused = true;
		}

		public static void Play(this Tween t)
		{
			if (t != null)
				t.paused = false;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null)
				t.ease = ease;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
		{
			if (t != null)
			{
				t.ease = ease;
				t.overshoot = overshoot;
			}
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
		{
			if (t != null)
			{
				t.ease = ease;
				t.overshoot = amplitude;
				t.period = period;
			}
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null)
				t.delay = delay;
			return t;
		}

		public static T OnComplete<T>(this T t, Action action) where T : Tween
		{
			if (t != null)
				t.on_complete = action;
			return t;
		}

		public static T OnKill<T>(this T t, Action action) where T : Tween
		{
			if (t != null)
				t.on_kill = action;
			return t;
		}
	}
}
