/*
 * Drives the in-game tutorial as a singleton around an mbsStateMachine of eTutorialState. When a
 * level loads, ShowTutorial spawns it only for levels 0, 5 and 6. SpawnInstance then waits 1.5
 * seconds before entering Opening and subscribes to tile events. From there, clicks routed by
 * version and tile select, revert and placement events move between states through ChangeState.
 * ChangeState runs the state's action, fades the blur modal, positions the masks and announces the
 * change. ReturnInstance enters End, which unsubscribes, then closes every bubble and hides the
 * manager once all report closed.
 */
using System.Collections;
using MBS;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public enum eTutorialState
{
	Inactive, Opening,
	Text1, Text2, Text3, Text4, Text5, Text6, Text7,
	End
}

public enum eTutorialVersion { First, Second, Third, Fourth, Total }

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// These static flags outlive the object, so DestroyInstance resets them.
	/// </summary>
	public static TutorialManager Instance = null;
	public static bool tutorial_active = false;
	public static bool block_input = false;

	public static bool closing;

	public eTutorialVersion version = eTutorialVersion.First;
	public TutorialData[] data_modules;
	/// <summary>
	/// Casts version to an index, First being 0 and Fourth 3, so data_modules needs an entry for
	/// each version used.
	/// </summary>
	public TutorialData data { get { return data_modules[(int)version]; } }

	public TutorialBubbleBase[] bubbles; //your tutorial bubbles
	/// <summary>
	/// Bubble roles are fixed array slots 0 to 4, so bubbles needs at least five entries for
	/// bubble_finger to work.
	/// </summary>
	public TutorialBubbleBase bubble_main { get { return bubbles[0]; } }
	public TutorialBubbleBase bubble_3D { get { return bubbles[1]; } }
	public TutorialBubbleBase bubble_no_arrow { get { return bubbles[2]; } }
	public TutorialBubbleBase bubble_quick_fade { get { return bubbles[3]; } } //fade in one block at a time
	public TutorialBubbleBase bubble_finger { get { return bubbles[4]; } }

	public TextMeshProUGUI header_text;
	public mbsStateMachine<eTutorialState> state;

	public Image blur_modal;
	public float modal_fade_duration = 0.15f;
	float modal_opacity = 0.4f;

	public Image[] masks;
	Coroutine follow_co;
	DraggableTileMove selected_tile;
	Tween modal_tween;

	#region SetUpAndOpening

	void Awake() //set up and opening
	{
		Instance = this;
		state = new mbsStateMachine<eTutorialState>();

		// States registered with null have no entry action, so entering them only updates the
		// modal, the masks and the event.
		state.AddState(eTutorialState.Inactive, onInactive);

		state.AddState(eTutorialState.Opening, onOpening);

		state.AddState(eTutorialState.Text1, null);
		state.AddState(eTutorialState.Text2, onText2);
		state.AddState(eTutorialState.Text3, onText3);
		state.AddState(eTutorialState.Text4, null);
		state.AddState(eTutorialState.Text5, null);
		state.AddState(eTutorialState.Text6, onText6);
		state.AddState(eTutorialState.Text7, onText7);

		state.AddState(eTutorialState.End, onEnd);

		state.SetState(eTutorialState.Inactive);

		closing = false;
	}

	public static void DestroyInstance()
	{
		Instance = null;
		tutorial_active = false;
		block_input = false;

		closing = false;
	}

	void Start()
	{
		blur_modal.color = blur_modal.color.SetAlpha(modal_opacity);
		BoardManager.Instance.onLevelLoaded += ShowTutorial;

		// Closes and hides the tutorial straight away; it reappears only when a tutorial level
		// loads.
		ReturnInstance();
	}

	void OnDestroy()
	{
		BoardManager.Instance.onLevelLoaded -= ShowTutorial;
	}

	void ShowTutorial()
	{
		switch (BoardData.level)
		{
			case 0:
				Instance.gameObject.SetActive(true);
				SpawnInstance();
				break;

			case 5:
			case 6:
				SpawnInstance();
				break;
		}
	}

	public void OnPointerClicked()
	{
		// Any click shrinks every mask over 0.15 seconds before the version decides what the click
		// does. First has no branch, so its clicks only hide the masks.
		for (int i = 0; i < masks.Length; ++i)
		{
			masks[i].rectTransform.DOScale(Vector3.zero, 0.15f);
		}

		switch (version)
		{
			case eTutorialVersion.Second: __secondTutorialStates(); break;
			case eTutorialVersion.Third: __thirdTutorialStates(); break;
			case eTutorialVersion.Fourth: __fourthTutorialStates(); break;
		}
	}

	void __secondTutorialStates()
	{
		switch (state.CurrentState)
		{
			case eTutorialState.Text1:
				AllowDragging();
				break;

			case eTutorialState.Text2:
				AllowDragging();
				ReturnInstance();
				break;

			case eTutorialState.Text5:
			case eTutorialState.Text6:
				Debug.Log("Second State reached");
				AllowDragging();
				ReturnInstance();
				break;

			case eTutorialState.Text7:
				Debug.Log("Second State reached");
				AllowDragging();
				ReturnInstance();
				break;

			// Other states step to the next enum value, e.g. Opening advances to Text1 and Text3
			// to Text4.
			default:
				ChangeState(state.CurrentState + 1); break;
		}
	}

	void __thirdTutorialStates()
	{
		switch (state.CurrentState)
		{
			// The third and fourth versions skip Text2 when leaving Text1.
			case eTutorialState.Text1:
				ChangeState(eTutorialState.Text3);
				break;

			case eTutorialState.Text2:
				AllowDragging();
				ReturnInstance();
				break;

			// Clicks during Text5 to Text7 do nothing in this version.
			case eTutorialState.Text5:
			case eTutorialState.Text6:
			case eTutorialState.Text7:
				break;

			default:
				ChangeState(state.CurrentState + 1); break;
		}
	}

	void __fourthTutorialStates()
	{
		switch (state.CurrentState)
		{
			case eTutorialState.Text1:
				ChangeState(eTutorialState.Text3);
				break;

			case eTutorialState.Text2:
				AllowDragging();
				ReturnInstance();
				break;

			case eTutorialState.Text5:
			case eTutorialState.Text6: Debug.Log("Fourth State reached"); AllowDragging(); ReturnInstance(); break;
			case eTutorialState.Text7: Debug.Log("Fourth State reached"); AllowDragging(); ReturnInstance(); break;

			default:
				ChangeState(state.CurrentState + 1); break;
		}
	}

	#endregion

	#region InstanceManagement

	IEnumerator DelayStart(float duration)
	{
		yield return new WaitForSeconds(duration);
		Instance.ChangeState(eTutorialState.Opening);
	}

	public static void SpawnInstance()
	{
		Instance.gameObject.SetActive(true);

		closing = false;
		switch (BoardData.level)
		{
			case 0:
				tutorial_active = true;
				Instance.StartCoroutine(Instance.DelayStart(1.5f));
				break;
			case 5:
			case 6:
				tutorial_active = true;
				Instance.StartCoroutine(Instance.DelayStart(1.5f));
				break;
			// Levels without a tutorial go straight to End instead of Opening.
			default:
				Instance.ChangeState(eTutorialState.End);
				tutorial_active = false;
				break;
		}

		// Tile handlers are added only for tutorial levels; onEnd removes them again.
		if (tutorial_active)
		{
			WDEvents.onTileSelected += Instance.RememberSelectedTile;
			WDEvents.onTileRevert += Instance.ForgetSelectedTile;
			WDEvents.onTilePlacedCorrectly += Instance.TilePlacedCorrectly;
			WDEvents.onTilePlacedIncorrectly += Instance.TilePlacedIncorrectly;
		}
	}

	public static void ReturnInstance()
	{
		closing = true;
		Instance.ChangeState(eTutorialState.End);
		// Entering End runs onEnd first, and the coroutine then closes the bubbles and waits for
		// them.
		Instance.StartCoroutine(Instance._elegantExit());
	}

	bool _everythingsClosed
	{
		get
		{
			// True once no bubble reports IsOpen, or at once when bubbles is empty.
			foreach (TutorialBubbleBase bubble in bubbles) if (bubble.IsOpen) return false;
			return true;
		}
	}

	IEnumerator _elegantExit()
	{
		TutorialBubbleBase[] to_close = bubbles;
		for (int i = 0; i < to_close.Length; ++i)
		{
			TutorialBubbleBase b = to_close[i];
			b.Close();
		}

		yield return new WaitUntil(() => _everythingsClosed);

		transform.localPosition = new Vector3(-3250, 0);
		gameObject.SetActive(false);
		tutorial_active = false;
	}

	#endregion
	#region State Callbacks

	/// <summary>
	/// Resets the shared flags, moves the manager off screen, blanks the header and deactivates the
	/// object.
	/// </summary>
	public void onInactive() { block_input = false; tutorial_active = false; PositionOffScreen(true); header_text.color = header_text.color.SetAlpha(0f); header_text.text = string.Empty; gameObject.SetActive(false); }

	public void ResetBubbles()
	{
		Debug.Log("ResetBubbles");
		foreach (TutorialBubbleBase b in Instance.bubbles)
		{
			// Parks every bubble off screen so none shows until it is placed again.
			b.transform.localPosition = new Vector3(-3250, 0); //offset them all
		}
	}

	public void onOpening()
	{
		if (BoardData.level == 5 || BoardData.level == 6) { header_text.text = string.Empty; }
		else { header_text.text = "How to play"; }
		ResetBubbles();
		Instance.PositionOffScreen(false);
		block_input = true;
		Color c = header_text.color;
		c.a = 0f;
		header_text.color = c;

		header_text.DOFade(1f, 0.5f).OnComplete(() =>
		{
			// After the header fades in, level 0 stays in Opening until a click advances it, while
			// levels 5 and 6 jump to Text6 and Text7.
			if (BoardData.level == 0) { }
			else if (BoardData.level == 5) { ChangeState(eTutorialState.Text6); }
			else if (BoardData.level == 6) { ChangeState(eTutorialState.Text7); }
			// ChangeState raises no event for Opening, so level 0 listeners hear Opening only from
			// here.
			WDEvents.ExecuteAction(WDEvents.onTutorialStateChanged, state.CurrentState);
		});
	}

	public void onText2()
	{
		switch (version)
		{

			case eTutorialVersion.First:
				// Input stays blocked until the main bubble finishes revealing; AllowDragging then
				// removes itself so it runs once.
				bubble_main.onRevealComplete += AllowDragging;
				break;
		}
	}
	public void onText3()
	{
		switch (version)
		{

			case eTutorialVersion.Second:
				bubble_main.onRevealComplete += AllowDragging;
				break;

			case eTutorialVersion.Third:
			case eTutorialVersion.Fourth:
				// These versions unblock input as soon as Text3 starts.
				block_input = false;
				break;
		}
	}

	public void onText6()
	{
		switch (version)
		{

			case eTutorialVersion.First:
				bubble_main.onRevealComplete += AllowDragging;
				break;
		}
	}

	public void onText7()
	{
		switch (version)
		{

			case eTutorialVersion.First:
				bubble_main.onRevealComplete += AllowDragging;
				break;
		}
	}


	public void onEnd()
	{
		foreach (TutorialBubbleBase bubble in bubbles) if (bubble.IsOpen) bubble.Close();
		// End falls through to Inactive; its action is not run (the exit closes the bubbles), so
		// input is unblocked here.
		state.SetState(eTutorialState.Inactive);
		block_input = false;

		WDEvents.onTileSelected -= RememberSelectedTile;
		WDEvents.onTileRevert -= ForgetSelectedTile;
		WDEvents.onTilePlacedCorrectly -= TilePlacedCorrectly;
		WDEvents.onTilePlacedIncorrectly -= TilePlacedIncorrectly;
	}

	#endregion
	#region Transitioning

	public void ChangeState(eTutorialState new_state)
	{
		// PerformAction runs the callback registered for the new state in Awake, before the modal
		// and masks follow.
		state.SetState(new_state);
		state.PerformAction();
		ShowModal();


		if (!data.UsesMasks(state.CurrentState))
			PositionMasks();

		if (!state.CompareState(eTutorialState.Opening))
			WDEvents.ExecuteAction(WDEvents.onTutorialStateChanged, new_state);
	}

	#endregion
	#region Drags

	void OnEnable()
	{
		follow_co = StartCoroutine(_followSelectedTile());
	}
	void OnDisable()
	{
		if (follow_co != null)
		{
			StopCoroutine(follow_co);
			follow_co = null;
		}
	}

	IEnumerator _followSelectedTile()
	{
		Vector3 cam_space = Vector3.zero;

		while (true)
		{
			// Moves the quick-fade bubble only while a tile is held during Text4 and that bubble
			// is itself showing Text4.
			if (null != selected_tile && state.CompareState(eTutorialState.Text4) && bubble_quick_fade.current_state == eTutorialState.Text4)
			{
				float offset = (selected_tile.m_tile.orientation == Orientation.West) ? 190f : 0f + 190f;
				// Converts the tile's world position to screen pixels and sets the bubble 190
				// pixels to its left and 50 above it.
				cam_space = Camera.main.WorldToScreenPoint(selected_tile.transform.position);
				bubble_quick_fade.transform.position = new Vector3(cam_space.x - offset, cam_space.y + 50f);
			}
			yield return new WaitForEndOfFrame();
		}
	}

	void AllowDragging()
	{
		bubble_main.onRevealComplete -= AllowDragging;
		block_input = false;
	}

	void RememberSelectedTile(DraggableTileMove tile)
	{
		// While the in-game menu is open, selections are ignored and any remembered tile is
		// dropped.
		if (InGameMenuButton.IsOpen)
		{
			selected_tile = null;
			return;
		}
		selected_tile = tile.state.CompareState(DraggableTile.State.selected) ? tile : null;

		switch (state.CurrentState)
		{
			// Picking up a tile in Text2 ends the tutorial; in Text3 or Text5 it moves to the
			// dragging step, Text4.
			case eTutorialState.Text2: ReturnInstance(); break;
			case eTutorialState.Text3: ChangeState(eTutorialState.Text4); break;
			case eTutorialState.Text5: ChangeState(eTutorialState.Text4); break;
		}
	}

	void ForgetSelectedTile(DraggableTileMove tile)
	{
		// Nothing happens unless a tile was remembered, so reverts made outside a selection keep
		// the state.
		if (null == selected_tile) return;
		selected_tile = null;

		ChangeState(eTutorialState.Text3);
	}

	void TilePlacedCorrectly(DraggableTileMove tile)
	{
		// At Text4 a correct placement ends the tutorial and a wrong one moves to Text5, where
		// picking up a tile returns to Text4.
		switch (state.CurrentState)
		{
			case eTutorialState.Text4: ReturnInstance(); break;
		}
	}

	void TilePlacedIncorrectly(DraggableTileMove tile)
	{
		switch (state.CurrentState)
		{
			case eTutorialState.Text4: ChangeState(eTutorialState.Text5); break;
		}
	}

	#endregion

	#region MODAL
	void PositionOffScreen(bool off_screen = true)
	{
		transform.localPosition = off_screen ? new Vector3(-2500, 0f) : Vector3.zero;
	}

	/// <summary>
	/// These are exact comparisons, so mid-fade both are false and ShowModal restarts the fade.
	/// </summary>
	bool ModalIsOpen { get { return blur_modal.color.a == modal_opacity; } }
	bool ModalIsClosed { get { return blur_modal.color.a == 0f; } }

	public void PositionMasks()
	{
		BubbleData[] _bd = data.GetDataForState(state.CurrentState);
		// With no masks for this state, every mask image collapses to zero size at the origin.
		if (!data.UsesMasks(state.CurrentState))
		{
			foreach (Image mask in masks)
			{
				mask.rectTransform.sizeDelta = Vector2.zero;
				mask.rectTransform.localPosition = Vector3.zero;
			}
		}
		else
		{
			// c counts mask images across all entries, while mask_index picks a rect from the
			// current entry.
			int c = 0;
			for (int data_index = 0; data_index < _bd.Length; ++data_index)
			{

				BubbleData bd = _bd[data_index];

				int count = bd.masks.Length;

				for (int mask_index = 0; mask_index < masks.Length; ++mask_index)
				{
					// E.g. one entry with two rects and four mask images places images 0 and 1 and
					// pops them from zero to full scale over 0.25 seconds, then collapses images 2
					// and 3.
					if (mask_index < count)
					{
						masks[c].rectTransform.localPosition = bd.GetMaskPosition(mask_index);
						masks[c].rectTransform.sizeDelta = bd.GetMaskSize(mask_index);

						masks[c].rectTransform.localScale = Vector3.zero;
						masks[c].rectTransform.DOScale(Vector3.one, 0.25f);
					}
					else
					{
						masks[c].rectTransform.sizeDelta = Vector2.zero;
						masks[c].rectTransform.localPosition = Vector3.zero;
					}
					++c;
				}
			}
		}
	}

	void ShowModal()
	{
		bool active = data.ActiveModal(state.CurrentState);
		if (active && ModalIsOpen || !active && ModalIsClosed) return;
		// The image is activated to show the blur but never deactivated here, so fading to zero
		// only hides it.
		if (active) blur_modal.gameObject.SetActive(true);

		// Any running fade is killed first so that two fades never fight over the alpha.
		if (modal_tween != null)
		{
			modal_tween.Kill();
			modal_tween = null;
		}
		modal_tween = blur_modal.DOFade(active ? modal_opacity : 0.0f, 0.2f).OnComplete(() => { modal_tween = null; });
	}
	#endregion
}
