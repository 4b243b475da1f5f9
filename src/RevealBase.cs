/*
 * Base for popup panels whose reveal is built from DOTween animations. The background scales
 * vertically and horizontally, a ribbon mask widens, the top content appears, three stars fly in,
 * and a coroutine fades the modal backdrop. Each step that completes raises its matching Action,
 * so subclasses can chain the next step by subscribing. ReturnInstance fades the backdrop out
 * quickly and slides the panel down. When the slide ends, it calls the subclass's
 * ResetObjectSizes, clears open and deactivates the object.
 */
#pragma warning disable 0618
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

#pragma warning restore 0618

public abstract class RevealBase : MonoBehaviour
{
    /// <summary>
    /// Completion callbacks raised by the reveal steps below; each is null-checked before it is
    /// invoked, so leaving one unsubscribed is allowed.
    /// </summary>
    public Action onVerticalScaled;
    public Action onHorizontalScaled;
    public Action onRibbonRevealed;
	public Action onTopRevealed;
    public Action onBottomRevealed;

	
    public Color target_color_modal;
    public Image modal_background;
    [Header("Main Background")]
    public RectTransform background;
    public RectTransform faderContainer;


    public Vector3 bg_starting_scale;
    public Vector3 bg_vertical_target_scale;

    /// <summary>
    /// destination_positions is indexed by star number 0 to 2 and gives each star's final local
    /// position.
    /// </summary>
    public Vector3[] starting_positions;
    public Vector3[] destination_positions;
    public Vector3[] stars_alt_start;
    public Vector3[] stars_alt_end;
    
    public LevelPanelStar[] stars;
    public Sprite not_achieved;
    public Sprite achieved;

    public RectTransform ribbon_mask;
	public GameObject top_content;
	
    [Header("Blur")]
    public float target_blur = 2.3f;
    public float show_speed = 4f;
    public float bg_appear_speed = 0.3f;
    public float background_height = 300f;
   
    [Header("Stars")]
    public float star_appear_duration = 3f;
    /// <summary>
    /// Base unit for the star stagger; star i waits star_appear_delay * i after the previous star.
    /// </summary>
    private float star_appear_delay = 0.25f;
    public bool show_achieved_on_start = true;
    
    [Header("Ribbon")]
    public float ribbon_appear_speed = 0.5f;
    public Vector2 ribbon_mask_open = new Vector2(580f, 81.4f);
    
    
    [Header("Content")]
    public float content_appear_speed = 0.5f;

    public RectTransform fade_in_overlay_object;

    /// <summary>
    /// Zero width with full height and depth; ribbon_mask_closed likewise has zero width and keeps
    /// the open height.
    /// </summary>
    protected Vector3 closed_scale = new Vector3(0f, 1f, 1f);
    protected Vector2 ribbon_mask_closed = new Vector2(0f, 81.4f);

    /// <summary>
    /// Holds the running ribbon tween and is null when none is running; KillRibbonReveal relies on
    /// this to tell whether there is anything to stop.
    /// </summary>
    protected Tween ribbon_tween;

    /// <summary>
    /// Set false again only when ReturnInstance's slide-out finishes; subclasses use it to refuse a
    /// second open.
    /// </summary>
    [HideInInspector]
    public bool open = false;

