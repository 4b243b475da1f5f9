/*
 * Controls one purchasable row in the IAP panel. Reset snaps its pieces to hidden at once, Hide
 * tweens them away, and Reveal plays a set of entrance tweens together in one sequence. After a
 * short delay, the cost fades in and the button is given its click handler, which sends this row's
 * id to IAPReveal.HandlePurchase.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SA.Android.GMS.Store;

public class IAPRewardReveal : MonoBehaviour {

	/// <summary>
	/// The store product id written by IAPReveal's populate methods; it is passed on when the
	/// button is clicked.
	/// </summary>
	public string id;

	public Button button;

	public Image icon;
	public Image currency;
	public Image removeAd;
	public Image button_bg;

	public TextMeshProUGUI bonus_text;
	public TextMeshProUGUI name_text;
	public TextMeshProUGUI reward_text;
	public TextMeshProUGUI cost_text;

	/// <summary>
	/// Holds the running Reveal sequence so that Reset can stop it before snapping values back.
	/// </summary>
	Sequence tweenSequence;

	void Start() {
		Hide();
	}

	//scale objects to zero - on init
	public void Reset() {

		name_text.DOFade(0f, 0.1f);

		//kill tween if any
		if(tweenSequence != null)
			tweenSequence.Kill(false);
		tweenSequence = null;

		//reset object sizes
		icon.rectTransform.localScale 			= new Vector3(0f, 0f, 1f);
		currency.rectTransform.localScale 		= new Vector3(0f, 0f, 1f);
		cost_text.color 						= cost_text.color.SetAlpha(0f);
		// The button background is left larger than normal, so Reveal scales it down to 1 as it
		// appears.
		button_bg.rectTransform.localScale 		= new Vector3(1.3f, 1.3f, 1f);
		button_bg.gameObject.SetActive(false);
		removeAd.rectTransform.localScale 		= new Vector3(0f, 0f, 1f);
		removeAd.gameObject.SetActive(false);
		reward_text.color = reward_text.color.SetAlpha(0f);
	}

	//hide the six elements - when level changed
	public void Hide() {
		icon.rectTransform.DOScale(0f, 0.5f);
		currency.rectTransform.DOScale(0f, 0.5f);

		// The button background is shrunk and turned off only after the cost has faded out.
		cost_text.DOFade(0f, 0.25f).OnComplete(()=>{
			button_bg.rectTransform.DOScale(1.3f, 0.25f).OnComplete(()=>{
				button_bg.gameObject.SetActive(false);
			});
		});
			
		removeAd.rectTransform.localScale = new Vector3(0f, 0f, 1f);
		removeAd.gameObject.SetActive(false);
		
		currency.rectTransform.localPosition = new Vector3(-70f, 0f);

		reward_text.DOFade(0f, 0.2f);
	}

	//reveal the 6 elements
	public void Reveal() {
		//experimental
		bool mode = false;

		// Every tween below is inserted at time 0, so all of them start together.
		tweenSequence = DOTween.Sequence();

		//for cash
		if(mode) {
			removeAd.gameObject.SetActive(false);
			currency.rectTransform.localPosition = new Vector3(-70f, 0f);
			reward_text.rectTransform.localPosition = new Vector3(4f, 0f);
		}
		//for no cash
		else {
			// This layout shows the remove-ads badge and raises the currency icon and reward text
			// to make room for it.
			removeAd.gameObject.SetActive(true);
			currency.rectTransform.localPosition = new Vector3(-70f, 16.25f);
			reward_text.rectTransform.localPosition = new Vector3(4f, 13.55f);
			tweenSequence.Insert(0f, removeAd.rectTransform.DOScale(1f, 1f).SetEase(Ease.OutElastic, 0.25f, 1f));
		}

		tweenSequence.Insert(0f, name_text.DOFade(1f, 0.25f));

		tweenSequence.Insert(0f, icon.rectTransform.DOScale(1f, 1f).SetEase(Ease.OutElastic, 0.25f, 1f));
		tweenSequence.Insert(0f, currency.rectTransform.DOScale(1f, 1f).SetEase(Ease.OutElastic, 0.25f, 1f));
		tweenSequence.Insert(0f, reward_text.DOFade(1f, 1f));
		button_bg.gameObject.SetActive(true);
		tweenSequence.Insert(0f, button_bg.rectTransform.DOScale(1f, 1f).SetEase(Ease.OutElastic, 0.25f));

		// The cost appears, and the button can be used, 0.25 seconds after the reveal starts.
		StartCoroutine(ShowCostAfter(0.25f));
	}

	IEnumerator ShowCostAfter(float delay) {
		yield return new WaitForSeconds(delay);
		cost_text.DOFade(1f, 0.25f);
		// A listener is added on each call.
		button.onClick.AddListener(delegate {
			AudioManager.PlayAudio(eAudioTypes.FX, AudioManager.Instance.clips.ui_button_press, Constants.sound_volume, true);
			IAPReveal.Instance.HandlePurchase(id);
			return;

		});
	}
}
