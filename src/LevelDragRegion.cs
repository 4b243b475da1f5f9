/*
 * Turns touch or mouse drags into horizontal scrolling of the level_select transform, with a glide
 * after release. Update maps the first touch's Began and Ended phases to _onMouseDown and
 * _onMouseUp. While dragging it calls MouseDrag, which logs world-space pointer steps with
 * timestamps and eases the transform toward the drag target. On the first frame after release it
 * averages recent steps into a velocity stored in LevelSelectManager.xVel, and later frames apply
 * and decay it within min_x..max_x. Each move ends in _matchTerrain, and while a reveal panel is
 * open, drag input is ignored and the glide is zeroed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelDragRegion : MonoBehaviour 
{
    public static LevelDragRegion Instance;

    public Transform level_select;
    public Transform terrain;
    public NodeSplines spline;
    public Camera cam;
    public bool force_max_velocity;

    /// <summary>
    /// Set in Start to minus Expanse, so the list can scroll left by at most its full length; max_x
    /// stops it at zero on the right.
    /// </summary>
    public float min_x;         // bottom of swipe
    const float max_x = 0.0f;   // top of swipe

    /// <summary>
    /// Pointer position at the last x change seen while the button was held; used for
    /// direction-change detection and as the previous point of each movement sample.
    /// </summary>
    Vector3 last_mouse_position = Vector3.zero;
    Vector3 dragOrigin = Vector3.zero;
    Vector3 terrain_origin = Vector3.zero;
    /// <summary>
    /// Parallel lists: movementDeltas[i] was recorded at timeDeltas[i]; ResetMovementDeltas
    /// replaces both together, keeping their lengths equal.
    /// </summary>
    List<Vector3> movementDeltas;
    List<float> timeDeltas;
    bool dragging;

    /// <summary>
    /// Becomes true once the release velocity has been computed, so that runs only on the first
    /// non-dragging frame and later frames glide instead.
    /// </summary>
    bool setVelocityDeltas;
    Vector3 velocityDelta;
    bool move_left = true;

    /// <summary>
    /// Stays false until the first accepted press after enabling, so no glide runs before the list
    /// has been touched.
    /// </summary>
    bool hasDragged;

    float max_velocity = 80f;

    //==================================================================================================================
    float velocity
    {
        get
        {
            // Backed by a static on LevelSelectManager, so the glide speed is shared with code
            // reading it there.
            return LevelSelectManager.xVel;
        }
        set
        {
            LevelSelectManager.xVel = value;
        }
    }
    //==================================================================================================================
    public float distance_dragged
    {
        get
        {
            // Only the current pointer's world x is compared with dragOrigin, both with y and z at
            // 0, so this is the horizontal distance since the press.
            return Vector3.Distance( dragOrigin, new Vector3( cam.ScreenToWorldPoint( Input.mousePosition ).x, 0 ));
        }
    }
    //==================================================================================================================
    void Start () 
    {
        Instance = this;

        // Expanse depends on LevelButtonSpawner.Instance, which that script sets in its Awake.
        min_x = -LevelButtonSpawner.Expanse;
        ResetMovementDeltas();
    }
    //==================================================================================================================
    void OnEnable()
    {
        dragging = false;
        hasDragged = false;
    }
    //==================================================================================================================
    void Update () 
    {
        if( Input.touchCount > 0 )
        {
			// Only the first touch is read.
			if( Input.touches[0].phase == TouchPhase.Began )
			{
				_onMouseDown();
			}
			if( Input.touches[0].phase == TouchPhase.Ended )
			{
				_onMouseUp();
			}
        }

        if (dragging)
        {
            setVelocityDeltas = false;
            if (!AnyPanelIsOpen)
            {
                MouseDrag();
            }
            // A reversal of horizontal direction while held restarts the sample lists, so the
            // release velocity reflects only the latest swipe direction.
            if (last_mouse_position.x != Input.mousePosition.x )
            {
                if( Input.GetMouseButton(0) && !AnyPanelIsOpen )
                {
                    if (last_mouse_position.x > Input.mousePosition.x && move_left == true)
                    {
                        move_left = false;
                        MarkSwipeOrigin();
                    }
                    if (last_mouse_position.x < Input.mousePosition.x && move_left == false)
                    {
                        move_left = true;
                        MarkSwipeOrigin();
                    }
                    last_mouse_position = Input.mousePosition;
                }
            }
        }
        else
        {
            if (!setVelocityDeltas)
            {
                setVelocityDeltas = true;
                velocityDelta = Vector3.zero;

                int sampleCount = 0;
                // find velocity
                if (timeDeltas.Count > 2)
                {
                    // If the last two samples are more than 0.2 s apart the finger paused before
                    // lifting; the samples are dropped and velocity ends at 0, so no glide
                    // follows.
                    if (timeDeltas[timeDeltas.Count - 1] - timeDeltas[timeDeltas.Count - 2] > 0.2f)
                    {
                        ResetMovementDeltas();
                    }
                }
                for (int i = 0; i < movementDeltas.Count; i++)
                {
                    // Only samples from the last 0.05 s count: steps of -4, -6 and -5 in x average
                    // to a glide of -5 units per frame.
                    if (Time.time - timeDeltas[i] < 0.05f)
                    {
                        velocityDelta += movementDeltas[i];
                        sampleCount++;
                    }
                }
                if (movementDeltas.Count > 1)
                {
                    // With no sample in the time window sampleCount is 0, which makes the average NaN;
                    // the NaN check on the move target guards against this.
                    velocityDelta /= (float)sampleCount;
                }

                velocity = velocityDelta.x;
                // With force_max_velocity set, the glide is capped at ±80.
                if (force_max_velocity)
                {
                    if (velocity < -max_velocity)
                    {
                        velocity = -max_velocity;
                    }
                    if (velocity > max_velocity)
                    {
                        velocity = max_velocity;
                    }
                }
                // This clears only velocityDelta; the glide itself is stopped in
                // _MoveWithVelocity, whose ResetMovementDeltas sets velocity to 0 while a panel is
                // open.
                if(AnyPanelIsOpen)
                {
                    velocityDelta = Vector3.zero;
                }
            }
            else
            {
                if (hasDragged)
                {
                    _MoveWithVelocity();
                }
            }
        }
    }
    //==================================================================================================================
    void MarkSwipeOrigin()
    {
        ResetMovementDeltas();
    }
    //==================================================================================================================
	void _MoveWithVelocity() 
	{
		if( AnyPanelIsOpen )
		{
			ResetMovementDeltas();
			velocityDelta = Vector3.zero;
        }
		if( level_select == null )
		{
			return;
		}
		// 1% decay per frame: 80 becomes 79.2, then about 78.4, shrinking until a bound or a reset
		// sets it to 0.
		velocity *= 0.99f;

		Vector3 target = level_select.position + new Vector3( velocity, 0, 0 );
		// Overshooting either limit snaps the target onto that limit and stops the glide.
		if (target.x < min_x || target.x > max_x)
		{
			velocity = 0f;
			target.x = (target.x < min_x) ? min_x : max_x;
		}

		if( float.IsNaN( target.x ) )
		{
			return;
		}

		level_select.position = target;
		_matchTerrain();
    }
    //==================================================================================================================
    bool AnyPanelIsOpen
    {  
        get
        {
            // Reads the open flag of all three panel singletons, so each must exist whenever this
            // runs.
            return StartReveal.Instance.open || IAPReveal.Instance.open || SettingsReveal.Instance.open;
        }
    }
    //==================================================================================================================
    void	_onMouseDown()
	{       
		Debug.Log("OnMouseDown");
		if( AnyPanelIsOpen ) 
		{
            velocityDelta = Vector3.zero;
            dragging = false;
            ResetMovementDeltas();
			return;
		}

        // The press records the pointer's horizontal world origin and the parent's local position;
        // drag targets are that position plus pointer travel.
        hasDragged = true;

        dragOrigin = new Vector3(cam.ScreenToWorldPoint(Input.mousePosition).x, 0);
        MarkSwipeOrigin();
        
        terrain_origin = level_select.localPosition;
        dragging = true;
	}
    //==================================================================================================================
	void	_onMouseUp()
	{
		if( AnyPanelIsOpen ) 
		{
			return;
		}
		// The drag ends before the click check, and the raycast reaches up to 1000 units; only a
		// hit object carrying LevelSelectLoadLevel reacts.
		dragging = false;
		Ray ray = cam.ScreenPointToRay( Input.mousePosition );
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 1000f))
		{
			Debug.Log(hit.transform.gameObject.name);
			LevelSelectLoadLevel button = hit.transform.gameObject.GetComponent<LevelSelectLoadLevel>();
			if( button != null )
			{
				button.HandleClick();
			}
		}
	}
    //==================================================================================================================
    public void ResetMovementDeltas()
    {
        // Fresh lists, and velocity is zeroed too, so any reset also cancels a glide.
        movementDeltas = new List<Vector3>();
        timeDeltas = new List<float>();
        velocityDelta = Vector3.zero;
        velocity = 0f;
    }
    //==================================================================================================================
    void MouseDrag()
    {
        // delta is the total travel since the press; the recorded sample is this frame's world
        // step from last_mouse_position.
        Vector3 delta = new Vector3(cam.ScreenToWorldPoint(Input.mousePosition).x, 0) - dragOrigin;
        movementDeltas.Add(cam.ScreenToWorldPoint(Input.mousePosition) - cam.ScreenToWorldPoint(last_mouse_position));
        timeDeltas.Add(Time.time);

        HandleTerrainMove( delta );
    }
    //==================================================================================================================
    void HandleTerrainMove( Vector3 delta )
    {
        Vector3 t = terrain_origin + delta;
        if( t.x < min_x )
        {
            t.x = min_x;
        }
        if( t.x > max_x )
        {
            t.x = max_x;
        }
        if (level_select != null)
        {
            // Moves a quarter of the remaining gap each frame: from 0 toward -100, x goes to -25,
            // then -43.75.
            level_select.localPosition += (t - level_select.localPosition) / 4.0f;
			_matchTerrain();
        }
    }
    //==================================================================================================================
    public void _matchTerrain()
    {
        // Spline, then background, then the spawner's button window, which reads the parent
        // position just set.
        spline.GenerateSpline();
        LevelSelectManager.Instance.UpdateBackground();
		LevelButtonSpawner.Instance.CheckForCenterTile();	

    }
    //==================================================================================================================
}
