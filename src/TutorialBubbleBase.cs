using System;
using UnityEngine;
using TMPro;

// Class holding a single tutorial point
//
// It holds all the information to be used at each point
// in the tutorial, setting its text and position on  screen,
//
public abstract class TutorialBubbleBase : MonoBehaviour
{
  public int bubble_id;// id of bubble to attach to event listener

  public Action onRevealComplete;
  public Action onRevertComplete;

  public Action onBubbleRevealed;
  public Action onTextRevealed;
  public Action onBubbleClosed;
  public Action onTextHidden;


  protected Vector2 arrow_position;
  protected Vector2 bubble_position;
  
  protected bool fast_faded_in;	// used for bubbles that "just fade in"
  public bool open;
  public bool transitioning;// open when ready

  public bool is3DBubble;

  protected Color faded_in;
  protected Color faded_out;

  public TutorialData tutorials       { get { return TutorialManager.Instance.data;  } }
	public eTutorialState current_state;
  protected BubbleData target_data;

  // Animation Duration
  public float bubble_reveal_duration = 0.4f;
  public float bubble_fade_duration = 0.4f;

  public float text_reveal_duration = 0.25f;
  public float text_fade_duration = 0.25f;

  public float bubble_alpha_val = 0.75f;
  public float fast_fade_duration = 0.25f;

  public bool IsOpen 
  { 
    get { return open; }
  }
  
  /// <summary>
  /// Unhooks the static event so a destroyed bubble is not called on later state changes.
  /// </summary>
  virtual public void OnDestroy ()
  {
    WDEvents.onTutorialStateChanged -= OnStateChanged;

    onBubbleRevealed -= OnBubbleRevealed;
    onTextRevealed   -= OnTextRevealed;
    onBubbleClosed   -= OnBubbleClosed;
    onTextHidden     -= OnTextHidden;
  }

  public abstract void ShowBubbleAt(string text, Vector2 position, 
                          Vector2 desired_size, Vector2 arrow_pos, Orientation o, Vector2 button_pos, bool has_button = false, bool use_alt_arrow = false);
  
  protected abstract void ShowButton(bool show = true);
  protected abstract void Show();
  protected abstract void ShowBubble(bool show);

  protected abstract void ShowText(bool show);

  protected abstract void OnBubbleRevealed();
  protected abstract void OnTextRevealed();
  protected abstract void OnBubbleClosed();
  protected abstract void OnTextHidden();
	
  /// <summary>
  /// Closing runs through ShowButton(false), which each subclass maps onto its own exit sequence.
  /// </summary>
  public void Close(){// Closes if clicked again; don't close if we don't have to	
		transitioning = true;
		ShowButton(false);
  }

	/// <summary>
	/// Hooks listeners
	/// </summary>
	public void SetupEventListeners ()
	{
		WDEvents.onTutorialStateChanged += OnStateChanged;
		
		onRevealComplete += __onTransitionInComplete;
		onRevertComplete += __onTransitionOutComplete;

    // hook up bubble sequence events (this could be moved so they are only hooked up if state has this bubble)
    onBubbleRevealed += OnBubbleRevealed;
    onTextRevealed   += OnTextRevealed;
    onBubbleClosed   += OnBubbleClosed;
    onTextHidden     += OnTextHidden;
	}

  protected void OnStateChanged(eTutorialState new_state)
  {
		// A 3D bubble that is open always closes on any state change, even to the same state.
		if (is3DBubble) {
			if (IsOpen) {
				Close();
				return;
			}
		}

    // don't wanna kill /restart a bubble if it's staying open
		if ((new_state == current_state) && IsOpen || transitioning){
			return;
		}

    // reset current bubble if it enters a new state
    if (IsOpen){
			Close();
			return;
    }

    // we stop if state has no tutorial data
    BubbleData[] state_data = tutorials.GetDataForState (new_state);
    // Cleared first so a state without data leaves no stale target.
    target_data = null;

    if (state_data == null) {
      return;
    }

    // else get target data from data based on bubble_id
    foreach (BubbleData data in state_data){
      // With duplicate bubble numbers the last match wins.
      if (data.bubble_number == bubble_id) {
        target_data = data;
      }
    }

		if (target_data == null) {
			return;
		}
		
		// Reads the manager's current state, not new_state, so a change made meanwhile is the one
		// recorded.
		current_state = TutorialManager.Instance.state.CurrentState;
		
    // we have data state and data at hand, can proceed to show tutorial
    ShowBubbleAt (target_data.hint, target_data.hint_position, target_data.hint_size, target_data.arrow_position, target_data.arrow_o, target_data.button_position, target_data.has_button, target_data.use_round_arrow);

  }
  
  public void OnCheckMarkClickedAudio()
  {
    AudioManager.PlayAudio (eAudioTypes.FX, AudioManager.Instance.clips.green_tick, Constants.sound_volume, true, false, true);
  }
  
  public void OnBubbleAppearAudio()
  {
    AudioManager.PlayAudio (eAudioTypes.FX, AudioManager.Instance.clips.tutorial_bubble_open, Constants.sound_volume, true, true, true);
  }

	private void __onTransitionOutComplete ()
	{
		if (!TutorialManager.Instance.data.StateUsesBubble(TutorialManager.Instance.state.CurrentState, bubble_id))
		{
			open = false;// we close the bubble if the next state is not supposed to show this bubble
      // Inactive never equals a real state, so the next change to any state is not skipped as the
      // same state.
      current_state = eTutorialState.Inactive;// reset state to allow by-side stepping
			
			return;
		}

		// After closing, the bubble reopens for the current state when it is used there.
		OnStateChanged (TutorialManager.Instance.state.CurrentState);
	}

	private void __onTransitionInComplete ()
  {
		if (!TutorialManager.Instance.data.StateUsesBubble(TutorialManager.Instance.state.CurrentState, bubble_id))
    {
      Close();// close bubble should it not coincide with the state signature
      return;
    }

		// If the state changed during the reveal, open is cleared so OnStateChanged shows the new
		// data instead of closing.
		if (current_state != TutorialManager.Instance.state.CurrentState) {
			open = false;// open bubble in case it was opened while transition was running
			OnStateChanged (TutorialManager.Instance.state.CurrentState);
		} else {
			open = true;// updaten open bool accordingly when transition ends
		}

		TutorialManager.Instance.PositionMasks ();
  }

	/// <summary>
	/// The single end point of every transition: clears transitioning, then fires the in or out
	/// completion.
	/// </summary>
	protected void MarkAsDone (bool transition_in)
	{
		transitioning = false;

		if (transition_in) {
			if (onRevealComplete != null) {
				onRevealComplete ();
			}

		} else {
			// Cleared before the callback, which can reopen the bubble for the next state.
			open = false;

			if (onRevertComplete != null) {
				onRevertComplete ();
			}
		}
	}
}
