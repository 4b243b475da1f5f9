/*
 * Shows one end-of-level bonus row. When the game is won, ValidateBonus works out bonus_value for
 * this row's bonus type and shows the check mark if anything was earned. HideOnStart makes the row
 * invisible and scaled up. RevealBonus waits 0.25 s, then fades and shrinks the row into place.
 * When the score text's fade ends, it reports the bonus and starts two coroutines that share
 * current_value: UpdateAmount advances the value and ReportUpdate writes it to the text, then
 * signals onCountupComplete. SkipToTheEnd kills the running tweens and jumps straight to the final
 * look, and it also replaces the reveal when animations are being skipped.
 */
using BoardObjects;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MBS;
using TMPro;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Events;

public class GameOverBonus : MonoBehaviour
{
    /// <summary>
    /// Called with the bonus value and the count-up duration as soon as the score text finishes
    /// fading in, before counting starts.
    /// </summary>
    public System.Action<int, float> onReportBonus;
    /// <summary>
    /// Raised by ReportUpdate once the counted value has reached bonus_value; with a bonus of 0 it
    /// fires straight after the reveal.
    /// </summary>
    public System.Action onCountupComplete;

    public float bonus_reveal_duration = 0.5f;
    public float bonus_count_up_duration = 1f;

    public eBonusType bonus_type;
    public TextMeshProUGUI bonus_text;
    public TextMeshProUGUI score_text;

    public Image background;
    public Image check_mark;

    [HideInInspector] public bool obtained;
    [HideInInspector] public bool displaying;
    [HideInInspector] public int bonus_value;

    /// <summary>
    /// The counted-up amount so far, written by UpdateAmount and read by ReportUpdate each frame.
    /// </summary>
    int current_value;

    /// <summary>
    /// Kept so that SkipToTheEnd can kill tweens still running; each tween's OnComplete clears its
    /// own field.
    /// </summary>
    Tween transform_tween;
    Tween background_tween;
    Tween check_mark_tween;
    Tween bonus_text_tween;
    Tween score_text_tween;

    void Start()
    {
        BoardManager.Instance.onGameWon += ValidateBonus;

        // The label comes from the enum name with underscores as spaces, e.g. First_Try shows
        // "First Try".
        bonus_text.text = bonus_type.ToString().Replace("_", " ");
        UpdateCheckMark();
    }

    void UpdateCheckMark()
    {
        check_mark.gameObject.SetActive(obtained);
    }

    public void ValidateBonus()
    {
        // Reset first, so a bonus type not handled below leaves the value at 0 and the row not
        // obtained.
        bonus_value = 0;

        switch (bonus_type)
        {
            case eBonusType.First_Try:

                // With no save entry at all, the level counts as never completed.
                bool not_yet_completed = true;
                // The key Globals saves the best score under, e.g. level index 4 gives "BestScore_004".
                string tag = "BestScore_" + BoardData.level.ToString("000");
                if (ES2.Exists(Globals.dataFile + tag))
                {
                    //check to see if level has been completed
                    not_yet_completed = ES2.Load<int>(Globals.dataFile + tag) == 0;
                }

                // The amount comes from the level's table, indexed by the enum value of this bonus
                // type.
                if (not_yet_completed)
                {
                    //give player bonus coins
                    bonus_value = DB.LEVELS[BoardData.level].BonusValues[(int)bonus_type];
                }

                break;

            case eBonusType.Combos:
                // E.g. 3 combos with a comboScore of 50 give 150.
                bonus_value = Scoring.Instance.combos * DB.GAMEDATA[0].comboScore;
                break;
        }

        obtained = bonus_value > 0;
        UpdateCheckMark();
    }

    public void HideOnStart()
    {
        displaying = false;

        // The chained assignment makes both the check mark and the background transparent white.
        check_mark.color = background.color = new Color(1, 1, 1, 0);
        background.color = new Color(1, 1, 1, 0);
        bonus_text.color = new Color(0, 0, 0, 0);
        score_text.color = score_text.color.SetAlpha(0);

        // Starts at double size, so the reveal tween shrinks the row to 1 with an OutBack
        // overshoot.
        transform.localScale = Vector3.one * 2.0f;
    }

    public void RevealBonus()
    {
        StartCoroutine("RevealBonusCoroutine");
    }

