/*
 * Shows the level-start panel with the level number and its clue. Start places the buttons, level
 * text and ribbon at their inspector positions and switches the star positions to the alternate
 * sets. SpawnInstance fills in the text and starts the base reveal. Handlers on the base events
 * then chain the rest: the vertical scale brings in the ribbon and stars, the ribbon reveal shows
 * the top content and scales in the buttons, and the horizontal scale fades in the level text.
 */
using TMPro;
using DG.Tweening;
using UnityEngine;

public class StartReveal : RevealBase {

	public static StartReveal Instance;

	public TextMeshProUGUI level_text;
	public TextMeshProUGUI hint_text;

	public RectTransform button0;			//play button / free lives button
	public RectTransform button1;			//close ; Google icon (for score), Free lives

	[HideInInspector]
	public int level;
	
	// - with online scores
	[Header("Without Online Scores")]
	public Vector3 play_button_position;		//get score, skip level
	public Vector3 close_button_position;
	public Vector3 level_number_position;

	//send Ribbon above regardless of panel
	public Vector3 ribbon_position = new Vector3(0f, 87.5f +44.8f);

	[Header("Buttons")]
	public float button_appear_delay = 0.3f;
	public float button_appear_speed = 1.5f;

	void Start() {
		Instance = this;

		// This first reset runs before the alternate star positions are copied in below; resets
		// done by SpawnInstance use the alternate positions.
		ResetObjectSizes();

		onVerticalScaled   += OnPostVerticalScale;
		onHorizontalScaled += OnPostHorizontalScale;
		onRibbonRevealed   += OnPostRibbonReveal;

		open = false;
		gameObject.SetActive(false);

		background.sizeDelta = new Vector2(background.sizeDelta.x, background_height);
		for(int i = 0; i < top_content.transform.childCount; i++) {
			top_content.transform.GetChild(i).gameObject.SetActive(false);
		}
		// From here on, stars start at the alternate positions and move to the alternate end
		// positions.
		for(int i = 0; i < starting_positions.Length; i++) {
			starting_positions[i] = stars_alt_start[i];
			destination_positions[i] = stars_alt_end[i];
		}

		level_text.transform.localPosition  = level_number_position;

		//maintain ribbon position
		ribbon_mask.transform.localPosition = ribbon_position;

		//position the buttons
		button0.transform.localPosition = play_button_position;
		button1.transform.localPosition = close_button_position;
	}
		
	//called from outside
	public void SpawnInstance() {
		if(open) return;
		gameObject.SetActive(true);
		

		//reset scale of all sprites
		ResetObjectSizes();
		open = true;


		///set the level number and clue text
		level_text.text = string.Format("Level {0}", (Globals.current_level + 1).ToString("000"));
		// The clue comes from the level table at the same zero-based index.
		hint_text.text = DB.LEVELS[Globals.current_level].Clue;

		transform.localPosition = Vector3.zero;
		BlurScreen(true);


		///play sound
		AudioManager.PlayAudio(eAudioTypes.Panels, AudioManager.Instance.clips.panel_appear, Constants.sound_volume, true);
		RevealPanelVertically();

		RevealPanelHorizontally();
	}

	//event after vertical scale
	void OnPostVerticalScale() {
		RevealRibbon();
		StartCoroutine(DelayedStarReveal());
	}

	void OnPostHorizontalScale() {
		level_text.DOFade(1f, 0.5f);
	}
	void OnPostRibbonReveal() {
		RevealTop();
		// The buttons scale in from the sizes set in ResetObjectSizes after their delays, using
		// the same speed value for duration and easing period.
		button0.transform.DOScale(Vector3.one, button_appear_speed * 0.4f).SetEase(Ease.OutBack, 1.2f, button_appear_speed * 0.5f).SetDelay(0.3f);
		button1.transform.DOScale(Vector3.one, button_appear_speed).SetEase(Ease.OutElastic, 1.2f, button_appear_speed * 0.5f).SetDelay(0.2f);

	}

	//reset object sizes
	public override void ResetObjectSizes() {

		int i = 0;
		foreach (LevelPanelStar star in stars) {
			star.transform.localScale = Vector3.zero;
			// Each star is matched to a starting position by its order in the stars collection.
			star.transform.localPosition = starting_positions[i++];
		}


		background.localScale 			= bg_starting_scale;

		ribbon_mask.sizeDelta = ribbon_mask_closed;

		top_content.SetActive(false);

		// The play button keeps full height and starts at zero width, so it grows sideways only.
		button0.localScale = new Vector3(0f, 1f, 1f);
		button1.localScale = Vector3.zero;

		// The level text is left fully transparent so the fade after the horizontal scale starts
		// from invisible.
		Color c = level_text.color;
		c.a = 0f;
		level_text.color = c;
	}

}
