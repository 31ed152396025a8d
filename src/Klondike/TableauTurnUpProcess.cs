/*
 * Undo record for a tableau turn-up, holding the tableau index and the flip position; both are
 * stored in a hash under the "index" and "count" keys.
 */
using System.Collections;
using System.Collections.Generic;

namespace Klondike
{
	public class TableauTurnUpProcess : CardProcess
	{
		public int index;
		public int count;

		/// <summary>
		/// Needed for loading, which fills the fields through LoadHash.
		/// </summary>
		public TableauTurnUpProcess ()
		{
		}

		public TableauTurnUpProcess (int index, int count) {
			this.index = index;
			this.count = count;
		}

		protected override IDictionary OnToHash ()
		{
			return new Hashtable () {
				{"index", index},
				{"count", count},
			};
		}
		protected override void OnLoad (IDictionary data)
		{
			index = data.GetInt ("index");
			count = data.GetInt ("count");
		}
	}
}