    public void SkipToTheEnd()
    {
        // Kill(false) stops a tween without applying its end values, which is why the final scale,
        // alphas and text are set explicitly below.
        if (null != transform_tween)
            transform_tween.Kill(false);
        transform_tween = null;

        if (null != background_tween)
            background_tween.Kill(false);
        background_tween = null;

        if (null != check_mark_tween)
            check_mark_tween.Kill(false);
        check_mark_tween = null;

        if (null != bonus_text_tween)
            bonus_text_tween.Kill(false);
        bonus_text_tween = null;

        if (null != score_text_tween)
            score_text_tween.Kill(false);
        score_text_tween = null;

        //make everything visible
        transform.localScale = Vector3.one;
        background.color = background.color.SetAlpha(1f);
        check_mark.color = check_mark.color.SetAlpha(1f);
        bonus_text.color = bonus_text.color.SetAlpha(1f);
        score_text.color = score_text.color.SetAlpha(1f);

        //display final score
        score_text.text = string.Format("+{0}", bonus_value.AsCurrency());
    }

    IEnumerator RevealBonusCoroutine()
    {
        yield return new WaitForSeconds(0.25f);

        // While VictoryReveal is skipping animations, no sound or tweens run; the row goes
        // straight to its end state.
        if (!VictoryReveal.Instance.skipping_animations)
        {
            //set reveal audio
            displaying = true;
            // The clip is picked from level_complete_smack by the bonus type's enum index.
            AudioManager.PlayAudio(eAudioTypes.FX3, 
                AudioManager.Instance.clips.level_complete_smack[(int)bonus_type], Constants.sound_volume, false, true, true);

            //initialize display for count up
            score_text.text = "0";
            current_value = 0;

            //scale/fade up icon
            transform_tween = transform.DOScale(1, bonus_reveal_duration).SetEase(Ease.OutBack).OnComplete(() => 
            {
                transform_tween = null;
            });

            background_tween = background.DOFade(1, bonus_reveal_duration).OnComplete(() =>
            {
                background_tween = null;
            });

            check_mark_tween = check_mark.DOFade(1, bonus_reveal_duration).OnComplete(() =>
            {
                check_mark_tween = null;
            });

            bonus_text_tween = bonus_text.DOFade(1, bonus_reveal_duration).OnComplete(() =>
            {
                bonus_text_tween = null;
            });

            // All five tweens share one duration, but only this one's completion starts the
            // count-up.
            score_text_tween = score_text.DOFade(1, bonus_reveal_duration).OnComplete(() =>
            {
                score_text_tween = null;

                if (onReportBonus != null)
                    onReportBonus(bonus_value, bonus_count_up_duration);

                StartCoroutine(UpdateAmount());
                StartCoroutine(ReportUpdate());
            });
        }
        else
        {
            SkipToTheEnd();
        }
    }

    IEnumerator UpdateAmount()
    {
        // visually update the tokens
        float current_valuef = 0;
        // The step is per frame, so the count lasts bonus_count_up_duration only at 60 frames per
        // second, e.g. 150 over 1 s is 2.5 per frame, about 60 frames.
        float increment = bonus_value / (bonus_count_up_duration * 60);

        // When skipping, the value jumps to the total at once, and the loop below never runs.
        if (VictoryReveal.Instance.skipping_animations)
        {
            current_value = bonus_value;
            score_text.text = string.Format("+{0}", current_value.AsCurrency());
        }

        while (current_value < bonus_value)
        {
            yield return new WaitForEndOfFrame();

            current_valuef += increment;

            // The clamp makes the last step land exactly on bonus_value, which ends the loop;
            // without it, truncation could stop short, e.g. 149.99 becomes 149.
            if (current_valuef > bonus_value)
                current_valuef = bonus_value;

            current_value = (int)current_valuef;
        }
    }

    IEnumerator ReportUpdate()
    {
        // Ends once UpdateAmount has reached bonus_value; with a bonus of 0 it exits at once and
        // raises onCountupComplete immediately.
        while (current_value < bonus_value)
        {
            yield return new WaitForEndOfFrame();
            score_text.text = string.Format("+{0}", current_value.AsCurrency());
        }

        if (onCountupComplete != null)
            onCountupComplete();
    }
}
