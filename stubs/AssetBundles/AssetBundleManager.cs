// Stand-in for Unity's AssetBundleManager sample (namespace AssetBundles): no bundles exist, so a load answers in the next frame
// with a blank placeholder named after the asset (an AudioClip from the "sounds" bundle, else a Texture2D). The build ships the
// card and sound bundles in StreamingAssets and downloads the others: a bundle asked for at another base URL is not found, and
// its load gives no asset.
using System.Collections;
using UnityEngine;

namespace AssetBundles
{
	public static class Utility
	{
		public static string GetPlatformName() { return "Android"; }
	}

	// Yieldable from a coroutine; as a real load, it is done no earlier than the frame after it was asked.
	public class AssetBundleLoadAssetOperation : IEnumerator
	{
		readonly Object asset;
		readonly int frame = Time.frameCount;
		internal AssetBundleLoadAssetOperation(Object asset) { this.asset = asset; }

		public bool IsDone() { return Time.frameCount > frame; }
		public T GetAsset<T>() where T : Object { return asset as T; }

		public object Current { get { return null; } }
		public bool MoveNext() { return !IsDone(); }
		public void Reset() { }
	}

	public static class AssetBundleManager
	{
		public static string BaseDownloadingURL { get; set; }

		public static AssetBundleLoadAssetOperation Initialize()
		{
			Debug.Log("AssetBundleManager: Initialize from " + BaseDownloadingURL);
			return new AssetBundleLoadAssetOperation(null);
		}

		public static AssetBundleLoadAssetOperation LoadAssetAsync(string bundleName, string assetName, System.Type type)
		{
			Debug.Log("AssetBundleManager: " + assetName + " from " + BaseDownloadingURL + bundleName + " is a blank placeholder");
			Object asset;
			if (BaseDownloadingURL.StartsWith(Application.streamingAssetsPath) != (bundleName == "cards" || bundleName == "sounds"))
				asset = null;
			else if (bundleName == "sounds")
				asset = AudioClip.Create(assetName, 44100, 1, 44100, false);
			else if (bundleName == "cards")
				asset = new Texture2D(100, 150) { name = assetName }; // card-shaped, as the card views size themselves from it
			else
				asset = new Texture2D(64, 64) { name = assetName };
			return new AssetBundleLoadAssetOperation(asset);
		}
	}
}
