using UnityEngine;

/// <summary>
/// The level map: its scroll velocity, background parallax and settings button. The map is hidden
/// while a level is played and shown again when the board is left.
/// </summary>
public class LevelSelectManager : MonoBehaviour
{
	public static LevelSelectManager Instance;

	public static float xVel { get; set; }

	public Transform level_select_parent;
	public GameObject map;				//hidden while playing, so its drag region takes no touches
	public GameObject settings_button;
	public ParallaxScroll parallax;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		BoardManager.Instance.onStartingNewGame += HideMap;
	}

	void HideMap()
	{
		xVel = 0f;
		map.SetActive(false);
		ShowSettingsButton(false);
	}

	public void UpdateBackground()
	{
		if (null == parallax) return;

		foreach (WDParallaxLayerSpeed p in parallax.parallax_layers)
		{
			Vector3 pos = p.layer.localPosition;
			pos.x = level_select_parent.localPosition.x * p.move_speed;
			p.layer.localPosition = pos;
		}
	}

	public void ShowSettingsButton(bool show)
	{
		settings_button.SetActive(show);
	}

	public void ChangeLevelSelectState(eLevelSelectState new_state)
	{
		if (new_state == eLevelSelectState.Opening)
		{
			// The board is cleared, so the game is no longer being played.
			BoardManager.Instance.game_state = eGameState.Loading;
			xVel = 0f;
			map.SetActive(true);
			ShowSettingsButton(true);
			UpdateBackground();
			Globals.SetBackgroundMusic(DB.GAMEDATA[0].MusicLvlSlct);
		}
	}

	public void NoAdsSuccess()
	{
		Debug.Log("No Ads purchased");
		Globals.HideAdverts = true;
		AdManager.showAds = false;
	}
}
