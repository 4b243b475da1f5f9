using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using DG.Tweening;

/// <summary>
/// UI speech bubble that grows from zero size, then fades in text, shows an arrow and an optional
/// check button, and reports through MarkAsDone.
/// </summary>
public class TutorialBubble : TutorialBubbleBase
{
  public Orientation arrow_orientation;
  public Transform parent;
  public Action onContinueClicked;

  public TextMeshProUGUI hint_text;
  public Image button_image;
  public Image bubble;
  public Image arrow;
  public Image round_arrow;
  public RectTransform arrow_mask;
  public Button check_button;
  public BouncingCheckers check_button_bounce;

  private Vector2 button_position;
  private Vector2 bubble_normal_size;
  private Vector2 bubble_target_size;

  private bool show_button;

  private bool alt_arrow;

  public float arrow_scale_duration = 0.1f;
  public float arrow_reveal_duration = 0.4f;
  public float arrow_fade_duration = 0.1f;

  void Start ()
  {
    transform.SetParent (parent);
    
    bubble_normal_size = bubble.rectTransform.sizeDelta;
    
    // Overrides the measured size, so the collapsed size is always zero and the bubble grows from
    // nothing.
    bubble_normal_size = Vector3.zero;
    
    Color faded_in_temp = hint_text.color;
    faded_in_temp.a = 0f;
    faded_out = faded_in_temp;
    faded_in_temp.a = 1f;
    faded_in = faded_in_temp;
    
    SetupEventListeners ();// connect along with data
  }

  public override void ShowBubbleAt (string text, Vector2 position, Vector2 desired_size, Vector2 arrow_pos, Orientation o, Vector2 button_pos, bool has_button = false, bool use_alt_arrow = false)
  {
    ///replace hint characters used for signaling line breaks, etc
    string hint_character = '\n'.ToString () + '\n'.ToString ();
    // Each "|" becomes two line breaks, e.g. "Tap|here" shows as "Tap", a blank line, then "here".
    text = text.Replace ("|", hint_character);
    
    hint_text.text = text;
    bubble_position = position;
    bubble_target_size = desired_size;
    show_button = has_button;
    button_position = button_pos;
    // Button starts scaled to zero; ShowButton scales it in only after the arrow has settled.
    check_button.transform.localScale = Vector3.zero;
    arrow_position = arrow_pos;
    arrow_orientation = o;
    
    alt_arrow = use_alt_arrow;
    
    Show ();// show bubble
  }

  protected override void Show ()
  {
    // Showing an already open bubble closes it instead.
    if (open) {// clicked to close
      Close ();
      return;
    }

    transform.localPosition = bubble_position;// position tutorial bubble (in case it moved relatively on screen)
    // Clicks stay off until the button finishes scaling in.
    check_button.interactable = false;// disable clicks on button
    
    transitioning = true;// we waant show to end before appearing
    
    bubble.rectTransform.sizeDelta = bubble_normal_size;// hide bubble by default
    round_arrow.transform.localScale = Vector3.zero;// hide round arrow from view
    hint_text.color = faded_out;// hide hint text
    
    ShowBubble (true);// reveal bubble
  }

  protected override void OnBubbleRevealed ()
  {
    if (!target_data.just_fade_in) {// ...if bubble is not meant to just fade in/out
      ShowText (true);// show text AFTER bubble reveal
    }

  }

  protected override void OnBubbleClosed ()
  {
    open = false;
    bubble.gameObject.SetActive (false);// hide bubble

    MarkAsDone (false);
  }
  
  protected override void OnTextHidden ()
  {
    ShowBubble (false);// hide in reverse order
  }
  
  protected override void OnTextRevealed ()
  {
  }

  protected override void ShowBubble (bool show)
  {
    if (show) {// shows tutorial bubble

      bubble.gameObject.SetActive (true);// make sure tutorial bubble is active

      // The round arrow animates with the bubble; the normal arrow waits for the text in ShowText.
      if (alt_arrow) {
        ScaleInArrow (true);
      }

      open = true;

      // we start a different coroutine if we need the bubble to just fade in,,,

      fast_faded_in = target_data.just_fade_in;

      // Fade-only bubbles skip the size tween and finish in FastShowBubble.
      if (fast_faded_in) {
        StartCoroutine (FastShowBubble (true));
      } else {

        bubble.rectTransform.DOSizeDelta (bubble_target_size, bubble_reveal_duration).SetEase (Ease.OutBack)
          .OnComplete (() => {
            onBubbleRevealed ();// call event "inside" of the tween to avoid seeing occasional scaling bugs
          });

        OnBubbleAppearAudio ();
      }

    } else {// hides tutorial bubble

      if (fast_faded_in) {
        StartCoroutine (FastShowBubble (false));
      } else {

        bubble.rectTransform.DOSizeDelta (bubble_normal_size, bubble_fade_duration)
          .OnComplete (() => {
            onBubbleClosed ();// call event "inside" of the tween to avoid seeing occasional scaling bugs
          });

      }

    }
  }

