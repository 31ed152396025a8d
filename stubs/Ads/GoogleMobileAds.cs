// Stand-in for the Google Mobile Ads (AdMob) Unity plugin: a banner view loads at once and raises OnAdLoaded in the next frame; an interstitial loads in the next frame and, once shown, raises OnAdClosed in the frame after.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom, Center }

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50), MediumRectangle = new AdSize(300, 250);
		public int Width { get; }
		public int Height { get; }
		public AdSize(int width, int height) { Width = width; Height = height; }
		public override string ToString() { return Width + "x" + Height; }
	}

	public class AdRequest
	{
		AdRequest() { }

		public class Builder
		{
			/// <summary>
			/// The device id is ignored here, while the plugin's builder adds it to the request's
			/// test devices.
			/// </summary>
			public Builder AddTestDevice(string deviceId) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		/// <summary>
		/// Never raised in this stub, where every load succeeds; the plugin raises it when a banner
		/// request fails.
		/// </summary>
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		readonly string adUnitId;
		bool destroyed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			Debug.Log("AdMob: BannerView " + adUnitId + " " + adSize + " at " + position);
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("AdMob: LoadAd " + adUnitId);
			Engine.Post(() => { if (!destroyed && OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty); });
		}

		public void Show() { Debug.Log("AdMob: Show " + adUnitId); }
		public void Hide() { Debug.Log("AdMob: Hide " + adUnitId); }
		public void Destroy() { Debug.Log("AdMob: Destroy " + adUnitId); destroyed = true; }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdClosed;

		readonly string adUnitId;
		bool loaded, destroyed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
			Debug.Log("AdMob: InterstitialAd " + adUnitId);
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("AdMob: interstitial LoadAd " + adUnitId);
			Engine.Post(() => loaded = !destroyed);
		}

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			Debug.Log("AdMob: interstitial Show " + adUnitId);
			if (!loaded) return;
			loaded = false;
			Engine.Post(() => { Debug.Log("AdMob: interstitial closed " + adUnitId); if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); });
		}

		public void Destroy() { Debug.Log("AdMob: interstitial Destroy " + adUnitId); destroyed = true; loaded = false; }
	}
}
