/*
 * Shows one level node: its number, clue, star rating, and a locked, current or completed look
 * chosen from Globals.levels_unlocked. LevelButtonSpawner reassigns level_number on pooled buttons
 * and calls SelectTileGraphic to redraw them. While enabled the button listens to
 * WDEvents.onLevelUnlockedTest and plays an unlock animation when its own level becomes current. A
 * click arrives through LevelSelectLoadLevel, records the level and opens the start panel.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class LevelSelectButton : MonoBehaviour 
{
	public enum eNodeCurvetype
	{
		None,
		Locked,
		Unlocked,
		Active,
	}
	
	public Material MaterialTextHint;
	public Material MaterialTextNumber;
	public int level_number;
	public GameObject locked_parent;
	public GameObject unlocked_parent;
	public SpriteRenderer locked_image;

	public Sprite current;
	public Sprite completed;
	public Sprite star_locked;
	public Sprite star_unlocked;
	public Bedazzle dazzle;

	public SpriteRenderer unlocked_tile;

	public SpriteRenderer[] stars;

	/// <summary>
	/// Mirrors whether level_number &lt;= Globals.levels_unlocked; set by SelectTileGraphic and at
	/// the end of the unlock fade.
	/// </summary>
	bool unlocked;
	public float unlock_duration = 0.25f;

	public TextMeshPro level_number_text;
	public TextMeshPro hint_text;

	#region MONO

	private void Start()
	{
		level_number_text.fontSharedMaterial = MaterialTextNumber;
		hint_text.fontSharedMaterial = MaterialTextHint;
		SelectTileGraphic();
	}
    //==================================================================================================================
    private void OnEnable()
	{
		ShowAchievedStars();
		// Added here and removed in OnDisable, so disabled or destroyed pool buttons stop
		// receiving unlock events.
		WDEvents.onLevelUnlockedTest += CheckForNewLevelUnlock;
		SelectTileGraphic();
	}
    //==================================================================================================================
    private void OnDisable()
	{
		WDEvents.onLevelUnlockedTest -= CheckForNewLevelUnlock;
	}
    //==================================================================================================================
    public void CheckForNewLevelUnlock(int level)
	{
		// levels_unlocked is the index of the current level: with 3, level 3 gets the current
		// sprite and levels 0..2 the completed one.
		unlocked_tile.sprite = (level_number == Globals.levels_unlocked) ? current : completed;

		if (level_number > Globals.levels_unlocked)
		{			
			SelectTileGraphic();
		}
		else if (level_number == Globals.levels_unlocked || Globals.levels_unlocked == 0)
		{
			dazzle.Activate();
			AudioManager.PlayAudio(eAudioTypes.FX2, AudioManager.Instance.clips.level_unlock,Constants.sound_volume,true,false,true);
			unlocked_parent.SetActive(true);
			// The locked image fades out, then the locked group is hidden and the image restored
			// to opaque white, so a later relock shows it again; the number label moves under the
			// unlocked group.
			locked_image.DOFade(0f, unlock_duration).OnComplete(() => {
				unlocked = true;
				locked_parent.SetActive(false);
				locked_image.color = Color.white;
				level_number_text.transform.SetParent( unlocked_parent.transform );
				hint_text.text = DB.LEVELS[level_number].Clue;
			});
		}
		else if (level == level_number && !unlocked)
		{

		}
		else
		{
			if (level == level_number + 1)
			{
				ShowAchievedStars();
			}
		}
	}
    //==================================================================================================================
    public void ShowAchievedStars()
	{
		int num_stars_achieved = Globals.GetStarCountForLevel( level_number );
		for( int i = 0; i < stars.Length; i++ )
		{
			// Star i lights when the count exceeds i: a count of 2 lights slots 0 and 1.
			stars[i].sprite = (num_stars_achieved > i ) ? star_unlocked : star_locked;
		}
	}
    //==================================================================================================================
    public void SelectTileGraphic()
	{
		ShowAchievedStars();

		unlocked = (Globals.levels_unlocked >= level_number);
		locked_parent.SetActive( !unlocked );
		unlocked_parent.SetActive( unlocked );

		unlocked_tile.sprite = (level_number == Globals.levels_unlocked) ? current : completed;
		// Levels are zero-based internally and shown one-based.
		level_number_text.text = (level_number + 1).ToString();
		level_number_text.transform.SetParent( unlocked ? unlocked_parent.transform : locked_parent.transform );

		hint_text.text = DB.LEVELS[level_number].Clue;
    }
    //==================================================================================================================
    private void Update()
	{
    }
    //==================================================================================================================
    #endregion

    #region BUTTON_HANDLERS
	
	public void OnButtonClicked()
	{
        // Both the global current level and the board's level are set before the start panel
        // spawns.
        Globals.current_level = BoardData.level = level_number;
		AudioManager.PlayAudio(eAudioTypes.FX3, AudioManager.Instance.clips.ui_level_start,Constants.sound_volume,true,false,true);
        StartReveal.Instance.SpawnInstance();
    }
	
    #endregion
}
