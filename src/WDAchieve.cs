/*
 * Tracks which achievements have been earned in a static bool array indexed by the achievement
 * enum. The array is saved through ES2 as a comma-separated string that uses "x" for earned and
 * "_" for not earned. TestForAwards compares counters in Globals, the audio setting and optional
 * caller data with fixed thresholds. It marks each newly met award, unlocks it on Google Play, and
 * saves once at the end if anything changed. The singleton component also stores the current time
 * when the app loses focus, pauses or quits. When the app comes back, it turns the time away into
 * days and hours for the two return awards. The static methods index the array, which stays null
 * until Awake or ResetAchievements assigns it.
 */
using System;
using UnityEngine;

/// <summary>
/// Pairs one award with a value. TestForAwards tests only that award and casts the value to int, so
/// data-driven awards need a boxed int here.
/// </summary>
public class WDAchieveData {
    public DBTypes.ACHIEVEMENTS.eID award;
    public object data;

    public WDAchieveData( DBTypes.ACHIEVEMENTS.eID award, object data ) {
        this.award = award;
        this.data = data;
    }
}

public class WDAchieve : MonoBehaviour {
    static WDAchieve _instance;

    public static WDAchieve Instance {
        get {
            // The first lookup finds an existing component or creates an "Achievements" object.
            // AddComponent runs Awake at once, so saved state is loaded before the getter returns.
            if ( null == _instance ) {
                _instance = FindObjectOfType<WDAchieve>();
                if ( null == _instance ) {
                    GameObject go = new GameObject("Achievements");
                    _instance = go.AddComponent<WDAchieve>();
                }
            }

            return _instance;
        }
    }
    void Awake() {
        // A second component destroys its whole GameObject, not just the component, and skips
        // loading.
        if ( null != _instance && _instance != this ){
            Destroy(this.gameObject);
            return;
        }
        
        if ( null == _instance ) {
            _instance = this;
        }
        string data_string = string.Empty;
        if ( ES2.Exists(Globals.dataFile + "achievements") ) {
            data_string = ES2.Load<string>(Globals.dataFile + "achievements").Trim();
        }

		string[] data = data_string.Split(',');

        // Table entries with no token (a save from before they were added) read as not earned.
        // Extra tokens are ignored.
        if ( String.IsNullOrEmpty(data_string) ){
            // A missing key or an empty saved string starts every award as not earned.
            ResetAchievements();
        }
        else {
            achievements = new bool[DB.ACHIEVEMENTS.Length];
			for ( int i = 0; i < DB.ACHIEVEMENTS.Length; i++ ){
				// Only an exact "x" counts. Only the whole string is trimmed, so a token such as "
				// x" reads as not earned.
				achievements[i] = i < data.Length && data[i] == "x";
			}
		}
        
    }

    public static void ResetAchievements() {
        // Makes a new array the size of the table but does not save, so the stored string is
        // unchanged until the next SaveAchievements.
        achievements = new bool[DB.ACHIEVEMENTS.Length];	
		for ( int i = 0; i < DB.ACHIEVEMENTS.Length; i++ ){
			achievements[i] = false;
		}
    }

    static void SaveAchievements() {
        string data = string.Empty;
        foreach ( bool ach in achievements ){
			// Builds a leading comma before each token, for example ",x,_,x"; the Substring below
			// drops it to give "x,_,x".
			data += string.Format(",{0}",ach ? "x" : "_");
		}
		data = data.Substring(1);
		ES2.Save<string>(data, Globals.dataFile + "achievements");

		// Lists the earned entries as index and enum name for the log only; nothing reads this
		// string.
		string debug_ach_string = string.Empty;
		for ( int i = 0; i < achievements.Length; i++ ){
			if ( achievements[i] ){
				debug_ach_string += string.Format("{0}:{1};  ", i, (DBTypes.ACHIEVEMENTS.eID)i );
			}
		}
		Debug.LogWarning("ACHIEVEMENTS STRING: " + debug_ach_string);
    }

