/*
 * Holds the ad configuration (ad ID entries plus banner, interstitial and incentivized switches)
 * as a ScriptableObject asset, reached through a lazy static accessor. InitializeAds checks the ID
 * list on iOS or Android and subscribes three private listeners to the LabCave.Bridge display
 * delegates. Those listeners pause and resume global audio around ads, unless the game's music is
 * muted. They also post coin and continue notifications for completed rewarded views, and route a
 * banner "loaded" event to NeedViewportResize. NeedViewportResize and HideBanner toggle
 * isBannerOnScreen, which ShowBanner checks.
 */
using UnityEngine;

[CreateAssetMenu
(fileName = "AdsManager", menuName = "Managers/AdsManager", order = 1)]
public class AdsManager : ScriptableObject
	{

    /// <summary>
    /// One ad ID entry, serializable so the array can be edited in the inspector; InitializeAds
    /// only looks at isEnabled and id.
    /// </summary>
    [System.Serializable]
    public class HeyzapID
    {
        public string name;
        public string id;
        public bool isEnabled;
    }

    [Header("HeyZap IDs")]
	public HeyzapID[] hzIds;

    [Space(20)]
	public bool hasBanner;
	public bool resizeViewport;
	public LabCave.Bridge.BannerPosition position;
	/// <summary>
	/// Set to true only by NeedViewportResize, and back to false by HideBanner and InitializeAds.
	/// </summary>
	private bool isBannerOnScreen;

    [Space(20)]
	public bool hasIntertitial;

    [Space(20)]
	public bool hasIncentivize;

    private static AdsManager instance = null;

    private AdsManager()
	{
			
	}

    /// <summary>
    /// The first call loads the asset named "AdsManager" from a Resources folder; if none exists,
    /// it creates a fresh in-memory instance with default field values, and later calls return the
    /// cached one.
    /// </summary>
    public static AdsManager GetInstance
    {
        get{
            if(instance == null) {
                instance = Resources.Load("AdsManager") as AdsManager;

                if (instance == null)
                {
                    instance = ScriptableObject.CreateInstance<AdsManager>();
                }
            }
            return instance;
        }
    }

	public void InitializeAds()
	{
		if(AppEventHandler.isiOSorAndroid)
		{
			bool isCorrectHzIdEnabled = false;

			// The loop stops at the first enabled entry, so only that entry's id is checked.
			// Example: [disabled, enabled with empty id, enabled with id] logs "HZ Id incorrecta"
			// for the second entry and never looks at the third.
			for(int i=0; i<hzIds.Length; i++)
			{
				if(hzIds[i].isEnabled)
				{
					isCorrectHzIdEnabled = true;

					if(hzIds[i].id.Equals(string.Empty))
					{
						Debug.LogWarning("HZ Id incorrecta");
					}

					break;
				}
			}

			// Reached when no entry is enabled, including when the array is empty.
			if(!isCorrectHzIdEnabled)
			{
				Debug.LogWarning("HZ Id no seleccionada");
			}

			//Interstitial
			LabCave.Bridge.InterstitialAdDisplayListenerDelegate += InterstitialAdDisplayListener;

			//Incentivized
			LabCave.Bridge.IncentivizedAdDisplayListenerDelegate += IncentivizedAdDisplayListener;

			//Banner
			LabCave.Bridge.BannerAdDisplayListenerDelegate += BannerAdDisplayListener;
		}

		// Runs on every platform, outside the mobile check, so the banner always starts as not
		// shown.
		isBannerOnScreen = false;
	}

	public void ShowBanner(string tag = "default")
	{
		if(hasBanner)
		{
			if(GameDataSingleton.GetInstance.AreAdsRemoved == 0 && !isBannerOnScreen)
			{
			}
		}
	}

	public void HideBanner()
	{
		isBannerOnScreen = false;

		// The camera rect is only touched when resizeViewport is set in the asset.
		if(resizeViewport)
		{
			GamePlayScreen.GetInstance.ChangeCameraRect(new Rect());
		}
	}

	/// <summary>
	/// Called from BannerAdDisplayListener when a banner reports "loaded"; stores 1 in the shared
	/// IsBannerLoaded flag and marks the banner as on screen.
	/// </summary>
	public void NeedViewportResize()
	{
		GameDataSingleton.GetInstance.IsBannerLoaded = 1;

		isBannerOnScreen = true;

		if(resizeViewport)
		{
			GamePlayScreen.GetInstance.ChangeCameraRect(new Rect());
		}
	}

	public void ShowIncentivize(string tag)
	{
		
	}

	public void ShowInterstitial(string tag = "default")
	{

	}

	#region eventListeners
	/// <summary>
	/// The mute check is made on both "show" and "hide", so if mute does not change during the ad,
	/// a pause on show is matched by an unpause on hide. A muted game's listener state is never
	/// touched.
	/// </summary>
	private void InterstitialAdDisplayListener(string state, string tag)
	{
		if(state.Equals("show"))
		{
			if(!GameDataSingleton.GetInstance.audioManager.AudioMute)
			{
				AudioListener.pause = true;
			}
		}
		else if(state.Equals("hide"))
		{
			if(!GameDataSingleton.GetInstance.audioManager.AudioMute)
			{
				AudioListener.pause = false;
			}
		}
	}

	/// <summary>
	/// Besides the pause pairing, this keeps GameDataSingleton.ShowingAd true between "show" and
	/// "hide". On a completed view the tag picks the notification: "free-coins" posts
	/// ongrantfreecoins, "continue-for-free" posts oncontinueforfreetrue, and any other tag posts
	/// nothing.
	/// </summary>
	private void IncentivizedAdDisplayListener(string state, string tag)
	{
		if(state.Equals("show"))
		{
			if(!GameDataSingleton.GetInstance.audioManager.AudioMute)
			{
				AudioListener.pause = true;
			}
			GameDataSingleton.GetInstance.ShowingAd = true;
		}
		else if(state.Equals("hide"))
		{
			if(!GameDataSingleton.GetInstance.audioManager.AudioMute)
			{
				AudioListener.pause = false;
			}
			GameDataSingleton.GetInstance.ShowingAd = false;
		}
		else if(state.Equals("failed")) 
		{
			LabCave.Bridge.showMessage("No videos available", "We are currently out of videos to show you. Please try again later.");
		} 
		else if(state.Equals("incentivized_result_complete")) 
		{
			if(tag.Equals("free-coins"))
			{
				NotificationCenter.defaultCenter.postNotification(new Notification(NotificationTypes.ongrantfreecoins));
			}
			else if(tag.Equals("continue-for-free"))
			{
				NotificationCenter.defaultCenter.postNotification(new Notification(NotificationTypes.oncontinueforfreetrue));
			}
		} 
		else if(state.Equals("incentivized_result_incomplete")) //Usuario sale antes de terminar
		{
			if(tag.Equals("free-coins"))
			{
			}
		}
	}

	/// <summary>
	/// States other than "loaded" are ignored.
	/// </summary>
	private void BannerAdDisplayListener(string state, string tag)
	{
		if(state.Equals("loaded")) 
		{
			NeedViewportResize();
		}
	}
	#endregion
}
