/*
 * Downloads the wallpaper asset bundle for the current platform and writes it into the persistent
 * data folder. Each Subscribe call starts its own request. On success the observer gets one OnNext
 * and then OnCompleted; a network or file write failure is logged and passed on as OnError.
 */
using UnityEngine;
using System;
using UniRx;
using System.IO;
using Klondike;
using AssetBundles;

public class AssetBundleDownloader : IObservable<Unit>
{
	static readonly string BASE_URL = "https://assets.example/solitaire-bundles/";

	static string ASSETBUNDLE_URL
	{
		get
		{
			return BASE_URL 
				+ Utility.GetPlatformName() + "/"
				+ AssetBundleLoader.WallpaperBundleName;
		}
	}

	public static AssetBundleDownloader Create()
	{
		return new AssetBundleDownloader();
	}

	public IDisposable Subscribe(IObserver<Unit> observer)
	{
		var disposable = ObservableWWW.GetAndGetBytes(ASSETBUNDLE_URL)
			.SubscribeWithState<byte[], IObserver<Unit>>(observer,
			(bytes, ob) =>
			{
				// The file keeps the bundle's name, so LoadWallpapersAsset can load it once it
				// points AssetBundleManager at persistentDataPath.
				string path = Application.persistentDataPath + "/" + AssetBundleLoader.WallpaperBundleName;
				try
				{
					File.WriteAllBytes(path, bytes);
				}
				catch (Exception ex)
				{
					Debug.LogError("[AssetBundleDownloader] I/O Error:" + ex);
					ob.OnError(ex);
					return;
				}
				ob.OnNext(Unit.Default);
				ob.OnCompleted();
			},
			(ex, ob) =>
			{
				Debug.LogError("[AssetBundleDownloader] communication error:" + ex);
				ob.OnError(ex);
				return;
			});
		
		return disposable;
	}

}
