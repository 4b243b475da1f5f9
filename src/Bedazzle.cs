/*
 * With the defaults, Activate spins the object 180 degrees over 0.6 s while it scales up to 1.5
 * with an overshoot in the first 0.3 s and back to zero in the last 0.3 s, then deactivates it.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Sparkle: pops up with a spin, shrinks away and hides again.
/// </summary>
public class Bedazzle : MonoBehaviour
{
	public float duration = 0.6f;
	public float size = 1.5f;

	Tween scale_tween;
	Tween spin_tween;

	public void Activate()
	{
		scale_tween.Kill();
		spin_tween.Kill();

		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		transform.localRotation = Quaternion.identity;

		spin_tween = transform.DORotate(new Vector3(0f, 0f, 180f), duration, RotateMode.LocalAxisAdd);
		// The shrink tween replaces scale_tween, so a later Activate kills whichever half is
		// running.
		scale_tween = transform.DOScale(size, duration * 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
			scale_tween = transform.DOScale(0f, duration * 0.5f).OnComplete(() => {
				scale_tween = null;
				gameObject.SetActive(false);
			});
		});
	}
}
