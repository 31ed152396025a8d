using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Klondike {
	/// <summary>
	/// A place on the table that holds cards, bottom first.
	/// </summary>
	public abstract class CardSpaceModel {
		public List<Card> m_cards = new List<Card>();

		/// <summary>
		/// Unique on a table; the saved spaces and history are keyed by it.
		/// </summary>
		public abstract string ID { get; }

		public Card[] GetAll() {
			return m_cards.ToArray();
		}

		public void Set(IEnumerable<Card> cards) {
			m_cards = cards.ToList();
		}

		public void Add(Card card) {
			m_cards.Add(card);
		}

		public void Remove(Card card) {
			m_cards.Remove(card);
		}

		protected string MakeString(string format, params object[] args) {
			return string.Format("[{0}] ", ID) + string.Format(format, args);
		}
	}

	/// <summary>
	/// A space cards can be taken from.
	/// </summary>
	public interface ITakable {
		Card[] GetTakables();
		Card[] GetWillTake(Card selected);
		Card[] Take(Card selected);
		void RollbackTaked(Card[] taked);
	}

	/// <summary>
	/// A space cards can be put on.
	/// </summary>
	public interface IPilable {
		bool CanPile(Card[] cards);
		void Pile(Card[] cards);
		void RollbackPiled(Card[] piled);
	}

	/// <summary>
	/// Saved as a hash of plain values (see PrefsSerialize).
	/// </summary>
	public interface IHashSerializable {
		IDictionary ToHash();
		void LoadHash(IDictionary data);
	}
}
