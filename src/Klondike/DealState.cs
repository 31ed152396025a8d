/*
 * Deals the opening layout card by card from the stock onto the tableaus, pausing between cards.
 * It then turns each tableau's top card face up, commits the view and hands control to PlayState.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Klondike {
    public class DealState : SolitaireGameState<Main> {
        #region Unity lifecycle

        /// <summary>
        /// Stays true while per-card delays are still used. Once a delay falls under the threshold
        /// it is cleared, and the remaining cards are dealt without waiting.
        /// </summary>
        private bool calcInterval;

        void Start() {
            calcInterval = true;
            main.uiTable.RefreshStock();
            StartCoroutine("Deal");
        }

        #endregion

        #region Private

        private IEnumerator Deal() {
            foreach (var pair in GetSpaceCardPair()) {
                if (calcInterval) {
                    // The delay shrinks as the stock does, since each dealt card has already been
                    // removed from it. The wait runs before the threshold test, so the first short
                    // delay is still taken.
                    float interval = (float)main.table.stock.m_cards.Count / (float)FixedNumber.dealFrequencyModulator;
                    yield return new WaitForSeconds(interval);
                    if (interval < FixedNumber.validIntervalThreshold) {
                        calcInterval = false;
                    }
                }
                main.uiTable.Deal(pair.Key, pair.Value);
            }

            foreach (var tableau in main.table.tableaus) {
                tableau.TryTrun(Card.STATE.FRONT, 0);
            }

            main.uiTable.CommitAll();
            SwitchState<PlayState>();
        }

        private IEnumerable<KeyValuePair<CardSpaceModel, Card>> GetSpaceCardPair() {
            var stock = main.table.stock;
            var lastTableau = main.table.tableaus.Last();
            var tableauDealCount = main.table.tableauCardCounts;
            var loop = true;
            // Deals round-robin and skips tableaus already at their target count. With counts 1, 2
            // and 3, the passes deal 3, 2 and 1 cards, and the loop ends when the last tableau
            // reaches 3. The stock must hold at least the total, because First throws on an empty
            // list.
            while (loop) {
                foreach (var i in main.table.tableaus.Indexed()) {
                    if (i.val.m_cards.Count >= tableauDealCount[i.i]) {
                        continue;
                    } else {
                        Card c = stock.m_cards.First();
                        stock.Remove(c);
                        yield return new KeyValuePair<CardSpaceModel, Card>(i.val, c);
                        if ((i.val == lastTableau) && (i.val.m_cards.Count == tableauDealCount.Last())) {
                            loop = false;
                            break;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
