using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Level-complete panel. On a win it saves stars and best score, unlocks the next level, then
/// reveals the stars, the bonus rows and the coins. A tap while revealing skips to the end.
/// </summary>
public class VictoryReveal : RevealBase, IPointerClickHandler
{
	public static VictoryReveal Instance;

	public TextMeshProUGUI level_text;
	public TextMeshProUGUI score_text;
	public GameOverBonus[] bonuses;
	public RewardVideoUI reward_video;
	public Button continue_button;

	[Header("Timing")]
	public float results_delay = 1.5f;		//lets the board's victory sparkle play first
	public float star_achieve_gap = 0.3f;

	[HideInInspector]
	public bool skipping_animations = false;

	bool revealing;
	bool coins_phase;
	bool coins_revealed;
	bool doubled;
	bool settled;
	bool unlocked_new;
	int won_level;
	int stars_earned;
	int wallet_at_open;
	Coroutine stars_co;

	void Start()
	{
		Instance = this;

		// Stars start hidden here and are achieved one by one once they have landed.
		show_achieved_on_start = false;
		ResetObjectSizes();

		onVerticalScaled += OnPostVerticalScale;
		onRibbonRevealed += OnPostRibbonReveal;

		BoardManager.Instance.onGameWon += OnGameWon;
		reward_video.onDoneRevealing = OnCoinsRevealed;
		reward_video.double_it_button.onClick.AddListener(() => DoubleCoins());
		continue_button.onClick.AddListener(() => ContinueToNextLevel());

		open = false;
		gameObject.SetActive(false);
	}

	void OnGameWon()
	{
		// This panel is hidden, so the wait runs on the board.
		BoardManager.Instance.StartCoroutine(ShowResults());
	}

	IEnumerator ShowResults()
	{
		yield return new WaitForSeconds(results_delay);

		RecordResults();

		if (BoardManager.Instance.DontShowGameOverScreen)
		{
			PayCoins();
			settled = true;
			LeaveBoard();
		}
		else
		{
			SpawnInstance();
		}
	}

	void RecordResults()
	{
		Scoring scoring = Scoring.Instance;
		int score = scoring.score;
		won_level = BoardData.level;
		doubled = settled = coins_phase = coins_revealed = false;

		stars_earned = 0;
		for (int i = 0; i < scoring.stars.Length && i < stars.Length; i++)
		{
			if (score >= scoring.stars[i])
				stars_earned++;
		}
		// Globals keeps the best star count; a lower one is not saved.
		Globals.SetStarCountForLevel(won_level, stars_earned);

		// The rows read the best score saved before this win, so they go before it is saved.
		foreach (GameOverBonus bonus in bonuses)
		{
			bonus.ValidateBonus();
			scoring.coins_earned += bonus.bonus_value;
		}
		wallet_at_open = Globals.currency;

		int best_score = Mathf.Max(score, Globals.GetMyBestScore(won_level));
		Globals.SetMyBestScore(won_level, best_score);

		int unlocked_before = Globals.levels_unlocked;
		BoardManager.Instance.UnlockNextLevel();
		unlocked_new = Globals.levels_unlocked != unlocked_before;

		WDAchieve.TestForAwards(null);

		level_text.text = string.Format("Level {0}", (won_level + 1).ToString("000"));
		score_text.text = string.Format("Score {0}\nBest {1}", score.AsCurrency(), best_score.AsCurrency());
		Debug.Log(string.Format("Level {0} won: score {1}, stars {2}, coins {3}", won_level + 1, score, stars_earned, scoring.coins_earned));
	}

	void SpawnInstance()
	{
		if (open) return;
		gameObject.SetActive(true);

		ResetObjectSizes();
		open = true;
		revealing = true;
		skipping_animations = false;

		transform.localPosition = Vector3.zero;
		BlurScreen(true);

		AudioManager.PlayAudio(eAudioTypes.Panels, AudioManager.Instance.clips.panel_appear, Constants.sound_volume, true);
		RevealPanelVertically();
		RevealPanelHorizontally();
	}

	void OnPostVerticalScale()
	{
		stars_co = StartCoroutine(DelayedStarReveal());
		RevealRibbon();

		if (skipping_animations)
			SkipRibbon();
	}

