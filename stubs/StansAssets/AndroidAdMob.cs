// Stand-in for Stan's Assets' AndroidAdMob (outside ad service): an interstitial loads when asked (a frame later) and shows nothing.
using System;
using UnityEngine;

public class AndroidAdMob
{
	public static readonly AndroidAdMob Client = new AndroidAdMob();

	public event Action OnInterstitialLoaded;
	public event Action OnInterstitialOpened;

	public void Init(string bannerUnitId, string interstitialUnitId)
	{
	}

	public void LoadInterstitialAd()
	{
		ServiceAnswers.Later(() =>
		{
			if (OnInterstitialLoaded != null)
				OnInterstitialLoaded();
		});
	}

	public void ShowInterstitialAd()
	{
		Debug.Log("[ad] interstitial shown (nothing to see)");
		if (OnInterstitialOpened != null)
			OnInterstitialOpened();
	}
}
