/*
 * Models one tableau pile as an ordered card list, with the base at index 0 and the top last.
 * Subclasses supply two rules: CanTakeSequential decides whether one card may lie on another
 * within a movable run, and CanPileOn decides what may be added. The base class uses these rules
 * to find movable runs, take them out, add cards and undo either step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Klondike {
    public abstract class TableauModelBase : CardSpaceModel, ITakable, IPilable {
        public TableauModelBase(int index) {
            Index = index;
        }

        public int Index { get; private set; }

        public override string ID {
            get {
                // Combines the concrete class name with Index, so a subclass named T at index 2
                // gives T_2.
                return GetType().Name + String.Format("_{0}", Index);
            }
        }

        protected abstract bool CanTakeSequential(Card bottom, Card up);

        public Card Top {
            get {
                return m_cards.LastOrDefault();
            }
        }

        public bool TryTrun(Card.STATE state, int indexFromTop) {
            if(m_cards.Count == 0 || indexFromTop > m_cards.Count - 1) {
                return false;
            }

            // An indexFromTop of 0 is the top card. The method returns false on an empty pile, on
            // an index past the base, or when the card is already in the wanted state.
            Card card = m_cards[m_cards.Count - 1 - indexFromTop];
            if(card.State == state) {
                return false;
            }

            card.Flip(state);
            return true;
        }

        public Card[] GetTakables() {
            List<Card> takables = new List<Card>();
            Card down = null;
            foreach(Card up in m_cards.FromLast()) {
                // Walks from the top down. The first argument is the lower card and the second is
                // the card lying on it, which is null for the top card itself, so a subclass must
                // accept null there. The result lists the run top first.
                if(CanTakeSequential(up, down)) {
                    takables.Add(up);
                } else {
                    break;
                }
                down = up;
            }
            return takables.ToArray();
        }

        private bool CheckTakable(Card selected) {
            int index = m_cards.GetIndex(selected);
            Card up = null;
            // Checks every adjacent pair from the selected card up to the top. A selected top card
            // has no pair and passes.
            foreach(Card down in m_cards.Skip(index)) {
                if(up == null) {
                    up = down;
                    continue;
                }
                if(!CanTakeSequential(up, down)) {
                    return false;
                }
                up = down;
            }
            return true;
        }

        public bool CheckNormalized() {
            if (m_cards.Count == 0) {
                return true;
            }
            return CheckTakable(m_cards.First());
        }

        public Card[] GetWillTake(Card selected) {
            bool isTakable = CheckTakable(selected);
            if (!isTakable) {
                return new Card[0];
            }

            // Previews the move without changing the pile. Take skips the takability check and
            // removes the run.
            return _Take(selected, false);
        }

        public Card[] Take(Card selected) {
            return _Take(selected, true);
        }

        private Card[] _Take(Card takeRoot, bool destructive) {
            var start = m_cards.FindIndex(c => c == takeRoot);
            Card[] takedCards = new Card[m_cards.Count - start];
            for (int i = 0; i < takedCards.Length; i++) {
                takedCards[i] = m_cards[start + i];
            }

            if (destructive) {
                // Replaces m_cards with a new list rather than editing the existing one in place.
                m_cards = m_cards.Except(takedCards).ToList();
            }
            return takedCards;
        }

        public Card[] TakeOne(Card takeRoot) {
            m_cards.Remove(takeRoot);
            return new Card[] { takeRoot, };
        }

        public void RollbackTaked(Card[] taked) {
            // Appends in the order given, so passing back a Take result, which runs from base to
            // top, restores the pile as it was.
            m_cards.AddRange(taked);
        }

        protected abstract bool CanPileOn(Card bottom, Card[] piles);

        public bool CanPile(Card[] cards) {
            // Top is null on an empty pile, so CanPileOn decides what may start an empty tableau.
            return CanPileOn(Top, cards);
        }

        public void Pile(Card[] cards) {
            foreach (Card card in cards) {
                m_cards.Add(card);
            }
        }

        public void RollbackPiled(Card[] piled) {
            m_cards.RemoveAll(c => piled.Contains(c));
        }

        public override string ToString() {
            return MakeString("total={0}, {1}", m_cards.Count, m_cards.JoinedString("-"));
        }
    }
}
