/*
 * Plays whole games through the scene host: each test boots the program with Host.Start and
 * reaches the game scene either by a fresh deal (NewGame) or by resuming a saved table laid out
 * card by card (Resume). It then taps, drags, clicks buttons and presses keys, while Host.Wait and
 * Until run frames of game time. Results are checked twice: on the model through Snap and Names,
 * which print every space's cards and faces, and on the views through AssertViews. PlayerPrefs,
 * Screen, the random seed and the host are process-wide, and every test passes through NewGame,
 * which wipes the prefs and the saved table before booting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Klondike.Tests
{
	/// <summary>
	/// The game scene as the program joins it (GameScene, Main, PlayView and the states), driven
	/// through the host's scenes, prefabs and input.
	/// </summary>
	public class GameSceneTests
	{
		// ---- the tests ----

		[Fact]
		public void NewGameDealsOneToSevenCardsAColumnWithTopsUpAndLeavesTwentyFourInTheStock()
		{
			// With play false NewGame stops at the deal, so the first state can be seen as
			// DealState before frames run on to PlayState.
			var main = NewGame(0, 3, false);
			Assert.IsType<DealState>(State(main));
			Until(() => State(main) is PlayState);

			var t = main.table;
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, t.tableaus.Select(c => c.m_cards.Count));
			// For each column, the face-up flags must be false for every card but the last, so
			// only the top card of each column is turned up; the columns hold 1+2+…+7 = 28 cards,
			// and the stock holds the other 24.
			Assert.All(t.tableaus, c => Assert.Equal(c.m_cards.Select((x, i) => i == c.m_cards.Count - 1), c.m_cards.Select(x => x.State == Card.STATE.FRONT)));
			Assert.Equal(24, t.stock.m_cards.Count);
			Assert.All(t.stock.m_cards, c => Assert.Equal(Card.STATE.BACK, c.State));
			Assert.Equal(52, t.LoadAllCard().Select(c => c.ID).Distinct().Count());
			Host.Wait(0.5f);
			AssertViews(main);
		}

		[Fact]
		public void StockTapDrawsTheNextCardToTheWasteAndAPassThroughTheStockTurnsItBack()
		{
			var main = NewGame(0, 4);
			var stock = main.table.stock;
			var next = stock.m_cards.First();

			// Host.Click presses the stock view's buttonSprite child; the drawn card's view must
			// lie right of the stock, more than one card width along x, while the undrawn cards
			// stay at x 0.
			Host.Click(main.uiTable.stock, "buttonSprite");
			Host.Wait(0.4f);
			Assert.Same(next, stock.GetTop());
			Assert.False(V(next).IsBack);
			Assert.True(V(next).transform.localPosition.x > main.uiTable.CardSize.x, "the drawn card lies on the waste");
			Assert.All(stock.m_cards.Skip(1), c => Assert.Equal(0f, V(c).transform.localPosition.x));

			// 23 more taps draw the other cards, 24 in all, leaving every stock card face up; the
			// next tap takes the pull past the end, so GetTop is null and every view returns to x
			// 0.
			for (int i = 1; i < 24; i++) Host.Click(main.uiTable.stock, "buttonSprite");
			Host.Wait(0.4f);
			Assert.All(stock.m_cards, c => Assert.Equal(Card.STATE.FRONT, c.State));
			Host.Click(main.uiTable.stock, "buttonSprite");
			Host.Wait(0.4f);
			Assert.Null(stock.GetTop());
			Assert.All(stock.m_cards, c => Assert.Equal(0f, V(c).transform.localPosition.x));
			AssertViews(main);
		}

		[Fact]
		public void TapMovesACardToAFoundationBeforeAColumnAndTurnsUpTheCardItUncovers()
		{
			// H2 could go onto the heart foundation or onto C3, and the foundation wins; the S9 it
			// uncovers becomes S9 without the dash, that is face up, and H2's view sits at (0, 0,
			// -1) as the second card on the foundation.
			var main = Resume(0, 0f, TableA);
			var t = main.table;

			Host.Tap(V(Find(t, "H2")));
			Host.Wait(0.5f);
			Assert.Equal("HA H2", Names(t.foundations[1]));
			Assert.Equal("S9", Names(t.tableaus[0]));
			Assert.Equal("C3", Names(t.tableaus[1]));
			Assert.Equal(new Vector3(0, 0, -1), V(Find(t, "H2")).transform.localPosition);
			AssertViews(main);

			// C5 has nowhere to go, so tapping it must leave every space unchanged.
			string before = Snap(t);
			Host.Tap(V(Find(t, "C5")));
			Host.Wait(0.5f);
			Assert.Equal(before, Snap(t));
			AssertViews(main);
		}

		[Fact]
		public void DragMovesARunOntoAColumnThatTakesItAndSendsARefusedDropBack()
		{
			// H3 on tableaus[5] is needed only at the end of this test, where it is sent onto the
			// heart foundation above H2.
			var main = Resume(0, 0f, t => { TableA(t); Put(t, t.tableaus[5], "H3"); });
			var t = main.table;

			// On a smaller screen the pointer's pixels are not world units; the drop still finds the column.
			Screen.width = 720;
			Screen.height = 1280;
			// The restore sits in finally because Screen is static: a failed drag would otherwise
			// leave the smaller screen for every later test.
			try { Host.Drag(V(Find(t, "H4")), View(t.tableaus[4])); }
			finally { Screen.width = 1080; Screen.height = 1920; }
			Host.Wait(0.5f);
			Assert.Equal("-C10 S5 H4 S3", Names(t.tableaus[4]));
			// H4 takes S3 with it, and the D10 left behind is now shown without a dash, so the
			// move also turned it face up.
			Assert.Equal("D10", Names(t.tableaus[3]));
			AssertViews(main);

			string before = Snap(t);
			// C5 fits on no column: the drop on C3's column is refused, the model is unchanged and
			// the view goes back to the local position it had before the drag.
			var c5 = V(Find(t, "C5"));
			var home = c5.transform.localPosition;
			Host.Drag(c5, View(t.tableaus[1]));
			Host.Wait(0.5f);
			Assert.Equal(before, Snap(t));
			Assert.Equal(home, c5.transform.localPosition);
			AssertViews(main);

			// The two under the three on its foundation does not drag; with the three taken back, it does.
			Host.Tap(V(Find(t, "H2")));
			Host.Wait(0.5f);
			Host.Tap(V(Find(t, "H3")));
			Host.Wait(0.5f);
			var two = V(Find(t, "H2"));
			Host.Drag(two, View(t.tableaus[1]));
			Host.Wait(0.5f);
			Assert.Equal("HA H2 H3", Names(t.foundations[1]));
			// The undo takes back the last move, H3 onto its foundation, so H2 is on top again
			// when the same view is dragged once more.
			Host.Click(main.uiTable, "undoButton");
			Host.Wait(0.5f);
			Host.Drag(two, View(t.tableaus[1]));
			Host.Wait(0.5f);
			Assert.Equal("C3 H2", Names(t.tableaus[1]));
		}

		[Fact]
		public void UndoButtonAndBackKeyStepBackADrawAMoveAndItsTurnUp()
		{
			var main = Resume(0, 0f, TableA);
			var t = main.table;
			// Three snapshots: at the start, after the move (which also turns up S9) and after a
			// draw. One undo press removes only the draw; one Escape press then removes both the
			// move and its turn-up, which are separate history entries, leaving the history empty.
			string start = Snap(t);
			Host.Tap(V(Find(t, "H2")));
			Host.Wait(0.5f);
			string moved = Snap(t);
			var drawn = t.stock.m_cards.First();
			Host.Click(main.uiTable.stock, "buttonSprite");
			Host.Wait(0.4f);

			Host.Click(main.uiTable, "undoButton");
			Host.Wait(0.4f);
			Assert.Equal(moved, Snap(t));
			// The undone draw also puts the card's view back on the stock at x 0.
			Assert.Equal(0f, V(drawn).transform.localPosition.x);

			Engine.PressKey(KeyCode.Escape);
			Host.Wait(0.5f);
			Assert.Equal(start, Snap(t));
			Assert.Empty(t.mHistory);
			AssertViews(main);
		}

		[Fact]
		public void HardLevelTurnsTheUndoButtonOff()
		{
			// Level 1 is the hard level here: the draw stays in place after the undo press, and
			// the undo button is made non-interactable.
			var main = Resume(1, 0f, TableA);
			Host.Click(main.uiTable.stock, "buttonSprite");
			Host.Wait(0.4f);
			string drawn = Snap(main.table);

			Host.Click(main.uiTable, "undoButton");
			Host.Wait(0.4f);
			Assert.False(Host.Child(main.uiTable, "undoButton").GetComponent<UnityEngine.UI.Button>().interactable);
			Assert.Equal(drawn, Snap(main.table));
		}

		[Fact]
		public void EasyLevelSendsTheAcesToSixesToTheFoundationsThreeSecondsAfterTheDeal()
		{
			// Level 2 is the easy level. Right after the deal the foundations are empty; three
			// seconds later each must hold ranks 1 to 6 in order. Each rank is mapped to 0 when
			// the suit differs from the foundation's, so a card in the wrong foundation breaks the
			// match.
			var main = NewGame(2, 5);
			Assert.All(main.table.foundations, f => Assert.Empty(f.m_cards));

			Host.Wait(3f);
			var t = main.table;
			Assert.All(t.foundations, f => Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, f.m_cards.Select(c => f.Suit == c.Suit ? c.Rank : 0)));
			// No card of rank 6 or below remains in the stock or anywhere on the table, and every
			// column that still has cards shows its top face up.
			Assert.DoesNotContain(t.stock.m_cards.Concat(t.AllCards()), c => c.Rank <= 6);
			Assert.All(t.tableaus.Where(c => c.Top != null), c => Assert.Equal(Card.STATE.FRONT, c.Top.State));
			Host.Wait(0.5f);
			AssertViews(main);
		}

		[Fact]
		public void TableInOrderFinishesItselfAndTheClearIsCountedTimedAndLeadsToTheResult()
		{
			// All 52 cards lie in four columns, king at the bottom and ace on top, so the stock is
			// empty and each top card can go straight to its foundation; the clock is saved at 100
			// seconds.
			var main = Resume(1, 100f, t =>
			{
				Put(t, t.tableaus[0], "SK SQ SJ S10 S9 S8 S7 S6 S5 S4 S3 S2 SA");
				Put(t, t.tableaus[1], "HK HQ HJ H10 H9 H8 H7 H6 H5 H4 H3 H2 HA");
				Put(t, t.tableaus[2], "CK CQ CJ C10 C9 C8 C7 C6 C5 C4 C3 C2 CA");
				Put(t, t.tableaus[3], "DK DQ DJ D10 D9 D8 D7 D6 D5 D4 D3 D2 DA");
			});
			Host.Wait(0.5f);
			// A single tap on SA is enough, since the game then finishes the rest by itself; up to
			// 20 seconds of frames are allowed for that.
			Host.Tap(V(Find(main.table, "SA")));
			Until(() => State(main) is ClearState, 20f);
			Host.Wait(0.1f);

			float time = main.GetElapsedTime();
			// The clock resumes from the saved 100 seconds, and the frames run since then add at
			// least the 0.5 waited.
			Assert.InRange(time, 100.5f, 101f);
			Assert.All(main.table.foundations, f => Assert.Equal(13, f.m_cards.Count));
			Assert.Equal(1, SaveManager.status.clearCount);
			Assert.Equal(time, SaveManager.status.bestClearTime);
			var stats = SaveManager.playerData;
			// The stats arrays are indexed by level, so index 1 is the hard game played here; the
			// prefs were wiped by NewGame, so this is the first game and the first win on record.
			Assert.Equal(new[] { 0, 1, 0 }, stats.playedGame);
			Assert.Equal(new[] { 0, 1, 0 }, stats.wonGame);
			Assert.Equal(time, stats.shortestTime[1], 2);
			// The finished game's saved table is deleted, so the next start cannot resume it.
			Assert.False(PrefsSerialize.IsLoadable(Keystore.table_data));

			var window = Object.FindObjectOfType<LLClearWindow>();
			Assert.NotNull(window);
			Host.Click(window.coverButton);
			Until(() => Application.loadedLevelName == "result");
		}

		[Fact]
		public void PauseSavesTheTableAndAFreshStartResumesItCardForCardWithHistoryAndTime()
		{
			var main = Resume(0, 0f, TableA);
			Host.Tap(V(Find(main.table, "H2")));
			Host.Click(main.uiTable.stock, "buttonSprite");
			Host.Click(main.uiTable.stock, "buttonSprite");
			// Two seconds of play build up time before the pause saves the table, history and
			// clock; Host.Start then boots the program anew from that save.
			Host.Wait(2f);
			Engine.Pause(true);
			string table = Snap(main.table);
			string history = string.Join(" ", main.table.mHistory.Select(p => p.GetType().Name));
			float time = main.table.time;
			var second = main.table.stock.GetTop();

			Host.Start();
			Assert.Equal("game", Application.loadedLevelName);
			Until(() => Host.Main != null && State(Host.Main) is PlayState);
			main = Host.Main;
			Assert.Equal(table, Snap(main.table));
			// Tapping H2 recorded both the move and the turn-up of S9, followed by two stock
			// pulls: four entries in that order.
			Assert.Equal("MoveCardProcess TableauTurnUpProcess StockPullProcess StockPullProcess", history);
			Assert.Equal(history, string.Join(" ", main.table.mHistory.Select(p => p.GetType().Name)));
			// The resumed clock goes on from the saved value, gaining at most half a second during
			// the frames needed to reach PlayState.
			Assert.InRange(main.GetElapsedTime(), time, time + 0.5f);
			Assert.True(time > 1.9f);
			AssertViews(main);

			// Undo removes the second pull, turning that card face down again and leaving three
			// entries in the history.
			Host.Click(main.uiTable, "undoButton");
			Host.Wait(0.4f);
			Assert.Equal(Card.STATE.BACK, Find(main.table, second.ToString()).State);
			Assert.Equal(3, main.table.mHistory.Count);
		}

		[Fact]
		public void MenuTitleSavesTheTableAndLeavesAndTheNextStartOpensTheTitle()
		{
			var main = Resume(0, 0f, TableA);
			Host.Tap(V(Find(main.table, "H2")));
			Host.Wait(0.5f);
			string table = Snap(main.table);

			// The title button is found on MenuWindow.Instance, which the menu button opens;
			// loading the save into a fresh Playtable shows that the table was written before the
			// scene changed.
			Host.Click(main.uiTable, "menuButton");
			Host.Wait(0.4f);
			Host.Click(MenuWindow.Instance, "titleButton");
			Until(() => Application.loadedLevelName == "title");
			Host.Wait(0.1f);
			var saved = new Playtable();
			Assert.True(PrefsSerialize.Load(Keystore.table_data, saved));
			Assert.Equal(table, Snap(saved));

			Host.Start();
			Assert.Equal("title", Application.loadedLevelName);
		}

		[Fact]
		public void MenuResetDealsANewTableAndCountsARetry()
		{
			// retryCount is read before the reset, because the reset adds one to it.
			var main = NewGame(0, 6);
			int retries = SaveManager.status.retryCount;
			string table = Snap(main.table);

			Host.Click(main.uiTable, "menuButton");
			Host.Wait(0.4f);
			Host.Click(MenuWindow.Instance, "resetButton");
			Until(() => Host.Main != null && Host.Main != main && State(Host.Main) is PlayState);

			// A destroyed object compares equal to null, so this shows the reset destroyed the old
			// Main and built a new one.
			Assert.True(main == null, "the old game is gone");
			Assert.Equal(retries + 1, SaveManager.status.retryCount);
			// The prefs were wiped by NewGame, so exactly one played game at level 0 is on record
			// after the reset.
			Assert.Equal(1, SaveManager.playerData.playedGame[0]);
			Assert.Equal(24, Host.Main.table.stock.m_cards.Count);
			Assert.NotEqual(table, Snap(Host.Main.table));
			Host.Wait(0.5f);
			// A single PlayView shows that the old game's views did not survive alongside the new
			// ones.
			Assert.Single(Object.FindObjectsOfType<PlayView>());
			AssertViews(Host.Main);
		}

		[Fact]
		public void MenuStopsTheClockUntilClosedAndItsPressesArePacedForInterstitials()
		{
			var main = Resume(0, 0f, TableA);
			int shown = 0;
			// Each interstitial's OnClose raises shown, so the count grows once for every
			// interstitial shown and closed.
			foreach (var ad in Object.FindObjectsOfType<InterstitialAdBase>()) ad.OnClose += () => shown++;
			var interval = DatastoreManager.SharedInstance.InterstitialInterval;
			// The loop below presses the menu button interval + 2 times, so the interval is
			// bounded first.
			Assert.InRange(interval, 2, 30);

			Host.Click(main.uiTable, "menuButton");
			Host.Wait(0.5f);
			// While the menu is open the clock stands still; after it closes, 1.3 seconds of
			// frames must add between 0.9 and 1.1 seconds.
			float stopped = main.GetElapsedTime();
			Host.Wait(1f);
			Assert.Equal(stopped, main.GetElapsedTime());
			Assert.Equal(0, shown);
			Host.Click(MenuWindow.Instance, "closeButton");
			Host.Wait(1.3f);
			Assert.InRange(main.GetElapsedTime(), stopped + 0.9f, stopped + 1.1f);

			// The second press shows the first interstitial; then one each time interval presses were counted.
			var counts = new List<int>();
			for (int press = 2; press <= interval + 3; press++)
			{
				Host.Click(main.uiTable, "menuButton");
				Host.Wait(0.1f);
				counts.Add(shown);
			}
			// With an interval of 3, presses 2 to 6 are counted and the expected counts are 1, 1,
			// 1, 1, 2: press 2 shows the first interstitial and press 6 (2 + interval + 1) shows
			// the second.
			var expected = Enumerable.Range(2, interval + 2).Select(p => p < 2 + interval + 1 ? 1 : 2).ToList();
			Assert.Equal(expected, counts);
		}

		// ---- helpers ----

		/// <summary>
		/// A first launch boots into the title; the level is set and "game" loaded as OptionWindow does. The seed is
		/// set just before the load, so the deal does not hang on how many frames the boot took.
		/// </summary>
		static Main NewGame(int level, int seed, bool play = true)
		{
			// Deleting all prefs first clears what earlier tests in this process left, including
			// the how-to flag and the stats.
			PlayerPrefs.DeleteAll();
			Host.Start();
			PlayerPrefs.SetInt("game_level", level);
			// With no saved table, the game scene has nothing to resume and deals a new game.
			PrefsSerialize.Delete(Keystore.table_data);
			UnityEngine.Random.InitState(seed);
			SceneLoader.Load("game");
			Until(() => Host.Main != null);
			if (play) Until(() => State(Host.Main) is PlayState);
			return Host.Main;
		}

		/// <summary>
		/// A game of that level started and paused as a player does (the game saves its table and game data),
		/// its saved table then replaced by one arranged through the model's own API, so that the start boots
		/// into the game scene and the view is built from it.
		/// </summary>
		static Main Resume(int level, float time, Action<Playtable> arrange)
		{
			// The arranged table gets its own generated deck; every card that arrange did not
			// place goes to the stock in deck order, so each of the 52 cards appears exactly once.
			var table = new Playtable { deck = new KlondikeDeckGenerator().Generate(), time = time };
			arrange(table);
			var placed = table.LoadAllCard();
			table.stock.Set(table.deck.All.Where(c => !placed.Contains(c)));
			// The pause has to come before the Save: pausing writes the running game's table, and
			// the Save that follows replaces it with the arranged one.
			NewGame(level, 1);
			Engine.Pause(true);
			PrefsSerialize.Save(Keystore.table_data, table);
			// Not a first play: no how-to window (and none of its interstitials).
			PlayerPrefs.SetString(Constants.ShowedFristHowToPlayKey, "true");
			// The seed is set again just before the start, so the resumed game begins from the
			// same random state in every run.
			UnityEngine.Random.InitState(1);
			Host.Start();
			Assert.Equal("game", Application.loadedLevelName);
			Until(() => Host.Main != null && State(Host.Main) is PlayState);
			return Host.Main;
		}

		/// <summary>H2 can go to the heart foundation or onto C3 or S3; C5 cannot move; H4-S3 fits on S5.</summary>
		static void TableA(Playtable t)
		{
			// Foundation 1 is the heart foundation, as CardRulesTests checks; every card not named
			// here ends up in the stock.
			Put(t, t.foundations[1], "HA");
			Put(t, t.tableaus[0], "-S9 H2");
			Put(t, t.tableaus[1], "C3");
			Put(t, t.tableaus[2], "-D9 C5");
			Put(t, t.tableaus[3], "-D10 H4 S3");
			Put(t, t.tableaus[4], "-C10 S5");
		}

		/// <summary>Cards by name ("H2" face up, "-S9" face down), bottom first.</summary>
		static void Put(Playtable t, CardSpaceModel space, string cards)
		{
			// Set replaces the space's cards. Each card is taken from the deck by its name, and
			// its face is set before it is placed.
			space.Set(cards.Split(' ').Select(n =>
			{
				var card = Find(t, n.TrimStart('-'));
				card.State = n.StartsWith("-") ? Card.STATE.BACK : Card.STATE.FRONT;
				return card;
			}));
		}

		/// <summary>
		/// Single fails unless exactly one deck card has that name, so a mistyped name stops the
		/// test.
		/// </summary>
		static Card Find(Playtable t, string name) { return t.deck.All.Single(c => c.ToString() == name); }

		/// <summary>
		/// A face-down S9 under a face-up H2 gives "-S9 H2", the same form that Put reads.
		/// </summary>
		static string Names(CardSpaceModel space)
		{
			return string.Join(" ", space.m_cards.Select(c => (c.State == Card.STATE.BACK ? "-" : "") + c));
		}

		/// <summary>
		/// The order is fixed (stock, tableaus, foundations), so two Snaps of equal tables give
		/// equal strings.
		/// </summary>
		static IEnumerable<CardSpaceModel> Spaces(Playtable t)
		{
			return new CardSpaceModel[] { t.stock }.Concat(t.tableaus).Concat(t.foundations);
		}

		/// <summary>Every space with its cards in order and their faces.</summary>
		static string Snap(Playtable t) { return string.Join(" | ", Spaces(t).Select(s => s.ID + ": " + Names(s))); }

		/// <summary>
		/// The current state is the one enabled GameState under Main; this gives null while none is
		/// enabled.
		/// </summary>
		static GameState State(Main main) { return main.GetComponentsInChildren<GameState>().FirstOrDefault(s => s.enabled); }

		/// <summary>
		/// Single fails when a card has no live view or more than one, which would show views left
		/// over or missing.
		/// </summary>
		static UICard V(Card card) { return Object.FindObjectsOfType<UICard>().Single(u => u.Data == card); }

		/// <summary>
		/// A space's view is found by its GameObject name, which must equal the space's ID.
		/// </summary>
		static UICardSpace View(CardSpaceModel space) { return Object.FindObjectsOfType<UICardSpace>().Single(v => v.name == space.ID); }

		/// <summary>Each space's view holds the views of its cards, in order, under it, showing the model's face.</summary>
		static void AssertViews(Main main)
		{
			foreach (var space in Spaces(main.table))
			{
				var view = View(space);
				Assert.Equal(space.m_cards, view.uiCardList.Select(u => u.Data));
				Assert.All(view.uiCardList, u =>
				{
					Assert.Same(view.transform, u.transform.parent);
					Assert.Equal(u.Data.State == Card.STATE.BACK, u.IsBack);
					// The face shows on a face-up card, the back on a face-down one.
					var front = Host.Child(u, "front").GetComponent<Image>();
					// The front counts as shown only when both its Image and its object are on,
					// because either one hides it.
					Assert.Equal(!u.IsBack, front.enabled && front.gameObject.activeSelf);
					Assert.Equal(u.IsBack, Host.Child(u, "back").activeSelf);
				});
			}
		}

		/// <summary>Runs frames (game time, no real-time pacing) until done.</summary>
		static void Until(Func<bool> done, float seconds = 10f)
		{
			// The condition is tested before each step; with the default 10 seconds this runs
			// about 200 steps of 0.05 before the test fails.
			for (float waited = 0; !done(); waited += 0.05f)
			{
				Assert.True(waited < seconds, "timed out");
				Host.Wait(0.05f);
			}
		}
	}
}