	void OnPostRibbonReveal()
	{
		RevealTop();
		StartCoroutine(RevealResults());
	}

	IEnumerator RevealResults()
	{
		yield return stars_co;

		for (int i = 0; i < stars_earned; i++)
		{
			stars[i].Achieve(true, i);
			if (!skipping_animations)
				yield return new WaitForSeconds(star_achieve_gap);
		}

		// Skipping kills a row's tweens without its callback, so the wait also ends on a skip.
		foreach (GameOverBonus bonus in bonuses)
		{
			bool counted = false;
			bonus.onCountupComplete = () => counted = true;
			bonus.RevealBonus();
			yield return new WaitUntil(() => { return counted || skipping_animations; });
		}

		coins_phase = true;
		reward_video.AlignChildren();
		reward_video.RevealBackground();
		yield return new WaitUntil(() => { return coins_revealed; });

		revealing = false;
		continue_button.gameObject.SetActive(true);
		continue_button.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
	}

	void SkipRibbon()
	{
		if (ribbon_tween != null)
		{
			KillRibbonReveal();
			OnPostRibbonReveal();
		}
	}

	public void OnPointerClick(PointerEventData data)
	{
		if (!revealing || skipping_animations) return;

		skipping_animations = true;
		SkipRibbon();
		foreach (GameOverBonus bonus in bonuses)
		{
			bonus.SkipToTheEnd();
		}
		// Before the coins phase, RevealBackground sees the skip by itself.
		if (coins_phase)
			reward_video.SkipToTheEnd();
	}

	void OnCoinsRevealed()
	{
		coins_revealed = true;
		// RewardVideoUI has read the wallet by now, so a later double still ends at twice the coins.
		PayCoins();
	}

	void DoubleCoins()
	{
		if (settled || doubled) return;

		doubled = true;
		reward_video.DoubleCoins();
	}

	/// <summary>
	/// Sets the wallet rather than adding, so paying again, or after the double's coin shower,
	/// never pays twice.
	/// </summary>
	void PayCoins()
	{
		if (settled) return;

		Globals.SetCurrency(wallet_at_open + Scoring.Instance.coins_earned * (doubled ? 2 : 1));
	}

	public void ContinueToNextLevel()
	{
		if (!open || settled) return;

		PlayButtonPressedSound();
		StopAllCoroutines();
		revealing = false;

		if (doubled)
		{
			// The coin shower pays the double when it ends; it is stopped and paid here instead,
			// and the wallet is shown again once the coins still flying have landed.
			reward_video.StopAllCoroutines();
			AudioManager.StopAudio(eAudioTypes.FXLooping);
			BoardManager.Instance.StartCoroutine(ShowWalletAfter(reward_video.coins_adding_speed + 0.1f));
		}
		PayCoins();
		settled = true;

		LeaveBoard();
	}

	IEnumerator ShowWalletAfter(float delay)
	{
		yield return new WaitForSeconds(delay);
		WDEvents.ExecuteAction(WDEvents.onCoinsUpdated, Globals.currency);
	}

	/// <summary>
	/// Back to the map, with the next level's start panel open when there is one.
	/// </summary>
	void LeaveBoard()
	{
		BoardManager.Instance.QuitToMap();

		if (unlocked_new)
			WDEvents.ExecuteAction(WDEvents.onLevelUnlockedTest, Globals.levels_unlocked);

		if (BoardData.level != won_level)
			StartReveal.Instance.SpawnInstance();
	}

	public override void ResetObjectSizes()
	{
		int i = 0;
		foreach (LevelPanelStar star in stars)
		{
			star.transform.localScale = Vector3.zero;
			star.transform.localPosition = starting_positions[i++];
			star.HideOnStart();
		}

		background.localScale = bg_starting_scale;
		ribbon_mask.sizeDelta = ribbon_mask_closed;
		top_content.SetActive(false);

		foreach (GameOverBonus bonus in bonuses)
		{
			bonus.HideOnStart();
		}
		reward_video.Reset();

		continue_button.gameObject.SetActive(false);
		continue_button.transform.localScale = Vector3.zero;
	}
}
