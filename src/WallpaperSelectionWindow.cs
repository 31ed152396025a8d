/*
 * Runs the wallpaper selection screen as a single instance: Create instantiates the prefab only
 * when none exists, and OnDestroy clears the static reference so a later Create builds a fresh
 * one. Awake starts loading each item's texture into its sprite and stops its spinner. Start
 * merges the items' select events to refresh all frames, wires back and restore, and keeps the
 * last item's unlock button in sync with the unlocked count.
 */
using Klondike;
using SRDebugger.Internal;
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class WallpaperSelectionWindow : MonoBehaviour
{
	[SerializeField]
	private Button leftButton;

	[SerializeField]
	private Button rightButton;

	[SerializeField]
	private Button backButton;

	[SerializeField]
	private Button restoreButton;

	[SerializeField]
	private UnityEngine.UI.Extensions.HorizontalScrollSnap scrollSnap;

	[SerializeField]
	private WallpaperItem[] wallpaperItems;

	/// <summary>
	/// Static reference to the live window, shared by every Create call.
	/// </summary>
	private static GameObject obj;

	public static GameObject Create(GameObject prefab, Transform parent)
	{
		if (obj == null)
		{
			obj = Instantiate(prefab);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
		}
		return obj;
	}

	private void Awake()
	{
		Firebase.Analytics.FirebaseAnalytics.LogEvent("WallpaperSelectionWindow");

		foreach (var item in wallpaperItems)
		{
			AssetBundleLoader.SharedInstance.LoadWallpapersAsset(item.WallpaperName)
				.First()
				.Subscribe(tex =>
				{
					item.ItemSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
					item.StopSpinner();
				}).AddTo(gameObject);
		}
	}

	private void Start()
	{
		transform.SetAsLastSibling();
		OnScrollPageChanged();

		wallpaperItems
			.Select(item => item.OnSelectAsObservable())
			.Merge()
			.Subscribe(x =>
			{
				foreach (var item in wallpaperItems)
				{
					item.SetFrameVisibility();
				}
			}).AddTo(gameObject);

		backButton
			.OnClickAsObservable()
			.Subscribe(_ =>
			{
				Destroy(gameObject);
				AudioManager.SharedInstance.PlaySE(Keystore.se_button_back);
				AudioManager.SharedInstance.PlayBGM(Keystore.bgm_title);
			}).AddTo(gameObject);

		// Only the last item gets an unlock button; it is checked at start and on each unlock
		// event.
		var lastItem = wallpaperItems.Last();
		SwitchUnlockButton(lastItem, SaveManager.design.CountUnlockedWwallpapers());

		SaveManager.design.UnlockWallpaperAsObservable()
			.TakeUntilDestroy(gameObject)
			.SubscribeWithState(lastItem, (count, item) =>
			{
				SwitchUnlockButton(item, count);
			});

		restoreButton
			.OnClickAsObservable()
			.Subscribe(_ =>
			{
				PurchaseProcessWindow window = PurchaseProcessWindow.Create(
					null,
					PurchaseProcessWindow.TransactionType.Restore);

				Purchaser.Instance.restorePurchasesAsObservable()
					.TakeUntilDestroy(window)
					.First()
					.Subscribe(result =>
					{
						window.Close();
					});

				// Has no First, so every product id restored while the window exists is unlocked.
				Purchaser.Instance.nonConsumablePurchaseAsObservable()
					.TakeUntilDestroy(window)
					.Subscribe(productId =>
					{
						SaveManager.design.UnlockWallpaperByProductId(productId);
					});

				Purchaser.Instance.RestorePurchases();
			}).AddTo(gameObject);
	}

	private void SwitchUnlockButton(WallpaperItem item, int count)
	{
		// An already unlocked item keeps its button state untouched.
		if (!item.IsLocked)
		{
			return;
		}

		// With a count of 9 the button shows; with 8 it hides.
		if (count > 8)
		{
			item.EnableUnlockButton();
		}
		else
		{
			item.DisableUnlockButton();
		}
	}

	public void OnScrollPageChanged()
	{
		// With 5 items, left hides on page 0 and right hides on page 4.
		leftButton.gameObject.SetActive(scrollSnap.CurrentPage > 0);
		rightButton.gameObject.SetActive(scrollSnap.CurrentPage < wallpaperItems.Length - 1);
	}

	private void OnDestroy()
	{
		obj = null;
	}
}
