/*
 * Keeps the coin counter text in step with coin update events, pulses the coin icon when a coin
 * reaches the wallet, and spawns the IAPReveal instance when clicked. Both event subscriptions
 * last for the object's lifetime.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using DG.Tweening;

public class CoinEventResponder : MonoBehaviour, IPointerClickHandler
{
    public TextMeshProUGUI coin_text;
    public Image coin_image;

    public string prefix = "x";
    /// <summary>
    /// Non-null while a pulse coroutine runs, so PulseCoin ignores calls until the icon has started
    /// scaling back.
    /// </summary>
    private Tween pulse_tween = null;
    public float scale_size = 1.15f;

    void Awake()
    {
        // Subscribes in Awake and unsubscribes in OnDestroy; WDEvents.ClearAllEvents leaves
        // onCoinReachesWallet in place.
        WDEvents.onCoinsUpdated += UpdateCoinsText;
		WDEvents.onCoinReachesWallet += PulseCoin;
    }

    void OnDestroy()
    {
        WDEvents.onCoinsUpdated -= UpdateCoinsText;
		WDEvents.onCoinReachesWallet -= PulseCoin;
    }

	// Disabling stops doPulse before it clears pulse_tween, so it is cleared here.
	void OnDisable()
	{
		pulse_tween = null;
	}

    void UpdateCoinsText(int amount)
    {
        // For example, prefix "x" and an amount of 250 show "x250".
        coin_text.text = string.Format("{0}{1}", prefix, amount);
    }

	public void PulseCoin()
	{
		if(null != pulse_tween)
		{
			return;
		}

		StartCoroutine(doPulse());
	}

	IEnumerator doPulse()
	{
		bool target_reached = false;

		pulse_tween = coin_image.rectTransform.DOScale(scale_size, 0.25f).OnComplete(() =>
		                                               {
															target_reached = true;
		                                               });

		// Scaling back waits for the grow tween's OnComplete, then for the end of one more frame.
		yield return new WaitUntil(() => target_reached);

		yield return new WaitForEndOfFrame();

		// This shrink tween is not stored, so a new pulse can start while it is still running.
		coin_image.rectTransform.DOScale(1.0f, 0.25f);

		pulse_tween = null;
	}

    public void OnPointerClick(PointerEventData data)
    {
        // Clicks are ignored while another reveal panel or the tutorial is open.
        if(StartReveal.Instance.open || VictoryReveal.Instance.open || SettingsReveal.Instance.open || TutorialManager.tutorial_active)
        {
            return;
        }

        AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.Instance.clips.ui_button_press, Constants.sound_volume, true, false, true);

        IAPReveal.Instance.SpawnInstance();

    }
}
