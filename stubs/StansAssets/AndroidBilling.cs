// Stand-in for Stan's Assets' Android billing (AndroidInAppPurchaseManager and its results), an outside store service:
// the store connects and lists the products the game registered, and every purchase fails unless a test sets testPays.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

/// <summary>
/// Every answer arrives later through ServiceAnswers.Later and the static events, and titles and
/// prices are made up from each registered SKU and its position instead of coming from a real
/// store. Results carry Google Play billing's response code 0 on success and 6, its generic error,
/// on failure.
/// </summary>
public class AndroidInAppPurchaseManager : Singleton<AndroidInAppPurchaseManager>
{
	public const string AppName = "Word Game";

	// Host side, for tests only: when true, purchases succeed.
	public static bool testPays = false;

	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;

	public readonly AndroidInventory Inventory = new AndroidInventory();

	readonly List<string> skus = new List<string>();

	public static AndroidInAppPurchaseManager Client
	{
		get { return Instance; }
	}

	public void AddProduct(string sku)
	{
		if (!skus.Contains(sku))
			skus.Add(sku);
	}

	// The licence key is not checked.
	public void LoadStore(string base64EncodedPublicKey)
	{
	}

	public void Connect()
	{
		ServiceAnswers.Later(() => Raise(ActionBillingSetupFinished, new BillingResult(true, "Billing setup finished", null)));
	}

	public void RetrieveProducDetails()
	{
		ServiceAnswers.Later(() =>
		{
			Inventory.Products.Clear();
			for (int i = 0; i < skus.Count; i++)
				Inventory.Products.Add(new GoogleProductTemplate(skus[i], i));
			Raise(ActionRetrieveProducsFinished, new BillingResult(true, "Products retrieved", null));
		});
	}

	public void Purchase(string sku)
	{
		bool paid = testPays;
		ServiceAnswers.Later(() => Raise(ActionProductPurchased, new BillingResult(paid, paid ? "Purchased (test)" : "Payment failed: no store here", sku)));
	}

	public void Consume(string sku)
	{
		ServiceAnswers.Later(() => Raise(ActionProductConsumed, new BillingResult(true, "Consumed", sku)));
	}

	static void Raise(Action<BillingResult> action, BillingResult result)
	{
		if (action != null)
			action(result);
	}
}

public class AndroidInventory
{
	public readonly List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
}

public class BillingResult
{
	public readonly bool IsSuccess;
	public readonly int Response;
	public readonly string Message;
	public readonly GooglePurchaseTemplate Purchase;

	public BillingResult(bool success, string message, string sku)
	{
		IsSuccess = success;
		Response = success ? 0 : 6;
		Message = message;
		if (sku != null)
			Purchase = new GooglePurchaseTemplate { SKU = sku };
	}
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class GoogleProductTemplate
{
	public readonly string SKU;
	public readonly string Title;
	public readonly string LocalizedPrice;
	public readonly string OriginalJson;

	// "iap_remove_ads" becomes "Remove Ads (Word Game)" at "$3.99" when it is the fourth product.
	public GoogleProductTemplate(string sku, int index)
	{
		SKU = sku;
		string name = "";
		foreach (string word in sku.Replace("iap_", "").Split('_'))
			if (word.Length > 0)
				name += (name.Length > 0 ? " " : "") + char.ToUpperInvariant(word[0]) + word.Substring(1);
		Title = name + " (" + AndroidInAppPurchaseManager.AppName + ")";
		LocalizedPrice = "$" + index + ".99";
		OriginalJson = "{\"productId\":\"" + sku + "\",\"title\":\"" + Title + "\",\"price\":\"" + LocalizedPrice + "\"}";
	}
}
