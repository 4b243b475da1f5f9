// Stand-in for DOTween's shortcut extensions (DOScale, DOLocalMove*, DORotate, DOLocalPath, DOSizeDelta, DOFade) on the engine and TMPro types.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>
	/// Each shortcut reads its start value when the tween starts and records its target, so
	/// destroying that target kills the tween. Unlike DOTween, RotateMode.LocalAxisAdd here adds
	/// the given Euler angles to the world eulerAngles, easing each angle on its own, instead of
	/// rotating about the transform's local axes, and every shortcut returns a plain Tween rather
	/// than a Tweener.
	/// </summary>
	public static class ShortcutExtensions
	{
		public static Tween DOScale(this Transform t, float endValue, float duration)
		{
			return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tween DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return DOTween.Make(t, () => t.localScale, x => t.localScale = x, endValue, duration, DOTween.Lerp);
		}

		public static Tween DOLocalMove(this Transform t, Vector3 endValue, float duration)
		{
			return DOTween.Make(t, () => t.localPosition, x => t.localPosition = x, endValue, duration, DOTween.Lerp);
		}

		public static Tween DOLocalMoveX(this Transform t, float endValue, float duration)
		{
			return DOTween.Make(t, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration, LerpFloat);
		}

		public static Tween DOLocalMoveY(this Transform t, float endValue, float duration)
		{
			return DOTween.Make(t, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration, LerpFloat);
		}

		// Fast takes the shortest way to the end angles; FastBeyond360 goes from the start angles to the end
		// angles as given; LocalAxisAdd adds the angles to the start.
		public static Tween DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 start = Vector3.zero, delta = Vector3.zero;
			return DOTween.Add(new Tween(t, duration,
				() =>
				{
					start = t.eulerAngles;
					if (mode == RotateMode.LocalAxisAdd)
						delta = endValue;
					else if (mode == RotateMode.FastBeyond360)
						delta = new Vector3(endValue.x - start.x, endValue.y - start.y, endValue.z - start.z);
					else
						delta = new Vector3(Shortest(start.x, endValue.x), Shortest(start.y, endValue.y), Shortest(start.z, endValue.z));
				},
				k => t.eulerAngles = (k == 1f && mode != RotateMode.LocalAxisAdd) ? endValue
					: new Vector3(start.x + delta.x * k, start.y + delta.y * k, start.z + delta.z * k)));
		}

		// Straight segments from the current local position through the waypoints, at an even speed.
		public static Tween DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
		{
			Vector3[] points = null;
			float[] lengths = null;
			return DOTween.Add(new Tween(t, duration,
				() =>
				{
					points = new Vector3[path.Length + 1];
					points[0] = t.localPosition;
					Array.Copy(path, 0, points, 1, path.Length);
					lengths = new float[points.Length];
					for (int i = 1; i < points.Length; i++)
						lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
				},
				k => t.localPosition = PathPoint(points, lengths, k)));
		}

		public static Tween DOSizeDelta(this RectTransform t, Vector2 endValue, float duration)
		{
			return DOTween.Make(t, () => t.sizeDelta, x => t.sizeDelta = x, endValue, duration, DOTween.Lerp);
		}

		// Image, TextMeshProUGUI and TextMeshPro.
		public static Tween DOFade(this Graphic target, float endValue, float duration)
		{
			return DOTween.Make(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, LerpFloat);
		}

		public static Tween DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return DOTween.Make(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, LerpFloat);
		}

		public static Tween DOFade(this Material target, float endValue, float duration)
		{
			return DOTween.Make(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, LerpFloat);
		}

		public static Tween DOFade(this AudioSource target, float endValue, float duration)
		{
			return DOTween.Make(target, () => target.volume, v => target.volume = v, endValue, duration, LerpFloat);
		}

		static float LerpFloat(float a, float b, float k)
		{
			return a + (b - a) * k;
		}

		static float Shortest(float from, float to)
		{
			float d = (to - from) % 360f;
			if (d > 180f)
				d -= 360f;
			else if (d <= -180f)
				d += 360f;
			return d;
		}

		static Vector3 PathPoint(Vector3[] points, float[] lengths, float k)
		{
			float total = lengths[lengths.Length - 1];
			if (k >= 1f || total <= 0f)
				return points[points.Length - 1];
			float d = Math.Max(k, 0f) * total;
			int i = 1;
			while (i < points.Length - 1 && lengths[i] < d)
				i++;
			float seg = lengths[i] - lengths[i - 1];
			return DOTween.Lerp(points[i - 1], points[i], seg > 0f ? (d - lengths[i - 1]) / seg : 1f);
		}
	}
}
