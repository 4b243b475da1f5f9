using UnityEngine;
using DG.Tweening;

/// <summary>
/// The hint button's target: DoHint places one pair on its own cells as if the player had dropped
/// it there.
/// </summary>
public class HintSystem : MonoBehaviour
{
	public static HintSystem Instance;
	public static int hints_used;
	public static bool HintInUse;

	public float hint_cool_down = 1f;
	public float hint_move_duration = 0.4f;

	[HideInInspector] public bool canDoHint;
	[HideInInspector] public float cool_down;

	private bool hints_enabled;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		BoardManager.Instance.onStartingNewGame += () => { hints_enabled = false; HintInUse = false; };
	}

	/// <summary>
	/// Called once every pair of the level has arrived in the tray.
	/// </summary>
	public void EnableHints()
	{
		hints_enabled = true;
	}

	public void DoHint()
	{
		BoardManager board = BoardManager.Instance;
		if (!canDoHint || !hints_enabled || HintInUse || Time.time < cool_down || !board.IsPlaying || TutorialManager.block_input
			|| !board.drag_state.CompareState(BoardManager.eTileDragState.Waiting))
			return;

		// A pair whose cells are free is preferred over one that must push another pair home.
		DraggableTile pick = null;
		foreach (DraggableTile tile in board.draggableTileList)
		{
			StaticTile cell = HomeCell(tile);
			if (null == cell)
				continue;
			pick = tile;
			if (null == cell.draggableTile && null == cell.partnerTile.draggableTile)
				break;
		}

		if (null == pick)
			return;

		Debug.Log("Hint: " + pick.LetterPair);
		StaticTile home = HomeCell(pick);
		DraggableTileMove move = pick.movement;

		// Take the pair off the cells it lies on, then send any other pair on its own cells home.
		if (pick.state.CompareState(DraggableTile.State.placed) && null != move.m_hitTile)
		{
			move.m_hitTile.ClearDragLetter();
			move.m_hitTile.partnerTile.ClearDragLetter();
		}
		SendHome(home);
		SendHome(home.partnerTile);

		HintInUse = true;
		move.moved_by_hint = true;
		move.m_hitTile = home;
		move.SetBuddyOrientation(home);
		move.state.SetState(DraggableTile.State.placing);
		move.m_targetPosition = pick.transform.position;
		Vector3 hitPos = new Vector3(home.transform.position.x, home.transform.position.y, pick.m_zOffset);
		DOTween.To(() => move.m_targetPosition, x => move.m_targetPosition = x, hitPos, hint_move_duration).OnComplete(() => move.PostMouseUpSnapping());

		AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.Instance.clips.use_hint, Constants.sound_volume, true);
		hints_used++;
		Globals.HintCount = Globals.HintCount + 1;
		cool_down = Time.time + hint_cool_down;
	}

	/// <summary>
	/// The cell a pair's leading tile belongs on, or null when the pair is a red herring, is
	/// already home, cannot be moved, or its cells hold a pair that is locked.
	/// </summary>
	StaticTile HomeCell(DraggableTile tile)
	{
		if (null == tile || !tile.IsMain || null == tile.movement || tile.movement.opening_transition || !tile.movement.Selectable)
			return null;

		StaticTile cell;
		if (!BoardManager.Instance.staticTileDictionary.TryGetValue(new Vector2(tile.target_col, tile.target_row), out cell) || null == cell.partnerTile)
			return null;

		StaticTile partner = cell.partnerTile;
		if (partner.target_col != tile.dragBuddyTile.target_col || partner.target_row != tile.dragBuddyTile.target_row)
			return null;

		if (cell.draggableTile == tile || cell.draggableTile == tile.dragBuddyTile)
			return null;

		if (Locked(cell) || Locked(partner))
			return null;

		return cell;
	}

	bool Locked(StaticTile cell)
	{
		return null != cell.draggableTile && cell.draggableTile.state.CompareState(DraggableTile.State.correct);
	}

	void SendHome(StaticTile cell)
	{
		if (null == cell.draggableTile)
			return;

		DraggableTile main = cell.draggableTile.IsMain ? cell.draggableTile : cell.draggableTile.dragBuddyTile;
		StaticTile hit = main.movement.m_hitTile;
		hit.ClearDragLetter();
		hit.partnerTile.ClearDragLetter();
		main.movement.HandleRevert();
	}
}
