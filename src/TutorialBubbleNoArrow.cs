/*
 * Shows a tutorial bubble with no arrow in stages. The bubble grows to the size of the target
 * data's hint area and fades in. Its handler then fades in the text, and the text handler either
 * pops in the check button or marks the step done. Calling Show while the bubble is open closes it
 * instead. Hiding the button runs the reverse: the text fades out, then the bubble, ending with
 * MarkAsDone(false).
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class TutorialBubbleNoArrow : TutorialBubbleBase
{
	public Transform parent;
	public Action onContinueClicked;

	public TextMeshProUGUI hint_text;
	public Image button_image;
	public Image bubble; //use to reveal the bubble

	public Button check_button;
	public BouncingCheckers check_button_bounce;

	Vector2 button_position;
	bool show_button;

	public virtual void Start()
	{
		transform.SetParent(parent);

		// The two stored colours differ only in alpha, so the fades keep the text's tint.
		Color _faded_out = hint_text.color;
		_faded_out.a = 0;
		faded_out = _faded_out;
		_faded_out.a = 1;
		faded_in = _faded_out;

		SetupEventListeners();
	}

	public override void ShowBubbleAt(string text, Vector2 position, Vector2 desired_size, Vector2 arrow_pos, Orientation o, Vector2 button_pos, bool has_button = false, bool use_alt_arrow = false)
	{
		// Each | in the hint becomes a blank line, e.g. "Drag|Drop" shows Drag and Drop two lines
		// apart.
		text = text.Replace("|", "\n\n");
		hint_text.text = text;

		bubble_position = position;
		show_button = has_button;
		button_position = button_pos;

		// The button starts hidden at zero scale until ShowButton scales it up.
		check_button.transform.localScale = Vector3.zero;

		Show();
	}

	protected override void Show()
	{
		if (open) Close();
		else
		{
			transform.localPosition = bubble_position;
			// Stays disabled until the scale-in tween in ShowButton finishes.
			check_button.interactable = false;
			transitioning = true;
			hint_text.color = faded_out;
			ShowBubble(true);
		}
	}

	// BUBBLE ANIM

	protected override void ShowBubble(bool show)
	{
		if (show)
		{
			bubble.gameObject.SetActive(true);
			open = true;
			// The size comes from target_data's hint_area.
			bubble.rectTransform.DOSizeDelta(target_data.GetSize(target_data.hint_area), bubble_reveal_duration);
			bubble.DOFade(1f, bubble_reveal_duration).OnComplete(() =>
			{
				onBubbleRevealed();
			});

			OnBubbleAppearAudio();
		}
		else
		{
			bubble.DOFade(0f, bubble_fade_duration).OnComplete(() =>
			{
				onBubbleClosed();
			});
		}
	}

	// TEXT ANIM

	protected override void ShowText(bool show)
	{
		if (show)
		{
			hint_text.DOFade(1f, text_reveal_duration).OnComplete(() =>
			{
				onTextRevealed();
			});
		}
		else
		{
			hint_text.DOFade(0f, text_fade_duration).OnComplete(() =>
			{
				onTextHidden();
			});
		}
	}

	// BUBBLE FUNCS

		/// <summary>
		/// BUBBLE CAME IN
		/// </summary>
	protected override void OnBubbleRevealed()
	{
		ShowText(true);
	}
	protected override void OnTextRevealed()
	{
		Transition(true);
	}
	protected override void OnBubbleClosed()
	{
		open = false;
		bubble.gameObject.SetActive(false);
		MarkAsDone(false);
	}
	protected override void OnTextHidden()
	{
		ShowBubble(false);

	}

	void Transition(bool to_target) //go to the next section of the tutorial
	{
		if (to_target)
		{
			if (show_button) ShowButton();
			else MarkAsDone(true);
		}
		else
		{
			ShowText(false);
		}
	}

	protected override void ShowButton(bool show = true)
	{
		if (show)
		{
			// With no button for this step, the reveal ends here.
			if (!show_button) { MarkAsDone(true); return; }

			check_button.transform.localPosition = button_position;
			check_button_bounce.Reset();
			Vector3 new_scale = check_button_bounce.new_scale();
			check_button.transform.DOScale(new_scale, 0.4f).SetEase(Ease.OutBack).OnComplete(() =>
			{
				check_button_bounce.Start();
				// Clicks are accepted only once the button has fully scaled in.
				check_button.interactable = true;
				MarkAsDone(true);
			});
		}
		else
		{
			check_button.transform.DOScale(Vector3.zero, 0.15f);
			// Hiding the button starts the closing chain through Transition(false).
			check_button_bounce.Stop();

			Transition(false);
		}
	}
}
