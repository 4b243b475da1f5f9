using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

/// <summary>
/// Tutorial step shown by TheFinger walking target_data.path; the bubble has no text or button.
/// </summary>
public class TutorialBubbleFinger : TutorialBubbleBase {

  public Transform parent;
	public TheFinger the_finger;

  public Image finger;

	public virtual void Start ()
  {
    transform.SetParent (parent);
    
    faded_out = new Color (1f, 1f, 1f, 0f);// white, 0% opacity
    faded_in = Color.white;// white, 100% opacity

    SetupEventListeners ();// connect along with data

		// The finger fades with the bubble's own durations.
		the_finger.fade_in_speed = bubble_reveal_duration;
		the_finger.fade_out_speed = bubble_fade_duration;

		the_finger.onFingerReveal += AnimateFinger;
		// The finger's full fade-out is this bubble's closing event.
		the_finger.onFingerHidden += onBubbleClosed;
  }


  public override void ShowBubbleAt(string text, Vector2 position, Vector2 desired_size, Vector2 arrow_pos, Orientation o, Vector2 button_pos, bool has_button = false, bool use_alt_arrow = false)
  {
    bubble_position = position;
    
    Show();// show bubble
  }
  
  protected override void Show()
  {
    if (open) {// clicked to close
      Close ();
      return;
    }
    
    transform.localPosition = bubble_position;// position tutorial bubble (in case it moved relatively on screen)
    
    transitioning = true;// we waant show to end before appearing

    ShowBubble(true);// reveal bubble
  }

  protected override void ShowBubble(bool show)
  {
    if (show) {// shows tutorial bubble

			// An empty path shows nothing and open stays false; the transition ends here.
			if (target_data.path.Length == 0) {// no path defined... no show...
				transitioning = false;
				return;
			}
			
      the_finger.gameObject.SetActive (true);// make sure finger is active
      the_finger.PositionFinger (target_data.path[0]);// position the finger on start of path

			open = true;
			the_finger.StartShowingTheFinger ();

		} else {// hides tutorial bubble
			
			// StopShowingTheFinger starts a coroutine, which would fail on an inactive object.
			if (the_finger.gameObject.activeSelf) {// be careful to only end animation if active
				the_finger.StopShowingTheFinger();
			}
			
    }
  }

  protected override void ShowText(bool show) {

    if (!show) {
          onTextHidden();
    }
  }
  
	private void AnimateFinger()
	{
		the_finger.LoopBetweenLocations(target_data.path);
		// Done once the loop starts; the loop itself never ends on its own.
		MarkAsDone (true);
	}

  protected override void OnBubbleRevealed () {
		MarkAsDone (true);
	}
  protected override void OnTextRevealed () { }
  protected override void OnBubbleClosed () {
		open = false;
    the_finger.gameObject.SetActive (false);// hide cursor
		MarkAsDone (false);
  }

  protected override void OnTextHidden () {
    ShowBubble(false);// hide in reverse order
  }
  
  protected override void ShowButton(bool show = true)
  {
		if (show)
    {
			MarkAsDone (true);
    }
    else
    {
			// Closing chain: ShowText(false), then OnTextHidden, then ShowBubble(false), then the
			// finger fades out.
			ShowText (false);
    }
  }
}