  private IEnumerator FastShowBubble (bool show)
  {
    if (show) {

      // Kept inactive while resized and the arrow is placed, so the half-built layout is never
      // drawn; each frame wait lets the layout apply.
      bubble.gameObject.SetActive (false);// hide bubble
      bubble.rectTransform.sizeDelta = bubble_target_size;// make sure bubble is at target size

      yield return new WaitForEndOfFrame ();

      arrow_mask.localPosition = ArrowPosition (arrow_orientation);// position arrow by orientation
      arrow_mask.localEulerAngles = new Vector3 (0f, 0f, (int) arrow_orientation * -90f);
      arrow.transform.localPosition = new Vector3 (0f, arrow_mask.sizeDelta.y / -2f);

      yield return new WaitForEndOfFrame ();

      bubble.gameObject.SetActive (true);// show bubble

      bubble.DOFade (bubble_alpha_val, fast_fade_duration);
      arrow.DOFade (bubble_alpha_val, fast_fade_duration);
      hint_text.DOFade (1f, fast_fade_duration);

      if (show_button) {
        ShowButton (true);
      } else {
        // With no button the reveal completes as soon as the fades start.
        MarkAsDone (true);
      }

      OnBubbleAppearAudio ();

    } else {

      hint_text.DOFade (0f, fast_fade_duration);

      arrow.DOFade (0f, fast_fade_duration)
        .OnComplete (() => {
          // Arrow is parked back in the mask and its alpha restored, so the next reveal starts
          // from the hidden pose.
          arrow.transform.localPosition = new Vector3 (0f, -(arrow_mask.sizeDelta.y * 1.5f));
          arrow.color = arrow.color.SetAlpha (bubble_alpha_val);
        });

      bubble.DOFade (0f, fast_fade_duration)
        .OnComplete (() => {
          bubble.color = bubble.color.SetAlpha (bubble_alpha_val);
          bubble.rectTransform.sizeDelta = bubble_normal_size;
          // Closing completes with the bubble fade; the arrow fade is not awaited.
          onBubbleClosed ();
        });
    }
  }

  protected override void ShowText (bool show)
  {

    if (show) {
      hint_text.DOFade (1f, text_reveal_duration);	// fade text in

      if (!alt_arrow) {
        ScaleInArrow (true);
      }


    } else {
      hint_text.DOFade (0f, text_fade_duration)// fade text out
        .OnComplete (() => {
          onTextHidden ();
        });
    }
  }

  private void ScaleInArrow (bool scale_in = true)
  {
    // The mask is rotated by orientation in quarter turns: North 0, East -90, South -180, West
    // -270 degrees.
    if (!alt_arrow) {
      arrow_mask.localEulerAngles = new Vector3 (0f, 0f, (int)arrow_orientation * -90f);
    }

    if (scale_in) {
      if (alt_arrow) {
        round_arrow.transform.localEulerAngles = new Vector3 (0f, 0f, 90f);// point to the side first
        round_arrow.transform.parent.localPosition = new Vector3 (arrow_position.x, arrow_position.y);// position given relative to arrow orientation
		
        PositionArrow (true);

        round_arrow.transform.DOScale (Vector3.one, arrow_scale_duration);	// scale in round arrow
      } else {
        round_arrow.transform.localEulerAngles = new Vector3 (0f, 0f, (int)arrow_orientation * -90f);	// point in the direction arrow is supposed to
        arrow_mask.localPosition = ArrowPosition (arrow_orientation);	// position arrow by orientation
		
        PositionArrow (true);
      }

	} else// in case of unscaling arrows upon closing
	if (alt_arrow) {
      round_arrow.transform.localEulerAngles = Vector3.zero;// point to the arrow
      round_arrow.transform.parent.localPosition = new Vector3 (arrow_position.x, arrow_position.y);// position given relative to arrow orientation
      round_arrow.transform.DOScale (Vector3.zero, arrow_scale_duration);	// scale out round arrow
      }
  }

