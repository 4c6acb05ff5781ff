/*
 * Wraps Google Mobile Ads for one interstitial and for the rewarded-video object, both loaded
 * through fixed mediation ad units. The request methods create or fetch the ad object, subscribe
 * the handlers and start loading. The show methods display an ad only when canShowAd is set and
 * the ad has loaded; otherwise they unsubscribe, request again and return false. Opening either
 * kind of ad clears the shared canShowAd, and closing unsubscribes, re-requests and sets it again.
 * Each request method must run before its show or availability call, because the static ad fields
 * start as null.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdsManagerAdMob
{
	/// <summary>
	/// Shared by both ad kinds: false from an ad's opening until its close, so neither kind can be
	/// shown while the other is open.
	/// </summary>
	private static bool canShowAd = true;
	private static bool firstAd = true;
	private static InterstitialAd adMobInterstitialAd;
	private static RewardBasedVideoAd adMobRewardedAd;
	/// <summary>
	/// The interstitial unit is given to the InterstitialAd constructor, while the rewarded unit is
	/// passed with each LoadAd call.
	/// </summary>
	private const string interstitialMediationAdUnit = "ca-app-pub-0000000000000000/0000000000";
	private const string rewardedMediationAdUnit = "ca-app-pub-0000000000000000/1111111111";
	//Eventos

	//Interstitial
	private static void HandleOnAdLoadedInterstitial(object sender, EventArgs args)
	{
		Debug.Log("Anuncio: HandleOnAdLoadedInterstitial event received.");
	}

	/// <summary>
	/// No retry happens here; the next showAdMobInterstitialAd call sees IsLoaded false and
	/// requests a new ad.
	/// </summary>
	private static void HandleOnAdFailedLoadedInterstitial(object sender, AdFailedToLoadEventArgs args)
	{
		//No necesita fetch
		Debug.Log("Anuncio: HandleOnAdFailedLoadedInterstitial event received.");
		firstAd = false;
	}


	private static void HandleOnAdOpenedInterstitial(object sender, EventArgs args)
	{
		Debug.Log("Anuncio: HandleOnAdOpenedInterstitial event received.");
		canShowAd = false;
	}

	/// <summary>
	/// Handlers are removed from the old object before it is destroyed, and the new request then
	/// subscribes them on a new object, so each handler stays attached to exactly one interstitial.
	/// canShowAd is restored only after the new load has started.
	/// </summary>
	private static void HandleOnAdClosedInterstitial(object sender, EventArgs args)
	{
		Debug.Log("Anuncio: HandleOnAdClosedInterstitial event received.");

		adMobInterstitialAd.OnAdFailedToLoad -= HandleOnAdFailedLoadedInterstitial;
		adMobInterstitialAd.OnAdLoaded -= HandleOnAdLoadedInterstitial;
		adMobInterstitialAd.OnAdOpening -= HandleOnAdOpenedInterstitial;
		adMobInterstitialAd.OnAdClosed -= HandleOnAdClosedInterstitial;

		adMobInterstitialAd.Destroy();

		firstAd = false;
		requestAdMobInterstitialMediation();
		canShowAd = true;
	}


	//Rewarded Video
	private static void HandleOnAdLoadedRewarded(object sender, EventArgs args)
	{
		Debug.Log("Anuncio: HandleOnAdLoadedRewarded event received.");
	}

	private static void HandleOnAdFailedLoadedRewarded(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("Anuncio: HandleOnAdFailedLoadedRewarded event received.");
	}


	private static void HandleOnAdOpenedRewarded(object sender, EventArgs args)
	{
		Debug.Log("Anuncio: HandleOnAdOpenedRewarded event received.");
		canShowAd = false;
	}

	/// <summary>
	/// The rewarded object is not destroyed because requestAdMobRewardMediation takes the shared
	/// RewardBasedVideoAd.Instance again. Unsubscribing first keeps that re-request from attaching
	/// each handler a second time.
	/// </summary>
	private static void HandleOnAdClosedRewarded(object sender, EventArgs args)
	{
		Debug.Log("Anuncio: HandleOnAdClosedRewarded event received.");

		adMobRewardedAd.OnAdFailedToLoad -= HandleOnAdFailedLoadedRewarded;
		adMobRewardedAd.OnAdLoaded -= HandleOnAdLoadedRewarded;
		adMobRewardedAd.OnAdOpening -= HandleOnAdOpenedRewarded;
		adMobRewardedAd.OnAdClosed -= HandleOnAdClosedRewarded;
		adMobRewardedAd.OnAdRewarded -= HandleOnAdRewarded;

		requestAdMobRewardMediation();
		canShowAd = true;
	}

	/// <summary>
	/// Only logs; nothing in this class grants a reward.
	/// </summary>
	private static void HandleOnAdRewarded(object sender, Reward e)
	{
		Debug.Log("Anuncio: HandleOnAdRewarded rewarded recibido");
	}

	//Mediation in Admob
	#region INTERSTITIAL
	public static void requestAdMobInterstitialMediation()
	{
		Debug.Log("Anuncio: Request admobinterstitialmediation");
		adMobInterstitialAd = new InterstitialAd(interstitialMediationAdUnit);

		//events
		adMobInterstitialAd.OnAdFailedToLoad += HandleOnAdFailedLoadedInterstitial;
		adMobInterstitialAd.OnAdLoaded += HandleOnAdLoadedInterstitial;
		adMobInterstitialAd.OnAdOpening += HandleOnAdOpenedInterstitial;
		adMobInterstitialAd.OnAdClosed += HandleOnAdClosedInterstitial;

		fetchAdMobInterstitial();
	}
		
	private static void fetchAdMobInterstitial()
	{
		Debug.Log("Anuncio: Fetcheando un video");
		AdRequest request = new AdRequest.Builder().Build();
		adMobInterstitialAd.LoadAd(request);
	}

	/// <summary>
	/// Throws NullReferenceException if requestAdMobInterstitialMediation has never run.
	/// </summary>
	private static bool isInterstitialAdmobAvailable()
	{
		return adMobInterstitialAd.IsLoaded();
	}

	/// <summary>
	/// Returns true only when Show is called. Example: while a rewarded ad is open, canShowAd is
	/// false, so this logs and returns false without reloading. If the ad has not loaded yet, it
	/// discards the object, requests again and also returns false.
	/// </summary>
	public static bool showAdMobInterstitialAd()
	{
		Debug.Log("Anuncio: showAdMobInterstitialAd");

		if(canShowAd)
		{
			if(isInterstitialAdmobAvailable())
			{
				adMobInterstitialAd.Show();
				return true;
			}
			else
			{
				Debug.Log("Anuncio: El anuncio no está cargado (video), se destruye y fetchea de nuevo");

				//Destroy again
				adMobInterstitialAd.OnAdFailedToLoad -= HandleOnAdFailedLoadedInterstitial;
				adMobInterstitialAd.OnAdLoaded -= HandleOnAdLoadedInterstitial;
				adMobInterstitialAd.OnAdOpening -= HandleOnAdOpenedInterstitial;
				adMobInterstitialAd.OnAdClosed -= HandleOnAdClosedInterstitial;
				adMobInterstitialAd.Destroy();

				requestAdMobInterstitialMediation();
			}
		}
		else
		{
			Debug.Log("Anuncio: Otro anuncio se está mostrando");
		}

		return false;
	}
	#endregion

	#region REWARDED
	/// <summary>
	/// The same singleton comes back on every call and the handlers are added each time, so any
	/// second call must follow the unsubscribe steps used on close and in showAdMobRewardedAd.
	/// </summary>
	public static void requestAdMobRewardMediation()
	{
		Debug.Log("Anuncio: Request admobrewardedmediation");
		adMobRewardedAd = RewardBasedVideoAd.Instance;

		//events
		adMobRewardedAd.OnAdFailedToLoad += HandleOnAdFailedLoadedRewarded;
		adMobRewardedAd.OnAdLoaded += HandleOnAdLoadedRewarded;
		adMobRewardedAd.OnAdOpening += HandleOnAdOpenedRewarded;
		adMobRewardedAd.OnAdClosed += HandleOnAdClosedRewarded;
		adMobRewardedAd.OnAdRewarded += HandleOnAdRewarded;

		fetchAdMobRewarded();
	}

	private static void fetchAdMobRewarded()
	{
		Debug.Log("Anuncio: Fetcheando un rewarded");
		AdRequest request = new AdRequest.Builder().Build();
		adMobRewardedAd.LoadAd(request,rewardedMediationAdUnit);
	}

	public static bool isRewardedAdmobAvailable()
	{
		return adMobRewardedAd.IsLoaded();
	}

	/// <summary>
	/// Same gate and reload pattern as showAdMobInterstitialAd, except the rewarded object is
	/// reused rather than destroyed.
	/// </summary>
	public static bool showAdMobRewardedAd()
	{
		Debug.Log("Anuncio: showAdMobRewardedAd");
		if(canShowAd)
		{
			if(isRewardedAdmobAvailable())
			{
				adMobRewardedAd.Show();
				return true;
			}
			else
			{
				Debug.Log("Anuncio: El anuncio no está cargado (rewarded), se destruye y fetchea de nuevo");
				//Destroy again
				adMobRewardedAd.OnAdFailedToLoad -= HandleOnAdFailedLoadedRewarded;
				adMobRewardedAd.OnAdLoaded -= HandleOnAdLoadedRewarded;
				adMobRewardedAd.OnAdOpening -= HandleOnAdOpenedRewarded;
				adMobRewardedAd.OnAdClosed -= HandleOnAdClosedRewarded;
				adMobRewardedAd.OnAdRewarded -= HandleOnAdRewarded;
				requestAdMobRewardMediation();
			}
		}
		else
		{
			Debug.Log("Anuncio: Otro anuncio se está mostrando");
		}

		return false;
	}
	#endregion
}