	/// <summary>
	/// Sets the flag whether or not it was already set. TestForAwards calls this without saving and
	/// saves once after its loop.
	/// </summary>
	public static void AchieveAward( DBTypes.ACHIEVEMENTS.eID award, bool and_save = false ){
		Debug.Log ("Awarding Achievement " + award.ToString());	
		achievements [ ( int ) award ] = true;
		if ( and_save ) {
				SaveAchievements ();
		}

	}

    /// <summary>
    /// With null data every award is tested; with data only data.award is tested. The loop runs
    /// through enum values from SneakyPeek while they are below the table length, and any value
    /// without a case below is skipped.
    /// </summary>
    public static void TestForAwards( WDAchieveData data = null ){ 
        int count = DB.ACHIEVEMENTS.Length;
        bool save = false;
		for ( DBTypes.ACHIEVEMENTS.eID i = DBTypes.ACHIEVEMENTS.eID.SneakyPeek; ( int ) i < count; i++){
			if ( data != null && i != data.award ) continue;
			// Awards already earned are skipped, so each Google Play unlock is sent at most once
			// while the saved state lasts.
			if ( achievements[(int)i] ) continue;
			switch ( i ){
			case DBTypes.ACHIEVEMENTS.eID.SneakyPeek:
				// Several thresholds can be crossed in one pass. For example, a ThreeStarCount of
				// 25 earns LuckyStars, YoureAStar and WellSchooled in a single call.
				if ( Globals.HintCount >= 5 ) { 
					save = true;
					AchieveAward(i);
                                Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                        }
				break;
			case DBTypes.ACHIEVEMENTS.eID.AHintADay:
				if ( Globals.HintCount >= 10 ) { 
					save = true; 
					AchieveAward(i);
                                Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                        }
				break;
			case DBTypes.ACHIEVEMENTS.eID.LuckyStars:
				if ( Globals.ThreeStarCount >= 5 ) { 
					save = true;
					AchieveAward(i);
                                Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                        }
				break;
			case DBTypes.ACHIEVEMENTS.eID.YoureAStar:
				if ( Globals.ThreeStarCount >= 10 ) { 
					save = true; 
					AchieveAward(i);
                                Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                        }
				break;
			case DBTypes.ACHIEVEMENTS.eID.WellSchooled:
				if ( Globals.ThreeStarCount >= 20 ) { 
					save = true;
					AchieveAward(i);
                                Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                        }
				break;
			case DBTypes.ACHIEVEMENTS.eID.Scholarly:
				if ( Globals.ThreeStarCount >= 50 ) { 
					save = true; 
					AchieveAward(i);
                                Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                        }
				break;
			case DBTypes.ACHIEVEMENTS.eID.ATrueWordsmith:
				if ( Globals.ThreeStarCount >= 100 ) { 
					save = true;
					AchieveAward(i);
                                Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                        }
                                break;
                        case DBTypes.ACHIEVEMENTS.eID.ShakespeareInYourFace:
                                if (Globals.ThreeStarCount >= 200)
                                {
                                        save = true;
                                        AchieveAward(i);
                                        Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                                }
                                break;
                        case DBTypes.ACHIEVEMENTS.eID.LearningToPlay:
                                if (Globals.levels_unlocked >= 3)
                                {
                                        save = true;
                                        AchieveAward(i);
                                        Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                                }
                                break;
                        case DBTypes.ACHIEVEMENTS.eID.Shhhhhh:
                                // Reads the audio flag on the SettingsReveal singleton.
                                if (SettingsReveal.Instance.stopped_audio )
                                {
                                        save = true;
                                        AchieveAward(i);
                                        Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                                }
                                break;
                        case DBTypes.ACHIEVEMENTS.eID.DancesForJoy:
                                // The data-driven cases need caller data, so the general pass with
                                // null data never earns them. The cast throws if data holds
                                // anything but a boxed int.
                                if (data != null && ( int ) data.data >= 1)
                                {
                                        save = true;
                                        AchieveAward(i);
                                        Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                                }
                                break;
                        case DBTypes.ACHIEVEMENTS.eID.WindowShopping:
                        case DBTypes.ACHIEVEMENTS.eID.HelloStranger:
                        case DBTypes.ACHIEVEMENTS.eID.WelcomeBack:
                                // The three cases share one check. CheckLastPlayedDate passes days
                                // to HelloStranger and hours to WelcomeBack, so one day or one
                                // hour away is enough.
                                if (data != null && ( int ) data.data >= 1)
                                {
                                        save = true;
                                        AchieveAward(i);
                                        Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                                }
                                break;
                        case DBTypes.ACHIEVEMENTS.eID.BigScoreHunter:
                                if (data != null && ( int ) data.data >= 6 )
                                {
                                        save = true;
                                        AchieveAward(i);
                                        Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                                }
                                break;
                        case DBTypes.ACHIEVEMENTS.eID.GettingSocial:
                                // For an int this test matches the ">= 1" used above.
                                if (data != null && ( int ) data.data > 0)
                                {
                                        save = true;
                                        AchieveAward(i);
                                        Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                                }
                                break;
                        case DBTypes.ACHIEVEMENTS.eID.ScoreFiftyk:
                                // Each call tests one award. Passing 120000 tagged as Score100k
                                // earns only Score100k, and ScoreFiftyk needs its own call.
                                if (data != null && ( int ) data.data >= 50000)
                                {
                                        save = true;
                                        AchieveAward(i);
                                        Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                                }
                                break;
                        case DBTypes.ACHIEVEMENTS.eID.Score100k:
                                if (data != null && ( int ) data.data >= 100000)
                                {
                                        save = true;
                                        AchieveAward(i);
                                        Debug.Log("ULOCKED ANDROID ACHIVEMENT " + DB.ACHIEVEMENTS[(int)i].google_id);
                                        SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(DB.ACHIEVEMENTS[(int)i].google_id);
                                }
                                break;

            }		
		}
		// Saves at most once per call, after every earned award in the pass has been marked.
		if ( save ) SaveAchievements();

    }