  private Vector3 ArrowPosition (Orientation arrow_orientation)
  {
    float bubble_width = bubble.rectTransform.sizeDelta.x;
    float bubble_height = bubble.rectTransform.sizeDelta.y;

    Vector3 desired_pos = Vector3.zero;

    switch (arrow_orientation) {
    case Orientation.North:
      desired_pos = new Vector3 (arrow_position.x, bubble_height / 2f + arrow_mask.sizeDelta.y / 2f - 0.5f);
      break;
    case Orientation.East:
      // Places the mask just past the bubble edge: with width 200 and mask height 40, East x is
      // 100 + 20 = 120.
      desired_pos = new Vector3 (bubble_width / 2f + arrow_mask.sizeDelta.y / 2f, arrow_position.y);
      break;
    case Orientation.South:
      desired_pos = new Vector3 (arrow_position.x, -(bubble_height / 2f) - arrow_mask.sizeDelta.y / 2f + 0.5f);
      break;
    case Orientation.West:
      desired_pos = new Vector3 (-bubble_width / 2f - arrow_mask.sizeDelta.y / 2f + 0.5f, arrow_position.y);
      break;
    }

    return desired_pos;
  }

  private void PositionArrow (bool to_target)
  {
    float duration = to_target ? arrow_reveal_duration : arrow_fade_duration;

    if (alt_arrow) {		// we will rotate arrow instead

      // The round arrow turns from 90 degrees to 0 on reveal and back to 90 when leaving.
      round_arrow.transform.DORotate (to_target ? Vector3.zero : new Vector3 (0f, 0f, 90f), duration, RotateMode.Fast)
        .OnComplete (() => {

          if (!to_target) {
            ShowText (false);// hide text before fading out bubble
          } else if (show_button) {
            ShowButton (true);// reveal button after arrow has been scaled out
          } else {
            MarkAsDone (to_target);// otherwise, signal tutorial as complete already
          }

        });

    } else {
      Vector3 desired_position = to_target ?
        new Vector3 (0f, arrow_mask.sizeDelta.y / -2f) :									// go to target
        new Vector3 (0f, -(arrow_mask.sizeDelta.y * 1.5f));											// oome back

      ///NOTE/// Kinda hackish dealing with just_fade_in bubbles

      // we skip arrow exit animation for smoother fading out
      // prevents final "jolt" before fading in again to "nothing" on screen
      if (fast_faded_in && !to_target) {
        ShowBubble (false);
        return;
      }

      // we start new bubble if just_fading_in bubble is to be animated in
      if (target_data != null && target_data.just_fade_in && !to_target) {
        StartCoroutine (FastShowBubble (true));
        return;
      }

      arrow.transform.DOLocalMove (desired_position, duration)
        .OnComplete (() => {
          if (to_target) {
            if (show_button) {
              ShowButton (true);// reveal button after arrow has been positioned
            } else {
              MarkAsDone (to_target);// otherwise, signal tutorial as complete already
            }
          } else {
            ShowText (false);// hide text before fading out bubble
          }

        });
    }
  }

  protected override void ShowButton (bool show = true)
  {
    if (show) {

      // Reached through PositionArrow only when has_button was set, so this branch only marks the
      // reveal done.
      if (!show_button) {
        MarkAsDone (true);// edge case for  tutorials where bubble is not supposed to have button on start

      } else {

        check_button.transform.localPosition = button_position;// set button position
        check_button_bounce.Reset ();// stop bounce animation if any

        // Scales to the bouncer's size first so the bounce starts from the same scale.
        Vector3 target_scale = check_button_bounce.new_scale ();

        check_button.transform.DOScale (target_scale, 0.4f).SetEase (Ease.OutBack)
          .OnComplete (() => {
            check_button_bounce.Start ();			// start bouncing
            check_button.interactable = true;	// make button clickable
            MarkAsDone (true);
          });

      }

    } else {
      check_button.transform.DOScale (Vector3.zero, 0.15f);		// scale out button

      check_button_bounce.Stop ();					// pause bounce animation if any
      // Closing runs backwards: button out, arrow out, text out, then the bubble shrinks.
      PositionArrow (false);						// position arrow out of view before hiding bubble
    }
  }
}
