/*
 * Runs one level of a word puzzle in which two-letter draggable tile pairs are dropped onto a grid
 * of static tiles. LoadGameScene clears the old board and reads the level record. It then builds
 * the static grid keyed by column and row, spawns the shuffled pairs in a placement area and gives
 * control to a four-state touch machine driven from Update. After each drop, HandleTileChecks
 * sorts the affected words into wrong ones, which tilt, and completed ones, which lock and spin.
 * Scores are staged in scores_to_show until DisplayCorrectWord shows them. When ScorePoolManager
 * reports all scores awarded, the level-complete check and the multiplier update run, in that
 * order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using MBS;
using UnityEngine.EventSystems;

public class BoardManager : BoardData
{
	/// <summary>
	/// Input phases of the drag state machine; Start maps each one to a Do* handler, and the normal
	/// cycle is Waiting, Clicking, Dragging, Releasing and back to Waiting.
	/// </summary>
	public enum eTileDragState
	{
		Waiting = 0, Clicking, Dragging, Releasing
	}

	public static StaticTile tile_under_dragged;

	/// <summary>
	/// Raised from HandleTileChecks with the number of words completed when a single drop completes
	/// more than one.
	/// </summary>
	public Action<int> onCompleteMultipleWords;
	public Action onStartingNewGame;
	public Action onLevelLoaded;
	public Action onGameWon;
	public Action onGameLost;
	public Action onGameReset;

	/// <summary>
	/// Filled in Start so that every letter in Constants.m_letters gets the same score from the
	/// first game-data record; CalculateScoreForWord reads it.
	/// </summary>
	public static Dictionary<char, int> letterScores;

	public Canvas canvas;
	public EventSystem event_system;
	public Scoring scoring;

	public static BoardManager Instance = null;
	public bool levelRestartedFromRetry;
	public StaticTile static_tile_prefab;
	public DraggableTile draggable_tile_prefab;

	[HideInInspector] public bool DontShowGameOverScreen = false;
	public Character[] characters;

	/// <summary>
	/// Receives the main and buddy tile of every pair as it is created, and is replaced with a new
	/// list on each level load.
	/// </summary>
	[HideInInspector] public List<DraggableTile> draggableTileList;

	#region position refs

	public Vector2 coins_origin;
	public Vector2 coins_target;
	public float coins_duration = 1.0f;
	public RectTransform coins_object;
	public float reveal_delay = 0.05f;
	public float dragged_over_highlight_alpha = 0.15f;
	public float normal_alpha = 0.3f;
	/// <summary>
	/// Touch radius in screen pixels at 160 dpi; ScanForTileNear scales it up on denser screens.
	/// </summary>
	public float max_touch_reach = 3f;

	public Transform statics_parent;
	public Transform draggable_parent;
	/// <summary>
	/// Spacing between neighbouring grid cells in world units; main and buddy tiles also sit this
	/// far apart (2.75).
	/// </summary>
	[HideInInspector] public float m_offsetx = 2.75f;
	[HideInInspector] public float m_offsety = 2.75f;
	/// <summary>
	/// Recomputed by CreateStaticTiles for every layout, so the value set here only applies before
	/// the first build.
	/// </summary>
	[HideInInspector] public float m_starty = 22.0f;
	[HideInInspector] public float m_placementStarty = -8.0f;
	[HideInInspector] public float m_placementStartx = -4.0f;
	[HideInInspector] public float m_placementOffsety = -4.0f;
	[HideInInspector] public float m_placementOffsetx = 7.0f;

	#endregion

	public TMPro.TextMeshProUGUI clue_text;
	public Text moves_left_text;

	public bool use_blur_panel = true;

	[HideInInspector] public int multiplier = 0;
	/// <summary>
	/// Total draggable tiles for the level: each filled layout cell plus two per red-herring pair.
	/// CreateDraggableTilePair uses it to work out how many placement columns are needed.
	/// </summary>
	[HideInInspector] public int draggableTileNumber = 0;
	private int reversed_tile_count = 0;
	/// <summary>
	/// Position of the next pair in the placement area; pairs fill columns of four, top to bottom.
	/// </summary>
	private int m_placementIndex = 0;
	/// <summary>
	/// Word count from the last WordCompleteCheck, held until UpdateMultiplier applies it and sets
	/// it back to zero.
	/// </summary>
	private int multiplier_update_value = 0;

	public Combo combo;

	[HideInInspector] public eGameState game_state;
	/// <summary>
	/// Time at which the current press started a drag; zero means none. It drives the 0.2 second
	/// debounce and the tap-versus-drag test on release.
	/// </summary>
	[HideInInspector] public float click_time = 0;
	[HideInInspector] public float m_startx = 0;

	public mbsStateMachine<eTileDragState> drag_state;

	private Vector3 mouse_pos;
	[HideInInspector] public DraggableTile dragged_tile;

	/// <summary>
	/// Per-letter score popups waiting to be shown, keyed by the static tile position moved one
	/// unit toward the camera on z.
	/// </summary>
	private Dictionary<Vector3, int> scores_to_show;

	/// <summary>
	/// Grid of static tiles keyed by (column, row) as read from the layout string; nearly every
	/// word walk below looks cells up here and throws if a cell is missing.
	/// </summary>
	public Dictionary<Vector2, StaticTile> staticTileDictionary = new Dictionary<Vector2, StaticTile>();
	public Renderer background_image;

	public bool IsPlaying { get { return game_state == eGameState.Playing; } }

	public float spin_delay = 0.05f;
	public int completedWords = 0;
	/// <summary>
	/// Last time Escape was handled, so a held or repeated key is acted on at most once every 0.1
	/// seconds.
	/// </summary>
	float lastClickTime = 0;

	/// <summary>
	/// Incremented once per spawned pair; ScanForAllTilesOpen waits for it to fall back to zero
	/// before finishing the board.
	/// </summary>
	[HideInInspector] public int opening_draggable_tiles = 0;

	/// <summary>
	/// Reads the three colour strings of the current level and starts a one-second blend toward
	/// them.
	/// </summary>
	public void SetBackgroundGradients()
	{
		string top = DB.LEVELS[level].Color_Top;
		string mid = DB.LEVELS[level].Color_Mid;
		string bot = DB.LEVELS[level].Color_Bot;

		SetBackgroundGradients(top.ToColor(), mid.ToColor(), bot.ToColor());
	}

	public void SetBackgroundGradients(Color top, Color mid, Color bot)
	{
		StartCoroutine(_setBackgroundGradients(top, mid, bot));
	}

	/// <summary>
	/// DOTween moves the local f from 0 to 1 over one second, and each frame the three shader
	/// colours are lerped from their starting values by f. The loop breaks right after the frame
	/// that applies f == 1, so the final colours are always written.
	/// </summary>
	IEnumerator _setBackgroundGradients(Color top, Color mid, Color bot)
	{
		Material m = background_image.material;
		Color colorTop = m.GetColor("_ColorTop");
		Color colorMid = m.GetColor("_ColorMid");
		Color colorBot = m.GetColor("_ColorBot");

		float f = 0;

		DOTween.To(() => f, x => f = x, 1, 1);

		while(f <= 1)
		{
			yield return 1f;

			m.SetColor("_ColorTop", Color.Lerp(colorTop, top, f));
			m.SetColor("_ColorMid", Color.Lerp(colorMid, mid, f));
			m.SetColor("_ColorBot", Color.Lerp(colorBot, bot, f));

			if(f == 1)
				break;
		}
	}

	public void HandleReset()
	{
		Globals.Instance.Initialize();
		Debug.Log("Handle Reset " + Globals.levels_unlocked + " BoardManager.level: " + level);
		LevelButtonSpawner.Instance.HandleReset(false);
	}

	void Awake()
	{
		// Caps the frame rate at 50 and publishes the singleton before any Start method runs.
		Application.targetFrameRate = 50;
		Instance = this;
	}

	/// <summary>
	/// On resume during play, opens the in-game menu unless it is already open; the pause side does
	/// nothing.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		Debug.Log("******* OnApplicationPause *****" + pauseStatus);
		if(pauseStatus)
		{
		
		}
		else
		{
			Debug.Log("******* RESUME *****");
			if(!InGameMenuButton.IsOpen && IsPlaying)
			{
				InGameMenuButton.Instance.MainMenuPressed();
			}
		}
	}

	void Start()
	{
		int value = EventSystem.current.pixelDragThreshold;
		// Scales the drag threshold by density relative to 160 dpi but never lowers it: a
		// threshold of 10 at 320 dpi becomes 20, and at 120 dpi it stays 10.
		EventSystem.current.pixelDragThreshold = (int) Mathf.Max(value, value *  Screen.dpi / 160f);

		// Update calls PerformAction every frame, which runs the handler of the current state.
		drag_state = new mbsStateMachine<eTileDragState>();
		drag_state.AddState(eTileDragState.Waiting, DoInputWait);
		drag_state.AddState(eTileDragState.Clicking, DoInputClicking);
		drag_state.AddState(eTileDragState.Dragging, DoInputDragging);
		drag_state.AddState(eTileDragState.Releasing, DoInputRelease);

		// Multicast delegates run in the order they were added, so the level-complete check comes
		// first; on a win it sets multiplier_update_value to zero before UpdateMultiplier applies
		// it.
		ScorePoolManager.Instance.onAllScoresAwarded += CheckForLevelComplete;
		ScorePoolManager.Instance.onAllScoresAwarded += UpdateMultiplier;

		onGameWon += OnLevelWon;
		onGameLost  += OnLevelLost;

		letterScores = new Dictionary<char, int>();
		for(int i = 0; i < Constants.m_letters.Length; i++)
		{
			letterScores[Constants.m_letters[i]] = DB.GAMEDATA[0].letterScore;
		}			

		lastClickTime = Time.time;
	}

	public void LoadTheLevel()
	{
		StartCoroutine(LoadGameScene());
	}

	IEnumerator LoadGameScene()
	{
		// Subscribers to onStartingNewGame run before any board state changes.
		ExecuteAction(ref onStartingNewGame);

		game_state = eGameState.Loading;

		if(VictoryReveal.Instance)
		{
			VictoryReveal.Instance.ReturnInstance();
		}

		Globals.SetBackgroundMusic(DB.LEVELS[Globals.current_level].Music);
		Globals.PlayBackgroundMusic();
		AudioManager.PlayAudio(eAudioTypes.FX4, AudioManager.Instance.clips.level_start, Constants.sound_volume, false, false, true);
		// Must run while staticTileDictionary still holds the old tiles, because DestroyAllTiles
		// walks it to remove their bedazzle effects.
		DestroyAllTiles();

		// Destroy only takes effect after the current frame's update, so waiting until the end of
		// the frame keeps the old tiles out of the FindObjectsOfType scans that follow.
		yield return new WaitForEndOfFrame();

		scores_to_show = new Dictionary<Vector3, int>();
		staticTileDictionary = new Dictionary<Vector2, StaticTile>();
		draggableTileList = new List<DraggableTile>();
		m_placementIndex = 0;
		opening_draggable_tiles = 0;
		reversed_tile_count = 0;

		// Waits for the whole build, including the timed spawning of draggable pairs, before the
		// score and slider setup below.
		yield return _LoadLevel();


		SetBackgroundGradients();

		DraggableTileMove.all_static_tiles = new List<StaticTile>();

		// Only draggable static tiles are handed to DraggableTileMove as drop targets.
		var all_static_tiles = FindObjectsOfType<StaticTile>();
		foreach(StaticTile t in all_static_tiles)
		{
			if(t.draggable)
			{
				DraggableTileMove.all_static_tiles.Add(t);
			}
		}

		scoring.ResetMultiplier();
		scoring.SetScore(0);
		scoring.combos = 0;
		// The multiplier slider gets one step per word plus one.
		scoring.multiplier_slider.maxValue = words.Count + 1;
		scoring.multiplier_slider.value = scoring.multiplier_slider.minValue;

		completedWords  = 0;
		HintSystem.hints_used = 0;

		ExecuteAction(ref onLevelLoaded);
		WDEvents.ExecuteAction(WDEvents.onCoinsUpdated, Globals.currency);


		yield return new WaitForSeconds(0.4f);

		Instance.levelRestartedFromRetry = false;

		// Logs a one-based, three-digit level name: level 4 is logged as level_start_005.
		GoogleAnalyticsV4.getInstance().LogScreen(string.Format("level_start_{0}", (level+1).ToString("000")));
	}

	// Executes the action, or if nothing is passed in does nothing
	public void ExecuteAction(ref Action action)
	{
		if(action != null)
		{
			action.Invoke();
		}
	}

	void OnDestroy()
	{
		// Clears every subscriber of the score pool event, not only the two added in Start.
		ScorePoolManager.Instance.onAllScoresAwarded = null;
	}

	void Update()
	{
		// Runs the drag state machine once per frame.
		if(drag_state != null)
		{
			drag_state.PerformAction();
		}

		// Escape closes the topmost open panel in this priority order: purchase panel, settings,
		// start, then victory, which continues to the next level. With no panel open it quits the
		// application when not playing, and does nothing during play.
		if( Input.GetKeyDown(KeyCode.Escape) && Time.time-lastClickTime > 0.1f)
		{
			if (IAPReveal.Instance.open) {
				IAPReveal.Instance.ReturnInstance();
			} else if (SettingsReveal.Instance.open) {
				SettingsReveal.Instance.ReturnInstance();
				LevelSelectManager.Instance.ShowSettingsButton(true);
			} else if (StartReveal.Instance.open) {
				StartReveal.Instance.ReturnInstance();
			} else if (VictoryReveal.Instance.open) {
				VictoryReveal.Instance.ContinueToNextLevel();
			} else if (!IsPlaying) {
				Debug.Log("Application Quit");
				Application.Quit();
			}else if(IsPlaying)
			{
			}

			lastClickTime = Time.time;
		}
	}

	public void LoadLevel()
	{
		StartCoroutine(_LoadLevel());
	}

	/// <summary>
	/// Order matters: GetLevelData sets level_data and layout, which CreateStaticTiles reads, and
	/// the pair spawning looks up static tiles that must already be in the dictionary. Play is
	/// enabled only after every pair has been spawned.
	/// </summary>
	IEnumerator _LoadLevel()
	{

		GetLevelData();
		CreateStaticTiles();
		yield return StartCoroutine(CreateDraggableTiles());
		CreateDraggableRegion();

		game_state = eGameState.Playing;
		BottomSection.Instance.ShowPanel(true);
		HintSystem.Instance.canDoHint = true;

	}


	/// <summary>
	/// Returns the draggable tile whose screen position is closest to the given point, within the
	/// dpi-scaled reach, or null. With max_touch_reach 3 the reach is 6 pixels at 320 dpi and stays
	/// 3 pixels below 160 dpi, since the scale never drops under 1.
	/// </summary>
	DraggableTile ScanForTileNear(Vector2 position)
	{
		DraggableTile ret_val = null;
		DraggableTile[] tiles = GameObject.FindObjectsOfType<DraggableTile>();
		
		mouse_pos = new Vector3(position.x, position.y);
		float closest = float.MaxValue;
		
		foreach(DraggableTile tile in tiles)
		{
			// The touch reach grows with screen density, using 160 dpi as the base.
			float adjusted_reach = max_touch_reach * Mathf.Max( 1, Screen.dpi / 160f);
			Vector3 tile_screen_pos = Camera.main.WorldToScreenPoint(tile.transform.position);
			float dist = Vector3.Distance(mouse_pos, tile_screen_pos);
				
			if( dist < closest && dist <= adjusted_reach)
			{
				ret_val = tile;
				closest = Vector3.Distance(mouse_pos, tile_screen_pos);
			}
		}
			
		return closest <= max_touch_reach * Mathf.Max( 1, Screen.dpi / 160f) ? ret_val : null;
	}

	/// <summary>
	/// A tile is only looked up when a touch begins. If the touched tile, or for a buddy its main
	/// tile, is still in its opening transition, the state stays Waiting and the same tile is
	/// checked again next frame.
	/// </summary>
	void DoInputWait()
	{
		if(TutorialManager.block_input) return;

		if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
		{
			dragged_tile = ScanForTileNear(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
		}
		
		if(null != dragged_tile)
		{				
			if(dragged_tile.IsMain && dragged_tile.movement.opening_transition)
				return;

			if(!dragged_tile.IsMain && dragged_tile.dragBuddyTile.movement.opening_transition) 
				return;

			drag_state.SetState(eTileDragState.Clicking);
		}
	}
	
	/// <summary>
	/// While play is blocked this returns without changing state, so the press is retried each
	/// frame. A non-selectable tile that is already correct cancels the press, while any other
	/// non-selectable tile keeps waiting here. A new drag starts only when click_time is zero or at
	/// least 0.2 seconds old.
	/// </summary>
	void DoInputClicking()
	{
		if(!IsPlaying || ScreenBlur.Instance.is_active || TutorialManager.block_input) return;
		
		DetermineClickOffset();
		
		if( null == dragged_tile)
		{
			return;
		}
		
		if(!dragged_tile.movement.Selectable)
		{
			if(dragged_tile.movement.state.CompareState(DraggableTile.State.correct))
			{
				dragged_tile = null;
				drag_state.SetState(eTileDragState.Waiting);
			}

			return;
		}
		
		if(click_time > 0 && Time.time < (click_time + 0.2f))
		{
			return;
		}
		
		click_time = Time.time;

		if(null != dragged_tile.movement)
		{
			dragged_tile.movement.HandleOnMouseDown();
		}
		drag_state.SetState(eTileDragState.Dragging);
		
	}
	
		
	/// <summary>
	/// Stores on the main tile's movement the signed horizontal distance between the touch and the
	/// tile, measured in world space on the tile's depth plane. The offset is negative when the
	/// touch is right of the tile. A touch on the buddy switches dragged_tile to its main tile and
	/// subtracts the 2.75 spacing. For example, a touch one unit left of the buddy gives 1 - 2.75 =
	/// -1.75, the same value as touching 1.75 right of the main tile.
	/// </summary>
	void DetermineClickOffset()
	{
		if(null == dragged_tile)
		{
			return;				
		}
		
		bool is_main_tile = dragged_tile.IsMain;
		
		// The z value is the tile's distance in front of the camera, so ScreenToWorldPoint lands
		// on the tile's plane.
		Vector3 mpos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z + dragged_tile.transform.position.z);
		Vector3 wpos = Camera.main.ScreenToWorldPoint(mpos);
		Vector3 dragee_pos = dragged_tile.transform.position;
		// Copying the tile's y makes the distance below purely horizontal.
		wpos.y = dragee_pos.y;
		
		if(!is_main_tile) dragged_tile = dragged_tile.dragBuddyTile;			
		
		dragged_tile.movement.click_offset = Vector3.Distance(wpos, dragee_pos);
		
		if(wpos.x > dragee_pos.x)
			dragged_tile.movement.click_offset *= -1;
		
		if(!is_main_tile)
		{
			dragged_tile.movement.click_offset += -2.75f;
		}
	}
	
	void DoInputDragging()
	{

		// An ended, cancelled or missing touch moves the machine to Releasing; the drag call below
		// then skips that frame because the state check fails.
		if(Input.touchCount == 0 || 
		   (Input.touchCount > 0 && (Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled))
		   )
		{
			drag_state.SetState(eTileDragState.Releasing);
		}
		
		if(null != dragged_tile && drag_state.CompareState(eTileDragState.Dragging) && null != dragged_tile.movement)
		{
			dragged_tile.movement.HandleOnMouseDrag();
		}
		
	}
	
	/// <summary>
	/// The release counts as a tap when it comes within 0.2 seconds of the drag start and the tile
	/// is being dragged, or is selected but was not moved by a hint. That flag goes to
	/// HandleOnMouseUp, and then all press state is cleared for the next touch.
	/// </summary>
	void DoInputRelease()
	{
		bool clickHandled = Time.time < (click_time+0.2f) && 
			(dragged_tile.state.CompareState(DraggableTile.State.dragging) || (dragged_tile.state.CompareState(DraggableTile.State.selected) && !dragged_tile.movement.moved_by_hint));

		if(null != dragged_tile.movement)
		{			
			dragged_tile.movement.HandleOnMouseUp(clickHandled);
		}
							
		dragged_tile = null;
		mouse_pos = Vector2.zero;
		
		drag_state.SetState(eTileDragState.Waiting);
		click_time = 0;
	}

	public void ResetDraggableTiles()
	{
		Debug.LogWarning("reset draggable tiles");
		// first we need to put the tiles back home before clearing their drag letter, otherwise the check looks at the reset letter as placement
		for(int i = 0; i < draggableTileList.Count; i++)
		{
			if(null != draggableTileList[i].movement)
			{
				draggableTileList[i].movement.HandleRevert();
			}
		}

		// now reset the static tiles to clear their drag letter variable
		foreach(StaticTile tile in staticTileDictionary.Values)
		{
			tile.ClearDragLetter();
			tile.ResetDraggableStatus();
		}

		// Clearing solved lets every word be scored again after the reset.
		foreach(Word word in words)
		{
			word.solved = false;
		}

		if(onGameReset != null)
		{
			onGameReset();
		}

		scoring.ResetMultiplier();
		scoring.SetScore(0);
	}

	/// <summary>
	/// At the last level, level stays unchanged, so the last level is unlocked again and becomes
	/// current.
	/// </summary>
	public void UnlockNextLevel()
	{
		// unlock last level, set level back to zero and current_level (in collection) should be the end
		if(BoardData.level < DB.LEVELS.Length-1)
		{
			BoardData.level++;
		}
		Globals.current_level = BoardData.level;

		Globals.UnlockLevel(BoardData.level);
	}

	/// <summary>
	/// Centres the map on the current level, hides the game interface and tiles, then opens level
	/// select.
	/// </summary>
	public void QuitToMap()
	{
		LevelButtonSpawner.Instance.CenterScreenOn(BoardData.level);

		if(VictoryReveal.Instance)
		{
			VictoryReveal.Instance.ReturnInstance();
		}
		BottomSection.Instance.ShowPanel(false);
		ClearGameScene();
		DestroyAllTiles();
		LevelSelectManager.Instance.ChangeLevelSelectState(eLevelSelectState.Opening);
	}

	private void ClearGameScene()
	{
		scoring.score_slider.SlideOutOfScreen();
		scoring.multiplier_slider.SlideOutOfScreen();
		clue_text.transform.DOLocalMoveY(-120, 0.25f);
	}

	/// <summary>
	/// If the layout index has no word list in this level, the next level is tried instead,
	/// recursively. At the last level it returns early, leaving the clue, words and sliders as they
	/// were.
	/// </summary>
	public void GetLevelData()
	{
		level_data = DB.LEVELS[level];

		layout = level_data.Layout;

		if(level_data.LevelWords.Length <= layout)
		{
			if(level == DB.LEVELS.Length-1) return;

			level++;
			GetLevelData();
			return;
		}

		clue_text.text = level_data.Clue;
		scoring.moves_made = 0;

		// Word entries are separated by ';' and each is parsed by the Word constructor.
		string[] raw_data = level_data.LevelWords[layout].Split(";"[0]);	
		words = new List<Word>();
		
		foreach(string w in raw_data)
		{
			words.Add(new Word(w));
		}
		
		if(null != moves_left_text)
		{
			moves_left_text.text = string.Empty;
		}
		
		// The score bar reaches 120% of the highest star threshold, or 0 when there are no stars:
		// a top threshold of 1000 gives a maximum of 1200.
		scoring.score_slider.maxValue = scoring.stars.Length  == 0 ? 0 : scoring.stars[scoring.stars.Length-1] * 1.20f;
		scoring.score_slider.value = 0;
	}
	
	public void UpdateMovesLeftText()
	{
		// Shows the score slider's current value followed by " Moves Left".
		moves_left_text.text = scoring.score_slider.value + " Moves Left";
	}
	
	
	/// <summary>
	/// Each layout entry is '|'-separated, with the row first and the column second. The first pass
	/// finds the largest row and column, and the counts are those values plus one. Tiles are
	/// created in a second pass, and then each vertical or horizontal pair of static cells is
	/// linked.
	/// </summary>
	public void CreateStaticTiles()
	{
		int rows = 0, cols = 0;

		string[] letters = level_data.Layouts[layout].Split(";"[0]);
		
		foreach(string details in letters)
		{
			string[] info = details.Split("|"[0]);
			int row = int.Parse(info[0]);
			if(row > rows)rows = row;
			
			int col = int.Parse(info[1]);
			if(col > cols)cols = col;
		}
		
		cols++;
		rows++;
		
		// This centers the grid in a layout ten cells tall, with a half-cell shift when the row
		// count is odd. For 7 rows, center is 1, so starty is 21.5 minus 2.75 minus 1.375, which
		// gives 17.375.
		bool is_odd_rows = ((rows % 2) != 0);		
		int center = (10 - rows) / 2;		
		
		// This centers the columns around x 0. For 5 columns, startx is 2.75 times 4 times
		// -0.5, which is -5.5.
		m_startx = m_offsetx * (cols - 1) * -0.5f;			
		m_starty = 21.5f - center*m_offsety - (is_odd_rows ? m_offsety/2 : 0);
		
		foreach(string details in letters)
		{
			CreateStaticSheetTiles(details);
		}
		
		foreach(Vector2 vec in staticTileDictionary.Keys)
		{
			StaticTile stile = staticTileDictionary[vec];
			

			Vector2 newVec = vec;

			// A North cell pairs with the cell one row below, since y grows downward on screen; a
			// West cell pairs with the cell one column right. Both tiles get partnerTile, and a
			// missing partner cell throws KeyNotFoundException.
			switch(stile.orientation)
			{
				case Orientation.North:
					newVec.y += 1;
					stile.partnerTile = staticTileDictionary[newVec];
					staticTileDictionary[newVec].partnerTile = stile;
					break;
				
				case Orientation.West:
					newVec.x += 1;
					stile.partnerTile = staticTileDictionary[newVec];
					staticTileDictionary[newVec].partnerTile = stile;
					break;
			}
		}
					
		StartCoroutine(RevealTiles(rows, cols));
	}
	
	/// <summary>
	/// Reveals tiles in diagonal waves: wave i holds the cells whose column plus row equals i, so
	/// (0,0) appears first and (2,1) appears in wave 3. Running i up to twice the larger dimension
	/// covers every diagonal. Draggable or counted tiles fade to 0.3 alpha and show their
	/// connector, other tiles fade to full, and reveal_delay separates the waves.
	/// </summary>
	IEnumerator RevealTiles(int rows, int cols)
	{
		var timed_spawn = new List<List<StaticTile>>();
		StaticTile tile = null;
		Vector2 key = new Vector2(0, 0);

		int max = (rows > cols) ? rows : cols;

		max *= 2;

		for(int j, i = 0; i <= max; i++)
		{
			var spawn = new List<StaticTile>();
			for(j = i, key.y = 0; j >= 0; j--, key.y++)
			{
				key.x = j;
				
				if(!staticTileDictionary.ContainsKey(key))
					continue;
				
				tile = staticTileDictionary[key];
				
				if(!spawn.Contains(tile))
					spawn.Add(tile);				
			}
			
			if(spawn.Count > 0)
				timed_spawn.Add(spawn);
		}
		
		foreach(List<StaticTile> spawn in timed_spawn)
		{
			while(spawn.Count > 0)
			{
				spawn[0].RevealTile(true);
				spawn[0].FadeIn(spawn[0].draggable || spawn[0].count > 0 ? 0.3f : 1, 0);
				
				if(spawn[0].draggable || spawn[0].count > 0)
				{
					spawn[0].ShowConnector(spawn[0].orientation);
				}
				
				spawn.RemoveAt(0);
			}			

			yield return new WaitForSeconds(reveal_delay);
		}
	}

	/// <summary>
	/// min and max start at 0, so the measured span always includes x 0. Five centred columns span
	/// -5.5 to 5.5, which gives a camera target of 11 + 2.7 = 13.7.
	/// </summary>
	void CreateDraggableRegion()
	{
		float min = 0;
		float max = 0;
		
		StaticTile[] statics = GameObject.FindObjectsOfType<StaticTile>();
		
		foreach(StaticTile tile in statics)
		{
			if(tile.transform.position.x < min)
			{
				min = tile.transform.position.x;
			}

			if(tile.transform.position.x > max)
			{
				max = tile.transform.position.x;
			}			
		}

		CameraMovement.Instance.ScaleTarget(max - min + 2.7f);
				
	}
	
	/// <summary>
	/// Field 1 is the column, field 0 the row and field 5 the fill flag. A failed byte parse leaves
	/// 0, so that tile lands at column or row 0. Column 2, row 3 with startx -5.5 and starty 17.375
	/// is placed at (0, 9.125). A repeated coordinate throws on Add.
	/// </summary>
	void CreateStaticSheetTiles(string raw_data)
	{
		string[] info = raw_data.Split("|"[0]);
		byte w, l = 0;

		byte.TryParse(info[1], out w);
		byte.TryParse(info[0], out l);
		bool fill = info[5] == "1";

		StaticTile tile = GameObject.Instantiate(static_tile_prefab);
		tile.SplitResult(raw_data);
		tile.transform.position = new Vector3(
			m_startx+(m_offsetx*w),
			m_starty-(m_offsety)*l
		);
		
		tile.SetLetter(!fill);
		tile.transform.SetParent(statics_parent);
		tile.BroadcastMessage("UpdateTileCount", false);
		
		staticTileDictionary.Add(new Vector2(w, l), tile);
		
		allTiles.Add(tile.gameObject);
	}

	/// <summary>
	/// Only filled layout cells become pairs. Each pair is spawned from its North or West cell,
	/// with the buddy taken from the cell below or to the right. Pairs are spawned 0.075 seconds
	/// apart, interleaved with random red-herring pairs. The final open-check coroutine is started
	/// rather than awaited, so _LoadLevel continues as soon as the last pair is spawned.
	/// </summary>
	public IEnumerator CreateDraggableTiles()
	{
		byte width = 0, height = 0;
		byte w, h = 0;

		string[] letters = level_data.Layouts[layout].Split(";"[0]);
		
		foreach(string details in letters)
		{
			
			string[] info = details.Split("|"[0]);			
			
			byte w1 = byte.Parse(info[1]);
			byte h1 = byte.Parse(info[0]); 
			if(h1 > height)height = h1;
			
			if(w1 > width)width = w1;
			
		}
		
		width++;
		height++;

		List<string[]> filtered = new List<string[]>();
		foreach(string details in letters)
		{			
			// Stop if this is not a draggable position
			string[] info = details.Split("|"[0]);						
			bool fill = info[5] == "1";
			
			// if not filled, or is not an acceptable spot (2ndary position,
			// reject all the secondary buddies etc, we dont want double dragging)
			if(!fill)
				continue;
			
			filtered.Add(info);
		}
		
		draggableTileNumber = filtered.Count + (level_data.RedHerrings * 2);
		byte red_herring_count = 0;



		// Shuffle for randomness
		for(int ticks = filtered.Count; ticks > 0; ticks--)
		{
			var picked = filtered[UnityEngine.Random.Range(0, filtered.Count)];			
			filtered.Remove(picked);
			filtered.Add(picked);
		}
		
		foreach(string[] details in filtered)
		{
			Orientation orientation = (Orientation) int.Parse(details[4]);
			
			bool acceptable = (orientation == Orientation.North || orientation == Orientation.West);
			
			if(!acceptable) continue;

			// chance for red herrings if we havent hit our max on this level yet
			if(red_herring_count < level_data.RedHerrings)
			{
				bool place_one = UnityEngine.Random.Range(0, 100) < 5;
				if(place_one)
				{
					CreateDraggableTilePair(
						Constants.m_letters[UnityEngine.Random.Range(1, Constants.m_letters.Length)],
						Constants.m_letters[UnityEngine.Random.Range(1, Constants.m_letters.Length)],
						0, 
						0, 
						1, 
						1,
						false,
						false,
						false
					);

					red_herring_count++;
					yield return new WaitForSeconds(0.075f);
				}
			}
			
			// Get data and create the pair
			w = byte.Parse(details[1]);
			h = byte.Parse(details[0]); 
			bool reverse = false;
			
			// Each pair has a 25% chance of having its letters swapped, until MaxReversed is
			// reached; CreateDraggableTilePair counts the swaps.
			if(level_data.MaxReversed > 0 && reversed_tile_count < level_data.MaxReversed)
			{
				reverse = UnityEngine.Random.Range(0, 100) < 25;
			}
			
			bool vertical = orientation == Orientation.North; 
			Vector2 buddy_coordinate = new Vector2(w+(!vertical?1:0), h+(vertical?1:0));
			StaticTile main = staticTileDictionary[new Vector2(w,h)];
			StaticTile buddy = staticTileDictionary[buddy_coordinate];
			
			if(vertical)
				CreateDraggableTilePair(main.letter, buddy.letter, w, h, w, (byte)(h + 1), reverse, main.blanked, buddy.blanked);
			
			if(!vertical)
				CreateDraggableTilePair(main.letter, buddy.letter, w, h, (byte)(w + 1), h, reverse, main.blanked, buddy.blanked);

			yield return new WaitForSeconds(0.075f);
		}

		// any leftover red herrings?
		for(byte i = red_herring_count; i < (level_data.RedHerrings); i++)
		{
			CreateDraggableTilePair(
				Constants.m_letters[UnityEngine.Random.Range(1, Constants.m_letters.Length)],
				Constants.m_letters[UnityEngine.Random.Range(1, Constants.m_letters.Length)],
				0,
				i,
				1,
				1,
				false,
				false,
				false
			);

			yield return new WaitForSeconds(0.075f);
		}

		StartCoroutine(ScanForAllTilesOpen());
	}

	/// <summary>
	/// Polls each frame until every spawned pair has opened, shows the static tiles' black
	/// backgrounds, then enables hints half a second later.
	/// </summary>
	IEnumerator ScanForAllTilesOpen()
	{
		while(opening_draggable_tiles > 0)
		{
			yield return new WaitForEndOfFrame();
		}

		foreach(StaticTile tile in staticTileDictionary.Values)
		{
			tile.BroadcastMessage("ShowBlackBackground");
		}

		yield return new WaitForSeconds(0.5f);

		HintSystem.Instance.EnableHints();
	}

	
	/// <summary>
	/// The reverse flag swaps the letters and the blanked flags together, so each blank marker
	/// stays with its letter.
	/// </summary>
	public void CreateDraggableTilePair(char a_letter1, char a_letter2, byte col, byte row, byte bud_col, byte bud_row, bool reverse, bool main_blanked, bool buddy_blanked)
	{		
		// we could use target column and target row here in order to determine whether to show an arrow or not
		// for the tutorial purposes..
		opening_draggable_tiles++;
		
		if(reverse) 
		{ 
			char temp_letter  = a_letter1; 
			a_letter1 = a_letter2; 
			a_letter2 = temp_letter; 
			
			bool temp_blanked = main_blanked; 
			main_blanked = buddy_blanked;
			buddy_blanked = temp_blanked;

			reversed_tile_count++;
		}

		// So attempts to make them as centered as possible, note when the number
		// of draggables exceeds 8, position gets adjusted further
		
		float rows = UnityEngine.Mathf.Ceil((draggableTileNumber/2f)/4f);
		m_placementStartx = -(rows / 2)*m_placementOffsetx + m_placementOffsetx/2 - m_offsetx/2;
		
		int col_pos = m_placementIndex/4;
		int row_pos = m_placementIndex % 4;
		bool starting = (row_pos == 0);
		
		float start_x = m_placementStartx + m_placementOffsetx*col_pos;
		float start_y = m_placementStarty + m_placementOffsety*row_pos; 		
		
		DraggableTile main = GameObject.Instantiate(draggable_tile_prefab);
		DraggableTile buddy = GameObject.Instantiate(draggable_tile_prefab);		
		main.SpawnInstance(Orientation.West, a_letter1, start_x, start_y, col, row, main_blanked, starting);
		buddy.SpawnInstance(Orientation.East, a_letter2, start_x+2.75f, start_y, bud_col, bud_row, buddy_blanked, starting);		
		
		buddy.SetBuddy(main);
		main.SetBuddy(buddy);
		
		allTiles.Add(main.gameObject);
		allTiles.Add(buddy.gameObject);
		draggableTileList.Add(main);
		draggableTileList.Add(buddy);
		
		main.reversed = buddy.reversed = reverse;
		
		m_placementIndex++;

		main.transform.SetParent(draggable_parent);
		buddy.transform.SetParent(draggable_parent);

		// Keeps hints from firing for one second after each spawn.
		BlockHints(1f);
	}

	/// <summary>
	/// Coroutine run after a pair is dropped onto a static cell; its result is reported through
	/// WDEvents rather than a return value.
	/// </summary>
	public IEnumerator HandleTileChecks(DraggableTile dtile, StaticTile stile)
	{
		// This is a time based function, that requires time for word point animations
		// we must wait for all word point animations and tilt animation :s
		
		// Step 1, correct tiles?
		bool correct_tiles = ValidatedTiles(dtile, stile);
		int completed_words = 0;		
		var words_containing_tiles = new List<Word>();
		var words_removed_from_list = new List<Word>();
		
		FindWordsContainingTiles(ref words_containing_tiles, stile);
		FindWordsContainingTiles(ref words_containing_tiles, stile.partnerTile);
			
		// Walked backwards because RemoveIncompleteWords may remove the current entry.
		for(int i = words_containing_tiles.Count-1; i >= 0; i--)
		{
			RemoveIncompleteWords(words_containing_tiles[i], ref words_containing_tiles, ref words_removed_from_list, dtile);	
		}
		
		List<GameObject> complete_but_wrong = new List<GameObject>();
		
		if(!correct_tiles)
		{
			foreach(Word word in words_removed_from_list)
			{				
				if(IsWordComplete(word))
				{
					AddTilesToList(word, ref complete_but_wrong);
				}
			}
			
			if(complete_but_wrong.Count > 0) 
			{
				DisplayCorrectWord(complete_but_wrong, false);
			}
			
			// On a wrong drop, RevertOnFail always resets the multiplier; Minus1OrReset resets it
			// only when no completed word was tilted.
			switch(multiplier_mode)
			{
				case eMultiplierType.RevertOnFail:
					scoring.ResetMultiplier();
					break;
					
				case eMultiplierType.Minus1OrReset:
					if(complete_but_wrong.Count == 0)
					{
						scoring.ResetMultiplier();
					}
					break;
			}		

			WDEvents.ExecuteAction(WDEvents.onTilePlacedIncorrectly, dtile.movement);
		}
		else
		{
			// Words set aside with a wrong pair tilt; the words this drop completed still score below.
			foreach(Word word in words_removed_from_list)
			{
				if(IsWordComplete(word) && HasFalsePositives(word))
				{
					AddTilesToList(word, ref complete_but_wrong);
				}
			}

			if(complete_but_wrong.Count > 0) 
			{
				DisplayCorrectWord(complete_but_wrong, false);
				WDEvents.ExecuteAction(WDEvents.onTilePlacedIncorrectly, dtile.movement);
			}
				
			// Words whose cells still carry a counter cannot score yet and are dropped here.
			if(words_containing_tiles.Count > 0)
			{			
				for(int i = words_containing_tiles.Count-1; i >= 0; i--)
				{
					if(HasActiveCounters(words_containing_tiles[i]))
					{
						words_containing_tiles.RemoveAt(i);				
					}
				}
			}
			
			if(words_containing_tiles.Count == 0)
			{
				switch(multiplier_mode)
				{
					case eMultiplierType.RevertOnFail:
						scoring.ResetMultiplier();
						break;
				}
				
				WDEvents.ExecuteAction(WDEvents.onTilePlacedIncorrectly, dtile.movement);
			}
			else
			{
				// Step 2 -- check intersecting words -- for the winners
				foreach(Word word in words)
				{
					if(!word.solved && !words_containing_tiles.Contains(word) && 
						IsWordComplete(word) && !HasActiveCounters(word) && !HasFalsePositives(word)
					)
					{
						words_containing_tiles.Add(word);
					}				
				}
				
				foreach(Word word in words)
				{
					if(!IsWordRight(word) && words_containing_tiles.Contains(word))
					{
						words_containing_tiles.Remove(word);
					}
				}
				
				int score = 0;
				completed_words = WordCompleteCheck(words_containing_tiles, ref score);		

				// Scoring the first batch calls OnCompletingAWord, which lowers every counter.
				// After this pause the whole board is scanned again, and words whose counters
				// reached zero score in the same move. Already solved words are excluded.
				yield return new WaitForSeconds(0.3f);
			
				words_containing_tiles = new List<Word>();
				foreach(Word word in words)
				{
					if(!word.solved && IsWordComplete(word) && !HasActiveCounters(word) && !HasFalsePositives(word))
					{
						words_containing_tiles.Add(word);
					}				
				}
				
				
				foreach(Word word in words)
				{
					if(!IsWordRight(word) && words_containing_tiles.Contains(word))
					{
						words_containing_tiles.Remove(word);
					}
				}

				completed_words += WordCompleteCheck(words_containing_tiles, ref score);
				
				if(completed_words > 1 && onCompleteMultipleWords != null)
				{
					onCompleteMultipleWords(completed_words);
				}
				
				// Combos are only shown and counted from the second level onward.
				if(completed_words > 1 && level > 0)
				{
					combo.ShowCombo();
					scoring.combos++;
				}


				WDEvents.ExecuteAction(correct_tiles ? WDEvents.onTilePlacedCorrectly : WDEvents.onTilePlacedIncorrectly, dtile.movement);
			}
		}
		
		yield return null;
		
	}
	
	/// <summary>
	/// Called when the score pool reports all scores awarded.
	/// </summary>
	void UpdateMultiplier()
	{
		scoring.UpdateMultiplier(multiplier_update_value);		
		multiplier_update_value = 0;
	}

	void AwardScore(Word word, ref List<GameObject> wordTilesGO, ref int score)
	{
		// completedWords goes up even for a word already solved, while the tile locking and score
		// staging only happen for unsolved words.
		this.completedWords++;

		if(!word.solved)
		{
			score += CalculateScoreForWord(word,  ref wordTilesGO);
		}
		
		word.solved = true;	
	}
	
	/// <summary>
	/// Stages scores for every word, then sets the multiplier step to the word count: in
	/// WordCountMinus1 mode 3 words give 2 and 1 word gives 0. The tile list is shared across
	/// words, so a crossing cell appears once per word.
	/// </summary>
	int WordCompleteCheck(List<Word> words_containing_tiles, ref int score)
	{
		if(words_containing_tiles.Count == 0)
		{
			return 0;
		}
		
		List<GameObject> wordTilesGO = new List<GameObject>();
		for(int i = 0; i < words_containing_tiles.Count; i++)
		{
			AwardScore(words_containing_tiles[i], ref wordTilesGO, ref score);
		}
		
		multiplier_update_value = words_containing_tiles.Count;

		if(multiplier_mode == eMultiplierType.WordCountMinus1 && multiplier_update_value > 0)
		{
			multiplier_update_value--;
		}
		
		DisplayCorrectWord(wordTilesGO, true);
		return words_containing_tiles.Count;
	}
	
	/// <summary>
	/// Walks the word cell by cell, moving along columns for horizontal words and along rows
	/// otherwise. Each static cell is locked, along with both tiles of any pair on it. The letter
	/// score times the current multiplier entry is staged at the cell's popup position. A crossing
	/// cell's entry is overwritten, so it keeps one score.
	/// </summary>
	int CalculateScoreForWord(Word word, ref List<GameObject> wordTilesGO)
	{
		StaticTile stile;
		
		int xIndex = (word.placement == Word.Placement.horizontal) ? 1 : 0;
		int yIndex = (word.placement != Word.Placement.horizontal) ? 1 : 0;
	
		int col = word.x;
		int row = word.y;
		
		int score = 0;
		
		for(int i = 0; i < word.word.Length; i++)
		{
			stile = staticTileDictionary[new Vector2(col, row)];
			stile.draggable = false;
			if(null != stile.draggableTile)
			{
				stile.draggableTile.LockDown();
				stile.draggableTile.dragBuddyTile.LockDown();				
				stile.draggableTile.dragBuddyTile.transform.SetParent(draggable_parent);
			}
			
			wordTilesGO.Add(stile.gameObject);

			Vector3 location = (stile.transform.position+new Vector3(0, 0, -1));
			scores_to_show[location] = letterScores[stile.letter] * Constants.multipliers[scoring.multiplier];
			
			if(stile.draggableTile != null)
			{
				wordTilesGO.Add(stile.draggableTile.gameObject);
			}
				
			col+=xIndex;
			row+=yIndex;
		}
		
		return score;
	}

	/// <summary>
	/// Same walk as CalculateScoreForWord, collecting static and draggable tile objects for the
	/// wrong-word tilt without locking anything.
	/// </summary>
	void AddTilesToList(Word word, ref List<GameObject> wordTilesGO)
	{
		StaticTile stile;
		
		int xIndex = (word.placement == Word.Placement.horizontal) ? 1 : 0;
		int yIndex = (word.placement != Word.Placement.horizontal) ? 1 : 0;
	
		int col = word.x;
		int row = word.y;
		
		for(int i = 0; i < word.word.Length; i++)
		{
			stile = staticTileDictionary[new Vector2(col, row)];
			wordTilesGO.Add(stile.gameObject);

			if(stile.draggableTile != null)
			{
				wordTilesGO.Add(stile.draggableTile.gameObject);
			}
				
			col+=xIndex;
			row+=yIndex;
		}
	}
	
	
	/// <summary>
	/// A draggable cell whose dragged letter differs from the word's letter drops the word without
	/// marking it bad. A cell with the right letter but a mismatched pair drops it and marks it
	/// bad. A word left with fewer placed letters than its length is also dropped and marked bad.
	/// Fixed cells always count as placed.
	/// </summary>
	void RemoveIncompleteWords(Word word, ref List<Word> word_list, ref List<Word> bad_word_list, DraggableTile dtile)
	{	
		int xIndex = (word.placement == Word.Placement.horizontal) ? 1 : 0;
		int yIndex = (word.placement != Word.Placement.horizontal) ? 1 : 0;
		
		int placed_letter_count = 0;
		
		StaticTile tile;
		var letters = word.word.ToCharArray();
		for(int i = 0; i < word.word.Length; i++)
		{
			int col = word.x+(i*xIndex);
			int row = word.y+(i*yIndex);
			
			tile = staticTileDictionary[new Vector2(col, row)];				
				
			if(tile.draggable)
			{
				// Remove Word From List if not Right	
				if(tile.dragLetter != letters[i])
				{
					word_list.Remove(word);
					return;
				}
				else if(null != tile.draggableTile && !ValidatedTiles(tile.draggableTile, tile))
				{
					bad_word_list.Add(word);
					word_list.Remove(word);
					return;
				}
					
				if(tile.dragLetter != 0)
				{
					placed_letter_count++;
				}
			} 
			else
			{
				placed_letter_count++;
			}
		}
		
		if(placed_letter_count != letters.Length)
		{
			bad_word_list.Add(word);
			word_list.Remove(word);
		}
	}

	/// <summary>
	/// Counts fixed cells plus draggable cells that hold a tile: a 4-letter word with 2 fixed cells
	/// and 1 occupied draggable cell gives 3.
	/// </summary>
	public int PlacedLetterCount(Word word)
	{
		StaticTile tile;
		
		int xIndex = (word.placement == Word.Placement.horizontal) ? 1 : 0;
		int yIndex = (word.placement != Word.Placement.horizontal) ? 1 : 0;
		
		int placed_letter_count = 0;
		
		for(int i = 0; i < word.word.Length; i++)
		{
			int col = word.x+(i*xIndex);
			int row = word.y+(i*yIndex);
			
			tile = staticTileDictionary[new Vector2(col, row)];				
				
			if(tile.draggable)
			{
				if(null != tile.draggableTile)
				{ 
					placed_letter_count++;
				}
			} 
			else
			{
				placed_letter_count++;
			}
		}
		
		return placed_letter_count;
	}
	
	/// <summary>
	/// True if any cell of the word still has a counter above zero.
	/// </summary>
	bool HasActiveCounters(Word word)
	{
		StaticTile tile;
		
		int xIndex = (word.placement == Word.Placement.horizontal) ? 1 : 0;
		int yIndex = (word.placement != Word.Placement.horizontal) ? 1 : 0;		
		
		for(int i = 0; i < word.word.Length; i++)
		{
			int col = word.x+(i*xIndex);
			int row = word.y+(i*yIndex);
			
			tile = staticTileDictionary[new Vector2(col, row)];				
				
			if(tile.count > 0)
			{
				return true;					
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// True if any occupied draggable cell in the word holds a pair that fails ValidatedTiles, even
	/// when the letter on that cell is right.
	/// </summary>
	bool HasFalsePositives(Word word)
	{
		StaticTile tile;
		
		int xIndex = (word.placement == Word.Placement.horizontal) ? 1 : 0;
		int yIndex = (word.placement != Word.Placement.horizontal) ? 1 : 0;		
		
		for(int i = 0; i < word.word.Length; i++)
		{
			int col = word.x+(i*xIndex);
			int row = word.y+(i*yIndex);
			
			tile = staticTileDictionary[new Vector2(col, row)];				
				
			if(tile.draggable && null != tile.draggableTile && !ValidatedTiles(tile.draggableTile, tile))
			{
				return true;					
			}
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Only occupied draggable cells are compared, so empty cells do not make a word wrong;
	/// completeness is checked separately.
	/// </summary>
	bool IsWordRight(Word word)
	{	
		StaticTile tile;
		
		int xIndex = (word.placement == Word.Placement.horizontal) ? 1 : 0;
		int yIndex = (word.placement != Word.Placement.horizontal) ? 1 : 0;
		
		for(int i = 0; i < word.word.Length; i++)
		{
			int col = word.x+(i*xIndex);
			int row = word.y+(i*yIndex);
			
			tile = staticTileDictionary[new Vector2(col, row)];				
				
			if(tile.draggable)
			{
				if(null != tile.draggableTile && tile.letter != tile.dragLetter)
				{
					return false;
				}
			}
		}
		
		return true;
	}
	
	bool IsWordComplete(Word word)
	{
		return PlacedLetterCount(word) == word.word.Length;
	}
	
	/// <summary>
	/// Accepts the pair in either order: static letters A over B match a dragged pair A,B or B,A.
	/// Both partner links must be set.
	/// </summary>
	bool ValidatedTiles(DraggableTile dtile, StaticTile stile)
	{
		return ((
			stile.letter == dtile.letter
			&&
			stile.partnerTile.letter == dtile.dragBuddyTile.letter 
			) ||(
			stile.letter == dtile.dragBuddyTile.letter
			&&
			stile.partnerTile.letter == dtile.letter
			));
	}
	
	/// <summary>
	/// Matches on the static tile's target column and row, and skips words already in the list so
	/// that the two halves of a pair add each word only once.
	/// </summary>
	public void FindWordsContainingTiles(ref List<Word> word_list, StaticTile stile)
	{
		int x = stile.target_col;
		int y = stile.target_row;
		
		foreach(Word word in words)
		{
			if(!word_list.Contains(word) && WordContainsTile(word, x, y))
			{
				word_list.Add(word);
			}
		}
	}
	
	/// <summary>
	/// Every counter on the board drops by one per call, which happens once per batch of correct
	/// words, not once per word. The sound switches to the reveal clip when a counter reaches zero.
	/// </summary>
	void OnCompletingAWord()
	{
		foreach(StaticTile tile in staticTileDictionary.Values)
		{
			if(tile.count > 0)
			{
				tile.SubtractFromCounter(1);

				AudioClip c = tile.count == 0 ? AudioManager.Instance.clips.hidden_reveal : AudioManager.Instance.clips.hidden_countdown;
				AudioManager.PlayAudio(eAudioTypes.FX, c, Constants.sound_volume, false, true, true);
			}
		}
	}
	
	/// <summary>
	/// For a correct batch, each static tile spins after i times spin_delay. Tiles with a staged
	/// score show it with rising spin clips, capped at the last clip, and the entry is then
	/// removed, so a cell listed twice shows its score once. Draggable objects in the list are
	/// skipped. For a wrong batch, every object in the list tilts instead.
	/// </summary>
	public void DisplayCorrectWord(List<GameObject> a_tileGameObjects, bool AllPlacedCorrectly = true)
	{
		if(AllPlacedCorrectly)
		{
			scoring.score_slider.PulseToMini();

			int clip_index = -1;
			for(int i = 0; i < a_tileGameObjects.Count; i++)
			{
				StaticTile tile = a_tileGameObjects[i].GetComponent<StaticTile>();
				if(null != tile)
				{
					Vector3 pos = tile.transform.position+new Vector3(0,0,-1);

					if(scores_to_show.ContainsKey(pos))
					{
						clip_index++;
						clip_index = (clip_index < AudioManager.Instance.clips.word_complete_spin.Length) ? clip_index : AudioManager.Instance.clips.word_complete_spin.Length-1;
						tile.SpinCorrectWord(i*spin_delay, pos, scores_to_show[pos], clip_index);
						scores_to_show.Remove(pos);
					}
					else
					{
						tile.SpinCorrectWord(i*spin_delay, Vector3.zero, -1, -1);
					}
				}
			}

			OnCompletingAWord();
		}
		else
		{
			for(int i = 0; i < a_tileGameObjects.Count; i++)
			{
				TweenTilt(a_tileGameObjects[i].gameObject, 0);
			}
		}

		if(!AllPlacedCorrectly)
		{
			AudioManager.PlayAudio(eAudioTypes.FX3,  AudioManager.Instance.clips.word_completed_wrong, Constants.sound_volume, true, false, true);
		}

		BlockHints(0.5f);
	}

	/// <summary>
	/// Sets the absolute time until which hints stay on cool-down, replacing any earlier value.
	/// </summary>
	public void BlockHints(float duration = 0.7f)
	{
		HintSystem.Instance.cool_down = Time.time + duration;
	}

	/// <summary>
	/// Chains five rotations through OnComplete: 20, -20, -15, 10 and back to 0 degrees, over 0.575
	/// seconds in total.
	/// </summary>
	void TweenTilt(GameObject go, int index)
	{		
		float[] rot = new float[5] { 20, -20, -15, 10, 0 };
		float[] dur = new float[5] { 0.1f, 0.2f, 0.1f, 0.075f, 0.1f };
		
		if(index >= rot.Length)return;

		go.transform.DORotate(new Vector3(0, 0, rot[index]), dur[index]).OnComplete(()=> {TweenTilt(go, ++index); });

	}
	
	/// <summary>
	/// True when no word is left unsolved, including when the list is empty.
	/// </summary>
	bool AllWordsComplete { get { 
		
		foreach(Word word in words)
		{
			if(!word.solved)
			{
				return false;
			}
		}

		return true;
	}}
	
	
	void CheckForLevelComplete()
	{
		// The multiplier step is set to zero so that UpdateMultiplier, which runs next on the same
		// event, adds nothing after the win.
		if(AllWordsComplete) 
		{
			game_state = eGameState.Won;
			multiplier_update_value = 0;
			onGameWon();
		}
	}

	/// <summary>
	/// The draggable tiles are destroyed at once, while the victory animation starts a quarter
	/// second later.
	/// </summary>
	void OnLevelWon()
	{
		BottomSection.Instance.ShowPanel(false);
		Invoke("ShowVictoryAnimation", 0.25f);
		DestroyAllDraggableTiles();
	}

	/// <summary>
	/// Clears do_bedazzle on half of the tiles, chosen at random. The loop gives up after 1000
	/// tries if too few flagged tiles remain. Every tile in allTiles then spins a full turn.
	/// </summary>
	void ShowVictoryAnimation()
	{
		StaticTile random = null;
		StaticTile[] tiles = GameObject.FindObjectsOfType<StaticTile>();
		
		int sparkleNumber = tiles.Length / 2;
		uint timeout = 0;
		AudioManager.PlayAudio(eAudioTypes.FX5, AudioManager.Instance.clips.level_complete, Constants.sound_volume, false, true, true);
		while(sparkleNumber > 0)
		{
			if(++timeout > 1000)
			{
				break;
			}

			random = tiles[UnityEngine.Random.Range(0, staticTileDictionary.Count)];
			if(random.do_bedazzle)
			{
				random.do_bedazzle = false;
				sparkleNumber--;
			}
		}
		
		for(int i = 0; i < allTiles.Count; i++)
		{	
			if(null != allTiles[i])
			{
				allTiles[i].transform.DORotate(new Vector3(0, 0, 360), 1.0f, RotateMode.FastBeyond360);
			}
		}		

		StartCoroutine(DoFireWorks());
	}

	/// <summary>
	/// Shows every label and activates its bedazzle, pausing 0.1 seconds only after tiles whose
	/// do_bedazzle flag is still set.
	/// </summary>
	IEnumerator DoFireWorks()
	{
		foreach(StaticTile tile in staticTileDictionary.Values)
		{
			tile.label.gameObject.SetActive(true);
			tile.ActivateBedazzle();
			
			if(tile.do_bedazzle)
			{				
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	void OnLevelLost()
	{
		Debug.LogWarning("Level lost");

		BottomSection.Instance.ShowPanel(false);
	}

	/// <summary>
	/// Leaves staticTileDictionary holding destroyed tiles; LoadGameScene replaces it after the
	/// next frame.
	/// </summary>
	void DestroyAllTiles()
	{
		Debug.Log("DestroyAllTiles()");
		foreach(StaticTile t in staticTileDictionary.Values)
		{
			t.DestroyBedazzle();
		}

		foreach(GameObject tile in allTiles)
		{
			if(null != tile)
			{
				GameObject.Destroy(tile);
			}
		}
		
		allTiles = new List<GameObject>();
	}

	/// <summary>
	/// The list keeps its entries after destruction; Unity's null test on destroyed objects lets a
	/// repeat call skip them.
	/// </summary>
	void DestroyAllDraggableTiles()
	{
		foreach(DraggableTile tile in draggableTileList)
		{
			if(null != tile)
			{
				GameObject.Destroy(tile.gameObject);
			}
		}
	}
	
	/// <summary>
	/// A vertical word covers its column from y up to y + length - 1, so a 4-letter vertical word
	/// at (2,3) contains (2,5) but not (2,7). Horizontal words cover their row in the same way.
	/// </summary>
	public bool WordContainsTile(Word word, int x, int y)
	{
		return  ((word.placement == Word.Placement.vertical) && 
			     x == word.x && y >= word.y && 	y < (word.y)+(word.word).Length)
			||  ((word.placement == Word.Placement.horizontal)
			     && y == word.y && (x >= word.x && x < (word.x)+(word.word).Length));
	}
	
}
