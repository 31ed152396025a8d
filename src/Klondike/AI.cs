/*
 * Drives automatic play: once Play starts the loop, each step turns up a face-down tableau top,
 * then moves the best-scored card, pulling the stock first when that card sits there. It reads the
 * table and acts through the Main passed to Initialzie, so that call must come first. Score ranks
 * each move by where it comes from and where it goes.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

namespace Klondike
{
	public class AI : CardGamePlayerAIBase
	{
		Main routine;

		public bool isPlaying = false;

		public void Initialzie (Main routine)
		{
			this.routine = routine;
		}

		public void Stop ()
		{
			StopCoroutine ("PlayLoop");
			isPlaying = false;
		}

		public void Play ()
		{
			isPlaying = true;
			// Stop uses the string form of StopCoroutine, which only halts coroutines started by
			// name, so this call has to stay the string overload.
			StartCoroutine ("PlayLoop");
		}

		IEnumerator PlayLoop () {
			while(true) {
				yield return new WaitForSeconds (0.1f);

				// 0. Is there a Card to turn over the Tableau?
				var faceupable = routine.table.FindFaceupable ();
				if (faceupable != null) {
					// Open Card.
					routine.uiTable.TryTurnupTableau (faceupable);
				}

				var scoredParam = GetOrderedScoredMovables ().FirstOrDefault ();
				// With no scored move left, the AI halts and ends the coroutine, leaving isPlaying
				// false.
				if (scoredParam == null) {
					Debug.Log ("deadlock");
					Stop ();
					yield break;
				}

				// 1. Is it Stock?
				if (scoredParam.Param.From is StockSpace) {
					var stock = scoredParam.Param.From as StockSpace;
					while (stock.GetTop() != scoredParam.Param.Selected) {
						yield return new WaitForSeconds (0.05f);
						routine.uiTable.PullStock ();
					}
				}

				// 2. Move the card.
				routine.uiTable.TryMove (scoredParam.Param.From, scoredParam.Param.To, scoredParam.Param.Selected);
			}
		}

		protected override PlaytableBase table {
			get {
				return routine.table;
			}
		}

		protected override int Score (MoveParam p)
		{
			// ファンデーションから動かす
			if (p.From is FoundationModel) {
				return FixedNumber.fromScore;
			}

			// ファンデーションへ移動するのは優先度高い
			if (p.To is FoundationModel) {
				return FixedNumber.toScore;
			}

			// 基本スコア（優先度低）
			return FixedNumber.baseScore;
		}
	}
}
