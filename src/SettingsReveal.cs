/*
 * Settings popup with music and sound toggles, Facebook login and logout, Google Play sign-in and
 * achievements, and cloud save and restore. Start sets the static Instance, resets the elements
 * and hides the panel. SpawnInstance reopens the panel, and once the vertical background scale
 * completes, ShowContent bounces the elements in one by one through ShowElement. Cloud state comes
 * from AmazonDynamoManager events: CheckForRestore asks for a saved game, and OnSaveDataReceived
 * reveals buttons[1] only when a save exists, and buttons[2] in either case. Confirmation dialogs
 * route save and restore choices to the result handlers.
 */
#pragma warning disable 0618
using SA.Common.Pattern;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
#pragma warning restore 0618

public class SettingsReveal : RevealBase
{
    /// <summary>
    /// Assigned in Start, so it stays null until this component has started once.
    /// </summary>
    public static SettingsReveal Instance;
    public GameObject music_button;
    public GameObject sound_button;
    public GameObject music_button_off;
    public GameObject sound_button_off;
    public GameObject facebook_login_parent;
    public GameObject facebook_logout_parent;
    public GameObject gamecenter_login_parent;
    public GameObject gamecenter_achievement_parent;
    public GameObject googleplay_login_parent;
    public GameObject restore_parent;
    public GameObject music_parent;
    public GameObject sound_parent;
    public GameObject close;

    public Button cloud_save;
    public Button cloud_restore;

    public Button facebook_login_button;
    public Button facebook_logout_button;
    public Button gamecenter_login_button;
    public Button googleplay_login_button;
    public Button restore_button;
    public Button achivements_button;

    /// <summary>
    /// Needs at least three entries: index 1 is shown when a cloud save is found, index 2 after any
    /// save-check reply, and both are hidden on Google Play disconnect.
    /// </summary>
    public Transform[] buttons;
    
    public TextMeshProUGUI header;

    public TextMeshProUGUI cloudRestoreInfo;

    [HideInInspector]
    public bool stopped_audio = false;
    public bool achievementsOpen = false;

    /// <summary>
    /// Elements are placed at this enlarged scale while hidden, so ShowElement's bounce down to 1
    /// always starts from the same size.
    /// </summary>
    private Vector3 overscale = new Vector3(1.3f, 1.3f, 1f);
    private GameObject facebook;
    private float button_appear_speed = 2f;
    private bool hasCheckedCloudSaves = false;
    /// <summary>
    /// Time of the last handled tap; the 0.1s debounce compares against it.
    /// </summary>
    private float lastClickTime = 0;
    private bool hasAddedListeners = false;

    private void Start()
    {
        Instance = this;
        lastClickTime = Time.time;
        // The background is given a fixed size and moved to y 121.
        background.sizeDelta = new Vector2(470f, 688f + 0);
        background.localPosition = new Vector3(background.localPosition.x, 101f + 20, background.localPosition.z);

        // The elements are reset and the object is deactivated, so the panel starts closed until
        // SpawnInstance.
        ResetObjectSizes();

        // Start runs once per component, so these handlers are added only once; the end of the
        // vertical scale starts ShowContent.
        onVerticalScaled += OnPostVerticalScale;
        onHorizontalScaled += OnPostHorizontalScale;

        open = false;
        gameObject.SetActive(false);

        // Static event: a sign-out hides achievements and both cloud buttons, clears the status
        // text and offers Google Play login again.
        GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;

    }
    void OnPlayerDisconnected()
    {
        Debug.Log("Player Signed out Android Google Play");

        ShowElement(googleplay_login_parent.gameObject);
        gamecenter_achievement_parent.SetActive(false);
        buttons[1].gameObject.SetActive(false);
        buttons[2].gameObject.SetActive(false);

        cloudRestoreInfo.text = string.Empty;
    }
   
