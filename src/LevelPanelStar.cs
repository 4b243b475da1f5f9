/*
 * Shows one star on the level panel. HideOnStart and UnderAchieve set its alpha to zero. Achieve
 * fades it in over achieve_speed; with style, it also brings the dazzle effect to the top of the
 * draw order, activates it and plays the star sound for the given index.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelPanelStar : MonoBehaviour
{
    public Image achieved;
    public Bedazzle dazzle;
    public Transform dazzle_parent;
    public AudioSource audio_source;
    public AudioClips clips;

    public float achieve_speed = 0.5f;

    void Start()
    {
        // Reparented once at start, so the dazzle can be drawn in front through that parent's
        // sibling order.
        if(null != dazzle_parent)
            dazzle.transform.SetParent(dazzle_parent);
    }

    public void HideOnStart()
    {
        achieved.color = new Color(1, 1, 1, 0);
    }

    public void UnderAchieve()
    {
        achieved.color = achieved.color.SetAlpha(0);
    }

    public void Achieve(bool with_style = true, int index = 0)
    {
        if (with_style)
        {
            if(null != dazzle_parent)
                dazzle_parent.SetAsLastSibling();

            dazzle.transform.SetAsLastSibling();
            dazzle.Activate();
            PlaySound(index, true);
        }

        achieved.DOFade(1, achieve_speed);
    }

    public void PlaySound(int index, bool achieved = false)
    {
        // The sound plays only when global sound is on and the achieved flag is set; index selects
        // the clip in stars_full.
        if (Globals.Sound && achieved)
        {
            audio_source.PlayOneShot(clips.stars_full[index]);
        }
    }
}
