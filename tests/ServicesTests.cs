/*
 * Tests that boot the game through Host and check its services: the weighted draw of ad networks
 * from the remote settings, banner switching on an error limit, interstitial cadence, a rewarded
 * video with the BGM muted, BGM changes on a wallpaper switch, sound-effect volume, localized
 * texts and time formats, the review reminder, and the push reminder definitions. Each test clears
 * PlayerPrefs and seeds Random before Boot, so the settings draws can be replayed in the test. The
 * log field gathers Unity log messages through OnLog. Tests clear it before the step they check,
 * then match lines with BannerShown or exact strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Klondike;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using BannerType = Klondike.DatastoreManager.BannerType;
using InterstitialType = Klondike.DatastoreManager.InterstitialType;

namespace Klondike.Tests
{
	/// <summary>
	/// Remote settings, ads, audio, texts, the review reminder and the reminders, each through
	/// the boot scene that Host.Start builds. The SDK stand-ins' log lines tell what an SDK was asked.
	/// </summary>
	public class ServicesTests : IDisposable
	{
		/// <summary>
		/// Unity log messages in arrival order, filled by OnLog; tests clear it so later assertions
		/// see only the steps that follow.
		/// </summary>
		readonly List<string> log = new List<string>();

		public ServicesTests()
		{
			Debug.unityLogger.logEnabled = false;
			// The handler is hooked per instance, because xunit builds a new instance for each
			// test, and Dispose unhooks it.
			Application.logMessageReceived += OnLog;
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			// Restores the language and platform that the text and video tests change, so later
			// tests start from English on Android.
			Application.systemLanguage = SystemLanguage.English;
			Application.platform = RuntimePlatform.Android;
		}

		void OnLog(string text, string stack, LogType type) { log.Add(text); }

		[Fact]
		public void OfflineSettingsChooseByWeightAndAnErrorLimitSwitchesTheBannerOnce()
		{
			PlayerPrefs.DeleteAll();
			// This seed drives every weighted draw the boot makes; the test reseeds with 14 below
			// to replay the same draws.
			Random.InitState(14);
			DatastoreManager ds = null;
			var banners = new List<BannerType>();
			var shownOnSwitch = new List<string>();
			Boot(() =>
			{
				ds = DatastoreManager.SharedInstance;
				// The frame the settings arrive the banner is set up; its first ad is not in yet.
				Assert.True(Host.WaitUntil(() => ds.Initialized));
				banners.Add(ds.bannerType);
				log.Clear();
				SendToAdg("ADGExceedErrorLimit");
				banners.Add(ds.bannerType);
				// Copies the log taken right after the first switch, to check that the new
				// network's banner showed at that moment.
				shownOnSwitch.AddRange(log);
				// A second error limit must leave the banner as it is, so banners ends with the
				// rerolled type twice.
				SendToAdg("ADGExceedErrorLimit");
				banners.Add(ds.bannerType);
			});
			// The settings are compared through their JsonUtility text, so every serialized field
			// must match the offline data.
			Assert.Equal(JsonUtility.ToJson(DatastoreJSON.CreateOfflineData()), JsonUtility.ToJson(ds.AdData));
			Assert.Equal(10, ds.InterstitialInterval);

			// The same seed drawn over the offline weights (10 for every network, so a draw in
			// 0..10n-1 falls on the network of its tenth): banner, rectangle, the interstitials one by
			// one, then the banner again among the other five.
			Random.InitState(14);
			// With n = 6, Random.Range(0, 60) gives 0..59, and a value of 37 divided by 10 picks
			// network 3.
			Func<int, int> draw = n => Random.Range(0, 10 * n) / 10;
			// The replay must draw in the boot's order: banner, rectangle, the interstitials, then
			// the reroll; one extra draw would shift every later value.
			var chosen = (BannerType)draw(6);
			Assert.Equal(BannerType.AdGeneration, chosen);
			Assert.Equal((DatastoreManager.RectangleType)draw(6), ds.rectangleType);
			var left = Enum.GetValues(typeof(InterstitialType)).Cast<InterstitialType>().ToList();
			var order = new List<InterstitialType>();
			// This is a draw without replacement: each pick removes its network, so with k left
			// the draw spans 0..10k-1.
			while (left.Count > 0)
			{
				int i = draw(left.Count);
				order.Add(left[i]);
				left.RemoveAt(i);
			}
			Assert.Equal(order, ds.interstitialTypes);
			// The reroll leaves out the failed network and indexes the rest in enum order.
			var rerolled = Enum.GetValues(typeof(BannerType)).Cast<BannerType>().Where(t => t != chosen).ElementAt(draw(5));
			Assert.Equal(new[] { chosen, rerolled, rerolled }, banners);
			Assert.Contains(shownOnSwitch, l => BannerShown(rerolled, l));

			// The ad the ADG SDK still delivers is not shown over the new network's banner.
			Host.Wait(0.5f);
			Assert.DoesNotContain(log, l => BannerShown(BannerType.AdGeneration, l));
			Assert.Equal(rerolled, ds.bannerType);
		}

		[Fact]
		public void GameStartShowsTheChosenBanner()
		{
			PlayerPrefs.DeleteAll();
			Random.InitState(2);
			Boot();
			var chosen = DatastoreManager.SharedInstance.bannerType;
			// The banner is hidden and the log cleared, so only the game scene's show calls are
			// checked.
			AdController.SharedInstance.HideBanner();
			log.Clear();

			SceneLoader.Load("game");
			Assert.True(Host.WaitUntil(() => Host.Main != null && Host.Main.GameIsReady()));

			Assert.Contains(log, l => BannerShown(chosen, l));
			Assert.DoesNotContain(log, l => Enum.GetValues(typeof(BannerType)).Cast<BannerType>().Any(t => t != chosen && BannerShown(t, l)));
		}

		[Fact]
		public void InterstitialOnEveryFifthMenuCallAndOnCloseAfterIt()
		{
			PlayerPrefs.DeleteAll();
			Random.InitState(1);
			// earlyAtOnce stays -1 unless read; it must be 1, so the callback ran before
			// ShowInterstatial returned.
			int early = 0, earlyAtOnce = -1;
			Boot(() =>
			{
				// Before the settings arrive no interstitial is loaded: the caller goes on at once.
				AdController.SharedInstance.ShowInterstatial(() => early++);
				earlyAtOnce = early;
			});
			Assert.Equal(1, earlyAtOnce);

			var closed = new List<string>();
			// Hooks every interstitial adapter in the scene; closed collects their class names in
			// close order.
			foreach (var ad in Object.FindObjectsOfType<InterstitialAdBase>())
			{
				var a = ad;
				a.OnClose += () => closed.Add(a.GetType().Name);
			}
			var title = Object.FindObjectOfType<TitleWindow>();
			// Each open and close of the how-to window is one menu call; closed stays empty for
			// calls 1 to 4 and gets one entry at call 5.
			for (int call = 1; call <= 5; call++)
			{
				Host.Click(title, "howtoButton");
				Host.Wait(0.5f);
				Host.Click(HowtoWindow.Instance, "closeButton");
				Host.Wait(0.5f);
				Assert.Equal(call < 5 ? 0 : 1, closed.Count);
			}
			var first = DatastoreManager.SharedInstance.interstitialTypes[0];
			// The ad shown comes from index 0 of the drawn order, matched to its adapter class
			// through Adapters.
			Assert.Equal(Adapters[first], closed[0]);

			int after = 0;
			// A direct call right after the fifth shows an ad, so the callback waits for its
			// close, about half a second later.
			AdController.SharedInstance.ShowInterstatial(() => after++);
			Assert.Equal(0, after);
			Host.Wait(0.5f);
			Assert.Equal(1, after);
			Assert.Equal(2, closed.Count);
			// The early callback was not run a second time.
			Assert.Equal(1, early);
		}

		[Fact]
		public void WatchedVideoCompletesOnceFromTheFirstProviderWithTheBgmMutedMeanwhile()
		{
			PlayerPrefs.DeleteAll();
			Random.InitState(4);
			// On iOS, Unity Ads starts with the iOS game ID.
			Application.platform = RuntimePlatform.IPhonePlayer;
			Boot();
			Assert.Contains("Unity Ads: Initialize unityads_ios", log);
			Assert.True(Host.WaitUntil(() => AudioManager.SharedInstance.IsPlaying(Keystore.bgm_title)));
			var bgm = Bgm();
			// The BGM volume before the video, to compare against once it ends.
			float full = bgm.source.volume;
			int completed = 0;
			AdController.SharedInstance.videoAd.CompletedAsObservable().Subscribe(_ => completed++);
			log.Clear();

			AdController.SharedInstance.ShowVideoAd();
			Host.Wait(1.5f);
			Assert.Equal(0, completed);
			// At 1.5 s the video is still playing and the BGM is near silent.
			Assert.True(bgm.source.volume < 0.01f);

			Host.Wait(3f);
			Assert.Equal(1, completed);
			// Offline maio_m 1, applovin_m 2, unityads_m 3: the lowest, maio, is asked first and shows.
			Assert.Equal(new[] { "maio: Show" }, log.Where(l => l == "maio: Show" || l.StartsWith("AppLovin: ShowRewarded") || l.StartsWith("Unity Ads: Show")));
			// UnityEngine.Object's bool conversion is true, so the same track survived the video
			// and is back at full volume.
			Assert.True(bgm);
			Assert.Equal(full, bgm.source.volume, 4);
		}

		[Fact]
		public void GameBgmFollowsTheWallpaperAfterTheOldFadesAndIsSkippedAtZeroVolume()
		{
			PlayerPrefs.DeleteAll();
			Random.InitState(5);
			Boot();
			Assert.True(Host.WaitUntil(() => AudioManager.SharedInstance.IsPlaying(Keystore.bgm_title)));
			var title = Bgm();
			float full = title.source.volume;
			Assert.True(full > 0);

			SaveManager.design.currentWallpaper.Value = "bg_6_normal";
			SceneLoader.Load("game");
			Host.Wait(0.3f);
			// At 0.3 s the title track is still the only one, part way through its fade.
			Assert.Same(title, Bgm());
			Assert.InRange(title.source.volume, 0.01f, full * 0.9f);
			Host.Wait(1.5f);
			// By about 1.8 s the title track object is destroyed, and the game track for bg_6
			// plays at the full volume.
			Assert.False(title);
			var game = Bgm();
			Assert.Equal(Keystore.bgm_play3, game.source.clip.name);
			Assert.Equal(full, game.source.volume, 4);

			// With the BGM volume at 0 the wallpaper change is skipped: same object, same clip,
			// same volume.
			SaveManager.config.bgm = 0f;
			SaveManager.design.currentWallpaper.Value = "bg_8_normal";
			SceneLoader.Load("game");
			Host.Wait(1.5f);
			Assert.Same(game, Bgm());
			Assert.Equal(Keystore.bgm_play3, game.source.clip.name);
			Assert.Equal(full, game.source.volume, 4);
		}

		[Fact]
		public void SoundEffectsPlayAtTheConfigVolume()
		{
			PlayerPrefs.DeleteAll();
			Random.InitState(6);
			Boot();
			var title = Object.FindObjectOfType<TitleWindow>();
			Host.Click(title, "settingButton");
			Host.Wait(0.2f);
			var settings = Object.FindObjectOfType<SettingWindow>();
			// The first se_button one-shot is the settings click at the starting 0.9; the how-to
			// click after this change plays at 0.4.
			Host.Child(settings, "seVolume").GetComponent<Slider>().value = 0.4f;
			Host.Click(settings, "closeButton");
			Host.Wait(1.2f);
			Host.Click(title, "howtoButton");
			Host.Wait(0.2f);

			var enter = AudioManager.SharedInstance.GetComponentsInChildren<AudioEffectObject>().Single(e => e.name == "aeo_" + Keystore.se_button);
			// Volumes are rounded to three places so float error does not fail the comparison.
			Assert.Equal(new[] { 0.9f, 0.4f }, enter.source.playedOneShots.Select(p => (float)Math.Round(p.Value, 3)));
			Assert.All(enter.source.playedOneShots, p => Assert.Equal(Keystore.se_button, p.Key.name));
		}

		[Fact]
		public void TextsFollowTheSystemLanguageAndTimesFormat()
		{
			PlayerPrefs.DeleteAll();
			Random.InitState(7);
			Boot();
			var localize = Localize.SharedInstance;

			// GetText reads the system language on each call, so switching it between calls
			// changes the result.
			Application.systemLanguage = SystemLanguage.Japanese;
			Assert.Equal("評価する", localize.GetText("ReviewReminder_Rate"));
			Application.systemLanguage = SystemLanguage.English;
			Assert.Equal("Rate now", localize.GetText("ReviewReminder_Rate"));

			// 1 h 2 min 3.25 s
			Assert.Equal("62:03.25", Formatter.FormatedString(3723.25f, Formatter.Language.English));
			Assert.Equal("62:03", Formatter.FormatedStringWithoutMilisec(3723.25f, Formatter.Language.English));
			Assert.Equal("01:02:03.25", Formatter.HoursFormatedString(3723.25f, Formatter.Language.English));
		}

		[Fact]
		public void ReviewReminderOpensOnTheFourthResultAndNeverStopsItForGood()
		{
			PlayerPrefs.DeleteAll();
			Random.InitState(8);
			Boot(); // the boot's reminder: key "result", remindMePer 3
			// Result screens 1 to 3 open no dialog; the fourth opens it.
			for (int result = 1; result <= 3; result++)
				Assert.Null(Result());
			var dialog = Result();
			Assert.NotNull(dialog);
			Assert.Equal("Enjoying Solitaire?", dialog.title);
			Assert.False(VideoWindowShown());

			dialog.Answer(AndroidDialogResult.DECLINED); // Never
			// Declining closes the dialog and opens the video window; no later result brings the
			// dialog back.
			Assert.True(VideoWindowShown());
			for (int result = 1; result <= 4; result++)
				Assert.Null(Result());

			// PlayerPrefs is not cleared before this boot, so the stored answer carries over into
			// the restart.
			Boot(); // the app started again
			for (int result = 1; result <= 4; result++)
				Assert.Null(Result());
		}

		[Fact]
		public void LocalPushNotificationsGiveFiveRemindersWithTheirDelaysAndTexts()
		{
			PlayerPrefs.DeleteAll();
			Random.InitState(9);
			Boot();
			// A day is 86400 s; the first reminder comes at 85800 s, ten minutes short of a day.
			const int day = 24 * 60 * 60;
			var expected = new[]
			{
				Tuple.Create(day - 600, "A new deal is waiting for you. Come and play a round!"),
				Tuple.Create(2 * day, "The cards miss you. How about a quick game?"),
				Tuple.Create(3 * day, "Can you beat your best time today?"),
				Tuple.Create(4 * day, "Your table is ready whenever you are."),
				Tuple.Create(5 * day, "It has been a while! Drop by for a relaxing game of Solitaire."),
			};
			// Tuples compare by value, so the order, delays and texts must all match exactly.
			Assert.Equal(expected, LocalPushNotificationController.ReadDefinitions().Select(d => Tuple.Create(d.delaySeconds, d.message)));
		}

		// ---- helpers ----

		/// <summary>
		/// A fresh start of the app, on until the remote settings are in (BootScene may open the title
		/// before DatastoreManager has asked for them).
		/// </summary>
		static void Boot(Action booted = null)
		{
			Host.Start(booted);
			// The second condition waits until no network request is open, so no request is still
			// pending when the test goes on.
			Assert.True(Host.WaitUntil(() => DatastoreManager.SharedInstance.Initialized && !NetworkController.SharedInstance.IsAnyConnect()));
		}

		/// <summary>
		/// Keys are interstitial networks and values the class names the close handlers read
		/// through GetType().Name.
		/// </summary>
		static readonly Dictionary<InterstitialType, string> Adapters = new Dictionary<InterstitialType, string>
		{
			{ InterstitialType.AdGeneration, "AdGenInterstitial" }, { InterstitialType.AdMob, "AdMobInterstitial" },
			{ InterstitialType.Adx, "AdxInterstitial" }, { InterstitialType.FacebookAudienceNetwork, "FacebookAudienceNetworkInterstitial" },
			{ InterstitialType.IMobile, "IMobileInterstitial" }, { InterstitialType.Nend, "NendFullBoardController" },
			{ InterstitialType.Applovin, "AppLovinInterstitial" },
		};

		/// <summary>Whether the log line is the SDK stand-in showing that network's bottom banner.</summary>
		static bool BannerShown(BannerType type, string l)
		{
			switch (type)
			{
				case BannerType.AdGeneration: return l.StartsWith("ADGUnitySDK: showADG");
				case BannerType.AdMob: return l == "AdMob: Show YOUR_ADMOB_BANNER_UNIT_ID";
				case BannerType.Adx: return l == "AdMob: Show YOUR_ADX_BANNER_UNIT_ID";
				case BannerType.FacebookAudienceNetwork: return l.StartsWith("Audience Network: Show YOUR_FAN_BANNER_PLACEMENT_ID");
				// && binds tighter than ||, so either an i-mobile show at BOTTOM or a view set
				// visible True counts.
				case BannerType.IMobile: return l.StartsWith("i-mobile: show") && l.Contains("BOTTOM") || l.StartsWith("i-mobile: view") && l.EndsWith("visible True");
				// The default branch takes every type not listed above, among them Nend.
				default: return l.StartsWith("nend: banner") && l.EndsWith(" Show");
			}
		}

		/// <summary>A message from the ADG SDK to the object its banner slot names.</summary>
		static void SendToAdg(string message) { GameObject.Find(ADGUnitySDK.MessageObjName).SendMessage(message, "ERROR LIMIT"); }

		/// <summary>The one BGM track playing.</summary>
		static AudioObject Bgm() { return AudioManager.SharedInstance.GetComponentsInChildren<AudioObject>().Single(); }

		/// <summary>A game's result screen; returns the rate-us dialog it opened, or null.</summary>
		static NativeDialog Result()
		{
			SceneLoader.Load("result");
			Host.Wait(0.5f);
			// SingleOrDefault gives null when no rate-us popup is open and throws if more than one
			// is.
			return NativeDialog.Open.OfType<AndroidRateUsPopUp>().SingleOrDefault();
		}

		/// <summary>
		/// Reads activeSelf of the child named videoWindow under the scene's ResultWindow.
		/// </summary>
		static bool VideoWindowShown() { return Host.Child(Object.FindObjectOfType<ResultWindow>(), "videoWindow").activeSelf; }
	}
}
