using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Klondike {
	/// <summary>
	/// All the cards of one game. Spaces and the history refer to its cards by ID, so the saved
	/// deck keeps every card's suit, rank and face.
	/// </summary>
	public class Deck : IHashSerializable {
		List<Card> cards;

		/// <summary>
		/// Empty, for LoadHash.
		/// </summary>
		public Deck() : this(new Card[0]) {}

		public Deck(Card[] cards) {
			this.cards = new List<Card>(cards);
		}

		public Card[] All {
			get { return cards.ToArray(); }
		}

		/// <summary>
		/// Throws when no card has this ID.
		/// </summary>
		public Card Select(int id) {
			return cards.First(c => c.ID == id);
		}

		/// <summary>
		/// Fisher-Yates with its own generator, so one seed always gives one order.
		/// </summary>
		public void Shuffle(int seed) {
			var random = new System.Random(seed);
			for (int i = cards.Count - 1; i > 0; i--) {
				int j = random.Next(i + 1);
				var tmp = cards[i];
				cards[i] = cards[j];
				cards[j] = tmp;
			}
		}

		public IDictionary ToHash() {
			return new Hashtable {
				{ "cards", cards.Select(c => new Hashtable {
					{ "id", c.ID }, { "suit", (int)c.Suit }, { "rank", c.Rank }, { "state", (int)c.State }
				}).ToArray() }
			};
		}

		public void LoadHash(IDictionary data) {
			cards = data.GetEnumerable("cards").Cast<IDictionary>()
				.Select(h => new Card((Card.SUIT)h.GetInt("suit"), h.GetInt("rank")) { ID = h.GetInt("id"), State = (Card.STATE)h.GetInt("state") })
				.ToList();
		}
	}

	public abstract class DeckGenerator {
		public abstract Deck Generate();
	}
}
