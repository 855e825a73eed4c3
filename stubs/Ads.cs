// Stand-ins for the ad plug-ins (Chartboost, AdBuddiz, AdMob): each logs what it would show.
using UnityEngine;

namespace Chartboost {
	public static class CBBinding {
		public static void showInterstitial(string location) { Debug.Log("Ad: Chartboost interstitial"); }
		public static void showMoreApps() { Debug.Log("Chartboost more apps"); }
	}
}

public static class AdBuddizBinding {
	public static void showAd() { Debug.Log("Ad: AdBuddiz"); }
}

public static class AdMobBinding {
	public static void requestInterstital() { Debug.Log("Ad: AdMob interstitial"); }
}
