/*
 * Runs the in-game pause menu as a state machine that goes Closed, Opening, Opened, Closing and
 * back to Closed. Opening fades the main images and starts the first sub-button, which passes the
 * open on to its chained buddies. Each sub-button reports through UpdateOpenMenus. A count of 4
 * marks the menu Opened, and a return to 0 while closing fades the images back and sets Closed.
 * Button handlers act only when the menu is Opened: they store a ButtonResponse and close the
 * menu, and doMenuClosed runs that response once the menu is fully closed. MatchParents keeps the
 * buttons that have not yet moved stacked behind the one that is sliding.
 */
using DG.Tweening;
using MBS;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InGameMenuButton : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it refers to the most recently started menu.
    /// </summary>
    public static InGameMenuButton Instance;

    public Vector2 target_offset;
    public RectTransform[] menu_buttons;
    public Image[] main_menu_images;

    float slide_speed_up = 0.1f;
    float slide_speed_down = 0.08f;

    /// <summary>
    /// Number of open reports received from sub-buttons; each report adds 1 while opening or
    /// subtracts 1 while closing.
    /// </summary>
    float open_menus;
    float target_alpha;

    /// <summary>
    /// True from the first open report until the count returns to 0, so it is also true during
    /// Opening and Closing.
    /// </summary>
    public static bool IsOpen
    {
        get
        {
            if (null == Instance)
                return false;

            return Instance.open_menus > 0;
        }
    }

    /// <summary>
    /// Action to run once the menu reaches Closed; Continue clears it, so closing does nothing
    /// more.
    /// </summary>
    System.Action ButtonResponse;

    MBS.mbsStateMachine<eIGMStates> menu_state;

    public void PlayButtonPressedSound() { AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.Instance.clips.ui_button_press, Constants.sound_volume, true, false, true); }

    public void PlayRevealSound() { AudioManager.PlayAudio(eAudioTypes.FX2, AudioManager.Instance.clips.ui_button_appear, Constants.sound_volume, true, false, true); }

    public void PlayHideSound() { AudioManager.PlayAudio(eAudioTypes.FX2, AudioManager.Instance.clips.ui_button_hide, Constants.sound_volume, true, false, true); }

    public void MainMenuPressed()
    {
        // The menu opens only from Closed, and only while the game is being played or has been
        // lost.
        if (menu_state.CompareState(eIGMStates.Closed))
        {
            if (BoardManager.Instance.game_state == eGameState.Playing ||
                BoardManager.Instance.game_state == eGameState.Lost)
            {
                SetState(eIGMStates.Opening);
            }
        }

        // The finger is paused on every press, even when the menu does not open.
        TheFinger.Instance.PauseFinger();
    }

    public void ContinueButtonPressed()
    {
        if (!menu_state.CompareState(eIGMStates.Opened))
            return;

        ButtonResponse = null;
        SetState(eIGMStates.Closing);

        TheFinger.Instance.ResumeFinger();
    }

    public void ResetButtonPressed()
    {
        if (!menu_state.CompareState(eIGMStates.Opened))
            return;

        // The tutorial reset runs alongside the closing animation; the board reset waits until the
        // menu is closed.
        StartCoroutine(HandleOpenTutorialReset());
        ButtonResponse = BoardManager.Instance.ResetDraggableTiles;
        SetState(eIGMStates.Closing);
    }

    IEnumerator HandleOpenTutorialReset()
    {
        // Nothing to do when no tutorial is showing.
        if (!TutorialManager.tutorial_active)
            yield break;

        //disable tutorial input
        TutorialManager.block_input = true;

        //destroy instance of the tutorial
        TutorialManager.ReturnInstance();

        //wait for animations
        yield return new WaitForSeconds(1.5f);

        //spawn back in
        TutorialManager.SpawnInstance();
    }

    public void ExitButtonPressed()
    {
        if (!menu_state.CompareState(eIGMStates.Opened))
            return;

        HandleOpenTutorial();

        ButtonResponse = BoardManager.Instance.QuitToMap;
        SetState(eIGMStates.Closing);
    }

    public void SkipLevelButtonPressed()
    {
        // The press sound plays even when the menu is not open.
        AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.Instance.clips.ui_button_press, Constants.sound_volume, true, false, true);

        if (!menu_state.CompareState(eIGMStates.Opened))
            return;

        // Coins are taken only when the skip unlocks a level (not on the last level, nor on one
        // already passed). When UpdateCurrency returns false, the store is shown and the menu stays open.
        bool unlocks = BoardData.level + 1 < DB.LEVELS.Length && BoardData.level + 1 > Globals.levels_unlocked;
        // E.g. level 4 with levels_unlocked 4 and 10 levels: 5 < 10 and 5 > 4, so the cost is
        // charged; with levels_unlocked 6 the skip is free.
        if (unlocks && !Globals.UpdateCurrency(-Globals.skip_level_cost))
        {
            IAPReveal.Instance.SpawnInstance();
        }
        else
        {
            HandleOpenTutorial();

            // Called both when a charge succeeded and when no charge was needed.
            BoardManager.Instance.UnlockNextLevel();
            ButtonResponse = BoardManager.Instance.QuitToMap;
         
            SetState(eIGMStates.Closing);
        }
    }

    void HandleOpenTutorial()
    {
        //if a tutorial is open. just close it
        if(TutorialManager.tutorial_active)
            TutorialManager.ReturnInstance();
    }

    void Start()
    {
        Instance = this;

        // Each state maps to an action that SetState runs at once through PerformAction.
        menu_state = new MBS.mbsStateMachine<eIGMStates>();
        menu_state.AddState(eIGMStates.Closed, doMenuClosed);
        menu_state.AddState(eIGMStates.Closing, doMenuClosing);
        menu_state.AddState(eIGMStates.Opened, doMenuOpened);
        menu_state.AddState(eIGMStates.Opening, doMenuOpening);
        SetState(eIGMStates.Closed);
    }

    void OnDestroy()
    {
        ButtonResponse = null;
    }

    public void DontShowGameOverScreen()
    {
        BoardManager.Instance.DontShowGameOverScreen = true;
    }

    /// <summary>
    /// Setting the state and performing it together means each transition runs its state action
    /// once, at the moment of the change.
    /// </summary>
    void SetState(eIGMStates new_state)
    {
        menu_state.SetState(new_state);
        menu_state.PerformAction();
    }

    #region menu buttons

    void doMenuClosed()
    {
        if (ButtonResponse != null)
            ButtonResponse();
    }

    void doMenuClosing()
    {
        PlayHideSound();

        ScreenBlur.ShowBlur(false, false);
        // Moved last among its siblings so the menu draws above them while the buttons slide back.
        transform.SetAsLastSibling();

        // Every sub-button slides back to zero, buttons 3 and 4 more slowly (0.08, 0.08, 0.16 and
        // 0.24 s). Each finished slide subtracts one from open_menus, and the fourth brings it to
        // 0.
        menu_buttons[1].GetComponent<InGameMenuSubButton>().OpenUp(false, false, Vector2.zero, slide_speed_down, Ease.OutCubic);
        menu_buttons[2].GetComponent<InGameMenuSubButton>().OpenUp(false, false, Vector2.zero, slide_speed_down, Ease.OutCubic);
        menu_buttons[3].GetComponent<InGameMenuSubButton>().OpenUp(false, false, Vector2.zero, slide_speed_down * 2f, Ease.OutCubic);
        menu_buttons[4].GetComponent<InGameMenuSubButton>().OpenUp(false, false, Vector2.zero, slide_speed_down * 3f, Ease.OutCubic);
    }
    void doMenuClosingPart2()
    {
        DOTween.To(() => main_menu_images[0].color, x => main_menu_images[0].color = x, Color.white, 0.25f);
        DOTween.To(() => main_menu_images[1].color, x => main_menu_images[1].color = x, Color.white, 0.25f).OnComplete(() =>
            {
                // Reaching Closed runs the stored ButtonResponse, so board actions wait for the
                // whole close animation.
                SetState(eIGMStates.Closed);
            });
    }
    void doMenuOpening()
    {
        PlayRevealSound();

        DOTween.To(() => main_menu_images[0].color, x => main_menu_images[0].color = x, new Color(1, 1, 1, 0f), 0.25f);
        DOTween.To(() => main_menu_images[1].color, x => main_menu_images[1].color = x, new Color(1, 1, 1, 0f), 0.25f).OnComplete(() => 
        {
            // Once faded, the menu moves first among its siblings so it draws beneath them.
            transform.SetAsFirstSibling();
        });

        doMenuOpeningPart2();
    }
    void doMenuOpeningPart2()
    {
        // Only button 1 is started: as the first button it counts itself at once and passes the
        // open on to its buddy chain.
        menu_buttons[1].GetComponent<InGameMenuSubButton>().OpenUp(true, true, target_offset, slide_speed_up, Ease.Linear);

        StartCoroutine(MatchParents());
        ScreenBlur.ShowBlur(true, true);
    }
    void doMenuOpened()
    {
    }

    /// <summary>
    /// While animating, each button from index open_menus + 2 upward copies the position of the one
    /// before it. E.g. with open_menus at 1, buttons 3 and 4 both follow button 2.
    /// </summary>
    IEnumerator MatchParents()
    {
        bool loop = true;
        while (loop)
        {
            switch (menu_state.CurrentState)
            {
                case eIGMStates.Opening:
                    for (int i = (int)open_menus + 2; i < menu_buttons.Length; i++)
                    {
                        menu_buttons[i].anchoredPosition = menu_buttons[i - 1].anchoredPosition;
                    }
                    break;
                case eIGMStates.Closing:
                    for (int i = (int)open_menus + 2; i < menu_buttons.Length; i++)
                    {
                        menu_buttons[i].anchoredPosition = menu_buttons[i - 1].anchoredPosition;
                    }
                    break;
                case eIGMStates.Closed:
                case eIGMStates.Opened:
                    loop = false;
                    break;
            }

            // Runs once per frame until the state becomes Closed or Opened.
            yield return 0;
        }
    }

    #endregion

    /// <summary>
    /// E.g. opening: button 1 counts 1, then three finished slides bring the count to 4 and the
    /// menu is Opened.
    /// </summary>
    public void UpdateOpenMenus(int amt)
    {
        open_menus += amt;

        if (open_menus == 0)
        {
            doMenuClosingPart2();
        }

        if (open_menus == 4)
        {
            SetState(eIGMStates.Opened);
        }
    }
}
