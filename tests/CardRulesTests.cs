/*
 * Checks the card model's rules without any scene: how a fresh deal shuffles, what a tableau
 * column and a foundation accept and give up, and how the stock cycles its cards and undoes its
 * pulls. Cards come from Fixture.Table and its C helper and are laid out directly with Set and
 * Pile, so each case is built exactly.
 */
using System.Linq;
using Klondike;
using Xunit;
using static Klondike.Card.SUIT;

namespace Klondike.Tests
{
	public class CardRulesTests
	{
		/// <summary>
		/// Seeding Random just before Initialize makes the shuffle repeatable, so two calls with
		/// one seed must give the same stock order of IDs.
		/// </summary>
		static int[] Deal(int seed)
		{
			UnityEngine.Random.InitState(seed);
			var table = new Playtable();
			table.Initialize(new KlondikeDeckGenerator().Generate());
			return table.stock.m_cards.Select(c => c.ID).ToArray();
		}

		[Fact]
		public void InitializePutsTheWholeDeckShuffledIntoTheStock()
		{
			var table = new Playtable();
			table.Initialize(new KlondikeDeckGenerator().Generate());

			Assert.Equal(52, table.stock.m_cards.Count);
			Assert.Equal(52, table.stock.m_cards.Select(c => c.ID).Distinct().Count());
			Assert.Equal(52, table.stock.m_cards.Select(c => (c.Suit, c.Rank)).Distinct().Count());

			var ids = Deal(5);
			Assert.Equal(ids, Deal(5));
			// A deal in plain order 0, 1, …, 51 would fail here, which shows that Initialize
			// shuffles the stock.
			Assert.NotEqual(Enumerable.Range(0, 52), ids);
		}

		[Fact]
		public void TableauTakesOneLowerOfTheOtherColourAndGivesRuns()
		{
			var t = Fixture.Table();
			var col = t.tableaus[0];
			// C8 lies face down under a face-up S7, so only a red six fits: C6 is the same colour
			// as S7 and D5 is two ranks lower.
			col.Set(new[] { t.C(CLUB, 8, false), t.C(SPADE, 7) });
			Assert.True(col.CanPile(new[] { t.C(HEART, 6) }));
			Assert.False(col.CanPile(new[] { t.C(CLUB, 6) }));
			Assert.False(col.CanPile(new[] { t.C(DIAMOND, 5) }));

			// This column takes a king (13) but refuses a queen, and a column whose top card is
			// face down refuses even a card that would otherwise fit.
			Assert.True(t.tableaus[1].CanPile(new[] { t.C(DIAMOND, 13) }));
			Assert.False(t.tableaus[1].CanPile(new[] { t.C(DIAMOND, 12) }));
			t.tableaus[2].Set(new[] { t.C(HEART, 10, false) });
			Assert.False(t.tableaus[2].CanPile(new[] { t.C(SPADE, 9) }));

			var run = t.tableaus[3];
			run.Set(new[] { t.C(CLUB, 2, false), t.C(HEART, 9), t.C(SPADE, 8), t.C(DIAMOND, 7) });
			// GetWillTake gives the named card and every card on it when they form a descending
			// run of alternating colours, while the face-down C2 cannot be taken: three takables
			// out of four cards.
			Assert.Equal(new[] { "H9", "S8", "D7" }, run.GetWillTake(t.C(HEART, 9)).Select(c => c.ToString()));
			Assert.Equal(3, run.GetTakables().Length);
			var broken = t.tableaus[4];
			broken.Set(new[] { t.C(HEART, 12, false), t.C(DIAMOND, 10), t.C(CLUB, 8) });
			// D10 followed by C8 skips a rank, so the run is broken: asking for D10 gives nothing,
			// and only the top C8 can be taken.
			Assert.Empty(broken.GetWillTake(t.C(DIAMOND, 10)));
			Assert.Equal(new[] { t.C(CLUB, 8) }, broken.GetTakables());
		}

		[Fact]
		public void FoundationTakesItsSuitUpwardsFromTheAceOneCardAtATime()
		{
			var t = Fixture.Table();
			var f = t.foundations[1];
			Assert.Equal(HEART, f.Suit);
			Assert.False(f.CanPile(new[] { t.C(HEART, 2) }));
			Assert.False(f.CanPile(new[] { t.C(SPADE, 1) }));
			f.Pile(new[] { t.C(HEART, 1) });

			Assert.False(f.CanPile(new[] { t.C(DIAMOND, 2) }));
			Assert.False(f.CanPile(new[] { t.C(HEART, 3) }));
			Assert.False(f.CanPile(new[] { t.C(HEART, 2), t.C(HEART, 3) }));
			// Pile with a card that CanPile refuses throws ArgumentException, so callers must
			// check CanPile first.
			Assert.Throws<System.ArgumentException>(() => f.Pile(new[] { t.C(HEART, 3) }));
			for (int rank = 2; rank <= 12; rank++)
				f.Pile(new[] { t.C(HEART, rank) });
			Assert.False(f.IsComplete);
			f.Pile(new[] { t.C(HEART, 13) });
			Assert.True(f.IsComplete);
		}

		[Fact]
		public void StockPullTurnsUpInOrderThenAllDownAndRollbackUndoesBoth()
		{
			var t = Fixture.Table();
			var cards = new[] { t.C(SPADE, 4, false), t.C(HEART, 4, false), t.C(CLUB, 4, false) };
			t.stock.Set(cards);

			Assert.Same(cards[0], t.stock.Pull());
			Assert.Equal(new[] { Card.STATE.FRONT, Card.STATE.BACK, Card.STATE.BACK }, cards.Select(c => c.State));
			Assert.Same(cards[1], t.stock.Pull());
			Assert.Same(cards[2], t.stock.Pull());
			// A pull past the last card returns null and turns every card face down again, which
			// starts a new pass.
			Assert.Null(t.stock.Pull());
			Assert.All(cards, c => Assert.Equal(Card.STATE.BACK, c.State));

			// The first rollback undoes that reset, turning all cards face up and returning null;
			// the next one returns the last pulled card, leaving cards[1] on top and the order
			// unchanged.
			Assert.Null(t.stock.RollbackPull());
			Assert.All(cards, c => Assert.Equal(Card.STATE.FRONT, c.State));
			Assert.Same(cards[2], t.stock.RollbackPull());
			Assert.Same(cards[1], t.stock.GetTop());
			Assert.Equal(cards, t.stock.m_cards);
		}
	}
}