    void OnPlayerConnected()
    {
        Debug.Log("Player Connected " + (GooglePlayManager.Instance.player != null ? GooglePlayManager.Instance.player.name : "") + "(" + GooglePlayManager.Instance.currentAccount + ")");
        // Unsubscribes itself, so each press of the login button yields at most one handling.
        GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;

        // Without a player, only the login area is hidden; with one, cloud saves are checked and
        // achievements are shown.
        if (GooglePlayManager.Instance.player != null)
        {
            Debug.Log("GooglePlayManager.Instance.player " + GooglePlayManager.Instance.player.playerId);
            CheckForRestore(GooglePlayManager.Instance.player.playerId);
            ShowElement(gamecenter_achievement_parent.gameObject);
        }

        googleplay_login_parent.gameObject.SetActive(false);
    }


    public void OnGameCenterViewDismissed()
    {
        Debug.Log("Achevements panel closed");
        achievementsOpen = false;
    }

    public void SpawnInstance()
    {
        // Prevents a second reveal while the panel is already open.
        if (open == true)
            return;

        cloudRestoreInfo.text = string.Empty;
        gameObject.SetActive(true);
        ResetObjectSizes();
        open = true;
        // Refreshes the music and sound toggle visuals from Globals.
        for (int i = 0; i < 3; i++) {
            ShowToggle(i);
        }

        // Moves the panel back to the center, undoing ReturnInstance's slide to y -1500.
        transform.localPosition = new Vector3(0f, 0f, 180f);

        BlurScreen(true, false);
        AudioManager.PlayAudio(eAudioTypes.Panels, AudioManager.Instance.clips.panel_appear, Constants.sound_volume, true, false, true);
        RevealPanelVertically();
        RevealPanelHorizontally();

        // Taps within 0.1s of the last handled tap, or while achievements are open, are ignored.
        // The listeners are added on the first SpawnInstance only.
        if (hasAddedListeners)
            return;
        hasAddedListeners = true;
        // Subscribes the success handler before starting the login; that handler removes itself
        // after it runs.
        facebook_login_button.onClick.AddListener(() => {
            if(Time.time - lastClickTime < 0.1f)
				return;

			if(achievementsOpen)
				return;
			
            AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.Instance.clips.ui_button_press, Constants.sound_volume, true, false, true);
            FacebookManager.Instance.OnComplete += OnSuccessfulFacebookLogin;
            FacebookManager.Instance.HandleFacebookLogin();
            lastClickTime = Time.time;

        });

