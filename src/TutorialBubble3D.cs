using UnityEngine;
using TMPro;
using DG.Tweening;

/// <summary>
/// World-space bubble that fades its sprite and text together and has no arrow or button.
/// </summary>
public class TutorialBubble3D : TutorialBubbleBase {

	public TextMeshPro hint_text;
	public SpriteRenderer bubble;

	public Color bubble_faded_out;
	public Color bubble_faded_in;

	void Start ()
	{
		Color faded_in_temp = hint_text.color;
		faded_in_temp.a = 0f;
		faded_out = faded_in_temp;
		faded_in_temp.a = 1f;
		faded_in = faded_in_temp;

		SetupEventListeners ();// connect along with data

		transitioning = false;
	}

  public override void ShowBubbleAt(string text, Vector2 position, Vector2 desired_size, Vector2 arrow_pos, Orientation o, Vector2 button_pos, bool has_button = false, bool use_alt_arrow = false)
  {
		///replace hint characters used for signaling line breaks, etc
    string hint_character = '\n'.ToString()+'\n'.ToString();
    text = text.Replace("|", hint_character);
    
    hint_text.text = text;
    bubble_position = position;
		// material makes a per-renderer copy, so fading here leaves other sprites alone.
		bubble.material.color = bubble_faded_out;
    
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
		
		// Reset to faded out so every reveal starts from invisible whatever the last fade left.
		bubble.material.color = bubble_faded_out;
		hint_text.color = faded_out;// hide hint text
		
		ShowBubble (true);// reveal bubble
  }

	protected override void ShowBubble(bool show)
	{
		if (show) {// shows tutorial bubble

			bubble.gameObject.SetActive (true);// make sure tutorial bubble is active
			
			// Only alpha is tweened; the colour comes from bubble_faded_out, set just above.
			bubble.material.DOFade (bubble_faded_in.a, bubble_reveal_duration);
			
			hint_text.DOFade (1f, bubble_reveal_duration)
				.OnComplete (()=>{
					onBubbleRevealed();// call event "inside" of the tween to avoid seeing occasional scaling bugs
				});

			OnBubbleAppearAudio ();

		} else {// hides tutorial bubble

			hint_text.DOFade (0f, bubble_fade_duration);
			
			bubble.material.DOFade (bubble_faded_out.a, bubble_fade_duration)
				.OnComplete (()=>{
					onBubbleClosed();// call event "inside" of the tween to avoid seeing occasional scaling bugs
				});
			
      	}
	}

	protected override void OnBubbleRevealed ()
	{
		// The reveal completes as soon as both fades end.
		MarkAsDone (true);
	}

	protected override void OnBubbleClosed ()
	{
		open = false;
		bubble.gameObject.SetActive (false);// hide bubble

		MarkAsDone (false);
	}

	// We dont use buttons on these bubbles
	protected override void ShowButton (bool show = true){
    // Close calls ShowButton(false), so closing goes straight to fading the bubble out.
    ShowBubble(false);
	}

	// # Unused

  protected override void OnTextHidden ()
  {
  }
  
  protected override void OnTextRevealed() { }
	protected override void ShowText (bool show) { }

}
