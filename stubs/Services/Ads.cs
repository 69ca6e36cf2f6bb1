// Stand-in for the ad services (AdMob and Unity Ads): no ad is ever ready; nothing reaches a network.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest { }
	public class AdSize { }
	public class AdFailedToLoadEventArgs : EventArgs { }
	public class CustomNativeEventArgs : EventArgs { }

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdClosed;
		public InterstitialAd(string adUnitId) { }
		public void LoadAd(AdRequest request) { }
		public bool IsLoaded() { return false; }
		public void Show() { }
	}
}


namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool IsReady() { return false; }
		public static bool IsReady(string placementId) { return false; }
		public static void Show(string placementId) { }
		public static void Show(string placementId, ShowOptions options) { options?.resultCallback?.Invoke(ShowResult.Failed); }
	}
}
