/*
 * Stock pile kept in m_cards as a run of face-up cards followed by face-down cards: Pull turns the
 * first face-down card up, and GetTop is the last face-up one. When every card is face up, a pull
 * turns them all face down instead, and RollbackPull reverses either step. Cards leave one at a
 * time through Take, and a card can be piled back only while IsUsingOneCardToPileItem is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenmemex;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Klondike
{
	[Serializable]
	public class StockSpace : CardSpaceModel, ITakable, IPilable {

		/// <summary>
		/// Pile clears this flag, so each activation allows one pile.
		/// </summary>
		public BoolReactiveProperty IsUsingOneCardToPileItem { get; set; }

		public Subject<Card> onPullCard;
		public Subject<Card> onTakeCard;

		public StockSpace() {
			IsUsingOneCardToPileItem = new BoolReactiveProperty (false);
		}

		public override string ID {
			get {
				return GetType ().Name;
			}
		}

		public Card GetTop() {
            return m_cards.Where(c => c.State == Card.STATE.FRONT).LastOrDefault();
		}

		/// <summary>
		/// 山札のエースカードを探す
		/// </summary>
		/// <returns>エースカード配列</returns>
		public List<Card> AceCards() {
			// Matches cards of rank 1, the deck's lowest rank, whether face up or face down.
			return m_cards.Where(c => c.Rank == 1).ToList();
		}

		/// <summary>
		/// 山札のカードで指定したナンバーのカードを探す
		/// </summary>
		/// <returns>指定のナンバーカード配列</returns>
		/// <param name="number">検索するカードの番号</param>
		public List<Card> FindCardsOfNumber(int number) {
			return m_cards.Where (c => c.Rank == number).ToList ();
		}

		/// <summary>
		/// 一枚引く。すべて表になっていたら、一枚も引けない。
		/// </summary>
		public Card Pull() {
			if (m_cards.IsEmpty ()) {
				return null;
			}

            // すべて表なら、すべて裏にして、今はひけない
            if (m_cards.All(c => c.State == Card.STATE.FRONT))
            {
                // Recycles the stock: every card goes face down and nothing is drawn on this call.
                m_cards.ForEach(c => c.State = Card.STATE.BACK);
                return null;
            }

			// 裏になっている中で一番下ページを読み終えたやつを引く
            var card = m_cards.SkipWhile(c => c.State == Card.STATE.FRONT).FirstOrDefault();
			card.State = Card.STATE.FRONT;
			if (onPullCard != null) {
				// Subscribers only hear about pulls after OnPullCard has created the subject.
				onPullCard.OnNext (card);
			}
			return card;
		}

        /// <summary>
        /// 最後にひいたやつを戻す
        /// すべてオモテならすべてウラにする
        /// </summary>
        public Card RollbackPull() {
            if (m_cards.IsEmpty()) {
                return null;
            }

            // オモテオモテウラウラ
            // 全部ウラだったら、オモテにするだけして、もどる
            if (m_cards.All(c => c.State == Card.STATE.BACK)) {
                // Undoes a recycle by turning every card face up again.
                m_cards.ForEach(c => c.State = Card.STATE.FRONT);
                return null;
            }

            // 一番上の読み終えたやつを戻す。
            var card = m_cards.FromLast().SkipWhile(c => c.State == Card.STATE.BACK).FirstOrDefault();
            card.State = Card.STATE.BACK;
            return card;
        }

		public IObservable<Card> OnPullCard() {
			return onPullCard ?? (onPullCard = new Subject<Card>());
		}

		// ITAKABLE

		public Card[] GetTakables() {
			return m_cards.ToArray ();
		}

		public Card[] GetWillTake(Card selected) {
			if (!m_cards.Contains (selected)) {
				// 自分が選択していない
				return new Card[] {};
			}
			// 1枚しかとれない予定
			return new Card[] { selected };
		}

		public Card[] Take(Card selected) {
			var cards = GetWillTake (selected);
			foreach (var one in cards) {
				m_cards.Remove (one);
			}
			if (onTakeCard != null) {
				onTakeCard.OnNext (selected);
			}
			return cards;
		}

		// 失敗したので元に戻す
		public void RollbackTaked(Card[] taked) {
			// 一番上の削られたのをFRONTのまま戻す場所（InsertIndex)を探す
			int insertIndex = 0;
			foreach (var card in m_cards)
			{
				if (card.State == Card.STATE.FRONT)
				{
					insertIndex++;
				}
				else
				{
					break;
				}
			}
			m_cards.InsertRange(insertIndex, taked);
		}

		// IOBSERVABLE

		public IObservable<Card> OnTakeCard() {
			return onTakeCard ?? (onTakeCard = new Subject<Card>());
		}

		public bool CanPile(Card[] cards) {
			// Ignores the cards themselves; only the item flag decides.
			return IsUsingOneCardToPileItem.Value;
		}

		public void Pile(Card[] cards) {
			foreach (var one in cards)
			{
				m_cards.Add(one);
			}
			IsUsingOneCardToPileItem.Value = false;
		}

		public void RollbackPiled(Card[] piled) {
		}

		public override string ToString () {
			return MakeString ("total={0}, {1}", m_cards.Count, m_cards.JoinedString ("-"));
		}
	}
}
