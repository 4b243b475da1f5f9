using UnityEngine;
using System.Collections;

/// <summary>
/// The combo banner, shown for a moment when one drop completes two or more words.
/// </summary>
public class Combo : MonoBehaviour
{
	public GameObject banner;
	public float show_duration = 1.5f;

	private Coroutine showing;

	public void ShowCombo()
	{
		if (null != showing)
			StopCoroutine(showing);
		showing = StartCoroutine(DoShowCombo());
	}

	IEnumerator DoShowCombo()
	{
		banner.SetActive(true);
		AudioManager.PlayAudio(eAudioTypes.FX4, AudioManager.Instance.clips.combo, Constants.sound_volume, true);
		yield return new WaitForSeconds(show_duration);
		banner.SetActive(false);
		showing = null;
	}
}
