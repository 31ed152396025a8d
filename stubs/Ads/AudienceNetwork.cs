// Stand-in for the Facebook Audience Network Unity SDK: an ad view or interstitial loads at once and calls its DidLoad in the next frame; a shown interstitial calls InterstitialAdDidClose in the frame after.
using System;
using UnityEngine;

namespace AudienceNetwork
{
	public enum AdSize { BANNER_HEIGHT_50, RECTANGLE_HEIGHT_250 }

	public delegate void FBAdViewBridgeCallback();
	public delegate void FBAdViewBridgeErrorCallback(string error);
	public delegate void FBInterstitialAdBridgeCallback();

	public static class AdSettings
	{
		/// <summary>
		/// This stub only logs the hash, while the real SDK registers the device so that it is
		/// served test ads.
		/// </summary>
		public static void AddTestDevice(string deviceIdHash) { Debug.Log("Audience Network: test device " + deviceIdHash); }
	}

	public class AdView : IDisposable
	{
		public FBAdViewBridgeCallback AdViewDidLoad;
		/// <summary>
		/// Never called in this stub, unlike the real SDK, which calls it when a banner fails to
		/// load.
		/// </summary>
		public FBAdViewBridgeErrorCallback AdViewDidFailWithError;

		readonly string placementId;
		bool disposed;

		public AdView(string placementId, AdSize size)
		{
			this.placementId = placementId;
			Debug.Log("Audience Network: AdView " + placementId + " " + size);
		}

		public void Register(GameObject gameObject) { Debug.Log("Audience Network: AdView " + placementId + " registered to " + gameObject.name); }

		public void LoadAd()
		{
			Debug.Log("Audience Network: LoadAd " + placementId);
			Engine.Post(() => { if (!disposed && AdViewDidLoad != null) AdViewDidLoad(); });
		}

		public bool Show(double y)
		{
			Debug.Log("Audience Network: Show " + placementId + " at y " + y);
			return !disposed;
		}

		public void Dispose()
		{
			Debug.Log("Audience Network: Dispose " + placementId);
			disposed = true;
		}

		// A disposed view counts as gone, like a destroyed Unity object.
		public static implicit operator bool(AdView view) { return view != null && !view.disposed; }
	}

	public class InterstitialAd : IDisposable
	{
		public FBInterstitialAdBridgeCallback InterstitialAdDidLoad;
		public FBInterstitialAdBridgeCallback InterstitialAdDidClose;

		readonly string placementId;
		bool loaded, disposed;

		public InterstitialAd(string placementId)
		{
			this.placementId = placementId;
			Debug.Log("Audience Network: InterstitialAd " + placementId);
		}

		public void Register(GameObject gameObject) { Debug.Log("Audience Network: InterstitialAd " + placementId + " registered to " + gameObject.name); }

		public void LoadAd()
		{
			Debug.Log("Audience Network: interstitial LoadAd " + placementId);
			Engine.Post(() => { if (disposed) return; loaded = true; if (InterstitialAdDidLoad != null) InterstitialAdDidLoad(); });
		}

		public bool Show()
		{
			Debug.Log("Audience Network: interstitial Show " + placementId);
			if (!loaded || disposed) return false;
			loaded = false;
			Engine.Post(() => { if (InterstitialAdDidClose != null) InterstitialAdDidClose(); });
			return true;
		}

		public void Dispose()
		{
			Debug.Log("Audience Network: interstitial Dispose " + placementId);
			disposed = true;
		}
	}
}

namespace AudienceNetwork.Utility
{
	public static class AdUtility
	{
		// Pixels to density-independent points; the stand-in screen has a density of 1.
		public static double convert(double deviceSize) { return deviceSize; }
	}
}
