/*
 * Runs one pooled confetti piece. StartMoving shows it and starts a coroutine that moves it from
 * WellDoneScreen's available list to the in-use list, randomises its size and spin, and tweens it
 * to the destination. When that move ends, __revertConfetti kills both tweens, returns the piece
 * to the available list and parks it off screen.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class Confetti : MonoBehaviour
{

	public Image img;

	Tween move_tween;
	Tween fade_tween;

	void Start()
	{
		img.transform.localScale = Vector3.zero;
		img.color = img.color.SetAlpha(0f);
	}

	public void StartMoving(Vector3 destination, float duration)
	{
		img.color = img.color.SetAlpha(1f);
		transform.localPosition = Vector3.zero;

		StartCoroutine(DoTweenMandatedDelay(destination, duration));
	}

	IEnumerator DoTweenMandatedDelay(Vector3 destination, float duration)
	{
		WellDoneScreen.available_confetti.Remove(this);
		WellDoneScreen.in_use_confetti.Add(this);

		yield return new WaitForSeconds(0.01f);

		// Sizes the rect to one hundredth of the texture, e.g. 256 by 128 pixels gives 2.56 by
		// 1.28.
		img.rectTransform.sizeDelta = new Vector2(img.sprite.texture.width, img.sprite.texture.height) * 0.01f;

		img.transform.localScale = Vector3.one * Random.Range(0.5f, 1f);
		img.transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(0, 359));

		move_tween = img.transform.DOLocalMove(destination, duration).OnComplete(() =>
		{
			__revertConfetti();
		});
		// The fade lasts three times as long as the move, so __revertConfetti normally kills it
		// before it reaches 0.1.
		fade_tween = img.DOFade(0.1f, duration * 3f).SetEase(Ease.OutBack, 1.2f).OnComplete(() =>
			{
				fade_tween = null;
			});
	}

	void __revertConfetti()
	{
		if (fade_tween != null)
		{
			fade_tween.Kill();
			fade_tween = null;
		}
		if (move_tween != null)
		{
			move_tween.Kill();
			move_tween = null;
		}

		WellDoneScreen.in_use_confetti.Remove(this);
		WellDoneScreen.available_confetti.Add(this);

		transform.localPosition = new Vector3(-10000, 0f);
	}
}
