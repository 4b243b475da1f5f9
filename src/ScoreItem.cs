/*
 * Fills one leaderboard row and loads its avatar from a URL. LoadAvatar starts a coroutine that
 * downloads the image with WWW, builds a sprite from the whole texture with a centred pivot, and
 * fades the avatar from transparent to opaque over half a second. Kill stops that download.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ScoreItem : MonoBehaviour {

    public TextMeshProUGUI textRank;
    public TextMeshProUGUI textName;
    public TextMeshProUGUI textScore;
    public GameObject border;
    public GameObject avatar;
    public GameObject badgeFirst;
    public GameObject badgeSecond;
    public GameObject badgeThird;

    /// <summary>
    /// Kept as a field so Kill can dispose of a download that is still running.
    /// </summary>
    WWW www;

    IEnumerator LoadAvatarImage(string loadedURL) {
        Texture2D tempTexture = new Texture2D(0, 0);
        www = new WWW(loadedURL);
        // A failed download leaves the avatar as it is.
        yield return www;

        Destroy(tempTexture);
        if (!string.IsNullOrEmpty(www.error))
        {
            www.Dispose();
            yield break;
        }
        Texture2D texture = www.texture;
        www.Dispose();
        tempTexture = texture;
        Sprite sprite = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f));

        avatar.GetComponent<Image>().sprite = sprite;
        // Alpha is set to 0 first so the fade always starts from invisible.
        Color color = avatar.GetComponent<Image>().color;
        color.a = 0;
        avatar.GetComponent<Image>().color = color;
        avatar.GetComponent<Image>().DOFade(1, 0.5f).SetEase(Ease.Linear);
    }

    public void LoadAvatar(string url) {
        Debug.Log("Facebook Image to load " + url);
        StartCoroutine("LoadAvatarImage", url);
    }

    public void Kill() {
        // This stops and releases an avatar download that is still in progress, so a recycled row
        // is not given a late image.
        StopAllCoroutines();
        if (www != null)
            www.Dispose();
    }
}
