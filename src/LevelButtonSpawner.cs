/*
 * Lays out level-select buttons along a wavy path and keeps only a window of max_nodes button
 * objects alive, relabelling them as the view scrolls. Awake computes one offset per level in
 * nodePositions, and Start, through HandleReset, builds the pool around Globals.levels_unlocked
 * and shifts this transform by that level's button. LevelDragRegion calls CheckForCenterTile after
 * each move. That method works out which level sits at the scroll position and calls RebuildList
 * to slide the window when that level is not in the middle slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelButtonSpawner : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake. LevelDragRegion reads Expanse and calls CheckForCenterTile through it, so both
	/// work only after this object has woken.
	/// </summary>
	public static LevelButtonSpawner Instance;

	public LevelSelectButton level_select_button_prefab;
	public NodeSplines spline;

	public float starting_position;
	public float button_spacing = 145f;
	public float upper_y = 63.0f;
	public float lower_y = 17.5f;

	/// <summary>
	/// Size of the window of pooled buttons; with 9 the middle slot is index 4, which RebuildList
	/// and CheckForCenterTile treat as the centre.
	/// </summary>
	public static int max_nodes = 9;
	public static List<LevelSelectButton> pool;
	/// <summary>
	/// One offset per level, indexed by level number, filled in Awake before any button is spawned.
	/// </summary>
	public static Vector3[] nodePositions;

	int last_in_center = -1;
    //==================================================================================================================
    //==================================================================================================================
    static public float Expanse
    {
        get
        {
            // Total scroll length: with starting_position 0, spacing 145 and 50 levels this is
            // 7250, and LevelDragRegion uses its negative as the leftmost scroll limit.
            return Instance.starting_position + Instance.button_spacing * DB.LEVELS.Length;
        }
    }
    //==================================================================================================================
    static public float ButtonsCenter
    {
        get
        {
            // Absolute x of the scrolling parent; dragging keeps that x between minus Expanse and
            // zero, so this reads as how far the list has scrolled.
            return Mathf.Abs(LevelSelectManager.Instance.level_select_parent.position.x);
        }
    }
    //==================================================================================================================
    static public float ButtonsCenterLocal
    {
        get
        {
            return Mathf.Abs(LevelSelectManager.Instance.level_select_parent.localPosition.x);
        }
    }
    //==================================================================================================================
    void Awake()
	{
		Instance = this;
		// Positions are computed only here, so later edits to the spacing or y fields do not move
		// nodes already laid out.
		nodePositions = new Vector3[DB.LEVELS.Length];
		for (int i = 0; i < DB.LEVELS.Length; i++)
		{	
			nodePositions[i] = new Vector3 ( GetXPosition(i), GetYPosition(i), 5f );
		}
	}
    //==================================================================================================================
    void Start () 
	{
		HandleReset(true);
	}
    //==================================================================================================================
    public void HandleReset( bool init=false)
	{
		Debug.Log("Handle Reset");
		// On a later reset the old buttons are destroyed and the pool is rebuilt from scratch,
		// which sends RebuildList down its instantiate branch.
		if( pool != null )
		{
            for (int i = 0; i < pool.Count; i++ )
            {
                Destroy( pool[i].gameObject );
            }
		}
        pool = new List<LevelSelectButton>();

        int ListPosition = max_nodes / 2;
		ListPosition = RebuildList( Globals.levels_unlocked );
		// Subtracts the unlocked level's button's local x from this transform's local x, pulling
		// that button toward the parent's origin.
		transform.localPosition -= new Vector3( pool[ListPosition].transform.localPosition.x, 0f );

		LevelSelectManager.Instance.UpdateBackground();
		LevelSelectManager.Instance.ShowSettingsButton( true );
	}
    //==================================================================================================================
    public float GetXPosition(int buttonNumber)
	{
		// Linear: level 3 with starting_position 0 and spacing 145 sits at x 435.
		return starting_position + ( buttonNumber * button_spacing );
	}
    //==================================================================================================================
    public float GetYPosition(int buttonNumber)
	{
		// Peak height; with the defaults (63 - 17.5) * 2 = 91.
		float	Diff = (upper_y - lower_y)*2f;

		// Sine arguments are in radians, so a step of one spacing per level gives an irregular
		// wave; Variation stays within -0.25..0.25, so with defaults y stays within ±113.75.
		float Variation = Mathf.Sin( buttonNumber * button_spacing * 0.7f) * 0.25f;
		return Mathf.Sin( buttonNumber * button_spacing ) * Diff * (1f + Variation );
	}
    //==================================================================================================================
    public void CenterScreenOn( int level_number )
	{
		last_in_center = level_number;

		Vector3 pos = transform.localPosition;
		// Negating the node's x puts that level's node at the parent's local origin.
		pos.x = -nodePositions[level_number].x;
		transform.localPosition = pos;

		LevelSelectManager.Instance.UpdateBackground();
	}
    //==================================================================================================================
    void Reposition( LevelSelectButton button )
	{

		// Same placement rule Instantiate uses for new buttons: the spawner's world position plus
		// the level's offset.
		button.transform.position = transform.position + nodePositions[button.level_number];
	}
    //==================================================================================================================
    int RebuildList( int level_number )
	{
		// Middle slot index, returned unless the unlocked level sits elsewhere in the window.
		int currentPosition = max_nodes / 2;

		// The window starts four levels before the requested one, clamped to the level range.
		// Level 2 gives start 0 (window 0..8). With 50 levels, level 48 gives 44, then 44 + 9 >=
		// 50 pulls the start to 41 (window 41..49).
		level_number -= 4;
		if (level_number < 0)
		{
			level_number = 0;
		}
		
		if (level_number + max_nodes >= DB.LEVELS.Length)
		{
			level_number = DB.LEVELS.Length - max_nodes;
		}

		last_in_center = level_number;
		int last = level_number + max_nodes;
		
		if (pool.Count == 0)
		{
			// First build: one new button per level in the window, each placed at its level's
			// offset and parented here; level_number advances as the loop runs.
			for (int i = level_number; i < last; i++)
			{
				var obj = Instantiate( level_select_button_prefab, transform.position + nodePositions[level_number], Quaternion.identity );
				obj.level_number = level_number++;
				obj.transform.SetParent( transform );
				pool.Add( obj );
			}
		}
		else
		{
			// Reuse: slot i always holds level start + i; only slots whose level changed are
			// relabelled, redrawn and moved.
			for (int i = 0; i < max_nodes; i++)
			{
				if (pool[i].level_number != level_number + i)
				{
					pool[i].level_number = level_number + i;
					pool[i].SelectTileGraphic();
					Reposition( pool[i] );
				}
			}
		}

		// Finds the pooled button whose local x is closest to the scroll distance and records its
		// level in last_in_center; indexpool tracks the slot because foreach gives no index.
		float lowestDelta = float.MaxValue;
		int indexpool = 0;
		foreach( LevelSelectButton button in pool)
		{
			float delta = Mathf.Abs(ButtonsCenter - button.transform.localPosition.x);
			if( delta < lowestDelta )
			{
				last_in_center = pool[indexpool].level_number;
				lowestDelta = delta;
			}
			indexpool++;
		}
        // Near either end of the list the unlocked level is not in the middle slot, so its actual
        // slot index is returned instead.
        if( pool[currentPosition].level_number != Globals.levels_unlocked )
        {
			// count ends at the slot of the unlocked level; if that level is outside the window
			// the middle slot is returned.
			int count = 0;
			for ( int i = 0; i < pool.Count; i++)
			{
				if(  pool[i].level_number == Globals.levels_unlocked )
				{
					currentPosition = count;
					break;
				}
                count++;
			}
        }

        return currentPosition;
	}
    //==================================================================================================================
    public void CheckForCenterTile()
	{
		if( pool == null ) 
		{
			return;
		}

		// Integer division by the spacing: a scroll distance of 600 with spacing 145 gives level
		// 4; the window is rebuilt unless that level already sits in the middle slot.
		int expected_level = (int)Mathf.Abs(ButtonsCenter) / (int)button_spacing;
		int currentListPosition = -1;
		for( int i = 0; i < pool.Count; i++ )
		{
			if( pool[i].level_number == expected_level )
			{
				currentListPosition = i;
				break;
			}
		}
		if ( currentListPosition >= 0 && currentListPosition == max_nodes / 2 )
		{
			return;
		}
		else
		{
			RebuildList( expected_level ); 
		}
	}
}
