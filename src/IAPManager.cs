/*
 * Connects in-app purchases on Android and iOS to the game's currency and ad settings.
 * initAndroid, called from Start, registers products, connects billing and loads the store; the
 * setup and product-retrieval callbacks then run one after the other, each unsubscribing itself. A
 * successful Android purchase, or an iOS Purchased or Restored transaction, reaches an unlock
 * method. That method switches on the product id to add coins through Globals, set HideAdverts,
 * notify IAPReveal and log analytics. Failures go to IAPReveal.OnFailedPurchase and produce an
 * analytics failure event.
 */
using UnityEngine;

public class IAPManager : MonoBehaviour {

	public static IAPManager Instance = null;
    /// <summary>
    /// Set once the Android product details have been retrieved successfully.
    /// </summary>
    public static bool productsLoaded = false;

    /// <summary>
    /// Shared by initAndroid and initIOS. Android sets it only after the product details arrive,
    /// while iOS sets it as soon as its handlers are attached.
    /// </summary>
    static bool IsInitialized = false;

	public void Awake () {
		if (Instance == null) {
			Instance = this;
		}
    }

	public void Start ()
    {
        initAndroid();
	}

    /// <summary>
    /// Registers the four product ids before connecting, then subscribes the setup callback. While
    /// IsInitialized stays false, each call repeats the registration and the subscriptions.
    /// </summary>
    public static void initAndroid()
    {
        if (!IsInitialized)
        {

            AndroidInAppPurchaseManager.Client.AddProduct("iap_pocketchange");
            AndroidInAppPurchaseManager.Client.AddProduct("iap_booster");
            AndroidInAppPurchaseManager.Client.AddProduct("iap_megavalue");
            AndroidInAppPurchaseManager.Client.AddProduct("iap_remove_ads");

            AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
            AndroidInAppPurchaseManager.Client.Connect();
            AndroidInAppPurchaseManager.Instance.LoadStore("YOUR_GOOGLE_PLAY_LICENSE_KEY");
            AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
            AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;

        }
    }

    private static void OnProductPurchased(BillingResult result)
    {
        if (result.IsSuccess)
        {
            UnlockProductsAndroid(result.Purchase.SKU);
        }
        else
        {
            IAPReveal.Instance.OnFailedPurchase();
            GoogleAnalyticsV4.getInstance().LogEvent("Game", "IAP", string.Format("iap_failed_{0}", result.Purchase.SKU), 0);

        }

        Debug.Log("Purchased Responce: " + result.Response.ToString() + " " + result.Message);
    }

    private static void OnProductConsumed(BillingResult result)
    {
        Debug.Log("Consume Response: " + result.Response.ToString() + " " + result.Message);

    }

    /// <summary>
    /// Unsubscribes itself first, so it runs once per subscription. On success it requests product
    /// details and only then subscribes to their completion. On failure, IsInitialized stays false,
    /// so initAndroid can run its setup again.
    /// </summary>
    private static void OnBillingConnected(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
        if (result.IsSuccess)
        {
            AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinished;

        }
        else
        {
            IsInitialized = false;
        }


        Debug.Log("Connection Responce: " + result.Response.ToString() + " " + result.Message);
    }


    /// <summary>
    /// Also unsubscribes itself. Only a successful retrieval marks the store ready, after logging
    /// each product's title and JSON.
    /// </summary>
    private static void OnRetrieveProductsFinished(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinished;
        if(result.IsSuccess)
        {
            IsInitialized = true;

            foreach (GoogleProductTemplate template in AndroidInAppPurchaseManager.Client.Inventory.Products)
            {
                Debug.Log(template.Title);
                Debug.Log(template.OriginalJson);
            }
			productsLoaded = true;

        }

        Debug.Log("Connection Response: " + result.Response.ToString() + " " + result.Message);
    }

    /// <summary>
    /// Each coin pack passes the old balance and the pack size to IAPReveal before adding the
    /// coins, so with 400 coins the booster reveals (400, 500) and saves 900. SetCurrencyValue
    /// saves without raising onCoinsUpdated. Coin packs also set HideAdverts and are consumed so
    /// they can be bought again; the ad-removal product is not consumed. Unknown ids are treated as
    /// failures.
    /// </summary>
    private static void UnlockProductsAndroid(string productIdentifier)
    {
        Debug.Log("Unock product " + productIdentifier);
        switch (productIdentifier)
        {
            case "iap_pocketchange":
                GoogleAnalyticsV4.getInstance().LogEvent("Game", "IAP", string.Format("iap_success_{0}", productIdentifier), 0);
                IAPReveal.Instance.OnSuccessfulPurchase(Globals.currency, 200);
                Globals.SetCurrencyValue(Globals.currency + 200);
                Globals.HideAdverts = true;
                AndroidInAppPurchaseManager.Client.Consume(productIdentifier);
            
                break;
            case "iap_booster":
                GoogleAnalyticsV4.getInstance().LogEvent("Game", "IAP", string.Format("iap_success_{0}", productIdentifier), 0);
                IAPReveal.Instance.OnSuccessfulPurchase(Globals.currency, 500);
                Globals.SetCurrencyValue(Globals.currency + 500);
                Globals.HideAdverts = true;
                AndroidInAppPurchaseManager.Client.Consume(productIdentifier);

                break;
            case "iap_megavalue":
                GoogleAnalyticsV4.getInstance().LogEvent("Game", "IAP", string.Format("iap_success_{0}", productIdentifier), 0);
                IAPReveal.Instance.OnSuccessfulPurchase(Globals.currency, 1000);
                Globals.SetCurrencyValue(Globals.currency + 1000);
                Globals.HideAdverts = true;
                AndroidInAppPurchaseManager.Client.Consume(productIdentifier);
                break;
            case "iap_remove_ads":
                Globals.HideAdverts = true;
                LevelSelectManager.Instance.NoAdsSuccess();
                break;

            default:
                GoogleAnalyticsV4.getInstance().LogEvent("Game", "IAP", string.Format("iap_failed_{0}", productIdentifier), 0);
                IAPReveal.Instance.OnFailedPurchase();
                break;
        }

    }

