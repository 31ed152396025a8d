/*
 * Shows one wallpaper card, with its image, a frame marking the current wallpaper, and a locked or
 * unlocked state read from save data. Its buttons select the wallpaper, buy it directly or through
 * a roulette, play voice lines, open a gallery view, and unlock it. Selecting writes the wallpaper
 * name to save data, saves, caches the texture and emits the item's index through a subject, so
 * the owner can refresh every card's frame. Lock visuals are refreshed whenever save data reports
 * an unlock. Each purchase opens a process window that closes on the first success or failure.
 */
using System;
using System.Linq;
using UniRx;
using Klondike;
using UnityEngine;
using UnityEngine.UI;
using UnityUtility;

public class WallpaperItem : MonoBehaviour
{
	[SerializeField]
	private Image image;

	[SerializeField]
	private Image frame;

	[SerializeField]
	private Button selectButton;

	[SerializeField]
	private Button rouletteButton;

	[SerializeField]
	private Button purchaseButton;

	[SerializeField]
	private Button voiceButton;

	[SerializeField]
	private Button expandButton;

	[SerializeField]
	private GameObject lockObject;

	[SerializeField]
	private GameObject unlockedObject;

	[SerializeField]
	private GameObject roulettePrefab;

	[SerializeField]
	private GameObject wallpaperGalleryPefab;

	[SerializeField]
	private LoadingSpinner spinner;

	[SerializeField]
	private int index;

	[SerializeField]
	private DatastoreManager.RouletteCost rouletteCost;

	[SerializeField]
	private Button unlockButton;

	[SerializeField]
	private GameObject unlockEffect;

	/// <summary>
	/// Emits this item's index after a successful select; the owning window merges these streams
	/// from all items.
	/// </summary>
	private Subject<int> SelectSubject = new Subject<int>();
	private IDisposable unlockClick;

	/// <summary>
	/// Counts voice taps: the first tap plays 0, the next 1, and so on.
	/// </summary>
	private int voiceIndex;

	public string WallpaperName
	{
		// index is a position in bgList, so an index outside the list throws here.
		get { return SaveManager.design.bgList[index]; }
	}

	public bool IsLocked
	{
		// Re-queries the saved locked list on every read, so callers see the latest save state.
		get { return SaveManager.design.GetLockedBgs().Contains(WallpaperName); }
	}

	public Sprite ItemSprite
	{
		set { image.sprite = value; }
	}

	private void Start()
	{
		SetFrameVisibility();
		SetLockVisibility();

		selectButton
			.OnClickAsObservable()
			.Subscribe(_ =>
			{
				// Tapping a locked card does nothing; the check reads lockObject, so it relies on
				// SetLockVisibility having run.
				if (lockObject.activeSelf)
				{
					return;
				}

				SaveManager.design.currentWallpaper.Value = WallpaperName;
				SaveManager.SharedInstance.Save();
				AssetBundleLoader.SharedInstance.CachedWallpaper = image.sprite.texture;
				// Only this card's frame is set here; the other cards clear theirs when the window
				// reacts to SelectSubject.
				frame.enabled = true;
				SelectSubject.OnNext(index);
			}).AddTo(gameObject);

		if (rouletteButton != null)
		{
			rouletteButton
				.OnClickAsObservable()
				.Subscribe(_ =>
				{
					AudioManager.SharedInstance.PlaySE(Keystore.se_button);

					// The item index reaches the roulette's purchase handler as state, and that
					// subscription ends with the roulette object.
					var roulette = Roulette.Create(WallpaperName, rouletteCost, roulettePrefab, transform, Roulette.RewardType.Wallpaper);
					roulette
						.OnClickPurchaseButtonAsObservable()
						.SubscribeWithState(index, (__, i) =>
						{
							StartPurchase(i);
						}).AddTo(roulette);
				}).AddTo(gameObject);
		}

		purchaseButton
			.OnClickAsObservable()
			.Subscribe(_ =>
			{
				AudioManager.SharedInstance.PlaySE(Keystore.se_button);
				StartPurchase(index);
			}).AddTo(gameObject);

		voiceButton
			.OnClickAsObservable()
			.Subscribe(_ =>
			{
				VoiceManager.SharedInstance.PlayVoice(index, voiceIndex++);
			});

		expandButton
			.OnClickAsObservable()
			.Subscribe(_ =>
			{
				AudioManager.SharedInstance.PlaySE(Keystore.se_button);
				WallpaperGallery.Create(wallpaperGalleryPefab, image.sprite);
			}).AddTo(gameObject);

		// Re-evaluates lock visuals on each unlock event until this card is destroyed.
		SaveManager.design.UnlockWallpaperAsObservable()
			.TakeUntilDestroy(gameObject)
			.SubscribeWithState(this, (count, self) =>
			{
				self.SetLockVisibility();
			});
	}

	public IObservable<int> OnSelectAsObservable()
	{
		return SelectSubject.AsObservable();
	}

	public void EnableUnlockButton()
	{
		unlockButton.gameObject.SetActive(true);

		// A later call replaces the earlier click handler, so one tap unlocks once.
		if (unlockClick != null) unlockClick.Dispose();
		unlockClick = unlockButton
			.OnClickAsObservable()
			.Subscribe(_ =>
			{
				AudioManager.SharedInstance.PlaySE(Keystore.se_lottery_win);
				// Takes the first loaded texture, plays the unlock effect under the grandparent
				// transform, then records the unlock, which in turn fires the unlock stream that
				// refreshes lock visuals.
				AssetBundleLoader.SharedInstance.LoadWallpapersAsset(WallpaperName)
					.First()
					.Subscribe(tex =>
					{
						var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
						RouletteEffectController.Create(unlockEffect, transform.parent.transform.parent, sprite);
						SaveManager.design.UnlockWallpaper(WallpaperName);
					});
			}).AddTo(this);
	}

	public void DisableUnlockButton()
	{
		unlockButton.gameObject.SetActive(false);
	}

	public void StopSpinner()
	{
		spinner.StopSpinner();
	}

	private void StartPurchase(int index)
	{
		PurchaseProcessWindow window = PurchaseProcessWindow.Create(
			null,
			PurchaseProcessWindow.TransactionType.Purchase);

		// The product index is one below the item index: item 3 buys product 2.
		Purchaser.Instance.BuyProductID(index - 1);

		// The listeners take only the first result and are tied to the window's lifetime. Success
		// unlocks by the product id the purchaser reports, not by this item's index.
		Purchaser.Instance.nonConsumablePurchaseAsObservable()
			.TakeUntilDestroy(window)
			.First()
			.Subscribe(productId =>
			{
				SaveManager.design.UnlockWallpaperByProductId(productId);
				window.Close();
			});

		Purchaser.Instance.purchaseFailedAsObservable()
			.TakeUntilDestroy(window)
			.First()
			.Subscribe(_ =>
			{
				window.Close();
			});
	}

	public void SetFrameVisibility()
	{
		// The frame shows only when this card's name equals the saved current wallpaper.
		frame.enabled = (WallpaperName == SaveManager.design.currentWallpaper.Value);
	}

	private void SetLockVisibility()
	{
		lockObject.SetActive(IsLocked);
		unlockedObject.SetActive(!IsLocked);
	}
}
