/*
 * Button handler that opens a fixed store page URL through Application.OpenURL.
 */
using UnityEngine;

namespace Klondike
{
	public class GotoStore : MonoBehaviour
	{
		public GotoStore ()
		{
		}

		public void OnClickStoreButton ()
		{
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.miveno.quararixpuzzle");
		}
	}
}
