/*
 * Base for a single-suit foundation pile held in m_cards, with the last card as Top. Pile checks
 * the subclass rule in CanPileOn and throws when it fails. Taking allows only the top card and
 * yields null while lockTake is set. The Rollback methods undo a pile or a take.
 */
using System;
using System.Collections.Generic;
using Zenmemex;
using System.Linq;

namespace Klondike
{
	public abstract class FoundationModelBase : CardSpaceModel, IPilable, ITakable {
		public Boolean lockTake = false;
		protected abstract bool CanPileOn(Card bottom, Card[] willPile);

		public FoundationModelBase(Card.SUIT suit) {
			Suit = suit;
		}

		public Card.SUIT Suit {
			get; private set;
		}

		/// <summary>
		/// Yields the type name, an underscore and the suit, so each foundation on a table has a
		/// distinct ID.
		/// </summary>
		public override string ID {
			get {
				return GetType ().Name + "_" + Suit;
			}
		}

		public Card Top {
			get {
				return m_cards.LastOrDefault ();
			}
		}

		public bool CanPile (Card[] cards) {
			return CanPileOn (Top, cards);
		}

		// IPILABLE

		public void Pile(Card[] cards) {
			var card = cards.First ();
			if (!CanPile (cards)) {
				throw new ArgumentException (string.Format ("CAN NOT PUT {0} ON {1}", card.ToString(), this.ToString()));
			}
			foreach (var one in cards) {
				m_cards.Add (one);
			}
			UnityUtility.SingletonMonoBehaviour<VoiceManager>.SharedInstance.PlayFoundationVoice ();
		}

		public void RollbackPiled(Card[] piled) {
			// Removes every card in piled wherever it sits, not only from the end.
			m_cards.RemoveAll (c => piled.Contains (c));
		}

		// ITAKABLE

		public Card[] GetTakables () {
			if (lockTake) {
				return null;
			}
			if (Top == null) {
				return new Card[]{};
			}

			return new Card[]{ Top };
		}

		public Card[] GetWillTake (Card selected) {
			if (lockTake) {
				return null;
			}

			if (Top == null) {
				return null;
			}
			if (selected != Top) {
				return null;
			}
			return new Card[]{ Top };
		}

		public Card[] Take (Card selected) {
			var cards = GetWillTake(selected);
			if (cards.IsEmpty ()) {
				return null;
			}

			foreach (var one in cards) {
				m_cards.Remove (one);
			}
			return cards;
		}

		public void RollbackTaked(Card[] taked) {
			// Appends the taken cards back at the end, restoring them as Top.
			m_cards.AddRange (taked);
		}

		public override string ToString () {
			return MakeString ("Suit={0}, total={1}, {2}", this.Suit, m_cards.Count, m_cards.JoinedString ("-"));
		}
	}
}
