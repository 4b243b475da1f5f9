using UnityEngine;
using DG.Tweening;

/// <summary>
/// A bar of the in-game HUD (score or multiplier). The fill, if set, is scaled along x to show the
/// value between minValue and maxValue.
/// </summary>
public class ScoreBar : MonoBehaviour
{
	public float maxValue = 1;
	public float minValue = 0;
	public RectTransform fill;
	public float slide_offset = 200f;
	public float slide_duration = 0.25f;

	private float _value;
	private float home_y;
	private Tween slide_tween;
	private Tween pulse_tween;

	public float value
	{
		get { return _value; }
		set
		{
			_value = Mathf.Max(minValue, Mathf.Min(maxValue, value));
			if (fill)
				fill.localScale = new Vector3(maxValue > minValue ? (_value - minValue) / (maxValue - minValue) : 0, 1, 1);
		}
	}

	void Awake()
	{
		home_y = transform.localPosition.y;
	}

	public void SlideOutOfScreen()
	{
		slide_tween.Kill();
		slide_tween = transform.DOLocalMoveY(home_y + slide_offset, slide_duration);
	}

	public void SlideIntoScreen()
	{
		slide_tween.Kill();
		slide_tween = transform.DOLocalMoveY(home_y, slide_duration);
	}

	public void PulseToMini()
	{
		pulse_tween.Kill();
		transform.localScale = Vector3.one;
		pulse_tween = transform.DOScale(0.85f, 0.1f).OnComplete(() =>
		{
			pulse_tween = transform.DOScale(1f, 0.15f).SetEase(Ease.OutBack);
		});
	}
}
