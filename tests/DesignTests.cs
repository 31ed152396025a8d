using System;
using System.Collections.Generic;
using System.Linq;
using Klondike;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Klondike.Tests
{
	/// <summary>
	/// Card designs, wallpapers, purchases, the design pack window and the
	/// design roulette, on the title that Host builds. A roulette's prize rests on the random numbers:
	/// seeding 1 just before it opens puts the design on area 1, and seeding 101 (or 100) just before
	/// the swipe stops the wheel with area 1 under the indicator (or opposite it).
	/// </summary>
	public class DesignTests
	{
		const int DesignOnArea1 = 1, WinningSpin = 101, LosingSpin = 100;

		[Fact]
		public void CardWindowMarksLockedDesignsSelectsUnlockedOnesAndUnlocksALockedOneByARouletteWin()
		{
			var title = Title(1, () => SaveManager.design.UnlockCard("bg_2_normal_trump"));
			var pack = OpenPack(title);
			Host.Click(pack, "cardButton");
			var cards = Host.Child(title, "cardWindow").GetComponent<CardWindow>();
			Host.Wait(0.1f);
			Assert.True(cards.gameObject.activeSelf);
			Assert.False(pack.gameObject.activeSelf);
			for (int n = 1; n <= 14; n++) Assert.Equal(n > 2, Card(cards, n).GetComponent<LockedView>().isLocking);
			Assert.True(Framed(Card(cards, 1)));

			Host.Click(Card(cards, 2));
			Host.Wait(0.1f);
			Assert.Equal("bg_2_normal_trump", SaveManager.design.currentCard.Value);
			Assert.Equal("bg_2_normal_trump", Saved().currentCard.Value);
			Assert.Equal("bg_2_normal_trump", AssetBundleLoader.SharedInstance.CachedCard.name);
			Assert.True(Framed(Card(cards, 2)));
			Assert.False(Framed(Card(cards, 1)));

			// A locked design is not chosen: its roulette opens.
			UnityEngine.Random.InitState(DesignOnArea1);
			Host.Click(Card(cards, 3));
			var roulette = cards.GetComponentInChildren<Roulette>();
			Assert.NotNull(roulette);
			Assert.Equal("bg_2_normal_trump", SaveManager.design.currentCard.Value);
			Host.Wait(0.1f);
			SaveManager.status.Carrots.Value = 20;
			Spin(roulette, WinningSpin);
			Assert.Equal(20 - DatastoreManager.SharedInstance.GetRouletteCost(DatastoreManager.RouletteCost.Low), SaveManager.status.TotalCarrots.Value);
			Host.Wait(3.5f);
			Assert.Contains("bg_3_normal_trump", Saved().unlockedCards);
			Assert.False(Card(cards, 3).GetComponent<LockedView>().isLocking);
			Host.Wait(2.5f);
			Assert.True(roulette == null, "the roulette closes after the win effect");

			// Closing the card window brings back the design pack with the chosen card.
			Host.Click(cards, "closeButton");
			Host.Wait(0.1f);
			Assert.True(pack.gameObject.activeSelf);
			Assert.Equal("bg_2_normal_trump", Sprite(pack, "currentCardSprite").texture.name);
		}

		[Fact]
		public void DesignRouletteSpinsOnlyWithEnoughCarrotsAndALostCardSpinShowsTheLoseEffect()
		{
			var title = Title(2);
			var cards = Host.Child(title, "cardWindow").GetComponent<CardWindow>();
			cards.gameObject.SetActive(true);
			Host.Wait(0.1f);
			UnityEngine.Random.InitState(DesignOnArea1);
			Host.Click(Card(cards, 3));
			var roulette = cards.GetComponentInChildren<Roulette>();
			var wheel = Host.Child(roulette, "roulette").transform;
			int cost = DatastoreManager.SharedInstance.GetRouletteCost(DatastoreManager.RouletteCost.Low);

			SaveManager.status.Carrots.Value = cost - 1;
			Host.Wait(0.1f);
			Assert.False(Host.Child(roulette, "direction").activeSelf);
			Spin(roulette, LosingSpin);
			Host.Wait(0.5f);
			Assert.Equal(cost - 1, SaveManager.status.Carrots.Value);
			Assert.Equal(0f, wheel.localEulerAngles.z);
			Host.Click(Host.Child(roulette, "blocker"));
			Assert.NotNull(Object.FindObjectOfType<CantPlayRouletteDialog>());

			SaveManager.status.Carrots.Value = 2 * cost;
			Host.Wait(0.1f);
			Assert.True(Host.Child(roulette, "direction").activeSelf);
			Spin(roulette, LosingSpin);
			Assert.Equal(cost, SaveManager.status.Carrots.Value);
			Host.Wait(3.5f);
			Assert.NotEqual(0f, wheel.localEulerAngles.z);
			Assert.NotNull(Object.FindObjectOfType<LoseEffectForCard>());
			Assert.Contains("bg_3_normal_trump", SaveManager.design.GetLockedCards());
			Assert.True(Card(cards, 3).GetComponent<LockedView>().isLocking);

			// The effect closes itself; the roulette stays for another spin.
			Host.Wait(3.5f);
			Assert.Null(Object.FindObjectOfType<LoseEffectForCard>());
			Assert.True(roulette != null);
			Assert.True(roulette.UnlockButton());
			Assert.False(Host.Child(roulette, "blocker").activeSelf);
		}

		[Fact]
		public void ALostWallpaperSpinOffersItsPurchaseWhichFailsUnpaid()
		{
			var title = Title(3);
			var item = Wallpapers(OpenPack(title))[1];
			SaveManager.status.Carrots.Value = 20;
			UnityEngine.Random.InitState(DesignOnArea1);
			Host.Click(item, "rouletteButton");
			var roulette = item.GetComponentInChildren<Roulette>();
			Host.Wait(0.1f);
			Spin(roulette, LosingSpin);
			Assert.Equal(20 - DatastoreManager.SharedInstance.GetRouletteCost(DatastoreManager.RouletteCost.Medium), SaveManager.status.Carrots.Value);
			Host.Wait(3.5f);
			var dialog = Object.FindObjectOfType<FailedRouletteDialog>();
			Assert.NotNull(dialog);
			Assert.True(item.IsLocked);

			// Its purchase button closes the roulette and buys this wallpaper; the store is not paid.
			Host.Click(dialog, "purchaseButton");
			Assert.True(ProcessWindowOpensAndCloses());
			Assert.True(roulette == null);
			Assert.True(item.IsLocked);
			Assert.True(Host.Child(item, "lockObject").activeSelf);
			Assert.Equal(new[] { "bg_1_normal" }, Saved().unlockedWallpapers);
		}

		[Fact]
		public void WallpapersAreChosenFramedPreviewedVoicedAndTheRewardOneUnlocksAfterNine()
		{
			var title = Title(4, () => SaveManager.design.UnlockWallpaper("bg_2_normal"));
			var items = Wallpapers(OpenPack(title));
			Assert.Equal(new[] { true, false, false }, items.Take(3).Select(Framed));
			// Each picture, loaded, stops its item's spinner.
			Assert.All(items, i => Assert.False(Host.Child(i, "spinner").GetComponent<Image>().enabled));

			Host.Click(items[1], "selectButton");
			Assert.Equal("bg_2_normal", Saved().currentWallpaper.Value);
			Assert.Equal("bg_2_normal", AssetBundleLoader.SharedInstance.CachedWallpaper.name);
			Assert.Equal(new[] { 1 }, Enumerable.Range(0, items.Length).Where(i => Framed(items[i])));

			Host.Click(items[2], "selectButton");
			Assert.Equal("bg_2_normal", SaveManager.design.currentWallpaper.Value);
			Assert.Equal(new[] { 1 }, Enumerable.Range(0, items.Length).Where(i => Framed(items[i])));

			// One gallery at a time, showing the item's picture.
			Host.Click(items[1], "expandButton");
			Host.Click(items[1], "expandButton");
			Host.Wait(0.1f);
			var gallery = Object.FindObjectsOfType<WallpaperGallery>().Single();
			Assert.Same(Sprite(items[1], "image"), Sprite(gallery, "wallpaper"));

			// Each voice tap plays the wallpaper's next line.
			var voice = VoiceManager.SharedInstance.GetComponent<AudioSource>();
			Host.Click(items[1], "voiceButton");
			Assert.Equal("bg_2_normal_start", voice.clip.name);
			Assert.True(voice.isPlaying);
			Assert.Equal(SaveManager.config.voice, voice.volume);
			Host.Click(items[1], "voiceButton");
			Assert.Equal("bg_2_normal_stock", voice.clip.name);

			var reward = items.Last();
			var unlock = Host.Child(reward, "unlockButton");
			for (int n = 3; n <= 8; n++) SaveManager.design.UnlockWallpaper("bg_" + n + "_normal");
			Assert.False(unlock.activeSelf);
			SaveManager.design.UnlockWallpaper("bg_9_normal");
			Assert.True(unlock.activeSelf);
			Assert.True(Host.Child(items[8], "unlockedObject").activeSelf);
			Host.Click(unlock);
			Host.Wait(0.1f);
			Assert.Contains("bg_14_normal", Saved().unlockedWallpapers);
			Assert.False(Host.Child(reward, "lockObject").activeSelf);
			Assert.NotNull(Object.FindObjectOfType<RouletteEffectController>());
		}

		[Fact]
		public void PurchasesGoThroughPurchaserAndTheBillingStandIns()
		{
			var title = Title(5);
			var items = Wallpapers(OpenPack(title));
			var window = Object.FindObjectOfType<WallpaperSelectionWindow>();

			// Item i sells product i - 1, which unlocks wallpaper i when the store is paid.
			UnityPurchasing.TestPurchasesPaid = true;
			try
			{
				Host.Click(items[3], "purchaseButton");
				Assert.True(ProcessWindowOpensAndCloses());
			}
			finally { UnityPurchasing.TestPurchasesPaid = false; }
			Assert.Equal(new[] { "bg_1_normal", "bg_4_normal" }, Saved().unlockedWallpapers);
			Assert.False(Host.Child(items[3], "lockObject").activeSelf);
			Assert.True(Host.Child(items[3], "unlockedObject").activeSelf);

			// Android billing: nothing is reported until the store answers, then the purchase is.
			var reported = new List<GooglePurchaseState>();
			using (AndroidStoreManager.FinishedAsObservable().Subscribe(reported.Add))
			{
				Host.Wait(0.2f);
				Assert.Empty(reported);
				AndroidInAppPurchaseManager.TestCompletePurchase(Purchaser.productId1);
				Host.Wait(0.1f);
			}
			Assert.Contains(GooglePurchaseState.Purchased, reported);
			Assert.False(AndroidStoreManager.IsStore);

			// Restore shows its own message and the window closes when the store has answered.
			Host.Click(window, "restoreButton");
			Assert.Equal("リストア処理中です", PurchaseProcessWindow.Instance.GetComponentsInChildren<Text>(true).Single(t => t.name == "description").text);
			Assert.True(ProcessWindowOpensAndCloses(), "the restore window stays open");
		}

		[Fact]
		public void DesignPackShowsTheCurrentDesignsAndFetchesAMissingWallpaperBundle()
		{
			var title = Title(6);
			Host.Click(title, "designPackButon");
			var pack = Host.Child(title, "designPackWindow");
			Assert.True(pack.activeSelf);
			Assert.Equal("bg_1_normal_trump", Sprite(pack, "currentCardSprite").texture.name);

			// The bundle was never downloaded: it is fetched while the waiting window shows; offline
			// the error message opens, and closing it closes the design pack.
			Assert.NotNull(Object.FindObjectOfType<WaitingWindow>());
			Assert.True(Host.WaitUntil(() => NativeDialog.Last != null));
			Assert.Equal("通信エラー", NativeDialog.Last.title);
			NativeDialog.Last.Answer(AndroidDialogResult.CLOSED);
			Host.Wait(0.1f);
			Assert.False(pack.activeSelf);
			Assert.True(Object.FindObjectOfType<WaitingWindow>() == null, "the waiting window stays after the failed fetch");

			// Once downloaded, the wallpaper chosen in the selection window shows on return, unfetched.
			SaveManager.status.hasDownloadedBundle = true;
			Host.Click(title, "designPackButon");
			Host.Click(pack.GetComponent<DesignPackWindow>(), "backgroundButton");
			Host.Wait(0.1f);
			var window = Object.FindObjectOfType<WallpaperSelectionWindow>();
			Host.Click(window.GetComponentsInChildren<WallpaperItem>()[0], "selectButton");
			Host.Click(window, "backButton");
			Host.Wait(0.1f);
			Assert.True(window == null);
			Assert.Equal("bg_1_normal", Sprite(pack, "currentWallpaperSprite").texture.name);
			// The title music, from the sound bundle, is found after the wallpapers' loads.
			Assert.True(AudioManager.SharedInstance.IsPlaying(Keystore.bgm_title));
			Assert.Null(NativeDialog.Last);
			Assert.Null(Object.FindObjectOfType<WaitingWindow>());
		}

		// ---- helpers ----

		/// <summary>
		/// A first launch on the title, the remote settings settled (offline). The last test's app is
		/// ended before the prefs are cleared, since its teardown saves (StampWindow.OnDestroy).
		/// </summary>
		static TitleWindow Title(int seed, Action booted = null)
		{
			Engine.Reset();
			PlayerPrefs.DeleteAll();
			UnityEngine.Random.InitState(seed);
			Host.Start(booted);
			Host.WaitUntil(() => DatastoreManager.SharedInstance.Initialized && !NetworkController.SharedInstance.IsAnyConnect());
			NativeDialog.Open.Clear();
			return Object.FindObjectOfType<TitleWindow>();
		}

		/// <summary>Opens the design pack, lets its first (offline) bundle fetch fail and opens it again.</summary>
		static DesignPackWindow OpenPack(TitleWindow title)
		{
			Host.Click(title, "designPackButon");
			Assert.True(Host.WaitUntil(() => NativeDialog.Last != null));
			NativeDialog.Last.Answer(AndroidDialogResult.CLOSED);
			Host.Click(title, "designPackButon");
			return Host.Child(title, "designPackWindow").GetComponent<DesignPackWindow>();
		}

		static WallpaperItem[] Wallpapers(DesignPackWindow pack)
		{
			Host.Click(pack, "backgroundButton");
			Host.Wait(0.1f);
			return Object.FindObjectOfType<WallpaperSelectionWindow>().GetComponentsInChildren<WallpaperItem>();
		}

		static Button Card(CardWindow window, int n) { return Host.Child(window, "bg_" + n + "_normal_trump").GetComponent<Button>(); }

		static bool Framed(Button card) { return Host.Child(card.gameObject, "frame").activeSelf; }

		static bool Framed(WallpaperItem item) { return Host.Child(item, "frame").GetComponent<Image>().enabled; }

		static Sprite Sprite(Component owner, string image) { return Sprite(owner.gameObject, image); }
		static Sprite Sprite(GameObject owner, string image) { return Host.Child(owner, image).GetComponent<Image>().sprite; }

		/// <summary>The design data as saved.</summary>
		static Design Saved()
		{
			var design = new Design();
			PrefsSerialize.Load("savedata_design", design);
			return design;
		}

		/// <summary>A swipe on the wheel, the random numbers seeded just before it.</summary>
		static void Spin(Roulette roulette, int seed)
		{
			UnityEngine.Random.InitState(seed);
			IEndDragHandler wheel = roulette.GetComponentInChildren<ObservableEventTrigger>();
			wheel.OnEndDrag(new PointerEventData { delta = new Vector2(0, -40) });
		}

		/// <summary>Steps until the purchase process window has opened and closed again; false if it stays.</summary>
		static bool ProcessWindowOpensAndCloses()
		{
			bool opened = false;
			return Host.WaitUntil(() => (opened |= PurchaseProcessWindow.Instance != null) && PurchaseProcessWindow.Instance == null, 5);
		}
	}
}
