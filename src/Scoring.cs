using UnityEngine;
using TMPro;
using DG.Tweening;

public class Scoring : MonoBehaviour
{
	public static Scoring Instance;

	/// <summary>
	/// Index into Constants.multipliers that a reset goes back to; index 0 would score nothing.
	/// </summary>
	public int reset_multiplier = 1;

	public ScoreBar score_slider;
	public ScoreBar multiplier_slider;
	public TextMeshProUGUI score_text;

	[HideInInspector] public int score;
	[HideInInspector] public int combos;
	[HideInInspector] public int multiplier;
	[HideInInspector] public int moves_made;
	[HideInInspector] public int coins_earned;

	private float clue_y;

	/// <summary>
	/// Star thresholds of the level being played.
	/// </summary>
	public int[] stars { get { return DB.LEVELS[BoardData.level].stars; } }

	void Awake()
	{
		Instance = this;
		multiplier = reset_multiplier;
		multiplier_slider.minValue = reset_multiplier;
	}

	void Start()
	{
		clue_y = BoardManager.Instance.clue_text.transform.localPosition.y;
		BoardManager.Instance.onStartingNewGame += OnStartingNewGame;
	}

	/// <summary>
	/// Brings back what ClearGameScene moved away when the last level was left.
	/// </summary>
	void OnStartingNewGame()
	{
		coins_earned = 0;
		moves_made = 0;
		score_slider.SlideIntoScreen();
		multiplier_slider.SlideIntoScreen();
		BoardManager.Instance.clue_text.transform.DOLocalMoveY(clue_y, 0.25f);
	}

	public void ResetMultiplier()
	{
		multiplier = reset_multiplier;
		multiplier_slider.value = multiplier;
	}

	public void UpdateMultiplier(int amount)
	{
		multiplier = Mathf.Min(multiplier + amount, Constants.multipliers.Length - 1);
		multiplier_slider.value = multiplier;
	}

	public void SetScore(int value)
	{
		score = value;
		score_slider.value = score;
		if (score_text)
			score_text.text = score.ToString();
	}

	public void AddScore(int value)
	{
		SetScore(score + value);
	}
}
