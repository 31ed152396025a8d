/*
 * Klondike table model: a stock, seven tableaus and one foundation per suit, all registered with
 * the base table in the constructor. Initialize shuffles the deck with a random seed and puts
 * every card in the stock. Moves go through TryMoveWithOpenHistory, which may turn up a tableau's
 * face-down card. Stock pulls and turn-ups are recorded as history processes, and
 * OnLoadCustomProcess rebuilds those two kinds when a saved game is read.
 */
using UnityEngine;
using Zenmemex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Klondike
{
	[System.Serializable]
	public class Playtable : PlaytableBase, IHashSerializable
	{
		int AUTO_FLIPOVER_INDEX_FROM_TOP_TABLEAU = 0; // 何枚目のカードを表に戻すか（0番目は一番下のカード）

		/// <summary>
		/// 山札
		/// </summary>
		public StockSpace stock;
		/// <summary>
		/// 場札
		/// </summary>
		public List<TableauModel> tableaus = new List<TableauModel>();
		/// <summary>
		/// 組札S, H, C, D
		/// </summary>
		public List<FoundationModel> foundations = new List<FoundationModel>();

		/// <summary>
		/// 何枚目に何枚のカードを置くか
		/// </summary>
		public readonly int[] tableauCardCounts = new int[]{ 1, 2, 3, 4, 5, 6, 7 };

		public Playtable() {
			CreateSpaces();
		}

		public void Initialize(Deck deck) {
			// Unity's integer Random.Range excludes its maximum, so the seed lies between 0 and
			// maxSeed minus 1.
			var setSeed = UnityEngine.Random.Range (0, FixedNumber.maxSeed);
			this.deck = deck;
			deck.Shuffle(setSeed);
			// The whole shuffled deck starts in the stock, and the tableaus are still empty at
			// this point.
			stock.Set(deck.All);
		}

		/// <summary>
		/// エリアを全て作る
		/// </summary>
		void CreateSpaces() {
			// 山札
			stock = new StockSpace();
			Entry(stock);

			// 場札
			foreach(var num in Enumerable.Range(0, tableauCardCounts.Length)) {
				var tableau = new TableauModel(num);
				tableaus.Add(tableau);
				Entry(tableau);
			}

			// 組札
			foreach(Card.SUIT suit in Enum.GetValues(typeof(Card.SUIT))) {
				if (suit == Card.SUIT.NONE) {
					continue;
				}
				var foundation = new FoundationModel(suit);
				foundations.Add(foundation);
				Entry(foundation);
			}
		}

		/// <summary>
		/// 全員に配るカード枚数
		/// </summary>
		int GetCountDealTableau() {
			// With counts 1 to 7, the sum is 28 cards.
			var sum = 0;
			foreach(var one in tableauCardCounts) {
				sum += one;
			}
			return sum;
		}

		protected override int GetHistoryMax()
		{
			return FixedNumber.klondikeMaxHistory;
		}

		/// <summary>
		/// パラメータを自動で作成する
		/// </summary>
		public MoveParam CreateMoveParamAuto(CardSpaceModel take, Card selected) {
			var takeableParams = FindPilableParams (take, selected);
			// OrderBy is stable, so foundation targets come first and ties keep FindPilableParams
			// order; the result is null when no target accepts the card.
			return takeableParams.OrderBy (p => p.To is FoundationModel ? 0 : 1).FirstOrDefault ();
		}

		/// <summary>
		/// 山札を引く
		/// </summary>
		public Card PullStock() {
			// The pull is recorded even when Pull returns null after turning the whole stock face
			// down, so undoing it can reverse that case too.
			AppendCardProcessHistory (new StockPullProcess());
			return stock.Pull ();
		}

		/// <summary>
		/// 山札に一枚もカードが無いか
		/// </summary>
		public bool IsStockEmpty() {
			return stock.m_cards.Count == 0;
		}

		/// <summary>
		/// 全Tableau上のカードを取得する
		/// </summary>
		public List<Card> AllCards() {
			// Only tableau cards are collected, in tableau order and then pile order; the stock
			// and foundations are left out.
			var result = new List<Card>();
			foreach (var tableau in tableaus) {
				result.AddRange (tableau.m_cards);
			}
			return result;
		}

		/// <summary>
		/// Tableauのカードで指定したナンバーのカードを探す
		/// </summary>
		/// <returns>指定のナンバーカード配列</returns>
		/// <param name="number">検索するカードの番号</param>
		public List<Card> FindCardsOfNumber(int number) {
			List<Card> list = new List<Card>();
			foreach (var tableau in tableaus) {
				list.AddRange (tableau.m_cards.FindAll(card => card.Rank == number));
			}
			return list;
		}

		/// <summary>
		/// テーブル上のエースカードを取得する
		/// </summary>
		/// <returns>エースカード配列</returns>
		public List<Card> AceCards() {
			var list = new List<Card>();
			foreach (var tableau in tableaus) {
				list.AddRange (tableau.m_cards.FindAll(card => card.Rank == KlondikeDeckGenerator.card_rank_min));
			}
			return list;
		}

		/// <summary>
		/// 山札の中にエースがあるかどうか
		/// </summary>
		public bool HasAceCardOfStock() {
			return stock.m_cards.Exists(card => card.Rank == KlondikeDeckGenerator.card_rank_min);
		}

		/// <summary>
		/// テーブル上の峰札（山のてっぺん）を取得
		/// </summary>
		/// <returns>峰札配列</returns>
		public List<Card> FrontCards() {
			var list = new List<Card>();
			foreach (var tableau in tableaus) {
				if (!tableau.m_cards.IsEmpty ()) {
					// Takes the last card of each non-empty tableau, whether it is face up or face
					// down.
					list.Add (tableau.m_cards.Last ());
				}
			}
			return list;
		}

		public Card[] TryMoveWithOpenHistory(MoveParam param) {
			var result = TryMove (param);
			// A move that moved nothing skips the automatic turn-up.
			if (result.IsEmpty ()) {
				return result;
			}

			// 非公開カードを一枚表に戻す
			if (SaveManager.config.auto_faceup_tableau) {
				if (param.From is TableauModel) {
					var tableau = (TableauModel)param.From;
					if (param.To is StockSpace) {
                        // When a card is sent to the stock, the tableau card is turned up without
                        // a history entry.
                        tableau.TryTrun(Card.STATE.FRONT, AUTO_FLIPOVER_INDEX_FROM_TOP_TABLEAU);
					}
					else {
						TryFaceupTop (tableau);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// 裏カードを探して表にひっくり返す
		/// すでにひっくり返されていたらなにもしない
		/// </summary>
		/// <returns>true:ひっくり返した, false:なにもしていない</returns>
		public bool TryFaceupTop(TableauModel tableau) {
			// History is appended only when a card was actually turned.
			var processed = tableau.TryTrun (Card.STATE.FRONT, AUTO_FLIPOVER_INDEX_FROM_TOP_TABLEAU);
			if (processed) {
				var process = new TableauTurnUpProcess (tableau.Index, AUTO_FLIPOVER_INDEX_FROM_TOP_TABLEAU);
				AppendCardProcessHistory (process);
			}
			return processed;
		}

		/// <summary>
		/// てっぺんの見えてないカードを表に。履歴に保存しない。
		/// シャッフルの最後でシャッフル前に戻すとき用
		/// </summary>
		/// <returns>true:めくった, false:もうめくられている</returns>
		public bool TryFaceupTopWithoutHistory(TableauModel tableau) {
            return tableau.TryTrun(Card.STATE.FRONT, AUTO_FLIPOVER_INDEX_FROM_TOP_TABLEAU);
		}

		/// <summary>
		/// 見えてるカードを裏にする
		/// </summary>
		public TableauModel FacedownTop(TableauTurnUpProcess process) {
			// Uses only process.index; the flip position comes from
			// AUTO_FLIPOVER_INDEX_FROM_TOP_TABLEAU.
			tableaus [process.index].TryTrun (Card.STATE.BACK, AUTO_FLIPOVER_INDEX_FROM_TOP_TABLEAU);
			return tableaus [process.index];
		}

        /// <summary>
        /// めくって見えた一番上のカードをふせる
        /// nullはもう戻せない
        /// </summary>
        public TableauModel ApplyTurnUpHistory() {
			// Only a turn-up at the very end of the history is undone; when the latest entry is
			// anything else, the history is left as it is.
			var latest = mHistory.LastOrDefault ();
			if (latest == null) {
				return null;
			}

			if (!(latest is TableauTurnUpProcess)) {
				return null;
			}
			mHistory.Remove (latest);
			var process = (TableauTurnUpProcess)latest;
			return FacedownTop (process);
        }

		/// <summary>
		/// めくられていないカードを探す
		/// </summary>
		public TableauModel FindFaceupable() {
			// Returns the first tableau, by index, whose top card is face down.
			return tableaus.Where (t => t.Top != null && t.Top.State == Card.STATE.BACK).FirstOrDefault ();
		}

        /// <summary>
        /// めくられていないカードをすべて探す
        /// </summary>
        public IEnumerable<TableauModel> FindFaceupables() {
            return tableaus.Where(t => t.Top != null && t.Top.State == Card.STATE.BACK);
        }
        
		/// <summary>
		/// 正常化してるかどうか。
		/// クラッシュレポートで入ってくるエラー。インスタンスが見つからないとか、
		/// カードの数とか整合性が取れなくて予期せぬ状態でた時対策
		/// </summary>
		public bool CheckNormalized() {
			return tableaus.All (t => t.CheckNormalized ());
		}

		public override bool CheckClear(){
			return foundations.All (f => f.IsComplete);
		}

        public override bool CheckDeadlock() {
            // A face-down top can still be turned up, so it keeps the game out of deadlock.
            return base.CheckDeadlock() && FindFaceupable() == null;
        }

        protected override CardProcess OnLoadCustomProcess(Type type, IDictionary data) {
			// Only the two Klondike process types are rebuilt here; any other type returns null.
			if (type == typeof(TableauTurnUpProcess)) {
				var result = new TableauTurnUpProcess ();
				result.LoadHash (data);
				return result;
			}
			if (type == typeof(StockPullProcess)) {
				var result = new StockPullProcess ();
				return result;
			}
			return null;
		}

        public override string ToString() {
			return string.Format ("[Playtable]\n{0}\n{1}",
				foundations.JoinedString ("\n"),
				tableaus.JoinedString ("\n"));
        }
	}
}
