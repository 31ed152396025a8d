/*
 * Tableau rules: runs are taken from face-up cards stepping down by one rank, and a card is piled
 * on one rank higher in the other color, with only rank 13 allowed on an empty tableau.
 */
using System.Linq;
using UnityEngine;
using Zenmemex;

namespace Klondike
{
	/// <summary>
	/// 場札
	/// </summary>
	public class TableauModel : TableauModelBase
	{
		public TableauModel(int index) : base(index) {
		}

		protected override bool CanTakeSequential(Card bottom, Card up) {
			if (bottom.State == Card.STATE.BACK) {
				return false;
			}
			if (up == null) {
				return true;
			}
			// For example, a face-up 8 with a 7 above it continues a run.
			return (bottom.Rank - 1) == up.Rank;
		}

		public int Count
		{
			get
			{
				return m_cards.Count;
			}
		}

		protected override bool CanPileOn(Card bottom, Card[] piles) {
			if (piles.IsEmpty ()) {
				return false;
			}
			var card = piles.First ();

			if (bottom == null) { // 空き場所にはキングだけ置ける
				return card.Rank == KlondikeDeckGenerator.card_rank_max;
			}

			if (bottom.State == Card.STATE.BACK) { // 伏せたカードの上にはおけない
				return false;
			}

			// ランクが１個違かつ色違い
			return (bottom.Rank - 1) == card.Rank && !bottom.IsSameColor (card);
		}
	}
}
