/*
 * Asks the player once whether they enjoy the game, using native iOS dialogs chained through their
 * OnComplete handlers. A yes leads to a prompt to rate the app, and a no leads to a prompt for
 * feedback. Closing either of those second dialogs with any button sets a flag that ES2 saves
 * under dataFile plus "hasRated". Once that flag is set, ShowRatingPopup does nothing on this and
 * every later launch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RatingManager : MonoBehaviour {

    public static RatingManager Instance;

    public bool hasRated = false;

    string feedbackURL = "https://support.example/support/home";

    void Awake()
    {

        if (Instance == null)
        {
            Instance = this;
        }

        if (ES2.Exists(Globals.dataFile + "hasRated"))
        {
            // The flag is stored as an int, so any value above zero reads as rated.
            hasRated = ES2.Load<int>(Globals.dataFile + "hasRated") > 0;
        }
        else
        {
            hasRated = false;
        }

    }

    public void ShowRatingPopup()
    {
        // Closing only the first dialog does not set the flag, so that question can be asked again
        // on a later call.
        if (hasRated) return;

        IOSDialog feedbackDialog = IOSDialog.Create("Enjoying the game?", "Are you having fun with the puzzles so far?", "Yes!", "Not really");
        feedbackDialog.OnComplete += onFeedbackDialogClose;
    }

    void onFeedbackDialogClose(IOSDialogResult result)
    {

        // A result other than YES or NO shows nothing and leaves the flag unset.
        switch (result)
        {
            case IOSDialogResult.YES:
                IOSDialog ratingDialog = IOSDialog.Create("I Love Letter Up!", "We need your help! Good ratings help us in the charts\nand that helps us make new content and more levels for you to play!\nIf you have just a moment, can you help us by leaving us a review or rating? \nWe would really appreciate it!", "I'll help, Let me rate now!", "Not now");
                ratingDialog.OnComplete += onRatingDialogClose;

                break;

            case IOSDialogResult.NO:

                IOSDialog supportDialog = IOSDialog.Create("What can we improve?", "If there is anything we can do to improve, we would welcome any feedback from you ", "Leave us a suggestion", "No thanks");
                supportDialog.OnComplete += onSupportDialogClose;

                break;
        }

    }

    void onRatingDialogClose(IOSDialogResult result)
    {

        // The flag is set before the switch, so answering "Not now" also stops the popup for good.
        hasRated = true;
        ES2.Save<int>(1, Globals.dataFile + "hasRated");
        
        switch (result)
        {

            case IOSDialogResult.YES:

                Application.OpenURL("https://itunes.apple.com/us/app/letter-up/id1161197068?action=write-review&mt=8");
                break;

            case IOSDialogResult.NO:
                break;
        }

    }

    void onSupportDialogClose(IOSDialogResult result)
    {

        // Declining feedback counts as rated too, and the popup never returns.
        hasRated = true;

        ES2.Save<int>(1, Globals.dataFile + "hasRated");

        switch (result)
        {

            case IOSDialogResult.YES:

                Application.OpenURL(feedbackURL);
                break;

            case IOSDialogResult.NO:
                break;
        }

    }
    
}
