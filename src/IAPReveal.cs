/*
 * Runs the in-app purchase panel: it fills the reward rows with store product names, prices and
 * ids, opens with the shared reveal animation, and sends a tapped product to IAPManager. While a
 * purchase is pending, the isPurchasing flag and the blocking overlay stop a second tap. The flag
 * and overlay are cleared either by OnFailedPurchase, or at the end of the coin animation that
 * OnSuccessfulPurchase starts. That animation raises onCoinsUpdated with rising totals and ends on
 * the final balance.
 */
using System.Collections;
using TMPro;
using DG.Tweening;
using SA.Android.GMS.Store;
using SA.iOS.StoreKit;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.UI;

public class IAPReveal : RevealBase {

	/// <summary>
	/// Set in Start, so it stays null until this panel's Start has run; reward buttons reach
	/// HandlePurchase through it.
	/// </summary>
	public static IAPReveal Instance = null;
	public static bool showRemoveAdsText = false;
	public RectTransform gui_coins;		//for spawning stuff
	public RectTransform gui_coins_parent;	//for spawning stuff
	private Vector3 gui_coins_position;	//for spawning stuff
	public GameObject BlockingOverlay;
	public GameObject CoinContainer;
	public GameObject coin_sprite_prefab;
	public IAPRewardReveal[] rewards;
	public bool show_remove_ads = true;
	public TextMeshProUGUI header;
	public Image close_button;
	public string currency_symbol = "$";
	float reveal_delay = 0.15f;

	/// <summary>
	/// Set on a tap and cleared only after a purchase fails or the success animation ends, so one
	/// purchase is handled at a time.
	/// </summary>
	bool isPurchasing = false;

	[HideInInspector]
	public bool made_a_purchase = false;

	void Start() {
		Instance = this;

		// The panel's own pieces are shrunk and hidden before it is first deactivated, so a later
		// reveal starts from zero size.
		ResetObjectSizes();

		onVerticalScaled += OnPostVerticalScaled;
		onTopRevealed 	+= OnPostRevealContent;

		open = false;
		BlockingOverlay.SetActive(false);
		gameObject.SetActive(false);
	}

	public void HandlePurchase(string id) {

		// Taps that come while a purchase is pending are dropped.
		if(isPurchasing) return;
		isPurchasing = true;

		// Any "_ios" part of the id is removed before it goes to IAPManager and into the analytics
		// label.
		id = id.Replace ("_ios", string.Empty);

		// The overlay blocks further input until OnFailedPurchase or SuccessfulPurchase turns it
		// off.
		BlockingOverlay.SetActive(true);
		

		IAPManager.buyItem(id);

		GoogleAnalyticsV4.getInstance().LogEvent("Game", "IAP", string.Format("iap_clicked_{0}", id), 0);
	}

	public void OnSuccessfulPurchase(int startingCurrency, int addedCurrency) {
		// The coin animation also clears isPurchasing and the overlay when it ends.
		StartCoroutine(SuccessfulPurchase(startingCurrency, addedCurrency));
		made_a_purchase = true;

		//Process Achievement Event
		WDAchieveData wda = new WDAchieveData (DBTypes.ACHIEVEMENTS.eID.DancesForJoy, 1);
		WDAchieve.TestForAwards (wda);
	}

	public void OnFailedPurchase() {
		BlockingOverlay.SetActive(false);
		isPurchasing = false;
	}

	IEnumerator SuccessfulPurchase(int startingCurrency, int addedCurrency) {
		AudioManager.PlayAudio(eAudioTypes.FXLooping, AudioManager.Instance.clips.level_complete_coin_loop, Constants.sound_volume, true);
		HintSystem.Instance.canDoHint = true;

		//how many coins should we spawn ?
		int coins_to_spawn = addedCurrency / 20;
		int coinsToDisplayPerCoin = addedCurrency / coins_to_spawn;
		int coinsCounter = 0;
		float coins_adding_delay = 0.02f;		//delay between coins


		// Each coin is told the total it should show at the moment it lands, so the displayed
		// count climbs one coin at a time.
		for (	; coins_to_spawn >= 0; coins_to_spawn--) {

			SpawnCoin(startingCurrency + coinsCounter);
			yield return new WaitForSeconds(coins_adding_delay + Random.value * coins_adding_delay); //add delay between successive coins
			coinsCounter += coinsToDisplayPerCoin;
		}

		yield return new WaitForSeconds(0.5f);
		AudioManager.StopAudio(eAudioTypes.FXLooping);
		// The exact final balance is sent after the last coin, so integer division cannot leave
		// the display short.
		WDEvents.ExecuteAction(WDEvents.onCoinsUpdated, startingCurrency + addedCurrency);

		yield return new WaitForSeconds(0.5f);
		BlockingOverlay.SetActive(false);
		isPurchasing = false;

	}