    /// <summary>
    /// Attaches the four StoreKit handlers and marks initialization done before LoadStore is
    /// called, so any later call does nothing even if loading fails.
    /// </summary>
    public static void initIOS()
	{
		if(!IsInitialized)
		{
			IOSInAppPurchaseManager.OnVerificationComplete += HandleOnVerificationComplete;
			IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
			IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
			IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete; //IOS 6+
			
			IsInitialized = true;
			// NOTE : Should set paramter to false, if no server side valid done there
			SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.Instance.LoadStore(false);
		}

	}

	/// <summary>
	/// Always goes through the Android billing client, whichever init path ran.
	/// </summary>
	public static void buyItem(string productId)
	{
        AndroidInAppPurchaseManager.Client.Purchase(productId);
	}

	/// <summary>
	/// Mirrors UnlockProductsAndroid for the iOS product ids, without a consume step.
	/// </summary>
	private static void UnlockProducts(string productIdentifier)
	{
		Debug.Log("Unock product " + productIdentifier);
		switch (productIdentifier)
		{
            case "iap_ios_pocketchange":
				GoogleAnalyticsV4.getInstance().LogEvent("Game", "IAP", string.Format("iap_success_{0}", productIdentifier), 0);
				IAPReveal.Instance.OnSuccessfulPurchase(Globals.currency, 200);
				Globals.SetCurrencyValue(Globals.currency + 200);
				Globals.HideAdverts = true;
			break;
			case "iap_ios_booster":
				GoogleAnalyticsV4.getInstance().LogEvent("Game", "IAP", string.Format("iap_success_{0}", productIdentifier), 0);
				IAPReveal.Instance.OnSuccessfulPurchase(Globals.currency, 500);
				Globals.SetCurrencyValue(Globals.currency + 500);
				Globals.HideAdverts = true;
			break;
			case "iap_ios_megavalue":
				GoogleAnalyticsV4.getInstance().LogEvent("Game", "IAP", string.Format("iap_success_{0}", productIdentifier), 0);
				IAPReveal.Instance.OnSuccessfulPurchase(Globals.currency, 1000);
				Globals.SetCurrencyValue(Globals.currency + 1000);
				Globals.HideAdverts = true;
			break;
			case "iap_ios_remove_ads":
				Globals.HideAdverts = true;
				LevelSelectManager.Instance.NoAdsSuccess();
			break;

            default:
					GoogleAnalyticsV4.getInstance().LogEvent("Game", "IAP", string.Format("iap_failed_{0}", productIdentifier), 0);
					IAPReveal.Instance.OnFailedPurchase();
                break;
		}

	}

	/// <summary>
	/// Purchased and Restored both grant the product through UnlockProducts, and Restored also
	/// shows a popup. Deferred does nothing and waits for a later state. Failed logs the error,
	/// shows a popup and reports the failure to IAPReveal and analytics. Any other state leaves the
	/// switch with only the two log lines.
	/// </summary>
	private static void OnTransactionComplete (IOSStoreKitResult result)
	{
		ISN_Logger.Log ("OnTransactionComplete: " + result.ProductIdentifier);
		ISN_Logger.Log ("OnTransactionComplete: state: " + result.State);
		switch(result.State) {
			case InAppPurchaseState.Purchased:
				UnlockProducts (result.ProductIdentifier);
				break;
			case InAppPurchaseState.Restored:
				UnlockProducts (result.ProductIdentifier);
				IOSNativePopUpManager.showMessage("Purchases Restored", "Your purchases have been restored");
				break;
			case InAppPurchaseState.Deferred:
				//wait for response
				break;
			case InAppPurchaseState.Failed:
				ISN_Logger.Log ("Transaction failed with error, code: " + result.Error.Code);
				ISN_Logger.Log ("Transaction failed with error, description: " + result.Error.Message);
				IOSNativePopUpManager.showMessage("Purchase Failed", "Sorry. We were unable to process this purchase at this time");
				IAPReveal.Instance.OnFailedPurchase();
				GoogleAnalyticsV4.getInstance().LogEvent("Game", "IAP", string.Format("iap_failed_{0}", result.ProductIdentifier), 0);
				break;
		}
	}


	private static void OnRestoreComplete (IOSStoreKitRestoreResult res) 
	{
	}
	
	
	private static void HandleOnVerificationComplete (IOSStoreKitVerificationResponse response) 
	{
		ISN_Logger.Log ("ORIGINAL JSON: " + response.originalJSON);
	}


	/// <summary>
	/// Counts the available products only for the log line; a failed init logs nothing.
	/// </summary>
	private static void OnStoreKitInitComplete(SA.Common.Models.Result result) 
	{
		if(result.IsSucceeded) 
		{
			int availableProductsCount = 0;
			
			foreach(IOSProductTemplate tpl in IOSInAppPurchaseManager.Instance.Products) 
			{
				if(tpl.IsAvaliable) 
				{
					availableProductsCount++;
				}
			}
			
			ISN_Logger.Log ("StoreKit Init Succeeded Available products count: " + availableProductsCount);
		} 
	}
}
