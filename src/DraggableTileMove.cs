/*
 * Drives the main tile of a pair through drag and drop and keeps its partner beside it. Input
 * arrives through HandleOnMouseDown, which selects the tile and glides it above the finger, then
 * HandleOnMouseDrag, which sets the dragging state so the shared state machine runs HandleDrag to
 * find the nearest empty StaticTile and turn the pair to fit it. Then HandleOnMouseUp either
 * tweens the tile onto that cell and registers the pair there, or reverts it to its start. Each
 * frame, Update scales the tile by its speed and moves the partner toward the tile's position plus
 * tweenPathGuide's local position. Orientation changes walk that guide around eight ring
 * waypoints. State, start position and orientation live on DraggableTile and are reached through
 * forwarding properties.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System.Collections.Generic;
using MBS;
using DG.Tweening;

[RequireComponent(typeof(DraggableTile))]
public class DraggableTileMove : MonoBehaviour
{
	/// <summary>
	/// The waypoint path tween running now; it is killed before a new path starts or on revert.
	/// </summary>
	Tween buddy_path_tween;
	public AnimationCurve easeCurve;
	public DraggableTile m_tile;

	public float m_scale = 2.6f;
	public float m_buddyOffsetDistance = 2.75f;
	public float m_amplitude;
	public float m_amplitudeTarget;
	/// <summary>
	/// World units the tile is lifted above the finger while held.
	/// </summary>
	private float m_fingerDragOffsetWorld = 8.0f;
	public float m_timeSnapBack = 0.25f;
	public float m_timeSnapDrag = 0.15f;

	private Sequence finger_down_sequence;

	private bool m_isOverTarget;
	private float m_velocity;
	private float m_velocityScale;
	private float m_velocityScaleTarget;
	private float m_amplitudeAngle;
	private Vector3 [] path;
	private Vector3 pathPosition;
	
	private Vector3 m_offset;
	private Vector3 m_lastPosition;
	private Vector3 m_buddyOffset;
	private Vector3 m_screenPoint = new Vector3(0, 0, -2);

	/// <summary>
	/// Ring of offsets for the partner: even indices lie on the axes 2.75 out (top, left, bottom,
	/// right), odd indices are the corners at 3.1. Order matters: ShortestPath steps through
	/// neighbouring indices.
	/// </summary>
	private Vector3[] waypoints = new Vector3[]{
		new Vector3(0,2.75f,0),
		new Vector3(-3.1f,3.1f,0),
		new Vector3(-2.75f,0,0),
		new Vector3(-3.1f,-3.1f,0),
		new Vector3(0,-2.75f,0),
		new Vector3(3.1f,-3.1f,0),
		new Vector3(2.75f,0,0),
		new Vector3(3.1f,3.1f,0),
	};
	
	[HideInInspector] public Transform m_transform;
	[HideInInspector] public StaticTile m_hitTile;
	
	[HideInInspector] public Vector3 m_targetPosition;
	[HideInInspector] public bool opening_transition = true;
	
	[HideInInspector] public bool moved_by_hint;
	[HideInInspector] public Orientation m_originalOrientation;
	[HideInInspector] public float click_offset;
	public GameObject tweenPathGuide;

	/// <summary>
	/// Must be filled before any drag, since ScanForEmptyStaticNear iterates it directly.
	/// </summary>
	public static List<StaticTile> all_static_tiles = null;

	private enum eWaypoints { N, NE, E, SE, S, SW, W, NW, }

	private GameObject dragBuddy { get { return m_tile.dragBuddy; } }
	private DraggableTile dragBuddyTile { get { return m_tile.dragBuddyTile; } }
	private Vector3 startPosition { get { return m_tile.startPosition; } set { m_tile.startPosition = value; } }
	private Orientation orientation { get { return m_tile.orientation; } set { m_tile.orientation = value; } }

	private Orientation m_originalOrientationDragBuddy { get { return m_tile.m_originalOrientationDragBuddy; } set { m_tile.m_originalOrientationDragBuddy = value; } }
	public mbsStateMachine<DraggableTile.State> state { get { return m_tile.state; } set { m_tile.state = value; } }

	private float m_zOffset { get { return m_tile.m_zOffset; } }

	/// <summary>
	/// Only an idle or already placed tile can be picked up.
	/// </summary>
	public bool Selectable { get { return state.CompareState (DraggableTile.State.unused) || state.CompareState (DraggableTile.State.placed); } }

	private float modifier = 1.0f;
	private float buddy_modifier = 1.0f;

	public void Start ()
	{
		m_transform = transform;
		m_lastPosition = m_transform.position;
		InitStateMachine ();
		if(m_originalOrientation == Orientation.North || m_originalOrientation == Orientation.West)
		{
			// Index 6 of waypoints, so the partner starts 2.75 to the right.
			pathPosition = new Vector3(2.75f, 0, 0);
			tweenPathGuide.transform.localPosition = pathPosition;
		}
	}

	public void Update ()
	{
		// Runs the current state's handler (HandleDrag while dragging, HandleMoveRevert while
		// placing or reverting) before the visual updates.
		state.PerformAction ();
		if (opening_transition)
			return;

		Vector3 amplitudeVector = Vector3.zero;

		// Wobble decays by 5% a frame and oscillates as sin(22·t); below 0.001 it stops and its
		// phase resets.
		if (m_amplitude > 0.001f)
		{
			m_amplitudeAngle += Time.deltaTime;
			m_amplitude *= 0.95f;
			amplitudeVector = Vector3.one * (Mathf.Sin (22 * m_amplitudeAngle) * m_amplitude);
		}
		else
		{
			m_amplitudeAngle = 0.0f;
		}

		m_velocity = Vector3.Distance (transform.position, m_lastPosition);
		m_lastPosition = transform.position;
		// Speed is distance moved since last frame. At 2 units a frame the target is 1.5·0.2 =
		// 0.3, which raises the wobble to at least 0.078. The wobble is capped at 0.26.
		m_velocityScaleTarget = 1.5f * Mathf.Min (m_velocity / 10.0f, 1f);
		m_amplitude = Mathf.Max (m_amplitude, m_velocityScaleTarget * 0.26f);
		m_amplitude = Mathf.Min (m_amplitude, 0.26f);
		// While dragging, the held tile grows by 1.17 and its partner is drawn at 0.8 of normal.
		modifier = (state.CompareState (DraggableTile.State.dragging)) ? 1.17f : 1.00f;
		buddy_modifier = (modifier == 1.0f) ? 1.0f : 0.8f;

		// Velocity scale follows target lazily.
		m_velocityScale = m_velocityScale + (m_velocityScaleTarget - m_velocityScale) / 5.0f;

		transform.localScale = Vector3.one * modifier * (2.6f + m_velocityScale) + amplitudeVector;
		dragBuddy.transform.localScale = Vector3.one * buddy_modifier * (2.6f + m_velocityScale) + amplitudeVector;
		// Distance tweening.

		pathPosition = tweenPathGuide.transform.localPosition;

		// The partner closes a third of the gap to tile + guide offset each frame and takes the
		// tile's z.
		dragBuddyTile.targetPosition = transform.position + pathPosition;
		Vector3 buddyTarget = dragBuddyTile.transform.position + (dragBuddyTile.targetPosition - dragBuddyTile.transform.position) / 3.0f;
		buddyTarget.z = (transform.position.z);
		dragBuddyTile.transform.position = buddyTarget;
	}

	public void InitStateMachine ()
	{
		// Placing and reverting share a handler because both just follow m_targetPosition while a
		// tween moves it.
		state.AddState (DraggableTile.State.tapdelay, HandleTapDelay);
		state.AddState (DraggableTile.State.reverting, HandleMoveRevert);
		state.AddState (DraggableTile.State.placing, HandleMoveRevert);
		state.AddState (DraggableTile.State.dragging, HandleDrag);
		state.SetState (DraggableTile.State.unused);
	}
	
	/// <summary>
	/// Each direction maps to a target Orientation for the guide's path. Any other value, such as
	/// Waiting, falls through and leaves the guide where it is.
	/// </summary>
	public void SetBuddyState (eBuddyState state)
	{
		switch (state)
		{
			case eBuddyState.North:
				path = ShortestPath(Orientation.South);
				TravelShortestPath();
				break;
			case eBuddyState.East:
				path = ShortestPath(Orientation.West);
				TravelShortestPath();
				break;
			case eBuddyState.South:
				path = ShortestPath(Orientation.North);
				TravelShortestPath();
				break;
			case eBuddyState.West:
				path = ShortestPath(Orientation.East);
				TravelShortestPath();
				break;
		}
	}

	private void TravelShortestPath()
	{
		// A null path means the guide is already at its target waypoint, so nothing is tweened.
		if(path != null)
			buddy_path_tween = tweenPathGuide.transform.DOLocalPath(path, m_timeSnapDrag, PathType.Linear, PathMode.Sidescroller2D, 10);
	}

	private Vector3[] ShortestPath(Orientation o)
	{
		// Stops any running path and snaps the guide to its nearest waypoint, so the index search
		// below finds an exact match.
		buddy_path_tween.Kill();
		tweenPathGuide.transform.localPosition = NearestWaypoint();
		Vector3 currentWaypoint = tweenPathGuide.transform.localPosition;

		// The target is an axis waypoint whose index is twice Orientation's integer value.
		int targetIndex = ((int)o) * 2;
		int currentIndex = 0;
		for(int i = 0; i < waypoints.Length; ++i)
		{
			if(currentWaypoint == waypoints[i])
				currentIndex = i;
		}
		// Counts steps both ways round the ring of 8. From index 0 to 6, increasing indices take 6
		// steps and decreasing take 8 − 6 + 0 = 2, so the path is indices 7, 6. From 6 to 2 both
		// are 4, and the tie goes to increasing order: 7, 0, 1, 2.
		int clockwiseTravel =  (targetIndex < currentIndex) ? targetIndex + (waypoints.Length - currentIndex) : targetIndex - currentIndex;
		int counterTravel =  (targetIndex > currentIndex) ? waypoints.Length - targetIndex + currentIndex : currentIndex - targetIndex;
		int shortestTravel =  (counterTravel < clockwiseTravel) ? counterTravel : clockwiseTravel;
		int direction = (counterTravel < clockwiseTravel) ? -1 : 1;
		if (shortestTravel == 0)
			return null;
		Vector3[] returnPath = new Vector3[shortestTravel];
		for(int i = 0; i < shortestTravel; ++i)
		{
			// Wraps the index past either end of the ring.
			currentIndex += direction;
			if(currentIndex == waypoints.Length)
				currentIndex = 0;
			if(currentIndex < 0)
				currentIndex = waypoints.Length - 1;
			returnPath[i] = waypoints[currentIndex];
		}
		return returnPath;
	}

	private Vector3 NearestWaypoint()
	{
		float shortestDistance = float.MaxValue;
		Vector3 nearestWaypoint;
		Vector3 currentPos = tweenPathGuide.transform.localPosition;
		nearestWaypoint = waypoints[0];
		for(int i = 0; i < waypoints.Length; ++i)
		{
			// Strict comparison keeps the lower index when two waypoints are equally close.
			if(Vector3.Distance(currentPos, waypoints[i]) < shortestDistance)
			{
				shortestDistance = Vector3.Distance(currentPos, waypoints[i]);
				nearestWaypoint = waypoints[i];
			}
		}
		return nearestWaypoint;
	}

	/// <summary>
	/// Puts the partner on the side opposite the tile's own orientation.
	/// </summary>
	private void OrientBuddy ()
	{
		switch (orientation)
		{
			case Orientation.North:
				SetBuddyState(eBuddyState.South);
				break;
			case Orientation.East:
				SetBuddyState(eBuddyState.West);
				break;
			case Orientation.South:
				SetBuddyState(eBuddyState.North);
				break;
			case Orientation.West:
				SetBuddyState(eBuddyState.East);
				break;
		}
	}

	private StaticTile ScanForEmptyStaticNear ()
	{
		StaticTile hitTile = null;
		float maxDistance = 2.95f;
		float minDistance = float.MaxValue;
		Vector3 checkPoint;
		
		// Occupied cells are skipped, and z is flattened so only planar distance counts against
		// the 2.95 limit.
		foreach (StaticTile s in all_static_tiles)
		{
			if(s.draggableTile != null)
				continue;
			checkPoint = s.transform.position;
			checkPoint.z = m_transform.position.z;
			float dist = Vector3.Distance (m_transform.position, checkPoint);
			if (dist < minDistance)
			{
				hitTile = s;
				minDistance = dist;
			}
		}
		if(minDistance <= maxDistance)
			return hitTile;
		return null;
	}

	public void Place ()
	{
		m_tile.Place ();
	}

	public bool CanDrag ()
	{
		return !state.CompareState(DraggableTile.State.correct);
	}

	public void HandleTapDelay()
	{
	}
	
	private void HandleMoveRevert()
	{
		// Follows m_targetPosition exactly, because a DOTween tween is already easing that value.
		m_transform.position = m_targetPosition;
	}

	public void HandleMove()
	{
			// Moves a third of the remaining gap per call: a 9-unit gap closes by 3, then 2, then
			// about 1.33.
			m_transform.position += (m_targetPosition - m_transform.position) / 3.0f;
	}

	public void HandleOnMouseDrag()
	{
		if(CanDrag())
		{
			state.SetState (DraggableTile.State.dragging);
			m_screenPoint = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, m_screenPoint.z);
			// m_offset is the lift tweened in MoveTileAboveFinger, so the tile sits above the
			// finger rather than under it.
			m_targetPosition = Camera.main.ScreenToWorldPoint (m_screenPoint) + m_offset;
			HandleMove ();
		}
	}

	public void HandleOnMouseUp (bool tapped = false)
	{
		if(CanDrag())
		{
			finger_down_sequence.Kill ();
			m_offset = Vector3.zero;
			
			// A tap never places, even over a valid cell.
			if (m_isOverTarget && !tapped)
			{
				state.SetState (DraggableTile.State.placing);
				// The tween starts from the current position so the snap glides instead of
				// jumping.
				m_targetPosition = m_transform.position;
				Vector3 hitPos = new Vector3 (m_hitTile.gameObject.transform.position.x, m_hitTile.gameObject.transform.position.y, m_zOffset);
			DOTween.To (() => m_targetPosition, x => m_targetPosition = x, hitPos, m_timeSnapDrag).OnComplete (() =>
				{
					PostMouseUpSnapping ();
				});
				AudioManager.PlayAudio(eAudioTypes.FX3, AudioManager.Instance.clips.tile_drop, Constants.sound_volume, true);
			}
			else
			{
				HandleRevert ();
			}
			m_tile.RevertHead ();
		}
		ClearPreviousDraggedOverTile();
	}

	/// <summary>
	/// Marks both tiles placed and records them on the hit cell and its partner cell, so later
	/// scans treat those cells as occupied. Then the board checks the placement.
	/// </summary>
	public void PostMouseUpSnapping ()
	{
		Place ();
		dragBuddyTile.Place ();
		BoardManager.Instance.BlockHints (0.5f);
		HintSystem.HintInUse = false;
		// m_hitTile.partnerTile must be non-null here, or the next line throws.
		m_hitTile.draggableTile = m_tile;
		m_hitTile.partnerTile.draggableTile = dragBuddyTile;
		BoardManager.Instance.StartCoroutine (BoardManager.Instance.HandleTileChecks(GetComponent<DraggableTile>(), m_hitTile));
	}

	public void HandleRevert()
	{
		AudioManager.PlayAudio(eAudioTypes.FX3, AudioManager.Instance.clips.tile_revert, Constants.sound_volume, false, true);
		finger_down_sequence.Kill ();
		buddy_path_tween.Kill ();
		state.SetState (DraggableTile.State.reverting);
		m_targetPosition = m_transform.position;

		// Eases back to startPosition over m_timeSnapBack; the tile becomes idle only when the
		// tween completes.
		DOTween.To (() => m_targetPosition, x => m_targetPosition = x, startPosition, m_timeSnapBack).SetEase (Ease.OutCirc).OnComplete (() =>
			{
				state.SetState (DraggableTile.State.unused);
			});
		// Restores the orientations captured at spawn and SetBuddy.
		orientation = m_originalOrientation;
		dragBuddyTile.orientation = m_originalOrientationDragBuddy;

		if(m_originalOrientation == Orientation.North || m_originalOrientation == Orientation.West)
		{
			pathPosition = new Vector3(2.75f, 0, 0);
			tweenPathGuide.transform.localPosition = pathPosition;
		}
		m_tile.label.gameObject.SetActive (true);
		dragBuddyTile.label.gameObject.SetActive (true);

		m_tile.SpriteNormal.SetActive (true);
		m_tile.dragBuddyTile.SpriteNormal.SetActive (true);
		m_tile.SpriteNormal.GetComponent<SpriteRenderer>().color = Color.white;
		m_tile.dragBuddyTile.SpriteNormal.GetComponent<SpriteRenderer>().color = Color.white;
		// Both target cells must be keys in staticTileDictionary; a missing key throws
		// KeyNotFoundException.
		Vector2 orgPair = new Vector2(m_tile.target_col, m_tile.target_row);
		StaticTile orgStaticTile = BoardManager.Instance.staticTileDictionary[orgPair];
		orgStaticTile.SetLetter(false);
		orgPair = new Vector2(m_tile.dragBuddyTile.target_col, m_tile.dragBuddyTile.target_row);
		orgStaticTile = BoardManager.Instance.staticTileDictionary[orgPair];
		orgStaticTile.SetLetter(false);
		WDEvents.ExecuteAction(WDEvents.onTileRevert, this);
	}
	
	public void HandleOnMouseDown ()
	{
		if (BoardManager.Instance.game_state != eGameState.Playing)
			return;
		
		m_isOverTarget = false;
		if (CanDrag())
		{
			// Lifting a placed tile clears the letters it showed on its cells before it can be
			// dragged again.
			if (state.CompareState (DraggableTile.State.placed)  && m_hitTile != null)
			{
				m_hitTile.ClearDragLetter();
				if (m_hitTile.partnerTile != null)
					m_hitTile.partnerTile.ClearDragLetter();
			}
			if (!Selectable)
				return;
			if (state.CompareState (DraggableTile.State.unused))
				SetBuddyState(eBuddyState.Waiting);
			AudioManager.PlayAudio(eAudioTypes.FX3, AudioManager.Instance.clips.tile_pickup, Constants.sound_volume, false, true);
			state.SetState (DraggableTile.State.selected);
			StartCoroutine (MoveTileAboveFinger ());
			m_tile.HighlightHead();
			WDEvents.ExecuteAction (WDEvents.onTileSelected, this);
		}
	}
	private IEnumerator MoveTileAboveFinger()
	{
	// Offset from the finger to the tile plus 8 units up, tweened over 0.2 s so the tile glides
	// into its held position.
	Vector3 target_offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, m_screenPoint.z - 1));
	target_offset += new Vector3 (0, m_fingerDragOffsetWorld, 0);
	target_offset.z = 10;
	m_offset.x += click_offset;
	finger_down_sequence = DOTween.Sequence ();
	finger_down_sequence.Insert (0, DOTween.To (() => m_offset, x => m_offset = x, target_offset, 0.2f).SetEase (Ease.OutSine));
		
	yield return 1;
	}

	private void ClearPreviousDraggedOverTile()
	{
		// The highlight reference is static, so only one cell across all tiles is highlighted at a
		// time.
		if (null != BoardManager.tile_under_dragged)
		{
			Color normalColor = BoardManager.tile_under_dragged.background.color;
			normalColor.a = BoardManager.Instance.normal_alpha;
			BoardManager.tile_under_dragged.background.color = normalColor;
			BoardManager.tile_under_dragged = null;
		}
	}

	/// <summary>
	/// Horizontal cells keep the tile's side (West → tile West, partner East). Vertical cells flip
	/// it (North → tile South, partner North). Each case acts only on a real change, so the sound
	/// plays once per turn.
	/// </summary>
	public void SetBuddyOrientation(StaticTile hitTile)
	{
		switch (hitTile.orientation)
		{
			case Orientation.West:
				if (orientation != Orientation.West)
				{
					orientation = Orientation.West;
					dragBuddyTile.orientation = Orientation.East;
					SetBuddyState(eBuddyState.East);
					AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.Instance.clips.orientation_change, Constants.sound_volume, true, true);
				}
				break;
			case Orientation.East:
				if (orientation != Orientation.East)
				{
					orientation = Orientation.East;
					dragBuddyTile.orientation = Orientation.West;
					SetBuddyState(eBuddyState.West);
					AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.Instance.clips.orientation_change, Constants.sound_volume, true, true);
				}
				break;
			case Orientation.North:
				if (orientation != Orientation.South)
				{
					orientation = Orientation.South;
					dragBuddyTile.orientation = Orientation.North;
					SetBuddyState(eBuddyState.North);
					AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.Instance.clips.orientation_change, Constants.sound_volume, true, true);
				}
				break;
			case Orientation.South:
				if (orientation != Orientation.North)
				{
					orientation = Orientation.North;
					dragBuddyTile.orientation = Orientation.South;
					SetBuddyState(eBuddyState.South);
					AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.Instance.clips.orientation_change, Constants.sound_volume, true, true);
				}
				break;
			default:
				// For any other orientation, the target is dropped when the cell is not draggable
				// or this tile is.
				if (!hitTile.draggable || m_tile.draggable)
				{
					m_isOverTarget = false;
					this.m_hitTile = null;
				}
				break;
		}
	}
	private void HandleDrag()
	{
		// Cleared every frame, so release places the tile only if this frame's scan found an empty
		// cell.
		m_isOverTarget = false;
		
		StaticTile hitTile = ScanForEmptyStaticNear();
		ClearPreviousDraggedOverTile();
		
		if (null != hitTile)
		{
			m_hitTile = hitTile;
			m_isOverTarget = true;
			if (m_hitTile.draggable)
			{
				if (BoardManager.tile_under_dragged != m_hitTile)
				{
					BoardManager.tile_under_dragged = m_hitTile;
					Color c = BoardManager.tile_under_dragged.background.color;
					c.a = BoardManager.Instance.dragged_over_highlight_alpha;
					BoardManager.tile_under_dragged.background.color = c;
				}
			}
			
			SetBuddyOrientation(hitTile);
		}
	}
}
