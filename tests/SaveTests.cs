/*
 * Checks that game state comes back unchanged after a save and a load through PrefsSerialize and
 * SaveManager, and that data saved under a different app version is refused. Dump turns the stock,
 * tableaus and foundations into one string, so tables can be compared in a single assert.
 */
using System;
using System.Linq;
using Klondike;
using Xunit;
using static Klondike.Card.SUIT;

namespace Klondike.Tests
{
	public class SaveTests
	{
		static string Dump(Playtable t)
		{
			// Pile order is stock, tableaus, foundations; each card is written as its text
			// followed by its state name, so a face-down card never matches a face-up one.
			return string.Join("|", new CardSpaceModel[] { t.stock }.Concat(t.tableaus).Concat(t.foundations)
				.Select(s => s.ID + ":" + string.Join(",", s.m_cards.Select(c => c + c.State.ToString()))));
		}

		[Fact]
		public void SavedTableLoadsWithItsCardsTimeAndUndoableHistory()
		{
			var t = Fixture.Table();
			t.tableaus[0].Set(new[] { t.C(CLUB, 5, false), t.C(HEART, 9) });
			t.tableaus[1].Set(new[] { t.C(CLUB, 10) });
			t.tableaus[2].Set(new[] { t.C(SPADE, 1) });
			t.stock.Set(new[] { t.C(DIAMOND, 2, false), t.C(DIAMOND, 3, false) });
			var start = Dump(t);
			// The history ends up as: move H9, turn-up of C5, move S1 to the foundation, stock
			// pull.
			t.TryMoveWithOpenHistory(new MoveParam(t.tableaus[0], t.tableaus[1], t.C(HEART, 9)));
			t.TryMoveWithOpenHistory(new MoveParam(t.tableaus[2], t.foundations[0], t.C(SPADE, 1)));
			t.PullStock();
			t.time = 83.5f;
			Assert.True(PrefsSerialize.Save(Keystore.table_data, t));

			var loaded = new Playtable();
			Assert.True(PrefsSerialize.Load(Keystore.table_data, loaded));
			Assert.Equal(Dump(t), Dump(loaded));
			Assert.Equal(83.5f, loaded.time);
			Assert.Equal(t.mHistory.Select(p => p.GetType()), loaded.mHistory.Select(p => p.GetType()));

			// The loaded history must undo in the same reverse order; the pull is undone through
			// the stock's RollbackPull, and the turn-up sits between the two moves.
			Assert.IsType<StockPullProcess>(loaded.PopCardProcessHistory());
			loaded.stock.RollbackPull();
			loaded.TryRollbackMove((MoveCardProcess)loaded.PopCardProcessHistory());
			Assert.NotNull(loaded.ApplyTurnUpHistory());
			loaded.TryRollbackMove((MoveCardProcess)loaded.PopCardProcessHistory());
			Assert.Equal(start, Dump(loaded));

			// A history entry of a kind this table does not rebuild is left out; the rest saves and undoes.
			var data = t.ToHash();
			((System.Collections.Hashtable[])data["history"])[2]["type"] = "UnknownProcess";
			var other = new Playtable();
			other.LoadHash(data);
			// Entry 2, the S1 move, is dropped, so the loaded history is move, turn-up, pull.
			Assert.Equal(t.mHistory.Where((p, i) => i != 2).Select(p => p.GetType()), other.mHistory.Select(p => p.GetType()));
			Assert.True(PrefsSerialize.Save(Keystore.table_data, other));
			Assert.IsType<StockPullProcess>(other.PopCardProcessHistory());
		}

		[Fact]
		public void DataOfAnotherAppVersionIsRefused()
		{
			var t = Fixture.Table();
			t.tableaus[0].Set(new[] { t.C(HEART, 9) });
			// The version is changed only while saving, so the stored data carries a different
			// version; finally puts it back so other tests are not affected.
			var version = Constants.app_version;
			try {
				Constants.app_version = "0.0.1";
				PrefsSerialize.Save(Keystore.table_data, t);
			} finally {
				Constants.app_version = version;
			}
			var loaded = new Playtable();
			// A refused load leaves the new table empty.
			Assert.False(PrefsSerialize.Load(Keystore.table_data, loaded));
			Assert.Empty(loaded.tableaus[0].m_cards);
		}

		[Fact]
		public void StatusConfigDesignAndPlayerDataSurviveSaveAndLoad()
		{
			var save = Fixture.Boot();
			var s = SaveManager.status;
			s.Carrots.Value = 7;
			s.PurchasedCarrots.Value = 2;
			s.Diamonds.Value = 3;
			s.NumberOfOneCardToPileItem.Value = 4;
			s.loginToday = new DateTime(2024, 5, 6, 7, 8, 9);
			s.bestClearTime = 95.5f;
			s.userId = "user";
			s.firstLogin = false;
			SaveManager.config.se = 0.25f;
			SaveManager.config.tap_move = false;
			SaveManager.design.currentWallpaper.Value = "bg_3_normal";
			SaveManager.playerData.wonGame[1] = 5;
			SaveManager.playerData.shortestTime[2] = 61.5f;
			// Status, config and design go through Save, and player data through SavePlayerData;
			// one Load must bring all of them back.
			save.Save();
			save.SavePlayerData();

			save.Load();
			s = SaveManager.status;
			// The test expects TotalCarrots to be 9, the sum of Carrots 7 and PurchasedCarrots 2,
			// after the load.
			Assert.Equal(new[] { 7, 2, 3, 4, 9 }, new[] { s.Carrots.Value, s.PurchasedCarrots.Value, s.Diamonds.Value, s.NumberOfOneCardToPileItem.Value, s.TotalCarrots.Value });
			Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), s.loginToday);
			Assert.Equal(95.5f, s.bestClearTime);
			Assert.Equal("user", s.userId);
			Assert.False(s.firstLogin);
			Assert.Equal(0.25f, SaveManager.config.se);
			Assert.False(SaveManager.config.tap_move);
			Assert.Equal("bg_3_normal", SaveManager.design.currentWallpaper.Value);
			// Array slots that were never set must load back as zero.
			Assert.Equal(new[] { 0, 5, 0 }, SaveManager.playerData.wonGame);
			Assert.Equal(new[] { 0f, 0f, 61.5f }, SaveManager.playerData.shortestTime);
		}
	}
}
