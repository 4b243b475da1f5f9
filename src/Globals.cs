/*
 * Holds game-wide state in static fields and saves it through ES2 under keys prefixed with
 * dataFile. Awake records the first instance, and Start calls Initialize. Initialize loads
 * settings, hints, the unlocked level and currency with defaults, rebuilds LevelStars from saved
 * per-level star counts, derives TotalStars and BrainLevel, and raises the coins event. After
 * that, setters and Set methods write each change straight to storage, and star updates recompute
 * the totals. Star counts are kept twice: in LevelStars under three-digit keys and in storage
 * under four-digit keys.
 */
using UnityEngine;
using DBTypes;

public class Globals : MonoBehaviour
{
	/// <summary>
	/// Balance used when no saved currency exists, both as the field's initial value and as the
	/// fallback in Initialize.
	/// </summary>
	const int starting_currency	= 400;

	public static Globals			Instance;

	public static int levels_unlocked;
	public static int current_level;
	public static int current_background_track;
	public static int hints_used;
	public static int currency = starting_currency;

	public static bool music;
	public static bool sound;
	public static bool hideAdverts;

	/// <summary>
	/// Put in front of every storage key used by this class, so all saved values share this prefix.
	/// </summary>
	public static string dataFile = "system.txt?tag=";

	/// <summary>
	/// Null until Initialize runs. Keys look like Level_Stars_007 for level 7, while the saved copy
	/// of the same count uses StarsAchieved0007.
	/// </summary>
	public static System.Collections.Generic.Dictionary<string, int> LevelStars;

	public static int TotalStars;
	public static int BrainLevel;

	public static int skip_level_cost {
	get {
			return DB.GAMEDATA[0].skipLevelCost;
		}
	}

	public static void PlayBackgroundMusic ()
	{
		if (Globals.Music)
		{
			AudioManager.FadeInAmbiance(AudioManager.Instance.clips.background_music[current_background_track]);
		}
	}

	public static AudioClip GetBackgroundMusicClip (string track)
	{
		int index = GetBackgroundMusicIndex(track);
		
		return (AudioManager.Instance.clips.background_music [index]);
	}

	/// <summary>
	/// Matches names case-insensitively after trimming whitespace. An unknown name returns 0, the
	/// same result as a match on the first clip.
	/// </summary>
	public static int GetBackgroundMusicIndex (string track)
	{
		int index=0;

		track = track.ToLower().Trim();
		
		foreach(AudioClip clip in AudioManager.Instance.clips.background_music)
		{
			if (clip.name.ToLower().Trim() == track)
			{
				return index;
			}
			index++;
		}
		
		return 0;
	}

	public static void SetBackgroundMusic (string track)
	{
		int index=0;

		track = track.ToLower().Trim();
		
		if (track == string.Empty)
		{
			current_background_track=0;
		}
		else
		{
			foreach(AudioClip clip in AudioManager.Instance.clips.background_music)
			{
				if (clip.name.ToLower().Trim() == track)
				{
					current_background_track=index;
					break;
				}
				index++;
			}
		}
		
		// The loop leaves index equal to the clip count only when no name matched, and then
		// current_background_track keeps its previous value. An empty track selects clip 0 without
		// running the loop.
		if (index == AudioManager.Instance.clips.background_music.Length)
		{
			Debug.LogWarning(track + " not found in audio prefab");
		}
		
		if (Globals.Music)
		{
            AudioManager.FadeInAmbiance(AudioManager.Instance.clips.background_music[current_background_track]);
		}
	}


	public static int GetMyBestScore (int level)
	{
		string key;
		int value;
		
		// Level 5 gives BestScore_005. Levels of 1000 and above get more digits rather than being
		// cut short.
		key = "BestScore_" + level.ToString("000");
		
		if (ES2.Exists (dataFile + key))
		{
			value = ES2.Load<int>(dataFile + key);
		}
		else
		{
			value = 0;
		}
		
		return (value);
	}
	
	
	public static void SetMyBestScore (int level, int value)
	{
		string key;
		
		key = "BestScore_" + level.ToString("000");
		
		ES2.Save<int>(value, dataFile + key);
	}

	/// <summary>
	/// Uses Add, so it needs a freshly created LevelStars. Initialize creates one just before
	/// calling this, and a second call on the same dictionary would throw on a duplicate key.
	/// </summary>
	public static void PopulateStarsForLevelsFromSavedData()
	{
		int	totalStars=0;

		for (int level = 0; level <= levels_unlocked ; level++)
		{
			int starCount = GetStarCountForLevel(level);

			LevelStars.Add("Level_Stars_" + level.ToString("000"), starCount);

			totalStars += starCount;

		}

		TotalStars = totalStars;

		BrainLevel = GetBrainLevelForStars(totalStars);

		Debug.Log("<b>--> Total Stars Loaded From Saved Data " + totalStars + " Saved Brain Level " + GetBrainLevelForStars(totalStars) + " levels_unlocked: " + levels_unlocked + "</b>");
	}