    public void PlayButtonPressedSound()
    {
        AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.Instance.clips.ui_button_press, Constants.sound_volume, true, false, true);
    }

    protected void RevealPanelHorizontally()
    {
        // Scales the background to full size with an elastic ease, starting after a quarter of
        // bg_appear_speed (0.075s at the default 0.3).
        DOTween.To(()=> background.localScale, x=> background.localScale = x, Vector3.one, bg_appear_speed).SetEase(Ease.OutElastic, 1f, 0.3f).SetDelay(bg_appear_speed * 0.25f).OnComplete(() => {
            if(onHorizontalScaled != null)
            {
                onHorizontalScaled();
            }
        });

        // faderContainer is optional; when present it reaches full scale in half the background's
        // time, with the same delay.
        if (faderContainer != null) {
            DOTween.To(()=> faderContainer.localScale, x=> faderContainer.localScale = x, Vector3.one, bg_appear_speed * 0.5f).SetEase(Ease.OutSine, 1f, 0.3f).SetDelay(bg_appear_speed * 0.25f);
        }
    }
    
    protected void RevealPanelVertically()
    {
        // Takes half of bg_appear_speed and has no delay, so its completion callback fires before
        // the horizontal tween ends.
        DOTween.To(()=> background.localScale, x=> background.localScale = x, bg_vertical_target_scale, bg_appear_speed * 0.5f).SetEase(Ease.OutBack, 1f, 0.3f).OnComplete(()=> {
            if(onVerticalScaled != null)
            {
                onVerticalScaled();
            }
        });
    }

    protected void RevealRibbon()
    {
        // The completion clears ribbon_tween, so a finished reveal no longer counts as running.
        ribbon_tween = DOTween.To(()=>ribbon_mask.sizeDelta, x=> ribbon_mask.sizeDelta = x, ribbon_mask_open, ribbon_appear_speed).OnComplete(()=> {
            if(onRibbonRevealed != null)
            {
                onRibbonRevealed();
            }

            ribbon_tween = null;
        });
    }

    protected void KillRibbonReveal()
    {
        // Killing stops the tween without running its OnComplete, so onRibbonRevealed is not
        // raised; the mask is instead snapped straight to its open size.
        if(ribbon_tween != null)
        {
            ribbon_tween.Kill();
            ribbon_tween = null;

            ribbon_mask.sizeDelta = ribbon_mask_open;
        }
    }

    protected void RevealTop()
    {
        top_content.SetActive(true);
        if (onTopRevealed != null)
        {
            onTopRevealed();
        }
    }

    protected IEnumerator DelayedStarReveal()
    {
        // True only when this object is a StartReveal; in that case the stars appear without
        // playing their sounds.
        bool is_level_start = (this as StartReveal) != null;
        for (int i = 0; i < 3; i++) {
            // The waits run one after another, so they add up: stars appear at 0, 0.25 and 0.75
            // seconds with the default delay.
            yield return new WaitForSeconds(star_appear_delay * i);
            RevealDelayedStar(i);


            if (!is_level_start) {
                stars[i].PlaySound(i, true);
            }
            
        }
    }

    private void RevealDelayedStar(int number){

        // With N stars earned for the current level, stars below N are shown as achieved and the
        // rest as not achieved; for example, N = 2 marks stars 0 and 1 as achieved and star 2 as
        // not.
        if(show_achieved_on_start){ //Show achieved or hidden
            if (number < Globals.GetStarCountForLevel(Globals.current_level)) {
                stars[number].Achieve(false, 0);
            }else{
                stars[number].UnderAchieve();
            }
        }else{ //hide
            stars[number].HideOnStart();
        }


        // Movement and scale take a quarter of star_appear_duration (0.75s at the default 3s),
        // while the added full turn uses the whole duration.
        DOTween.To(()=>stars[number].transform.localPosition, x=> stars[number].transform.localPosition = x, destination_positions[number], star_appear_duration * 0.25f);
        stars[number].GetComponent<RectTransform>().DOScale(1f, star_appear_duration * 0.25f);
        stars[number].GetComponent<RectTransform>().DORotate(new Vector3(0f, 0f, 360f), star_appear_duration, RotateMode.LocalAxisAdd).SetEase(Ease.OutElastic, 1f, 1.5f).OnComplete(()=> {
            // Restores an exact identity rotation once the 360-degree spin ends.
            stars[number].GetComponent<RectTransform>().localRotation = Quaternion.identity;
        }); 
        
    }
    
    protected void BlurScreen(bool show = true, bool fast = false)
    {
        // StartCoroutine needs an active object, so the fade is skipped while this object itself
        // is inactive.
        if (gameObject.activeSelf == true)
        {
            StartCoroutine(GradualShow(show, fast));
        }
    }

    public virtual void ReturnInstance()
    {
        // Fades out at triple speed and slides the panel to y -1500 over 0.4s; the sizes are reset
        // and the object is disabled only after the slide completes.
        BlurScreen(false, true);
        AudioManager.PlayAudio(eAudioTypes.Panels, AudioManager.Instance.clips.panel_close, Constants.sound_volume, true, false, true);
        DOTween.To(()=>transform.localPosition, x=>transform.localPosition = x, new Vector3(0, -1500f, 0f), 0.4f).SetEase(Ease.InCubic).OnComplete(()=>{
            ResetObjectSizes();
            open = false;

            gameObject.SetActive(false);
        });
    }

    private IEnumerator GradualShow(bool show, bool fast = false)
    {
        bool fade = true;
        // Alpha starts at the opposite end from where it is heading and moves by deltaTime *
        // show_speed per frame. At 60 fps with show_speed 4, that is about 0.067 per frame, so
        // about 15 frames; in fast mode it takes about 5.
        float alpha = show ? 0f : 1f;
        float direction = show ? 1f : -1f;
        float fastMultiplier = fast ? 3f : 1f;

        do
        {
            alpha = alpha + Time.deltaTime * show_speed * fastMultiplier * direction;
            if (alpha > 1f)
            {
                alpha = 1;
            }
            if (alpha < 0f)
            {
                alpha = 0f;
            }
            // Reaching either bound ends the loop, but only after the clamped color has been
            // applied this frame.
            if (alpha == 0f || alpha == 1f)
            {
                fade = false;
            }
            // Blends from fully transparent black to target_color_modal.
            modal_background.color = Color.Lerp(new Color(0, 0, 0, 0), target_color_modal, alpha);
            yield return new WaitForEndOfFrame();

        } while (fade == true);
    }
    /// <summary>
    /// Subclasses return every animated part to its pre-reveal state; ReturnInstance calls this
    /// before the panel is disabled.
    /// </summary>
    public abstract void ResetObjectSizes();
}
