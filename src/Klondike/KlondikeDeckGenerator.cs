/*
 * Builds an unshuffled deck with one card for each rank from 1 to 13 in every suit except NONE,
 * giving IDs counted from 0 in suit order, then rank order.
 */
using System.Collections.Generic;
using System;
using Klondike;

namespace Klondike
{
	public class KlondikeDeckGenerator : DeckGenerator
	{
		public KlondikeDeckGenerator ()
		{
		}

		// 各スートの数
		public static int[] card_rank_list = { 1,2,3,4,5,6,7,8,9,10,11,12,13 };

		public static int card_rank_min = 1;

		public static int card_rank_max = 13;

		public override Deck Generate () {
			List<Card> all = new List<Card> ();
			var id = 0;
			foreach(Card.SUIT suit in Enum.GetValues(typeof(Card.SUIT))) {
				if (suit == Card.SUIT.NONE) {
					continue;
				}
				foreach (var rank  in card_rank_list) {
					var card = new Card (suit, rank);
					// IDs continue across suits, so the second suit's rank 1 card gets ID 13.
					card.ID = id; // カードにIDをつける
					all.Add (card);
					id++;
				}
			}

			return new Deck (all.ToArray ());
		}
	}
}
