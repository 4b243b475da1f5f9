/*
 * A board cell built on Letter. It shows its letter, a count or the blank letter; fades in; shows
 * the connector toward its partner cell; records which draggable tile lies on it; spins when a
 * word is completed; and hosts at most one sparkle. The label appears only once FadeIn has
 * finished and SetLetter has asked for it, since each side checks the other's flag.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using DG.Tweening;

public class StaticTile : Letter
{
	public TextMeshPro label;
	public SpriteRenderer background;
	public RevealTileContents contents;
	/// <summary>
	/// Indexed by the Orientation value; the one for the cell's orientation links it to its partner.
	/// </summary>
	public GameObject[] connectors;
	public Bedazzle bedazzle;

	public float fade_duration = 0.25f;
	public float spin_duration = 0.5f;

	[HideInInspector] public StaticTile partnerTile;
	[HideInInspector] public char dragLetter;
	[HideInInspector] public bool do_bedazzle = true;

	private DraggableTile _draggableTile;
	private Bedazzle bedazzle_instance;
	private bool show_letter;
	private bool revealed;

	/// <summary>
	/// The tile lying on this cell; setting it also sets dragLetter, 0 for none.
	/// </summary>
	public DraggableTile draggableTile
	{
		get { return _draggableTile; }
		set
		{
			_draggableTile = value;
			dragLetter = (value != null) ? value.letter : (char)0;
		}
	}

	public void SetLetter(bool show)
	{
		show_letter = show;
		// A count above zero wins over the letter, so a blanked cell with count 3 still shows "3".
		label.text = (count > 0) ? count.ToString() : (blanked ? Constants.blank_letter.ToString() : letter.ToString());
		// Before FadeIn completes, revealed is false and the label stays hidden; the fade's
		// callback shows it then.
		label.gameObject.SetActive(show && revealed);
	}

	public void FadeIn(float alpha, int delay)
	{
		Color c = background.color;
		c.a = 0;
		background.color = c;
		// The int delay is taken as seconds by DOTween.
		background.DOFade(alpha, fade_duration).SetDelay(delay).OnComplete(() =>
		{
			revealed = true;
			label.gameObject.SetActive(show_letter);
		});
	}

	public void ShowConnector(Orientation o)
	{
		for (int i = 0; i < connectors.Length; i++)
		{
			if (null != connectors[i])
				connectors[i].SetActive(i == (int)o);
		}
	}

	public void ClearDragLetter()
	{
		draggableTile = null;
	}

	public void SubtractFromCounter(int amount)
	{
		// Clamped at 0 before the byte cast, so a count of 2 minus 5 gives 0 rather than wrapping.
		count = (byte)Mathf.Max(0, count - amount);
		contents.UpdateTileCount(true);
		contents.UpdateTileText();
	}

	public void SpinCorrectWord(float delay, Vector3 pos, int score, int clip)
	{
		StartCoroutine(DoSpin(delay, pos, score, clip));
	}

	IEnumerator DoSpin(float delay, Vector3 pos, int score, int clip)
	{
		yield return new WaitForSeconds(delay);

		// A negative clip plays no sound, and a negative score below spawns no popup.
		if (clip >= 0)
			AudioManager.PlayAudio(eAudioTypes.FX2, AudioManager.Instance.clips.word_complete_spin[clip], Constants.sound_volume, true, true, true);

		// FastBeyond360 makes a target of 360 a full turn instead of no turn.
		transform.DORotate(new Vector3(0, 0, 360), spin_duration, RotateMode.FastBeyond360);
		if (null != draggableTile)
			draggableTile.transform.DORotate(new Vector3(0, 0, 360), spin_duration, RotateMode.FastBeyond360);

		if (score >= 0)
			ScorePoolManager.Instance.Requisition(pos, score);
	}

	public void ActivateBedazzle()
	{
		// A second call while a sparkle exists does nothing; do_bedazzle off or a missing prefab
		// also skips it.
		if (!do_bedazzle || null == bedazzle || null != bedazzle_instance)
			return;

		bedazzle_instance = Instantiate(bedazzle);
		// The false argument keeps the prefab's local placement relative to the cell.
		bedazzle_instance.transform.SetParent(transform, false);
		bedazzle_instance.Activate();
	}

	/// <summary>
	/// Safe on a destroyed tile: the sparkle went with it and reads as null.
	/// </summary>
	public void DestroyBedazzle()
	{
		if (null != bedazzle_instance)
			Destroy(bedazzle_instance.gameObject);
		bedazzle_instance = null;
	}
}
