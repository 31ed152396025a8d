/*
 * Foundation rules: cards go on one at a time, starting from rank 1 of the pile's own suit and
 * rising by one, and the pile is complete once rank 13 is on top.
 */
using Zenmemex;
using System.Linq;
using UnityEngine;

namespace Klondike
{
	/// <summary>
	/// 組札
	/// </summary>
	public class FoundationModel : FoundationModelBase
	{
		public FoundationModel(Card.SUIT suit) : base(suit) {}

		protected override bool CanPileOn(Card bottom, Card[] willPile) {
			if (willPile.IsEmpty ()) {
				return false;
			}
			if (willPile.Length != 1) {
				return false;
			}
			var card = willPile.First ();

			if (bottom == null) { // まだ山にカードがない
				return card.Rank == KlondikeDeckGenerator.card_rank_min && this.Suit == card.Suit;
			}

			// For example, a top of rank 5 accepts only the rank 6 of the same suit.
			return ((bottom.Rank + 1) == card.Rank) && this.Suit == card.Suit;
		}

		public bool IsComplete {
			get {
				if (Top == null) {
					return false;
				}
				return Top.Rank == KlondikeDeckGenerator.card_rank_max;
			}
		}
	}
}
