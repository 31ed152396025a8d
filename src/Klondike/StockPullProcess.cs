/*
 * Undo record for one stock pull; it carries no data, so its hash is empty and loading it only
 * writes a log line.
 */
using System.Collections;
using System.Collections.Generic;

namespace Klondike
{
	public class StockPullProcess : CardProcess
	{
		public StockPullProcess ()
		{
		}

		protected override IDictionary OnToHash ()
		{
			return new Hashtable();
		}

		protected override void OnLoad (IDictionary data)
		{
			UnityEngine.Debug.Log ("pending");
		}
	}
}
