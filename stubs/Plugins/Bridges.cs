// Stand-in for the native bridges LabCave.Bridge (ads, game services, messages) and AlleTro.Bridge and
// AlleTro.Dialog (ads, store, share, dialogs): no ad is ever served, the store never connects and every
// purchase answers unpaid; each call prints one line. The host answers the open dialog.
using System;
using UnityEngine;

namespace LabCave {

	public static class Bridge {
		public enum BannerPosition { TOP, BOTTOM }

		/// Raised by the ad network, here by the host or a test: state "show", "hide", "failed", "loaded"...
		public delegate void AdDisplayListener(string state, string tag);
		public static AdDisplayListener InterstitialAdDisplayListenerDelegate;
		public static AdDisplayListener IncentivizedAdDisplayListenerDelegate;
		public static AdDisplayListener BannerAdDisplayListenerDelegate;

		public static void reportScore(int score, string leaderboardId){ Debug.Log("LabCave.Bridge.reportScore " + score + " " + leaderboardId); }
		public static void UnlockAchievement(string achievementId){ Debug.Log("LabCave.Bridge.UnlockAchievement " + achievementId); }
		public static void showMessage(string title, string message){ Debug.Log("LabCave.Bridge.showMessage " + title + ": " + message); }
	}
}

namespace AlleTro {

	public static class Bridge {
		public static bool IsStoreLoaded { get { return false; } }
		public static bool IsConnected { get { return false; } }

		public static void loadStore(){ Debug.Log("AlleTro.Bridge.loadStore: the store is not connected"); }
		public static string getProductLocalizedPrice(string productId){ return string.Empty; }
		public static void buyProduct(string productId){ Debug.Log("AlleTro.Bridge.buyProduct " + productId + ": not paid"); }

		public static void fetchHZInterstitialAd(string tag){ Debug.Log("AlleTro.Bridge.fetchHZInterstitialAd " + tag + ": no ad"); }
		public static void fetchHZIncentivizedAd(string tag){ Debug.Log("AlleTro.Bridge.fetchHZIncentivizedAd " + tag + ": no ad"); }
		public static void showHZInterstitialAd(string tag){ Debug.Log("AlleTro.Bridge.showHZInterstitialAd " + tag + ": no ad"); }
		public static void startShareIntent(string title, string message){ Debug.Log("AlleTro.Bridge.startShareIntent " + message); }
	}

	public class Dialog {
		public event Action<bool> OnComplete;

		/// Host-facing: the dialog waiting for an answer.
		public static Dialog Open { get; private set; }

		public static Dialog Create(string title, string message, string yes, string no){
			Debug.Log("AlleTro.Dialog " + title + ": " + message + " [" + yes + "/" + no + "]");
			Open = new Dialog();
			return Open;
		}

		/// Host-facing: answers the open dialog.
		public static void Answer(bool yes){
			Dialog dialog = Open;
			Open = null;
			if(dialog != null && dialog.OnComplete != null) dialog.OnComplete(yes);
		}
	}
}