        facebook_logout_button.onClick.AddListener(() => {
            if(Time.time - lastClickTime < 0.1f)
				return;

			if(achievementsOpen)
				return;
			
            AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.Instance.clips.ui_button_press, Constants.sound_volume, true, false, true);
            FacebookManager.Instance.HandleFacebookLogout();
            // After logout, the coroutine shows whichever of the login or logout controls matches
            // the Facebook state.
            StartCoroutine(HandleFacebookButtonSetup());
            lastClickTime = Time.time;
        });

        cloud_save.onClick.AddListener(() =>
        {
            if(Time.time - lastClickTime < 0.1f)
				return;

			if(achievementsOpen)
				return;
			

			// A YES answer in this dialog leads to onCloudSaveAndroidDialogClose, which starts the
			// upload.
			var dialog = AndroidDialog.Create("Save Game to Cloud?", "This will overwrite any cloud saved games", "Save & Overwrite", "Cancel");
			dialog.ActionComplete += onCloudSaveAndroidDialogClose;
            lastClickTime = Time.time;

        });

        achivements_button.onClick.AddListener(() =>
        {
            if(Time.time - lastClickTime < 0.1f)
				return;

			if(achievementsOpen)
				return;
			

            GooglePlayManager.Instance.ShowAchievementsUI();
            lastClickTime = Time.time;

        });

        // Apart from the debounce checks, a tap only records the click time.
        restore_button.onClick.AddListener(() => {
            if(Time.time - lastClickTime < 0.1f)
				return;

			if(achievementsOpen)
				return;
            lastClickTime = Time.time;
        });

        cloud_restore.onClick.AddListener(() => {
            if(Time.time - lastClickTime < 0.1f)
				return;

			if(achievementsOpen)
				return;
            
			var dialog = AndroidDialog.Create("Restore Game from Cloud?", "This will overwrite any progress on this device?", "Restore & Overwrite", "Cancel");
			dialog.ActionComplete += onCloudRestoreAndroidDialogClose;

            lastClickTime = Time.time;
        });

        googleplay_login_button.onClick.AddListener(() =>
        {
            if(Time.time - lastClickTime < 0.1f)
                return;

            if(achievementsOpen)
                return;

            // Removing the handler before adding it leaves a single subscription however many
            // times the button is pressed.
            GooglePlayConnection.Instance.Connect();
            GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
            GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
            lastClickTime = Time.time;

        });

    }
    
    /// <summary>
    /// YES writes the manager's gameDatabytes raw to the local save file through ES2, shows a
    /// message, closes the panel and resets the board. Any result other than YES or NO does
    /// nothing.
    /// </summary>
    void onCloudRestoreAndroidDialogClose(AndroidDialogResult result)
    {
        switch (result)
        {
            case AndroidDialogResult.YES:
                Debug.Log("Restoring Data From Cloud");
                ES2.SaveRaw(AmazonDynamoManager.Instance.gameDatabytes, "system.txt");
                AndroidMessage.Create("Game Restored", "Your Game has restored from the cloud");
                this.ReturnInstance();
                BoardManager.Instance.HandleReset();
                break;

            case AndroidDialogResult.NO:
                Debug.Log("Cancelled -> Restoring Data from Cloud");
                break;
        }
    }

    void onCloudSaveAndroidDialogClose(AndroidDialogResult result)
    {
        switch (result)
        {
            case AndroidDialogResult.YES:
                Debug.Log("Saving Data to Cloud");
                // The Google Play player id is the key the save is stored under.
                HandleCloudSave(GooglePlayManager.Instance.player.playerId);
                break;

            case AndroidDialogResult.NO:
                Debug.Log("Cancelled -> Saving Data to Cloud");
                break;
        }
    }

    /// <summary>
    /// iOS counterpart of the Android restore handler; it resets the board before closing the
    /// panel, and reports through a native popup.
    /// </summary>
    void onCloudRestoreDialogClose(IOSDialogResult result)
    {
        switch (result)
        {
            case IOSDialogResult.YES:
                Debug.Log("Restoring Data From Cloud");
                ES2.SaveRaw(AmazonDynamoManager.Instance.gameDatabytes, "system.txt");
                IOSNativePopUpManager.showMessage("Game Restored", "Your Game has restored from the cloud");
                BoardManager.Instance.HandleReset();
                this.ReturnInstance();
                break;

            case IOSDialogResult.NO:
                Debug.Log("Cancelled -> Restoring Data from Cloud");
                break;
        }
    }

    void onCloudSaveDialogClose(IOSDialogResult result)
    {
        switch (result)
        {
            case IOSDialogResult.YES:
                Debug.Log("Saving Data to Cloud");
                // On iOS, the Game Center player id is the save key.
                HandleCloudSave(GameCenterManager.Player.Id);
                break;

            case IOSDialogResult.NO:
                Debug.Log("Cancelled -> Saving Data to Cloud");
                break;
        }
    }

    void OnSuccessfulFacebookLogin()
    {
        // Removed first so a later login does not run this handler twice; the visible Facebook
        // controls are then refreshed and the login is logged to analytics.
        FacebookManager.Instance.OnComplete -= OnSuccessfulFacebookLogin;
        
        StartCoroutine(HandleFacebookButtonSetup());
        GoogleAnalyticsV4.getInstance().LogEvent("Game", "Social", "facebook_login_settings", 0);

    }

    void OnPostVerticalScale()
    {
        StartCoroutine(ShowContent());
    }
    void OnPostHorizontalScale()
    {

    }
    IEnumerator ShowContent()
    {
        // Timeline: the header fades in over 0.2s, music appears at 0.05s and sound at 0.1s, and
        // the Facebook control comes 0.05s after the sound. Achievements or the Google Play login
        // appear at 0.15s, and then the close button grows in after a further 0.1s.
        header.DOFade(1f, 0.2f);
        yield return new WaitForSeconds(0.05f);
        ShowElement(music_parent.gameObject);
        yield return new WaitForSeconds(0.05f);
        ShowElement(sound_parent.gameObject);
        StartCoroutine(HandleFacebookButtonSetup());
     
        bool GameCenterIDExists = false;
        
        if(GooglePlayManager.Instance.player != null)
        {
            Debug.Log("GooglePlayManager.Instance.player " + GooglePlayManager.Instance.player.playerId);
            CheckForRestore(GooglePlayManager.Instance.player.playerId);
            yield return new WaitForSeconds(0.05f);
            ShowElement(gamecenter_achievement_parent.gameObject);
        }else
        {
            yield return new WaitForSeconds(0.05f);
            ShowElement(googleplay_login_parent.gameObject);
        }

        Debug.Log("Show Close Button");
        close.transform.DOScale(Vector3.one, 1f).SetDelay(0.1f).SetEase(Ease.OutElastic, 1.2f, 0.5f);
    }

	public void CheckForRestore(string userID)
	{
		// The Game Center login is hidden and a status message is shown while the request runs.
		gamecenter_login_parent.SetActive(false);
		cloudRestoreInfo.text = "Checking Cloud for Saved Games";

		AmazonDynamoManager.Instance.LoadGameState(userID);
		// The success handler removes itself when it fires. The error handler is removed before it
		// is added, so it stays subscribed exactly once.
		AmazonDynamoManager.Instance.OnSaveDataReceived += OnSaveDataReceived;
		AmazonDynamoManager.Instance.OnSaveDataReceivedError -= OnSaveDataReceivedError;
		AmazonDynamoManager.Instance.OnSaveDataReceivedError += OnSaveDataReceivedError;
	}

    void OnSaveDataReceived(string message)
    {
		Debug.Log("OnSaveDataReceived " + message);
        // A null message means no save exists; otherwise the first 10 characters of
        // gameDataLastSaved are shown, which requires that string to be at least that long.
        if(message == null)
            cloudRestoreInfo.text = "No Cloud Saves found";
        else
        {
            cloudRestoreInfo.text = "Last Save " + AmazonDynamoManager.Instance.gameDataLastSaved.Substring(0, 10);
            ShowElement(buttons[1].gameObject);
        }       

        AmazonDynamoManager.Instance.OnSaveDataReceived -= OnSaveDataReceived;
        // The cloud save button row appears whether or not a save was found.
        ShowElement(buttons[2].gameObject);
        
    }

    void OnSaveDataReceivedError()
    {
        IOSNativePopUpManager.showMessage("Error", "We were unable to restore your game.");
    }
   
    IEnumerator HandleFacebookButtonSetup()
    {
        Debug.Log("Facebook Displayed Buttons Started");

        // When facebookEnabled is set, logout is offered, otherwise login; the other control is
        // hidden at once, and the chosen one bounces in 0.05s later.
        if (FacebookManager.Instance.facebookEnabled)
        {
            facebook = facebook_logout_parent;
            facebook_login_parent.SetActive(false);

        }
        else
        {
            facebook = facebook_login_parent;
            facebook_logout_parent.SetActive(false);
            
        }
        yield return new WaitForSeconds(0.05f);
        ShowElement(facebook);
        Debug.Log("Facebook Displayed Buttons Finished");

    }

    /// <summary>
    /// Activates the object, snaps it to overscale, then eases it elastically down to 1 over 1.3s.
    /// </summary>
    private void ShowElement(GameObject obj)
    {
        obj.SetActive(true);
        obj.transform.localScale = overscale;
        obj.transform.DOScale(1f, 1.3f).SetEase(Ease.OutElastic, 0.25f, 1f);
    }

    public override void ResetObjectSizes()
    {
        // The background returns to bg_starting_scale, so the next reveal tweens start from it.
        background.localScale = bg_starting_scale;

        // The header starts transparent and fades in from ShowContent.
        header.color = header.color.SetAlpha(0f);
        
        facebook_login_parent.transform.localScale = overscale;
        facebook_login_parent.SetActive(false);
        facebook_logout_parent.transform.localScale = overscale;
        facebook_logout_parent.SetActive(false);

        // Every row of buttons is hidden at overscale, ready for ShowElement.
        foreach(var t in buttons)
        {
            t.localScale = overscale;
            t.gameObject.SetActive(false);
        }
        
        gamecenter_login_parent.transform.localScale = overscale;
        gamecenter_login_parent.SetActive(false);
        gamecenter_achievement_parent.transform.localScale = overscale;
        gamecenter_achievement_parent.SetActive(false);
        googleplay_login_parent.transform.localScale = overscale;
        googleplay_login_parent.SetActive(false);
        restore_parent.transform.localScale = overscale;
        restore_parent.SetActive(false);
        music_parent.transform.localScale = overscale;
        music_parent.SetActive(false);
        sound_parent.transform.localScale = overscale;
        sound_parent.SetActive(false);
        // The close button starts at zero scale and grows in at the end of ShowContent.
        close.transform.localScale = Vector3.zero;
        
    }
    /// <summary>
    /// Index 0 toggles music and 1 toggles sound; other values do nothing. Turning music off stops
    /// the ambient audio, sets stopped_audio and checks awards.
    /// </summary>
    public void Toggle(int i)
    {
        switch (i)
        {
            case 0:
                Globals.Music = !Globals.Music;
                ShowToggle(0);
                if (Globals.Music) {
                    Globals.PlayBackgroundMusic();
                }else
                {
                    AudioManager.StopAudio(eAudioTypes.Ambient);
                    stopped_audio = true;
                    WDAchieve.TestForAwards(null);
                }
                break;
            case 1:
                Globals.Sound = !Globals.Sound;
                ShowToggle(1);
                break;
        }
    }

    /// <summary>
    /// Exactly one of each on/off pair is active, mirroring the current flag in Globals.
    /// </summary>
    private void ShowToggle(int which)
    {
        switch (which) {
            case 0:
                music_button.gameObject.SetActive(Globals.Music);
                music_button_off.gameObject.SetActive(!Globals.Music);
                break;
            case 1:
                sound_button.gameObject.SetActive(Globals.Sound);
                sound_button_off.gameObject.SetActive(!Globals.Sound);
                break;
        }
    }

    public void WatchVideo()
    {
        // Plays the bundled movie full screen; any input cancels it.
        Handheld.PlayFullScreenMovie("TitleAnimation.mp4", Color.white, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
    }

    public void HandleCloudSave(string userID)
    {
        // The upload request is sent first, and its outcome arrives later through the handlers
        // below.
        AmazonDynamoManager.Instance.SaveGameState(userID);
        // Save results are reported through the success and error handlers, each subscribed once.
        AmazonDynamoManager.Instance.OnSaveSubmitted -= OnSaveSubmitted;
        AmazonDynamoManager.Instance.OnSaveSubmitted += OnSaveSubmitted;
        AmazonDynamoManager.Instance.OnSaveSubmittedError -= OnSaveSubmittedError;
        AmazonDynamoManager.Instance.OnSaveSubmittedError += OnSaveSubmittedError;
    }

    void OnSaveSubmitted()
    {
        // The status text is updated and a success message is shown.
        cloudRestoreInfo.text = "Saved Just Now";
        AndroidMessage.Create("Success", "Your game has successfully saved to the cloud", "ok");
    }

    void OnSaveSubmittedError(string message)
    {
        // The error message passed in is not shown; the user sees a fixed text.
        AndroidMessage.Create("Error", "We were unable to save your game to the cloud at this time", "ok");
    }

}