	/// <summary>
	/// Only keys for levels 0 through levels_unlocked are summed. Stars stored for higher levels
	/// stay in the dictionary but are left out of the total.
	/// </summary>
	public static void RecalculateTotalStars()
	{
		int totalStars=0;
		int dictionaryStars;
		
		// dont recalculate all levels - just upto the levels unlocked

		for (int level = 0; level <= levels_unlocked ; level++)
		{
			if (LevelStars.TryGetValue("Level_Stars_" + level.ToString("000"), out dictionaryStars))
			{
				totalStars+=LevelStars["Level_Stars_" + level.ToString("000")];
			}

		}

		TotalStars=totalStars;

		BrainLevel = GetBrainLevelForStars(totalStars);

		Debug.Log("<b>--> Total Stars " + totalStars + " Saved Brain Level " + GetBrainLevelForStars(totalStars) + "</b>");
	}

	/// <summary>
	/// Walks DB.BRAINSIZE in order and keeps the ID of the last entry whose star threshold is
	/// reached, stopping at the first entry that is not reached. With thresholds 0, 10 and 25 and
	/// 12 stars, it returns the second entry's ID. It returns -1 when even the first threshold is
	/// above the count.
	/// </summary>
	public static int GetBrainLevelForStars(int stars)
	{
		int brainlevel = -1;
		foreach(BRAINSIZE bs in DB.BRAINSIZE)
		{
			if (bs.stars <= stars)
				brainlevel = bs.ID;
			else
				break;
		}

		return brainlevel;
	}

	public static int LastSavedBrainLevel ()
	{
		int value;

		if (ES2.Exists(dataFile + "LastSavedBrainLevel"))
		{
			value = ES2.Load<int>(dataFile + "LastSavedBrainLevel");
		}
		else
		{
			value = -1; // not yet saved
		}

		return value;

	}

	public static void SaveBrainLevel (int brainlevel)
	{
		ES2.Save<int>(brainlevel, dataFile + "LastSavedBrainLevel");
	}

	/// <summary>
	/// Indexes DB.BRAINSIZE by position, not by the ID that GetBrainLevelForStars returns.
	/// </summary>
	public static string GetBrainDescription (int index)
	{
		return DB.BRAINSIZE[index].Copy;
	}

	/// <summary>
	/// Reads storage directly rather than LevelStars, and returns 0 for a level that was never
	/// saved.
	/// </summary>
	public static int GetStarCountForLevel(int level)
	{
		string key;
		int value;
		
		key = "StarsAchieved" + level.ToString("0000");
		
		if (ES2.Exists (dataFile + key))
		{
			value = ES2.Load<int>(dataFile + key);
		}
		else
		{
			value = 0;
		}

		return value;

	}

	/// <summary>
	/// Keeps only the best result. For a known level, a lower or equal count changes nothing; an
	/// unknown level is added and saved whatever its count. Totals are recomputed in every case.
	/// </summary>
	public static void SetStarCountForLevel(int level, int starsForLevel)
	{
		int iCurrentStars;

		if (LevelStars.TryGetValue("Level_Stars_" + level.ToString("000"), out iCurrentStars))
		{
			if (starsForLevel > LevelStars["Level_Stars_" + level.ToString("000")])
			{
				LevelStars["Level_Stars_" + level.ToString("000")] = starsForLevel;
				ES2.Save<int>(starsForLevel,dataFile + "StarsAchieved" + level.ToString("0000"));
			}
		}
		else
		{
			LevelStars.Add("Level_Stars_" + level.ToString("000"), starsForLevel);
			ES2.Save<int>(starsForLevel,dataFile + "StarsAchieved" + level.ToString("0000"));
		}

		RecalculateTotalStars();
	}

	/// <summary>
	/// Loads each unlocked level's count from storage every time it is read.
	/// </summary>
	public static int ThreeStarCount {
	get {
			int count = 0;
			for (int i=0; i<=levels_unlocked; i++) {
				if (GetStarCountForLevel(i) == 3)
					count ++;
			}
			return count;
		}
	}

	public static int HintCount {
		get {
			return hints_used;
		}
		set {
			hints_used = value;
			ES2.Save<int>(value, dataFile + "hints_used");
		}
	}

	public static bool Music
	{
		get { return music; }
		set 
		{
			music = value;
			// Stored as 1 or 0, and Initialize reads any value above zero as on.
			ES2.Save<int>((value ? 1 : 0), dataFile+"music");
		}
	}
	
