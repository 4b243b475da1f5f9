/*
 * Fades a set of overlay images in or out. Awake stores the instance and starts a hide fade. Each
 * fade moves alpha between 0 and 1 at show_speed per second and scales every image's alpha by
 * target_color_alpha. A show turns the colour panel on only when in_technicolor is set, and a hide
 * turns it off when it ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class ScreenBlur : MonoBehaviour {
    public static ScreenBlur Instance;
    [HideInInspector]
    public bool is_active => color_panel.activeSelf;
    public GameObject color_panel;
    public Image[] panel_images;
    private void Awake() {
        Instance = this;
        ShowBlur(false);
    }

    public float target_blur = 2f;
    public float target_color_alpha = 0.2f;
    public float show_speed = 2f;

    public static void ShowBlur(bool show = true, bool in_technicolor = false) {
        // A new call stops the fade still running, so the latest call decides the final alpha and
        // whether the panel stays on.
        Instance.StopAllCoroutines();
        Instance.StartCoroutine(Instance.GradualShow(show, in_technicolor));
    }

    /// <summary>
    /// Each fade starts from the far end, 0 when showing and 1 when hiding, not from the images'
    /// current alpha; with show_speed 2 a fade takes about half a second.
    /// </summary>
    IEnumerator GradualShow(bool show, bool in_technicolor = false) {
        bool fade = true;
        float alpha = show ? 0 : 1;
        float direction = show ? 1 : -1;
        if (show) {
            Instance.color_panel.SetActive(in_technicolor);
        }
        do {
            alpha += Time.deltaTime * this.show_speed * direction;
            if (alpha > 1)
                alpha = 1;
            if (alpha < 0)
                alpha = 0;
            // The loop ends on the frame alpha is clamped to 0 or 1, after that final value has
            // been applied.
            if (alpha == 0 || alpha == 1)
                fade = false;
            foreach (Image i in panel_images) {
                this.SetAlpha(i, alpha * this.target_color_alpha);
            }
            yield return new WaitForEndOfFrame();
        } while (fade);
        if (show == false) {
            Instance.color_panel.SetActive(show);
        }
    }

    private void SetAlpha(Image i, float alpha) {
        Color c = i.color;
        c.a = alpha;
        i.color = c;
    }
}