	void SpawnCoin(int displayCurrency) {
		float offset = 10f;
		float offset_x = Random.Range(-offset, offset);
		float offset_y = Random.Range(-offset, offset);
		// The coin's target in container-local space, jittered by up to 10 units on each axis so
		// the coins do not stack.
		Vector3 v = new Vector3(210f + offset_x, 520f + offset_y, 0f);

		Transform t = Instantiate(coin_sprite_prefab, new Vector3(Screen.width / 2f, Screen.height / 2f + 90f), Quaternion.identity).transform;
		t.SetParent(CoinContainer.transform);

		// When it lands, the coin is destroyed and its intermediate total is published.
		t.DOLocalMove(v, 0.6f).OnComplete(() => {
			Destroy(t.gameObject);
			WDEvents.ExecuteAction( WDEvents.onCoinsUpdated, displayCurrency);
		});
	}

	public void PopulateIOSIAPValues() {
		int i = 0;

		// Rewards and store products are paired by index. A product that is not available leaves
		// its row's text and id unchanged.
		foreach (IAPRewardReveal reward in rewards) {

			IOSProductTemplate product = IOSInAppPurchaseManager.Instance.Products[i];
		
			if(product.IsAvaliable) {

				reward.name_text.text = product.DisplayName;

				reward.cost_text.text = product.LocalizedPrice;

				reward.id = product.Id;
			}
			
			i++;
		}
		
	}
	
	public void PopulateAndroidIAPValues() {
		int i = 0;
		foreach (IAPRewardReveal reward in rewards) {
			GoogleProductTemplate product = AndroidInAppPurchaseManager.Client.Inventory.Products[i];
			// Only the part of the store title before its first "(" is kept as the display name.
			reward.name_text.text = product.Title.Substring(0, product.Title.IndexOf("("));

			reward.cost_text.text = product.LocalizedPrice;

			reward.id = product.SKU;
			
			i++;
		}
	}

	//called from outside
	public void SpawnInstance() {
		if(open) return;
		made_a_purchase = false;

		// If the store products are not loaded, the panel stays closed and a message is shown.
		if(!IAPManager.productsLoaded) {
			AndroidMessage.Create("Sorry, Store Not Accessible", "We are unable to connect to the Store at this time. Please check your network settings or try again later");
			return;
		}

		// Rows are filled from the Android inventory before the panel is shown.
		PopulateAndroidIAPValues();
		gameObject.SetActive(true);

		//reset object sizes
		ResetObjectSizes();
		open = true;
		transform.localPosition = Vector3.zero;
		BlurScreen(true);


		///play sound
		AudioManager.PlayAudio(eAudioTypes.Panels, AudioManager.Instance.clips.panel_appear, Constants.sound_volume, true);
		RevealPanelVertically();
		RevealPanelHorizontally();
	}

	public override void ReturnInstance() {
		Debug.Log("ReturnInstance() " + made_a_purchase);
		// Closing without a purchase during this opening counts toward the WindowShopping
		// achievement.
		if(!made_a_purchase) {
			WDAchieveData wda = new WDAchieveData (DBTypes.ACHIEVEMENTS.eID.WindowShopping, 1);
			WDAchieve.TestForAwards (wda);
		}

		base.ReturnInstance();
	}

	//event after vertical reveal
	void OnPostVerticalScaled() {
		//reveal close button
		close_button.GetComponent<RectTransform>().DOScale(1f, 1f).SetEase(Ease.OutElastic, 1.2f, 0.5f).SetDelay(0.2f);

		header.DOFade(1f, 0.25f);

		// Rows reveal one after another, spaced by reveal_delay.
		StartCoroutine( _SpawnConsecutively());
		RevealRibbon();
	}
	IEnumerator _SpawnConsecutively() {
		string[] messages = {
			"Popular", "Most Popular", "Best Value"
		};

		for(int i = 0; i < rewards.Length; i++) {
			rewards[i].Reveal();
			// Every row gets the same "+Remove Ads" label, or a label from the message list taken
			// by its index.
			if(showRemoveAdsText) {
				rewards[i].bonus_text.text = "+Remove Ads";
			} else {
				rewards[i].bonus_text.text = messages[i];
			}
			yield return new WaitForSeconds(reveal_delay);
		}
	}


	//event after horizontal reveal
	void OnPostRevealContent() {

	}

	//reset object sizes (used initially and on closing)
	public override void ResetObjectSizes() {
		// The close button and header are returned to hidden, and every reward row is reset, both
		// at Start and on each opening.
		close_button.GetComponent<RectTransform>().localScale 	= Vector3.zero;
		header.DOFade(0f, 0.1f);

		ribbon_mask.sizeDelta = ribbon_mask_closed;
		background.localScale 			= bg_starting_scale;

		foreach(IAPRewardReveal r in rewards) r.Reset();
	}

}
