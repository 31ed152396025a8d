/*
 * Loads textures and audio clips from three asset bundles through AssetBundleManager and returns
 * each result through an observable. Start points the manager at the platform folder under
 * StreamingAssets and begins its initialization, and InitDone reports when that has finished. The
 * manager's BaseDownloadingURL is one shared setting, so each Load method sets it first. Cards and
 * sounds use the StreamingAssets folder, and wallpapers use the persistent data folder where
 * AssetBundleDownloader stores the downloaded bundle.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UniRx;

using AssetBundles;

namespace Klondike
{
	public class AssetBundleLoader : CachedSingletonMonoBehaviour<AssetBundleLoader>
	{
		static readonly string CardBundleName = "cards";
		public static readonly string WallpaperBundleName = "wallpapers";
		static readonly string SoundBundleName = "sounds";
		AssetBundleLoadAssetOperation operation = null;
		string streamingURL;

		Dictionary<string, Texture2D> cachedStickers = new Dictionary<string, Texture2D>();

		/// <summary>
		/// アセットバンドルに含まれるカードテクスチャ
		/// </summary>
		/// <value>The cached card.</value>
		public Texture2D CachedCard { get; set; }
		public Texture2D CachedWallpaper { get; set; }

		/// <summary>
		/// 初期化が完了しているかどうか
		/// </summary>
		/// <value><c>true</c> if init done; otherwise, <c>false</c>.</value>
		public bool InitDone { get { return operation != null && operation.IsDone(); } }

		/// <summary>
		/// 初期化
		/// </summary>
		void Start()
		{
			// 環境ごとの名前がつけばいい
			string platform = "/AssetBundles/" + Utility.GetPlatformName() + "/";

			streamingURL = Application.streamingAssetsPath + platform;
			AssetBundleManager.BaseDownloadingURL = streamingURL;
			operation = AssetBundleManager.Initialize();
		}

		/// <summary>
		/// 任意のカードのアセットを読み込む
		/// </summary>
		/// <param name="assetName">Asset name.</param>
		public IObservable<Texture2D> LoadCardsAsset(string assetName)
		{
			// The URL is assigned when this method is called, but the coroutine runs only when the
			// returned observable is subscribed. A call to another Load method in between changes
			// the URL this load will see.
			AssetBundleManager.BaseDownloadingURL = streamingURL;
			return Observable.FromCoroutine<Texture2D>(
				(observer) => LoadAsset<Texture2D>(CardBundleName, assetName, observer)
			).Do(tex => CachedCard = tex);
		}

		public IObservable<Texture2D> LoadWallpapersAsset(string assetName)
		{
			// The downloaded wallpaper bundle is in persistentDataPath; cards and sounds set the
			// StreamingAssets URL back.
			AssetBundleManager.BaseDownloadingURL = "file://" + Application.persistentDataPath + "/";
			return Observable.FromCoroutine<Texture2D>(
				(observer) => LoadAsset<Texture2D>(WallpaperBundleName, assetName, observer)
			);
		}


		public IObservable<AudioClip> LoadSoundsAsset(string assetName)
		{
			AssetBundleManager.BaseDownloadingURL = streamingURL;
			return Observable.FromCoroutine<AudioClip>(
				(observer) => LoadAsset<AudioClip>(SoundBundleName, assetName, observer)
			);
		}

		IEnumerator LoadAsset<T>(string bundleName, string assetName, IObserver<T> observer) where T : UnityEngine.Object
		{
			AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(bundleName, assetName, typeof(UnityEngine.Object));
			// A null request ends the coroutine without calling OnNext, so no asset is delivered.
			if (request == null)
				yield break;

			// Waits here until the bundle request has finished, running it as a coroutine on this
			// MonoBehaviour.
			yield return StartCoroutine(request);

			UnityEngine.Object obj = request.GetAsset<UnityEngine.Object>();
			// The request asks for a plain Object, and the conversion to the caller's type T
			// happens only at this cast.
			observer.OnNext((T)obj);
		}
	}
}
