/*
 * Shows previews of the current card and wallpaper and opens the pickers for both. The previews
 * are built from textures cached on AssetBundleLoader. They are rebuilt when the card window is
 * disabled or the wallpaper window is destroyed. If the asset bundle is not yet available,
 * LoadWallpaper downloads it behind a waiting window, then caches the current wallpaper and
 * records the bundle version. If the download fails, it shows a native error dialog whose
 * confirmation closes this window.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using UniRx;
using UniRx.Triggers;

namespace Klondike
{
	public class DesignPackWindow : MonoBehaviour
	{
		[SerializeField] Button closeButton;
		[SerializeField] Button cardButton;
		[SerializeField] Button backgroundButton;

		[SerializeField] GameObject cardWindow;

		[SerializeField] Image currentCardSprite;
		[SerializeField] Image currentWallpaperSprite;

		[SerializeField] GameObject wallpaperSelectionWindowPrefab;
		[SerializeField] GameObject waitingWindowPrefab;

		void Awake()
		{
			// Both previews are built before Start, so LoadWallpaper may already begin a download
			// here.
			LoadCard();
			LoadWallpaper();
		}

		void Start()
		{
			closeButton.onClick.AddListener(OnCloseButtonClicked);
			cardButton.onClick.AddListener(OnCardButtonClicked);
			backgroundButton.onClick.AddListener(OnBackgroundButtonClicked);

			// カードとトランプロードで再度画像の反映をする
			cardWindow.GetComponent<ObservableEnableTrigger>().OnDisableAsObservable()
				.Subscribe(_ =>
				{
					gameObject.SetActive(true);
					LoadCard();
				})
				.AddTo(this);
		}

		public void OnCloseButtonClicked()
		{
			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button_back);
			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlayBGM(Keystore.bgm_title);
			gameObject.SetActive(false);
		}

		public void OnCardButtonClicked()
		{
			// This window stays hidden while the card window is open and is reactivated by the
			// subscription made in Start.
			gameObject.SetActive(false);
			cardWindow.SetActive(true);

			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button);

			CachedSingletonMonoBehaviour<AdController>.SharedInstance.ShowInterstitialInMenu();
		}

		public void OnBackgroundButtonClicked()
		{
			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button);

			CachedSingletonMonoBehaviour<AdController>.SharedInstance.ShowInterstitialInMenu();

			// The picker is placed under this window's parent, not under this window.
			var window = WallpaperSelectionWindow.Create(wallpaperSelectionWindowPrefab, transform.parent);
			// トランプロードで背景選択画面が消えた時に再度画像の読み込みを行う
			window.OnDestroyAsObservable().Subscribe(_ => LoadWallpaper()).AddTo(gameObject);
		}

		void LoadCard()
		{
			var tex = CachedSingletonMonoBehaviour<AssetBundleLoader>.SharedInstance.CachedCard;
			// The sprite covers the whole texture, with its pivot at the bottom-left corner
			// (Vector2.zero).
			currentCardSprite.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
		}

		void SetWallpaperSprite()
		{
			var tex = CachedSingletonMonoBehaviour<AssetBundleLoader>.SharedInstance.CachedWallpaper;
			currentWallpaperSprite.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
		}

		void LoadWallpaper()
		{
			// The cached texture is reused only when the bundle is marked as downloaded and a
			// texture is actually cached; otherwise the download path runs.
			if (SaveManager.status.hasDownloadedBundle && CachedSingletonMonoBehaviour<AssetBundleLoader>.SharedInstance.CachedWallpaper != null)
			{
				SetWallpaperSprite();
				return;
			}

			// Passing false keeps the start button hidden; the window is destroyed once the wallpaper
			// has loaded or the download has failed.
			var window = WaitingWindow.Create(waitingWindowPrefab, transform.parent, false);
			AssetBundleDownloader.Create()
				.Subscribe(_ =>
				{
					// Only the first texture emitted is used. Caching it, together with the flag,
					// makes later calls take the fast path above.
					CachedSingletonMonoBehaviour<AssetBundleLoader>.SharedInstance.LoadWallpapersAsset(SaveManager.design.currentWallpaper.Value)
						.First()
						.Subscribe(tex =>
						{
							SaveManager.status.hasDownloadedBundle = true;
							CachedSingletonMonoBehaviour<AssetBundleLoader>.SharedInstance.CachedWallpaper = tex;
							// A missing or malformed version string leaves the saved version as it was.
							int version;
							if (int.TryParse(CachedSingletonMonoBehaviour<DatastoreManager>.SharedInstance.AdData.asset_bundle_version, out version))
								SaveManager.status.assetBundleVersion = version;
							SetWallpaperSprite();
							Destroy(window.gameObject);
						});
				}, ex =>
				{
					// The waiting window is removed first. Confirming the dialog runs
					// OnCloseButtonClicked, which also switches back to the title BGM.
					Destroy(window.gameObject);
					var title = "通信エラー";
					var message = "コンテンツのダウンロードに失敗しました。インターネット接続を確認して、再度お試しください。";
					if (Application.platform == RuntimePlatform.IPhonePlayer)
					{
						var iosMessage = IOSMessage.Create(title, message);
						iosMessage.OnComplete += () => OnCloseButtonClicked();
					}
					else
					{
						var androidMessage = AndroidMessage.Create(title, message);
						androidMessage.OnComplete += () => OnCloseButtonClicked();
					}
				});
		}
	}
}