	public static bool Sound
	{
		get { return sound; }
		set 
		{
			sound = value;
			ES2.Save<int>((value ? 1 : 0), dataFile+"sound");
		}
	}
	public static bool HideAdverts
	{
		get { return hideAdverts; }
		set 
		{
			Debug.Log("HideAdverts Called " + value);
			hideAdverts = value;
			ES2.Save<int>((value ? 1: 0), dataFile + "hideAdverts");
		}
	}
	void Awake()
	{
		if(null==Instance)
		{	
			Instance = this;
		}
		
		Debug.Log("Application.persistentDataPath "+Application.persistentDataPath);
	}

	void Start()
	{
		// Uses Instance rather than this, so the Start of a second Globals object re-runs
		// initialization on the first one.
		Instance.Initialize();
	}

	void UpdateCoins()
	{
		WDEvents.ExecuteAction( WDEvents.onCoinsUpdated, currency);
	}

	public void Initialize()
	{
		// Music on/off
		if(ES2.Exists(dataFile+"music"))
		{
			// Backing fields are assigned directly, so loading does not write the values back to
			// storage.
			music = ES2.Load<int>(dataFile+"music") > 0;
		}
		else
		{
			music = true;
		}

		// Sound on/off
		if(ES2.Exists(dataFile+"sound"))
		{
			sound = ES2.Load<int>(dataFile+"sound") > 0;
		}
		else
		{
			sound = true;
		}
		if(ES2.Exists(dataFile+"hideAdverts"))
		{
			hideAdverts = ES2.Load<int>(dataFile+"hideAdverts") > 0;
		}
		else
		{
			hideAdverts = false;
		}

		// Hints
		if(ES2.Exists(dataFile+"hints_used"))
		{
			hints_used = ES2.Load<int>(dataFile+"hints_used");
		}
		else
		{
			hints_used = 0;
		}

		// Levels Unlocked
		if(ES2.Exists(dataFile+"unlocked_levels"))
		{
			levels_unlocked = ES2.Load<int>(dataFile+"unlocked_levels");
		}
		else
		{
			levels_unlocked = 0;
		}

		// Set the level too
		BoardData.level = levels_unlocked;

		if (ES2.Exists(dataFile + "currency"))
		{
			currency = ES2.Load<int>(dataFile + "currency");
		}
		else
		{
			currency = starting_currency;
		}


		LevelStars = new System.Collections.Generic.Dictionary<string, int>();

		PopulateStarsForLevelsFromSavedData();

		UpdateCoins();
    }

	
	/// <summary>
	/// Reads the settings and currency before WDAchieve.ResetAchievements and writes them back
	/// through the setters afterwards, so they end up stored with their previous values whatever
	/// the reset clears. Hints and unlocked levels are zeroed only in memory here.
	/// </summary>
	public void ResetGame()
	{
		bool music		= Globals.Music;
		bool sound 		= Globals.Sound;
		bool hide 		= Globals.HideAdverts;
		int	 currency	= Globals.currency;

		WDAchieve.ResetAchievements();

		Globals.Music 			= music;
		Globals.Sound 			= sound;
		Globals.HideAdverts 	= hide;
		ES2.Save<int>(currency, dataFile + "currency");

		PlayerPrefs.Save();
		hints_used = levels_unlocked = 0;
		
		WDEvents.onLevelUnlockedTest(-1);
		// Refreshes the first pooled level button's graphic when that button represents level 0.
		if(LevelButtonSpawner.pool[0].level_number==0)
		{
			LevelButtonSpawner.pool[0].SelectTileGraphic();
		}
	}

	/// <summary>
	/// Accepts only indices inside DB.LEVELS and only moves forward, except that 0 is always
	/// accepted. With 5 unlocked, 3 returns false, 6 is saved and returns true, and 0 resets the
	/// count to 0.
	/// </summary>
	public static bool UnlockLevel(int level)
	{
		if (level >= DB.LEVELS.Length)
			return false;


		Debug.Log("<b>Unlock Level Called " + level);
		if(level > levels_unlocked ||level == 0)
		{
		
			ES2.Save<int>(level, dataFile + "unlocked_levels");
			levels_unlocked = level;
			
			return true;
		}

		return false;

	}
	
	/// <summary>
	/// Refuses any change that would make the balance negative. With 150 coins, -200 returns false
	/// and leaves the balance unchanged, while -150 sets it to 0.
	/// </summary>
	public static bool UpdateCurrency(int amt)
	{	
		if(currency + amt < 0) {
			return false;
		} else { 
			SetCurrency(currency + amt);
			return true;
		}   		
	}
	
	public static void SetCurrency(int amt)
	{
		currency = amt;
		ES2.Save<int>(currency, dataFile + "currency");
		WDEvents.ExecuteAction( WDEvents.onCoinsUpdated, currency);
	}

	/// <summary>
	/// Does the same as SetCurrency but does not raise onCoinsUpdated.
	/// </summary>
	public static void SetCurrencyValue(int amt)
	{
		currency = amt;
		ES2.Save<int>(currency, dataFile + "currency");
	}
}
