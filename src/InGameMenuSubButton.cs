/*
 * Drives one pause-menu sub-button. OpenUp either reports at once (as the first button) or slides
 * to its target and then reports to the parent menu. When opening, it passes the request to its
 * buddy with a growing offset, so the chained buttons fan out one step further each. An opened
 * button fades in its label, cost and extra images, sweeps a shine across itself and gets a
 * decaying scale wobble that Update applies.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class InGameMenuSubButton : MonoBehaviour
{
    public float appear_speed = 0.5f;

    public float amplitude;    
    /// <summary>
    /// Base scale captured in Start; Update adds the wobble to it every frame.
    /// </summary>
    Vector3 localScale;   
	public ShineEffector shineEffect;
    public float delay;
  
    public InGameMenuButton menu_parent;

    public TextMeshProUGUI cost_label;
    public TextMeshProUGUI label;
    public Image[] extra_fade_elements;
    public Animator coin_sheen_animator;

    RectTransform self;

	/// <summary>
	/// The shine position sweeps from 1 down past -1, then resets to 1 for the next sweep.
	/// </summary>
	float yoffset = 1;
    float yoffsetRate = 0.05f;

    public InGameMenuSubButton buddy_script;

    /// <summary>
    /// Shared by all sub-buttons: the first button resets it, and each finished slide increments
    /// it.
    /// </summary>
    public static int counter = 0;

    void Start()
    {
        shineEffect = transform.GetComponent<ShineEffector>();
        self = GetComponent<RectTransform>();
        label.gameObject.SetActive(false);
        localScale = transform.localScale;
        if(null != cost_label)
            cost_label.text = Globals.skip_level_cost.ToString();
    }

    IEnumerator HandleSheen()
    {
        shineEffect.YOffset = yoffset;
        yield return new WaitForSeconds(delay);

		// At 0.05 per frame, the sweep from 1 to below -1 takes about 41 frames after the delay.
		while (yoffset >= -1)
        {
            yoffset -= yoffsetRate;
            shineEffect.YOffset = yoffset;
            yield return new WaitForEndOfFrame();
        }

		yoffset = 1;
    }
    float m_amplitudeAngle;
    Vector3 m_amplitudeScale;
    public void Update()
    {
        if (amplitude > 0.001f)
        {
            m_amplitudeAngle += Time.deltaTime;
            // The wobble multiplies amplitude by 0.9 each frame, so from 0.08 it drops below 0.001
            // after about 42 frames.
            m_amplitudeScale = Vector3.one * (Mathf.Cos(20 * m_amplitudeAngle) * amplitude);
            amplitude *= 0.9f;
        }
        else
        {
            m_amplitudeAngle = 0;
        }

        transform.localScale = localScale + m_amplitudeScale;
    }
    public void OpenUp(bool open, bool is_first, Vector2 target_offset, float slide_speed, Ease ease)
    {
        if (!open)
        {
            // Closing negates the offset; the parent menu passes zero when closing, so the buttons
            // return to the origin.
            target_offset *= -1;
            label.gameObject.SetActive(false);
        }

        if (is_first)
        {
            counter = 0;

            // The first button does not move; it counts itself and hands the same offset to its
            // buddy.
            if (null != buddy_script && open)
            {
                buddy_script.OpenUp(open, false, target_offset, slide_speed, ease);
            }

            menu_parent.UpdateOpenMenus(open ? 1 : -1);

            if (open)
            {
                StartCoroutine(ShowLabel());
            }
        }
        else
        {
            DOTween.To(() => self.anchoredPosition, x => self.anchoredPosition = x, target_offset, slide_speed).SetEase(ease).OnComplete(() =>
            {
                counter++;

                if (null != buddy_script && open)
                {
                    // The buddy's target is this button's target plus the menu offset, so
                    // successive buttons land at o, 2o, 3o.
                    buddy_script.OpenUp(open, false, menu_parent.target_offset + target_offset, slide_speed, ease);
                }

                menu_parent.UpdateOpenMenus(open ? 1 : -1);

                if (open)
                {
                    StartCoroutine(HandleSheen());
                    StartCoroutine(ShowLabel());

                    amplitude = 0.08f;
                }
            });
        }
    }

    void SetAlpha(float alpha)
    {
        Color temp = label.color;
        temp.a = alpha;
        label.color = temp;

        if (cost_label)
        {
            temp = cost_label.color;
            temp.a = alpha;
            cost_label.color = temp;
        }

        foreach (var item in extra_fade_elements)
        {
            item.color = new Color(1f, 1f, 1f, alpha);
        }
    }

    IEnumerator ShowLabel()
    {
        float alpha = 0;
        label.gameObject.SetActive(true);

        do {
            // Alpha rises by deltaTime × appear_speed × 1.5; at 0.5 that is 0.75 per second, about
            // 1.3 s to full.
            alpha = Mathf.Min(1, alpha + (Time.deltaTime * appear_speed * 1.5f));
            SetAlpha(alpha);
            yield return new WaitForEndOfFrame();

        } while (alpha < 1);
    }
}
