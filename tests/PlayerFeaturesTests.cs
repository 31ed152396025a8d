using System;
using System.Linq;
using Klondike;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Klondike.Tests
{
	public class PlayerFeaturesTests
	{
		[Fact]
		public void LoginBonusFollowsTheDailyStreak()
		{
			Fresh(1);
			var status = (Func<Status>)(() => SaveManager.status);

			// First launch: day 1 of week 1, one carrot.
			Assert.Equal(new[] { 1, 0 }, Login(null, 0));
			Assert.Equal(1, status().loginDays);
			Assert.Equal(1, status().loginWeeks);
			Assert.Equal(DateTime.Today, status().loginToday);
			// A second launch the same day gives nothing.
			Assert.Equal(new[] { 0, 0 }, Login(null, 0));
			Assert.Equal(1, status().loginDays);
			// The next day after day 3: day 4's carrot and diamond.
			Assert.Equal(new[] { 1, 1 }, Login(DateTime.Today.AddDays(-1), 3));
			Assert.Equal(4, status().loginDays);
			// Day 7 gives five carrots; the day after it starts week 2 at day 1.
			Assert.Equal(new[] { 5, 0 }, Login(DateTime.Today.AddDays(-1), 6));
			Assert.Equal(7, status().loginDays);
			Assert.Equal(new[] { 1, 0 }, Login(DateTime.Today.AddDays(-1), 7));
			Assert.Equal(1, status().loginDays);
			Assert.Equal(2, status().loginWeeks);
			// A gap of days restarts the streak at day 1 of week 1.
			Assert.Equal(new[] { 1, 0 }, Login(DateTime.Today.AddDays(-3), 5));
			Assert.Equal(1, status().loginDays);
			Assert.Equal(1, status().loginWeeks);
			Assert.Equal(-1, status().showedStamp);
		}

		[Fact]
		public void DueStampCardOpensAndItsCloseGivesAFreeRouletteWhosePrizeRaisesThatItem()
		{
			Fresh(2);
			Launch();
			Run(1.5f);
			var stamp = Object.FindObjectOfType<StampWindow>();
			Assert.NotNull(stamp);
			Assert.True(Host.Child(stamp, "canLoginDay1").activeSelf);
			Assert.False(Host.Child(stamp, "canLoginDay2").activeSelf);
			Assert.Equal(0, SaveManager.status.showedStamp);
			Assert.Equal(ItemRewardWindow.RewardTypes.Day1, Object.FindObjectOfType<ItemRewardWindow>().Reward);
			Assert.Null(Object.FindObjectOfType<ItemRoulette>());

			int carrots = SaveManager.status.Carrots.Value;
			var counts = ItemCounts();
			Host.Click(stamp, "closeButton");
			Run(0.1f);
			Assert.True(stamp == null);
			var roulette = Object.FindObjectOfType<ItemRoulette>();
			Assert.NotNull(roulette);
			var prize = SpinToTheEnd(roulette, 13);
			Run(2.2f);
			Assert.True(roulette == null);
			counts[(int)prize]++;
			Assert.Equal(counts, ItemCounts());
			Assert.Equal(carrots, SaveManager.status.Carrots.Value);
			// The count was saved.
			Launch();
			Assert.Equal(counts, ItemCounts());
		}

		[Fact]
		public void RouletteSpinCostsItsCarrotWhenItEndsAndReportsTheAreaUnderTheIndicator()
		{
			Fresh(3);
			Launch(() => SaveManager.status.Carrots.Value = 5);
			int carrots = SaveManager.status.Carrots.Value;
			var roulette = ItemRoulette.Create(Host.Prefabs["item_roulette"], Object.FindObjectOfType<TitleWindow>().transform, Vector3.zero, Vector3.one);
			ItemLotteryArea.PrizeType? reported = null;
			roulette.OnCloseAsObservable().Subscribe(p => reported = p);
			Engine.Step();
			Spin(roulette, 1);
			Run(2.5f);
			Assert.Equal(carrots, SaveManager.status.Carrots.Value);
			Run(0.6f);
			var prize = Stopped(roulette);
			Assert.Equal(carrots - 1, SaveManager.status.Carrots.Value);
			Assert.Null(reported);
			Run(2.2f);
			Assert.True(roulette == null);
			Assert.Equal(prize, reported);
		}

		[Fact]
		public void ItemsActOnTheTableOnceAGameAndTheirHelpSwitchesPages()
		{
			Fresh(4);
			Launch(() =>
			{
				SaveManager.status.NumberOfSearchItem.Value = 1;
				SaveManager.status.NumberOfAceToPileItem.Value = 1;
				SaveManager.status.NumberOfOneCardToPileItem.Value = 1;
			});
			var main = Play("normalButton", 4);
			CloseHowto();

			// Search: the face-down aces of the table and the stock show their marks; the count drops.
			var window = OpenItems(main);
			Host.Click(window, "searchButton");
			Run(0.5f);
			Assert.True(window == null);
			Assert.Equal(new[] { 0, 1, 1 }, ItemCounts());
			var tableau = main.table.AllCards();
			Assert.Contains(Cards(), v => Host.Child(v, "aceMark").activeSelf);
			Assert.All(Cards(), v => Assert.Equal(v.Data.Rank == 1 && v.IsBack && tableau.Contains(v.Data), Host.Child(v, "aceMark").activeSelf));
			Assert.Equal(main.table.HasAceCardOfStock(), Host.Child(main.uiTable.stock, "AceMark").activeSelf);

			// After one use the item buttons are off for the rest of the game.
			window = OpenItems(main);
			Assert.All(new[] { "searchButton", "aceToPileButton", "oneCardToPileButton" }, b => Assert.False(Host.Child(window, b).GetComponent<Button>().interactable));
			Host.Click(window, "aceToPileButton");
			Assert.Equal(new[] { 0, 1, 1 }, ItemCounts());
			Host.Click(window, "cancelButton");
			Run(0.5f);

			// A new game: with a count of zero nothing happens; ace-to-pile moves the aces to their foundations.
			main = NewDeal(main);
			window = OpenItems(main);
			Host.Click(window, "searchButton");
			Run(0.5f);
			Assert.True(window != null);
			Assert.False(SaveManager.status.isUsedItem);
			Assert.DoesNotContain(Cards(), v => Host.Child(v, "aceMark").activeSelf);
			Host.Click(window, "aceToPileButton");
			Run(1.5f);
			Assert.Equal(new[] { 0, 0, 1 }, ItemCounts());
			Assert.All(main.table.foundations, f => Assert.Equal(new[] { "1" + f.Suit }, f.m_cards.Select(c => c.Rank + "" + c.Suit)));
			Assert.All(Cards().Where(v => v.Data.Rank == 1), v => Assert.IsType<UIFoundationSpace>(v.transform.parent.GetComponent<UICardSpace>()));

			// Another game: one-card-to-pile flashes the table's front cards until one goes back onto the stock.
			main = NewDeal(main);
			window = OpenItems(main);
			Host.Click(window, "oneCardToPileButton");
			Run(0.5f);
			Assert.Equal(new[] { 0, 0, 0 }, ItemCounts());
			var front = main.table.FrontCards();
			Assert.All(Cards(), v => Assert.Equal(front.Contains(v.Data), v.IsFlashing));
			var card = Cards().First(v => v.Data == front.Last());
			Host.Drag(card, main.uiTable.stock);
			Run(1f);
			Assert.Contains(card.Data, main.table.stock.m_cards);
			Assert.DoesNotContain(card.Data, main.table.AllCards());
			Assert.False(main.table.stock.IsUsingOneCardToPileItem.Value);
			Assert.DoesNotContain(Cards(), v => v.IsFlashing);

			// The help window's three pages: the shown page's button is off and its picture shows.
			window = OpenItems(main);
			Host.Click(window, "helpButton");
			Engine.Step();
			var help = ItemDescriptionWindow.Instance;
			Assert.Equal("searchButton:searchItemSprite", Page(help));
			Host.Click(help, "aceToPileButton");
			Assert.Equal("aceToPileButton:allItemSprite", Page(help));
			Host.Click(help, "oneCardToPileButton");
			Assert.Equal("oneCardToPileButton:moveItemSprite", Page(help));
			Host.Click(help, "searchButton");
			Assert.Equal("searchButton:searchItemSprite", Page(help));
		}

		[Fact]
		public void AWatchedVideoOpensTheItemRouletteInPlayOrFromTheFreeDialogAndTheCarrotBonusAddsCarrots()
		{
			Fresh(5);
			Launch();
			var main = Play("normalButton", 5);
			CloseHowto();
			var timer = Timer.Find("ItemRouletteTimer");
			Assert.True(timer.IsStop);

			// The first game of the day offers the carrot bonus: its watched video adds the bonus carrots
			// and marks the day.
			var bonus = Object.FindObjectOfType<CarrotBonusDialog>();
			int carrots = SaveManager.status.Carrots.Value;
			Host.Click(bonus, "button_ok");
			Until(() => bonus == null);
			Assert.Equal(carrots + FixedNumber.bonusItemNum, SaveManager.status.Carrots.Value);
			Assert.Equal(DateTime.Today, SaveManager.status.carrotBonusDay);
			carrots = SaveManager.status.Carrots.Value;

			// The item window's roulette button plays a video; its end opens the free roulette and restarts the timer.
			var window = OpenItems(main);
			Host.Click(window, "rouletteButton");
			Until(() => Object.FindObjectOfType<ItemRoulette>() != null);
			var roulette = Object.FindObjectOfType<ItemRoulette>();
			Assert.False(timer.IsStop);
			var prize = SpinToTheEnd(roulette, 10);
			Run(2.6f);
			Assert.True(roulette == null);
			Assert.True(window == null);
			AssertPrizeOnTable(main, prize);
			Assert.InRange(timer.RecoveryTimeLeft.Value.TotalMinutes, 179, 180);
			Assert.Equal(carrots, SaveManager.status.Carrots.Value);

			// Next launch (how-to seen, the timer stopped) on a day whose bonus is unused: a game start offers the
			// free roulette for a video and no carrot bonus beside it; the roulette's video adds no carrots.
			Launch(() => SaveManager.status.carrotBonusDay = DateTime.Today.AddDays(-1));
			main = Play("normalButton", 6);
			Assert.Null(Object.FindObjectOfType<CarrotBonusDialog>());
			timer = Timer.Find("ItemRouletteTimer");
			Assert.True(HowtoWindow.Instance == null);
			var dialog = FreeItemRouletteDialog.Instance;
			Assert.True(dialog != null);
			// A second press before the end still opens one roulette, on the table.
			Host.Click(dialog, "okButton");
			Host.Click(dialog, "okButton");
			Until(() => Object.FindObjectOfType<ItemRoulette>() != null);
			roulette = Object.FindObjectsOfType<ItemRoulette>().Single();
			Assert.Same(main.uiTable.transform, roulette.transform.parent);
			Assert.False(timer.IsStop);
			prize = SpinToTheEnd(roulette, 19);
			Run(2.2f);
			Assert.True(roulette == null);
			Assert.True(dialog == null);
			AssertPrizeOnTable(main, prize);
			Assert.Equal(carrots, SaveManager.status.Carrots.Value);

			// A later game that day offers the bonus; closing it marks the day and adds nothing.
			main = NewDeal(main);
			bonus = Object.FindObjectOfType<CarrotBonusDialog>();
			Host.Click(bonus, "closeButton");
			Run(0.1f);
			Assert.True(bonus == null);
			Assert.Equal(carrots, SaveManager.status.Carrots.Value);
			Assert.Equal(DateTime.Today, SaveManager.status.carrotBonusDay);
			// Once the day is marked, the next game that day offers none.
			NewDeal(main);
			Assert.Null(Object.FindObjectOfType<CarrotBonusDialog>());
		}

		[Fact]
		public void SettingsStartFromTheSavedConfigAndWriteTheirChangesBack()
		{
			Fresh(6);
			PrefsSerialize.Save("savedata_config", new Config { se = 0.3f, bgm = 0.4f, voice = 0.5f, tap_move = false, auto_clear_if_normalized = true, auto_faceup_tableau = false });
			Launch();
			Host.Click(Object.FindObjectOfType<TitleWindow>(), "settingButton");
			Run(0.5f);
			var window = Object.FindObjectOfType<SettingWindow>();
			Func<string, Slider> slider = n => Host.Child(window, n).GetComponent<Slider>();
			Func<string, UISlideToggleButton> toggle = n => Host.Child(window, n).GetComponent<UISlideToggleButton>();
			Func<UISlideToggleButton, string> shown = t => t.value + ":" + Host.Child(t, "onButton").activeSelf + ":" + Host.Child(t, "offButton").activeSelf;
			Assert.Equal(new[] { 0.3f, 0.4f, 0.5f }, new[] { "seVolume", "bgmVolume", "voiceVolume" }.Select(n => slider(n).value));
			Assert.Equal(new[] { "False:False:True", "True:True:False", "False:False:True" }, new[] { "tapMoveToggle", "autoClearToggle", "autoFaceupToggle" }.Select(n => shown(toggle(n))));

			var bgm = Object.FindObjectOfType<AudioManager>().GetComponentsInChildren<AudioSource>().Single(a => a.name == "audio_object");
			Assert.Equal(0.4f * AudioManager.volume_bgm_default, bgm.volume, 3);
			slider("seVolume").value = 0.7f;
			slider("bgmVolume").value = 0.2f;
			slider("voiceVolume").value = 0.8f;
			Assert.Equal(0.2f * AudioManager.volume_bgm_default, bgm.volume, 3);
			Assert.Equal(0.8f, VoiceManager.SharedInstance._voiceVolume);
			// The toggles, changed after the last slider, save their own changes.
			foreach (var n in new[] { "tapMoveToggle", "autoClearToggle", "autoFaceupToggle" }) Host.Click(toggle(n).gameObject);
			Assert.Equal(new[] { "True:True:False", "False:False:True", "True:True:False" }, new[] { "tapMoveToggle", "autoClearToggle", "autoFaceupToggle" }.Select(n => shown(toggle(n))));

			// The next launch loads what the window wrote.
			Launch();
			var c = SaveManager.config;
			Assert.Equal(new object[] { 0.7f, 0.2f, 0.8f, true, false, true }, new object[] { c.se, c.bgm, c.voice, c.tap_move, c.auto_clear_if_normalized, c.auto_faceup_tableau });
		}

		[Fact]
		public void HowtoWindowPagesAndOpensOnceOnTheFirstPlayWithTheHardLevelsOwn()
		{
			Fresh(7);
			Launch();
			Host.Click(Object.FindObjectOfType<TitleWindow>(), "howtoButton");
			Engine.Step();
			var howto = HowtoWindow.Instance;
			Assert.StartsWith("help_window", howto.name);
			Func<string> page = () => Host.Child(howto, "labelPage").GetComponent<Text>().text + " prev " + Host.Child(howto, "buttonPrevPage").activeSelf + " next " + Host.Child(howto, "buttonNextPage").activeSelf;
			Func<string> text = () => Host.Child(howto, "labelDescription").GetComponent<Text>().text;
			Assert.Equal("1/3 prev False next True", page());
			var first = text();
			Host.Click(howto, "buttonNextPage");
			Assert.Equal("2/3 prev True next True", page());
			Assert.NotEqual(first, text());
			Host.Click(howto, "buttonNextPage");
			Assert.Equal("3/3 prev True next False", page());
			Host.Click(howto, "buttonPrevPage");
			Host.Click(howto, "buttonPrevPage");
			Assert.Equal("1/3 prev False next True", page());
			Assert.Equal(first, text());
			CloseHowto();
			Assert.True(howto == null);

			// The first play, on the hard level, opens the hard level's help; the next deal opens none.
			var main = Play("hardButton", 7);
			Assert.StartsWith("help_hardmode_window", HowtoWindow.Instance.name);
			CloseHowto();
			main = NewDeal(main);
			Assert.True(HowtoWindow.Instance == null);
			// The stock's help button on the hard level opens the hard level's own.
			Host.Click(main.uiTable.stock, "howtoButton");
			Engine.Step();
			Assert.StartsWith("help_hardmode_window", HowtoWindow.Instance.name);
		}

		[Fact]
		public void SerialCodesGiveTheirRewardsOnce()
		{
			Fresh(8);
			Launch();
			Assert.Equal("serial_code_success_dialog:人参30本とチケット3枚をもらいました:30:0", Serial("2098347564"));
			Assert.Equal("serial_code_success_dialog:人参30本とチケット5枚とダイヤ10個をもらいました:30:10", Serial("923471"));
			Assert.Equal("serial_code_success_dialog:ダイヤ10個をもらいました:0:10", Serial("846593"));
			Assert.Equal("serial_code_used_dialog:このシリアルコードは使用済みです:0:0", Serial("2098347564"));
			Assert.Equal("serial_code_fail_dialog:シリアルコードが正しくありません:0:0", Serial("1234567890"));
		}

		[Fact]
		public void DebugOptionsAddCarrotsAndClearAGameWhoseResultAndStatisticsShowIt()
		{
			Fresh(9);
			Launch(() =>
			{
				var d = SaveManager.playerData;
				d.playedGame = new[] { 6, 3, 0 };
				d.wonGame = new[] { 4, 1, 0 };
				d.shortestTime = new[] { 100f, 50f, 0f };
				d.longestTime = new[] { 300f, 70f, 0f };
				d.totalTime = new[] { 1000f, 200f, 0f };
				d.winWithoutUndo = new[] { 2, 0, 0 };
			});
			var main = Play("normalButton", 9);
			CloseHowto();
			Run(2f);
			int carrots = SaveManager.status.Carrots.Value;
			SROptions.Current.AddCarrot100();
			SROptions.Current.AddCarrot1000();
			Assert.Equal(carrots + 1100, SaveManager.status.Carrots.Value);

			// Clear: the clear state, its window, the table no longer saved; the window's tap opens the result.
			var result = Clear(main);
			Assert.Equal(1, SaveManager.status.clearCount);
			Assert.True(Host.Child(result, "newRecordSprite").activeSelf);
			Assert.False(Host.Child(result, "clearSprite").activeSelf);
			Assert.Equal(SaveManager.status.bestClearTime, SaveManager.status.currentClearTime);
			Assert.Equal(Formatter.FormatedStringAutoLang(SaveManager.status.currentClearTime), Host.Child(result, "clearTimeLabel").GetComponent<Text>().text);

			// Skipping the video on the normal level gives one carrot.
			carrots = SaveManager.status.Carrots.Value;
			Assert.Equal(ItemRewardWindow.RewardTypes.Normal, SkipVideo(result));
			Assert.Equal(carrots + FixedNumber.clearItemNum, SaveManager.status.Carrots.Value);

			// The title button; the statistics window shows what the won normal game added to the saved numbers.
			Host.Click(result, "titleButton");
			Until(() => Application.loadedLevelName == "title");
			Run(0.2f);
			Host.Click(Object.FindObjectOfType<TitleWindow>(), "statisticButton");
			Engine.Step();
			var stats = Object.FindObjectOfType<StatisticManager>();
			float played = SaveManager.playerData.shortestTime[0];
			Assert.InRange(played, 2f, 10f);
			Func<int, string> level = i => string.Join(" ", new[] { "played", "won", "shortestTime", "longestTime", "totalTime", "winWithoutUndo" }
				.Select(f => Host.Child(stats, f + i).GetComponent<Text>().text));
			Func<float, string> time = t => Formatter.FormatedString(t, Formatter.Language.English);
			Func<float, string> hours = t => Formatter.HoursFormatedString(t, Formatter.Language.English);
			Assert.Equal(string.Join(" ", "7 5", time(played), time(300), hours(1000 + played), "3"), level(0));
			Assert.Equal(string.Join(" ", "3 1", time(50), time(70), hours(200), "0"), level(1));
			Assert.Equal(string.Join(" ", "0 0 --:--.-- --:--.--", hours(0), "0"), level(2));
		}

		[Fact]
		public void ResultRewardsFollowTheLevelAndRetryDealsAgain()
		{
			Fresh(10);
			Launch();
			var main = Play("hardButton", 10);
			CloseHowto();

			// Hard: skipping gives one diamond.
			var result = Clear(main);
			int diamonds = SaveManager.status.Diamonds.Value;
			Assert.Equal(ItemRewardWindow.RewardTypes.Hard, SkipVideo(result));
			Assert.Equal(diamonds + FixedNumber.clearHardItemNum, SaveManager.status.Diamonds.Value);

			// Retry: the waiting window's start button loads the game at the same level; a slower clear is no record.
			Host.Click(result, "retryButton");
			Run(3.6f);
			Host.Click(Object.FindObjectOfType<WaitingWindow>().startButton);
			main = Ready(null);
			Assert.Equal(1, PlayerPrefs.GetInt("game_level"));
			result = Clear(main);
			Assert.False(Host.Child(result, "newRecordSprite").activeSelf);
			Assert.True(Host.Child(result, "clearSprite").activeSelf);

			// A watched video gives the larger reward: two diamonds.
			diamonds = SaveManager.status.Diamonds.Value;
			Host.Click(result, "watchButton");
			Until(() => Object.FindObjectOfType<ItemRewardWindow>() != null);
			Assert.False(Host.Child(result, "videoWindow").activeSelf);
			Assert.Equal(ItemRewardWindow.RewardTypes.AdditionalHard, Object.FindObjectOfType<ItemRewardWindow>().Reward);
			Assert.Equal(diamonds + FixedNumber.viewAdHardItemNum, SaveManager.status.Diamonds.Value);

			// Easy: skipping gives nothing and opens no reward window.
			Host.Click(result, "titleButton");
			Until(() => Application.loadedLevelName == "title");
			Run(0.2f);
			main = Play("easyButton", 11);
			Run(3f); // the easy deal's aces-to-sixes, three seconds on, waits for no one
			result = Clear(main);
			int carrots = SaveManager.status.Carrots.Value;
			diamonds = SaveManager.status.Diamonds.Value;
			Assert.Null(SkipVideo(result));
			Assert.Equal(new[] { carrots, diamonds }, new[] { SaveManager.status.Carrots.Value, SaveManager.status.Diamonds.Value });
		}

		// ---- helpers ----

		/// <summary>
		/// A new player: the last test's objects go first (their OnDestroy may save), then the saved data.
		/// </summary>
		static void Fresh(int seed)
		{
			Engine.Reset();
			PlayerPrefs.DeleteAll();
			Random.InitState(seed);
		}

		/// <summary>A launch of the app after the last login was on last (null: as saved) at day days; the carrots and diamonds it gave.</summary>
		static int[] Login(DateTime? last, int days)
		{
			int carrots = 0, diamonds = 0;
			Launch(() =>
			{
				if (last.HasValue)
				{
					SaveManager.status.loginToday = last.Value;
					SaveManager.status.loginDays = days;
				}
				carrots = SaveManager.status.Carrots.Value;
				diamonds = SaveManager.status.Diamonds.Value;
			});
			return new[] { SaveManager.status.Carrots.Value - carrots, SaveManager.status.Diamonds.Value - diamonds };
		}

		/// <summary>A fresh start of the app; LoginController decides a frame after the network is idle.</summary>
		static void Launch(Action booted = null)
		{
			Host.Start(booted);
			Assert.True(Host.WaitUntil(() => DatastoreManager.SharedInstance.Initialized && !NetworkController.SharedInstance.IsAnyConnect()));
			Engine.Step();
			Engine.Step();
		}

		/// <summary>
		/// On a fresh title, the serial button, the code and the check: the dialog shown with its text, and
		/// the carrots and diamonds gained.
		/// </summary>
		static string Serial(string code)
		{
			Launch();
			int carrots = SaveManager.status.Carrots.Value, diamonds = SaveManager.status.Diamonds.Value;
			var title = Object.FindObjectOfType<TitleWindow>();
			Host.Click(title, "serialButton");
			var dialog = Object.FindObjectOfType<SerialCodeDialog>();
			Host.Child(dialog, "input").GetComponent<InputField>().text = code;
			Host.Click(dialog, "checkButton");
			Engine.Step();
			Assert.True(dialog == null);
			var shown = title.transform.Children().Single(t => t.name.StartsWith("serial_code_"));
			var text = shown.GetComponentInChildren<Text>().text.Replace("\n", "");
			return shown.name.Replace("(Clone)", "") + ":" + text + ":" + (SaveManager.status.Carrots.Value - carrots) + ":" + (SaveManager.status.Diamonds.Value - diamonds);
		}

		/// <summary>The roulette's prize took effect on the table.</summary>
		static void AssertPrizeOnTable(Main main, ItemLotteryArea.PrizeType prize)
		{
			Assert.True(SaveManager.status.isUsedItem);
			var tableau = main.table.AllCards();
			switch (prize)
			{
				case ItemLotteryArea.PrizeType.Search:
					Assert.All(Cards().Where(v => v.Data.Rank == 1 && v.IsBack && tableau.Contains(v.Data)), v => Assert.True(Host.Child(v, "aceMark").activeSelf));
					Assert.Equal(main.table.HasAceCardOfStock(), Host.Child(main.uiTable.stock, "AceMark").activeSelf);
					break;
				case ItemLotteryArea.PrizeType.All:
					Assert.All(main.table.foundations, f => Assert.Equal(1, f.m_cards.Single().Rank));
					break;
				case ItemLotteryArea.PrizeType.Move:
					Assert.True(main.table.stock.IsUsingOneCardToPileItem.Value);
					break;
				default:
					Assert.Fail("no prize");
					break;
			}
		}

		/// <summary>SROptions' clear: the clear state and window; the window's tap loads the result scene.</summary>
		static ResultWindow Clear(Main main)
		{
			SROptions.Current.Clear();
			Run(0.5f);
			Assert.IsType<ClearState>(main.GetComponentsInChildren<GameState>().Single(s => s.enabled));
			Assert.False(PrefsSerialize.IsLoadable(Keystore.table_data));
			Host.Click(Object.FindObjectOfType<LLClearWindow>().coverButton);
			Until(() => Application.loadedLevelName == "result");
			Run(0.5f);
			var result = Object.FindObjectOfType<ResultWindow>();
			Assert.True(Host.Child(result, "videoWindow").activeSelf);
			return result;
		}

		/// <summary>The video offer's cancel button: the reward window it opens, if any.</summary>
		static ItemRewardWindow.RewardTypes? SkipVideo(ResultWindow result)
		{
			Host.Click(result, "cancelButton");
			Run(0.5f);
			Assert.False(Host.Child(result, "videoWindow").activeSelf);
			var window = Object.FindObjectOfType<ItemRewardWindow>();
			return window == null ? (ItemRewardWindow.RewardTypes?)null : window.Reward;
		}

		/// <summary>From the title: Start, the level, the waiting window's start button; the dealt game.</summary>
		static Main Play(string levelButton, int seed)
		{
			Host.Click(Object.FindObjectOfType<TitleWindow>(), "startButton");
			Host.Click(Object.FindObjectOfType<OptionWindow>(), levelButton);
			Run(3.6f);
			Random.InitState(seed);
			Host.Click(Object.FindObjectOfType<WaitingWindow>().startButton);
			return Ready(null);
		}

		/// <summary>Steps until a game routine other than old has dealt.</summary>
		static Main Ready(Main old)
		{
			Until(() => Host.Main != null && Host.Main != old && Host.Main.GameIsReady());
			Run(0.2f);
			return Host.Main;
		}

		/// <summary>The menu's reset button: a new deal.</summary>
		static Main NewDeal(Main main)
		{
			Host.Click(main.uiTable, "menuButton");
			Engine.Step();
			Host.Click(MenuWindow.Instance, "resetButton");
			return Ready(main);
		}

		static void CloseHowto()
		{
			Assert.NotNull(HowtoWindow.Instance);
			Host.Click(HowtoWindow.Instance, "closeButton");
			Run(0.4f);
		}

		static ItemWindow OpenItems(Main main)
		{
			Host.Click(main.uiTable, "itemButton");
			Engine.Step();
			return ItemWindow.Instance;
		}

		static UICard[] Cards() { return Object.FindObjectsOfType<UICard>(); }

		static string Page(ItemDescriptionWindow help)
		{
			var off = new[] { "searchButton", "aceToPileButton", "oneCardToPileButton" }.Single(b => !Host.Child(help, b).GetComponent<Button>().interactable);
			return off + ":" + Host.Child(help, "description").GetComponent<Image>().sprite.name;
		}

		// Frames of 1/20 s: the game runs on time, not on frame counts, and fewer frames keep the tests quick.
		const float Frame = 0.05f;

		static void Run(float seconds) { Engine.Run(seconds, Frame); }

		/// <summary>Steps frames (no real-time pacing) until done.</summary>
		static void Until(Func<bool> done, float seconds = 10f)
		{
			for (float t = 0; !done(); t += Frame)
			{
				Assert.True(t < seconds, "timed out");
				Engine.Step(Frame);
			}
		}

		static int[] ItemCounts()
		{
			var s = SaveManager.status;
			return new[] { s.NumberOfSearchItem.Value, s.NumberOfAceToPileItem.Value, s.NumberOfOneCardToPileItem.Value };
		}

		/// <summary>
		/// A swipe over the wheel, as the event system sends it. The seed picks the spin; those used
		/// stop the wheel on areas other than the first.
		/// </summary>
		static void Spin(ItemRoulette roulette, int seed)
		{
			Random.InitState(seed);
			var trigger = Host.Child(roulette, "roulette").GetComponent<ObservableEventTrigger>();
			var swipe = new PointerEventData { pressPosition = new Vector2(100, 0), position = new Vector2(0, 100), delta = new Vector2(-20, 20) };
			((IBeginDragHandler)trigger).OnBeginDrag(swipe);
			((IDragHandler)trigger).OnDrag(swipe);
			((IEndDragHandler)trigger).OnEndDrag(swipe);
		}

		/// <summary>
		/// The stopped wheel shows its prize effect; the prize of the lottery area whose collider is
		/// nearest the indicator, found from the transforms alone.
		/// </summary>
		static ItemLotteryArea.PrizeType Stopped(ItemRoulette roulette)
		{
			Assert.NotNull(Object.FindObjectOfType<RouletteEffectController>());
			var indicator = Host.Child(roulette, "indicator").transform.position;
			return roulette.GetComponentsInChildren<ItemLotteryArea>()
				.OrderBy(a => (a.GetComponentInChildren<BoxCollider2D>().transform.position - indicator).magnitude).First().prizeType;
		}

		static ItemLotteryArea.PrizeType SpinToTheEnd(ItemRoulette roulette, int seed)
		{
			Engine.Step();
			Spin(roulette, seed);
			Run(3.1f);
			return Stopped(roulette);
		}
	}
}
