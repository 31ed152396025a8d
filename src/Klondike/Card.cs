namespace Klondike {
	/// <summary>
	/// One playing card. Suits follow the foundation order S, H, C, D; a new card lies face down.
	/// </summary>
	public class Card {
		public enum SUIT { NONE, SPADE, HEART, CLUB, DIAMOND }
		public enum STATE { FRONT, BACK }

		public Card() : this(SUIT.NONE, 0) {}

		public Card(SUIT suit, int rank) {
			Suit = suit;
			Rank = rank;
			State = STATE.BACK;
		}

		public int ID { get; set; }
		public SUIT Suit { get; private set; }
		public int Rank { get; private set; }
		public STATE State { get; set; }
		public bool IsJoker { get; private set; }

		public void Flip(STATE state) {
			State = state;
		}

		bool IsRed {
			get { return Suit == SUIT.HEART || Suit == SUIT.DIAMOND; }
		}

		public bool IsSameColor(Card other) {
			return IsRed == other.IsRed;
		}

		/// <summary>
		/// The joker stands for a card with no suit and no rank (the view's dummy card).
		/// </summary>
		public void InitializeAsJoker() {
			Suit = SUIT.NONE;
			Rank = 0;
			IsJoker = true;
		}

		static readonly string[] rankNames = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

		/// <summary>
		/// Suit letter and rank, e.g. "HA", "S10", "DK"; it does not change when the card turns.
		/// </summary>
		public override string ToString() {
			if (IsJoker) {
				return "Joker";
			}
			return Suit.ToString().Substring(0, 1) + (Rank >= 1 && Rank <= rankNames.Length ? rankNames[Rank - 1] : Rank.ToString());
		}
	}
}
