/*
 * Checks the Playtable rules on small hand-built layouts: moves with their undo history, refused
 * moves, the history size cap, clear and deadlock detection, and the AI's move ranking. Each test
 * fills piles with Set and cards from C(suit, rank, optional face-up flag), then checks pile
 * contents through JoinedString and the entries in mHistory.
 */
using System.Linq;
using Klondike;
using UnityEngine;
using Xunit;
using static Klondike.Card.SUIT;

namespace Klondike.Tests
{
	public class PlaytableTests
	{
		[Fact]
		public void MoveAndTurnUpAreRecordedAndUndone()
		{
			var t = Fixture.Table();
			var from = t.tableaus[0];
			var to = t.tableaus[1];
			// C5 lies face down under S7 and H6, so moving S7 carries H6 with it and exposes C5,
			// which makes the table record a turn-up as a second history entry.
			from.Set(new[] { t.C(CLUB, 5, false), t.C(SPADE, 7), t.C(HEART, 6) });
			to.Set(new[] { t.C(DIAMOND, 8) });

			var param = new MoveParam(from, to, t.C(SPADE, 7));
			Assert.Equal(new[] { "S7", "H6" }, t.TryMoveWithOpenHistory(param).Select(c => c.ToString()));
			Assert.Equal("D8-S7-H6", to.m_cards.JoinedString("-"));
			Assert.Equal(Card.STATE.FRONT, from.Top.State);
			var move = Assert.IsType<MoveCardProcess>(t.mHistory[0]);
			Assert.Same(param, move.Param);
			var turn = Assert.IsType<TableauTurnUpProcess>(t.mHistory[1]);
			Assert.Equal(0, turn.index);
			// C5 is already face up, so a second turn-up is refused and the history stays at two
			// entries.
			Assert.False(t.TryFaceupTop(from));
			Assert.Equal(2, t.mHistory.Count);

			// Undo runs in reverse: the turn-up is on top, so it is undone first and returns its
			// pile; after that the top entry is the move, so the next call returns null.
			Assert.Same(from, t.ApplyTurnUpHistory());
			Assert.Equal(Card.STATE.BACK, from.Top.State);
			Assert.Null(t.ApplyTurnUpHistory());
			t.TryRollbackMove((MoveCardProcess)t.PopCardProcessHistory());
			Assert.Equal("C5-S7-H6", from.m_cards.JoinedString("-"));
			Assert.Equal("D8", to.m_cards.JoinedString("-"));
			Assert.Empty(t.mHistory);
		}

		[Fact]
		public void RefusedMoveReturnsNullAndChangesNothing()
		{
			var t = Fixture.Table();
			t.tableaus[0].Set(new[] { t.C(HEART, 6) });
			t.tableaus[1].Set(new[] { t.C(DIAMOND, 8) });

			// D8 may not go onto H6; a refused move returns null and records nothing.
			Assert.Null(t.TryMove(new MoveParam(t.tableaus[1], t.tableaus[0], t.C(DIAMOND, 8))));
			Assert.Equal("H6", t.tableaus[0].m_cards.JoinedString("-"));
			Assert.Equal("D8", t.tableaus[1].m_cards.JoinedString("-"));
			Assert.Empty(t.mHistory);
		}

		[Fact]
		public void HistoryDropsTheOldestPastItsMaximum()
		{
			var t = Fixture.Table();
			t.tableaus[0].Set(new[] { t.C(SPADE, 13) });
			t.stock.Set(new[] { t.C(HEART, 2, false) });
			// The king move is the oldest entry; klondikeMaxHistory pulls then push it out, so
			// only pull entries remain.
			Assert.NotNull(t.TryMove(new MoveParam(t.tableaus[0], t.tableaus[1], t.C(SPADE, 13))));
			for (int i = 0; i < FixedNumber.klondikeMaxHistory; i++)
				t.PullStock();

			Assert.Equal(FixedNumber.klondikeMaxHistory, t.mHistory.Count);
			Assert.All(t.mHistory, p => Assert.IsType<StockPullProcess>(p));
		}

		[Fact]
		public void ClearNeedsFourKingsAndDeadlockNeedsNoMoveNorTurn()
		{
			var t = Fixture.Table();
			foreach (var f in t.foundations)
				f.Set(Enumerable.Range(1, 13).Select(r => t.C(f.Suit, r)));
			Assert.True(t.CheckClear());
			t.foundations[3].Remove(t.C(DIAMOND, 13));
			Assert.False(t.CheckClear());

			t = Fixture.Table();
			t.tableaus[0].Set(new[] { t.C(HEART, 5) });
			t.tableaus[1].Set(new[] { t.C(DIAMOND, 9) });
			// H5 and D9 can go nowhere and no card is face down, so the table is deadlocked.
			Assert.True(t.CheckDeadlock());
			// A face-down card can still be turned, so this is not a deadlock.
			t.tableaus[2].Set(new[] { t.C(SPADE, 3, false) });
			Assert.False(t.CheckDeadlock());
			// H5 can now go onto C6, which also ends the deadlock.
			t.tableaus[2].Set(new[] { t.C(CLUB, 6) });
			Assert.False(t.CheckDeadlock());
		}

		[Fact]
		public void AiPrefersAMoveToAFoundation()
		{
			var t = Fixture.Table();
			t.tableaus[0].Set(new[] { t.C(HEART, 6) });
			t.tableaus[1].Set(new[] { t.C(SPADE, 7) });
			t.tableaus[2].Set(new[] { t.C(DIAMOND, 1) });
			// AI is a Unity component, so it needs a GameObject with a Main that holds the table.
			var go = new GameObject("Game");
			var main = go.AddComponent<Main>();
			main.table = t;
			var ai = go.AddComponent<AI>();
			ai.Initialzie(main);

			// H6 onto S7 is also legal, but the ace going to its foundation must rank first.
			var best = ai.GetOrderedScoredMovables().First();
			Assert.Same(t.foundations[3], best.Param.To);
			Assert.Same(t.C(DIAMOND, 1), best.Param.Selected);
		}
	}
}
