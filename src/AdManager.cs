/*
 * Shows AdMob interstitials no more often than once per minTimeBetweenAds seconds, and raises
 * OnAdFinished after each show attempt that gets past that limit. Start sets up the AdMob client,
 * subscribes the load and open callbacks that set and clear the ready flag, requests the first
 * interstitial and starts AppLovin; OnDestroy removes the two subscriptions. Other code reaches it
 * through the static Instance.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class AdManager : MonoBehaviour {

    public static bool showAds = true;
    public static int gamesBeforeAds = 6;
    public static float timeAdShown = 0f;
    public static float minTimeBetweenAds = 90f;

    public static AdManager Instance;

    public delegate void AdFinished();
    public event AdFinished OnAdFinished;
    
    bool IsInterstitialAdReady;

    string adUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

    void Awake() {
        if ( Instance == null ) {
            Instance = this;
        }
        // Setting the clock here means no ad can show until 90 seconds after Awake, and every
        // instance resets this shared static.
        timeAdShown = Time.time;
    }

    void Start() {
        AndroidAdMob.Client.Init(
                "YOUR_ADMOB_BANNER_UNIT_ID",
                adUnitId
        );

        AndroidAdMob.Client.OnInterstitialLoaded += OnInterstitialLoaded;
        AndroidAdMob.Client.OnInterstitialOpened += OnInterstitialOpened;

        AndroidAdMob.Client.LoadInterstitialAd();

        AppLovin.InitializeSdk ();
    }

    void OnDestroy() {
        AndroidAdMob.Client.OnInterstitialLoaded -= OnInterstitialLoaded;
        AndroidAdMob.Client.OnInterstitialOpened -= OnInterstitialOpened;
    }

    void OnInterstitialLoaded() {
        IsInterstitialAdReady = true;
    }
    void OnInterstitialOpened() {
        IsInterstitialAdReady = false;
    }

    public void RequestInterstitial(){
        if ( Globals.HideAdverts ) return;

        StartCoroutine("RequestInterstitialCoroutine");
    }

    IEnumerator RequestInterstitialCoroutine() {
        yield return new WaitForSeconds(1f);

        AndroidAdMob.Client.LoadInterstitialAd();
    }

    public void ShowAd() {
        // A call that is too soon returns without raising OnAdFinished; for example, 30 seconds
        // after the last ad nothing happens.
        if ( Time.time - timeAdShown < minTimeBetweenAds ) return;

        StartCoroutine("ShowAdCoroutine");
    }

    IEnumerator ShowAdCoroutine() {
        if ( IsInterstitialAdReady ) {
            AndroidAdMob.Client.ShowInterstitialAd();
            timeAdShown = Time.time;

            IsInterstitialAdReady = false;

            yield return new WaitForSeconds(1f);

            if ( OnAdFinished != null ) OnAdFinished();
        }
        else {
            // With no ad loaded this runs before ShowAd returns, because a coroutine runs
            // synchronously up to its first yield.
            if ( OnAdFinished != null ) OnAdFinished();
        }
       
        yield return true;
    }

}