    void OnApplicationFocus(bool focusStatus) {
        // Focus and pause callbacks can both fire for one switch, so the check can run twice; the
        // second run finds those awards already earned and skips them.
        if ( focusStatus ) CheckLastPlayedDate();
        else SaveLastPlayed();
    }

    void OnApplicationPause(bool pauseStatus) {
        if ( pauseStatus ) SaveLastPlayed();
        else CheckLastPlayedDate();
    }

    void OnApplicationQuit() {
        SaveLastPlayed();
    }

    void CheckLastPlayedDate() {
        string lastString = string.Empty;
        if ( ES2.Exists(Globals.dataFile + "LastPlayed") ) {
            lastString = ES2.Load<string>(Globals.dataFile + "LastPlayed");
        }

        // On a first run there is no saved time, so there is nothing to measure and no award is
        // tested.
        if ( String.IsNullOrEmpty(lastString) ) return;

        // Parses with the current culture, the same culture that the ToString in SaveLastPlayed
        // uses.
        DateTime lastDT = DateTime.Parse( lastString );
        // Days and hours are each the whole span: two days and five hours gives days 2 and
        // hours 53. A day away earns HelloStranger, an hour away WelcomeBack.
        int hours = ( int ) DateTime.Now.Subtract(lastDT).TotalHours;
        // Both values truncate toward zero, so 59 minutes away gives hours 0, and WelcomeBack
        // needs a full hour.
        int days = DateTime.Now.Subtract(lastDT).Days;

        // The ints are boxed into object, which is the form TestForAwards casts back.
        WDAchieveData helloStrangerData = new WDAchieveData( DBTypes.ACHIEVEMENTS.eID.HelloStranger, days);
        WDAchieveData welcomeBackData = new WDAchieveData( DBTypes.ACHIEVEMENTS.eID.WelcomeBack, hours);

        // Two separate calls, each limited to its own award and each saving if that award is
        // earned.
        TestForAwards(helloStrangerData);
        TestForAwards(welcomeBackData);
    }

    void SaveLastPlayed() {
        // The time is written to both PlayerPrefs and ES2, but CheckLastPlayedDate reads only the
        // ES2 copy.
        PlayerPrefs.SetString("LastPlayed", DateTime.Now.ToString());
        ES2.Save<string>( DateTime.Now.ToString(), Globals.dataFile + "LastPlayed");
    }

	/// <summary>
	/// Shared by every instance. It is indexed by the int value of each enum entry, and after
	/// loading its length matches DB.ACHIEVEMENTS.
	/// </summary>
	static bool[] achievements;
}
