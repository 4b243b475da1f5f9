// Stand-in for Stan's Assets' iOS StoreKit wrapper (IOSInAppPurchaseManager, its results, ISN_Logger, IOSNativePopUpManager),
// an outside store service: LoadStore succeeds with the products registered for it (the game registers none), and messages are printed.
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public class IOSInAppPurchaseManager : Singleton<IOSInAppPurchaseManager>
{
	public static event Action<IOSStoreKitVerificationResponse> OnVerificationComplete;
	public static event Action<Result> OnStoreKitInitComplete;
	public static event Action<IOSStoreKitResult> OnTransactionComplete;
	public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete;

	public readonly List<IOSProductTemplate> Products = new List<IOSProductTemplate>();

	public void LoadStore(bool forceReload)
	{
		ServiceAnswers.Later(() =>
		{
			if (OnStoreKitInitComplete != null)
				OnStoreKitInitComplete(new Result());
		});
	}
}

public class IOSProductTemplate
{
	public string Id;
	public string DisplayName;
	public string LocalizedPrice;
	public bool IsAvaliable;
}

public enum InAppPurchaseState
{
	Purchased,
	Restored,
	Deferred,
	Failed
}

public class IOSStoreKitResult : Result
{
	public string ProductIdentifier;
	public InAppPurchaseState State;
}

public class IOSStoreKitRestoreResult : Result
{
}

public class IOSStoreKitVerificationResponse
{
	public string originalJSON;
}

public static class ISN_Logger
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}

public static class IOSNativePopUpManager
{
	public static void showMessage(string title, string message)
	{
		Debug.Log("[message] " + title + ": " + message);
	}
}
