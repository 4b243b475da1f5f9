/*
 * Lets the player drag the board sideways when it is wider than the screen, and bounces it back
 * inside its limits on release. Awake caches half the visible width in world units. ScaleTarget
 * must then run to set the board width and derive the move limit, which stays zero until then, and
 * a zero limit keeps dragging off. OnMouseDown puts a small state machine into Dragging when the
 * press hits this object and no static tile, and doDragging then runs from Update until release or
 * until play stops.
 */
using DG.Tweening;
using MBS;
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
	private enum eSlideState
	{
		Idle,
		Dragging
	}

	public static CameraMovement Instance;

	public Transform target_object;
	public float speed = 10f;
	/// <summary>
	/// Extra distance the board may be dragged past its limit before release snaps it back.
	/// </summary>
	private float grace_area = 2.0f;

	private float board_visibility; // Camera visible area to the left and to the right
	private float board_move_limit; // Limit to the left or to the right of the board
	private bool is_dragging = false;

	// Tweens
	private Tween snap_tween;

	// Main state machine
	private mbsStateMachine<eSlideState> state;

	// Use this for initialization
	void Awake()
	{
		Instance = this;

		// Half of the visible screen width in world units
		Vector3 screen_start = Camera.main.ScreenToWorldPoint(new Vector3(0, 0));
		Vector3 screen_end = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, 0));
		board_visibility = (screen_end.x - screen_start.x) / 2;
	}

	void Start()
	{
		state = new mbsStateMachine<eSlideState>();
		state.AddState(eSlideState.Idle, null);
		state.AddState(eSlideState.Dragging, doDragging);

		state.SetState(eSlideState.Idle);
	}

	// Update is called once per frame
	void Update ()
	{
		// Keeps the target object one unit along negative Z from this object every frame.
		target_object.position = transform.position + -Vector3.forward;

		state.PerformAction();
	}

	public void ScaleTarget(float amt)
	{
		Vector3 scale = transform.localScale;
		scale.x = amt;
		transform.localScale = scale;
		// The limit is how far the centre may move before a board edge meets a screen edge: width
		// 30 with a half-visibility of 10 gives 15 − 10 = 5, and a board no wider than the screen
		// gets 0.
		board_move_limit = scale.x > (board_visibility * 2.0f) ? (scale.x / 2) - board_visibility: 0f;
	}

	void OnMouseDown()
	{

		if(board_move_limit == 0f)
		{
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hitinfo = Physics.RaycastAll(ray);

		bool hit_me = false;
		bool hit_tile = false;

		if(null != hitinfo)
		{
			// A tile anywhere along the ray cancels the drag, even when this object was also hit.
			foreach(RaycastHit rchit in hitinfo)
			{
				if(rchit.transform == transform)
				{
					hit_me = true;
				} else if(null != rchit.transform.GetComponent<StaticTile>())
				{
					hit_tile = true;
					break;
				}
			}
		}

		// If we've hit a static tile, the player wants to pick it up - ignore!
		if(hit_tile)
		{
			is_dragging = false;
		} else
		{
			is_dragging = hit_me;
		}

		if(is_dragging)
		{
			state.SetState(eSlideState.Dragging);

			// Stops any snap-back still running so it does not fight the new drag.
			snap_tween.Kill();
		}
	}

	void OnMouseUp()
	{
		is_dragging = false;

		// Snaps back only when released beyond the limit; during the drag the board can overshoot
		// by up to grace_area.
		if(transform.position.x < -board_move_limit)
		{
			// The two-argument Vector3 has z = 0, so the snap also moves the board to z = 0.
			snap_tween = DOTween.To(() => transform.position, x => transform.position = x, new Vector3(-board_move_limit, transform.position.y), 0.5f)
				.SetEase(Ease.OutBounce);
		}

		if(transform.position.x > board_move_limit)
		{
			snap_tween = DOTween.To(() => transform.position, x => transform.position = x, new Vector3(board_move_limit, transform.position.y), 0.5f)
				.SetEase(Ease.OutBounce);
		}

		state.SetState(eSlideState.Idle);
	}

	private void doDragging()
	{
		// Leaving play ends any drag at once.
		if(!BoardManager.Instance.IsPlaying)
		{
			is_dragging = false;
			state.SetState(eSlideState.Idle);
			return;
		}

		if(Input.GetMouseButton(0))
		{
			float ms_x = Input.GetAxis("Mouse X");

			Vector3 destination = transform.position;

			if(ms_x > 0.0f || ms_x < 0.0f)
			{
				destination += new Vector3(Input.GetAxisRaw("Mouse X") * Time.deltaTime * speed, 0f, 0f);
			}

			// Clamps to the limit widened by grace_area: a limit of 5 keeps x within [-7, 7].
			if(destination.x < (-board_move_limit) - grace_area)
			{
				destination.x = (-board_move_limit) - grace_area;
			}

			if(destination.x > board_move_limit + grace_area)
			{
				destination.x = board_move_limit + grace_area;
			}

			transform.position = destination;
		}
	}
}
