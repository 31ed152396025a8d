using System.Collections.Generic;
using System.Linq;

namespace Klondike {
	/// <summary>
	/// A player that ranks the table's legal moves by the subclass's score.
	/// </summary>
	public abstract class CardGamePlayerAIBase : UnityEngine.MonoBehaviour {
		public class ScoredParam {
			public ScoredParam(int score, MoveParam param) {
				Score = score;
				Param = param;
			}

			public int Score { get; private set; }
			public MoveParam Param { get; private set; }
		}

		protected abstract PlaytableBase table { get; }

		protected abstract int Score(MoveParam param);

		/// <summary>
		/// Every movable move, the highest score first (ties keep the table's order).
		/// </summary>
		public IEnumerable<ScoredParam> GetOrderedScoredMovables() {
			return table.FindMovableParams().Select(p => new ScoredParam(Score(p), p)).OrderByDescending(s => s.Score);
		}
	}
}
