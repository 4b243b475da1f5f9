using UnityEngine;
using TMPro;
using DG.Tweening;

/// <summary>
/// A pooled score popup: it shows a letter's points on the tile, flies to the score bar, adds the
/// points and goes back to ScorePoolManager.
/// </summary>
public class LetterScoring : MonoBehaviour
{
	public TextMeshPro label;
	public float hold_duration = 0.4f;
	public float fly_duration = 0.5f;

	public void SpawnInstance(int score, Vector3 location)
	{
		transform.position = location;
		label.text = score.ToString();

		Vector3 target = Scoring.Instance.score_slider.transform.position;
		DOTween.To(() => transform.position, x => transform.position = x, target, fly_duration).SetDelay(hold_duration).SetEase(Ease.InCubic).OnComplete(() =>
		{
			Scoring.Instance.AddScore(score);
			ScorePoolManager.Instance.Return(this);
		});
	}
}
