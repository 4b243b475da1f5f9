/*
 * Builds one letter tile of a pair and plays its opening animation. SpawnInstance sets the letter,
 * target cell, state machine and start position, then runs a coroutine that grows the tile from
 * zero scale while it swings into place around a temporary pivot. North and West tiles are the
 * main tile of the pair and keep their DraggableTileMove; East and South tiles destroy theirs and
 * are moved by their partner, which SetBuddy links. The state machine created here is shared with
 * DraggableTileMove, which adds handlers to it.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using MBS;
using DG.Tweening;

public class DraggableTile : Letter
{
	/// <summary>
	/// Count is not a real state; InitStateMachine uses it as the loop bound to register every
	/// value before it.
	/// </summary>
	public enum State
	{
		unused,
		tapdelay,
		selected,
		placing,
		placed,
		dragging,
		reorientating,
		reverting,
		correct,
		manual_control,
		Count
	}

	public GameObject SpriteNormal;
	public GameObject SpriteHead;
	public Transform scale_parent;

	public Vector3 targetPosition;
	[HideInInspector] public bool IsMain;

	public GameObject 		dragBuddy;
	public Vector3 			startPosition;
	public DraggableTile 	dragBuddyTile;
	public DraggableTileMove movement;
	public TextMeshPro 		label;
	/// <summary>
	/// Z used for the start position and for snapped placement positions.
	/// </summary>
	[HideInInspector] public float m_zOffset = -1;

	[HideInInspector] public Orientation m_originalOrientationDragBuddy;
	public mbsStateMachine<State> state;

	public void SpawnInstance(Orientation o, char letter, float x, float y, byte col, byte row, bool blanked_out, bool play_col_audio = false)
	{
		orientation = o;
		blanked = blanked_out;
		SetLetter(letter);
		target_col = col;
		target_row = row;

		// Only a main tile decrements the board's opening counter, so each pair is counted once.
		IsMain = (o == Orientation.North || o == Orientation.West);

		InitStateMachine();
		startPosition = new Vector3(x, y, m_zOffset);
		transform.position = startPosition;

		if (o == Orientation.East || o == Orientation.South)
		{
			// The partner tile is driven from its main tile's Update, so it needs no movement
			// component of its own.
			Destroy(movement);
			StartCoroutine(doOpeningTransition(play_col_audio));
		}
		else
		{
			// The movement component needs these values before its own Start runs on a later
			// frame.
			movement.m_originalOrientation = o;
			movement.m_targetPosition = new Vector3 (x, y, m_zOffset);
			movement.m_transform = transform;
			movement.InitStateMachine ();
			StartCoroutine(doOpeningTransition(play_col_audio));
		}
	}

	IEnumerator doOpeningTransition(bool play_col_audio = false)
	{
		// Move to rotation point.
		GameObject rotation_parent = new GameObject("rotation_parent_"+target_col+"_"+target_row);
		Transform rpt = rotation_parent.transform;
		rpt.SetParent(GameObject.Find("Draggables").transform);

		// The pivot sits 1.24 up and 1.4 to the side (right for West, left otherwise). The tile is
		// parented at startPosition and the pivot is then turned ±90°, which carries the tile
		// away. Rotating the pivot back to zero returns the tile exactly to startPosition.
		Vector3 rotation_offset = new Vector3(1.4f * (orientation == Orientation.West ? 1 : -1), 1.24f, 0);

		// Starts invisible; the tween below grows it to 2.6, the same base scale DraggableTileMove
		// uses.
		transform.localScale = new Vector3(0,0,1);

		yield return 1; // Give a frame to position all opening tiles!
		transform.position = startPosition;
		rpt.position = startPosition + rotation_offset;
		transform.SetParent(rpt);

		// Set tile rotation to match final angle.
		rpt.eulerAngles = (orientation == Orientation.West) ? new Vector3(0,0,-90) : new Vector3(0,0,90);

		yield return new WaitForSeconds(1.2f);

		if (play_col_audio && BoardData.level > 0) // No audio in tutorial mode.
			AudioManager.PlayAudio(eAudioTypes.FX2, AudioManager.Instance.clips.draggable_tiles_appear, 0.4f, false, true, true);

		DOTween.To(
			()     => transform.localScale,
			(Vector3 x) => transform.localScale = x,
			new Vector3(2.6f, 2.6f, 1f),
			0.2f);

		// Rotate and meet target position.
		rpt.DORotate(Vector3.zero, 1.00f, (orientation == Orientation.West) ? RotateMode.Fast : RotateMode.FastBeyond360).SetEase (Ease.OutElastic, 0.7f, 0.6f);

		// Slightly longer than the 1.0 s rotation, so the pivot is at zero before the tile is
		// unparented.
		yield return new WaitForSeconds(1.25f); // ...for tiles to get where they are going.

		// Reset transform hierarchy.
		transform.SetParent(rpt.parent);
		// The tile is re-parented first, so destroying the pivot does not take the tile with it.
		Destroy(rotation_parent);

		yield return 1; // Wait for controller to recognize movement done.

		// Until this is cleared, DraggableTileMove.Update skips its scaling and partner-following.
		movement.opening_transition = false;
		// Let the static board know your movement has ended: once per pair, as it was counted.
		if (IsMain)
			BoardManager.Instance.opening_draggable_tiles--;
	}


	/// <summary>
	/// Needs SetBuddy to have run; main 'A' with partner 'T' gives "AT".
	/// </summary>
	public string LetterPair { get { return string.Format("{0}{1}", letter.ToString(), dragBuddyTile.letter.ToString()); } }

	public void SetLetter(char a_letter)
	{
		// Only the first character counts and it is upper-cased. blanked must already be set,
		// because it decides whether the label shows "?".
		letter = a_letter = char.ToUpper(a_letter.ToString()[0]);
		label.text = blanked ? "?" : letter.ToString();
		RevertHead();
	}

	/// <summary>
	/// The head is shown and hidden by scale, 1 versus 0, rather than by activating the object.
	/// </summary>
	public void HighlightHead()
	{
		SpriteHead.transform.localScale = Vector3.one * 1.0f;
	}

	public void RevertHead()
	{
		SpriteHead.transform.localScale = Vector3.one * 0.0f;
	}

	public bool IsTargetPosition(int col, int row)
	{
		return (row == target_row && col == target_col);
	}

	void InitStateMachine()
	{
		state = new mbsStateMachine<State>();
		for (State i = 0; i < State.Count; ++i)
			state.AddState(i);
		state.SetState(State.unused);
	}

	/// <summary>
	/// Picks the closest StaticTile in the scene, occupied or not, using full 3D distance. It
	/// returns null when the scene has none or the closest is farther than 2.3.
	/// </summary>
	private StaticTile ScanForStaticNear()
	{
		StaticTile hitTile = null;
		StaticTile[] staticTiles = FindObjectsOfType<StaticTile>();
		float maxDistance = 2.3f;
		float minDistance = float.MaxValue;
		Vector3 checkPoint;

		foreach (StaticTile s in staticTiles)
		{
			checkPoint = s.transform.position;
			float dist = Vector3.Distance(transform.position, checkPoint);
			if (dist < minDistance)
			{
				hitTile = s;
				minDistance = dist;
			}
		}
		return (minDistance <= maxDistance) ? hitTile : null;
	}

	public void LockDown()
	{
		state.SetState(State.correct);
	}

	public void Place()
	{
		state.SetState(State.placed);
	}

	public void SetBuddy(DraggableTile bud)
	{
		dragBuddy = bud.gameObject;
		dragBuddyTile = bud;
		m_originalOrientationDragBuddy = bud.orientation;
		// A main tile pulls its partner onto itself; the partner then eases out to its offset in
		// DraggableTileMove.Update.
		if (orientation == Orientation.North || orientation == Orientation.West)
			bud.transform.position = transform.position;
	}
}
