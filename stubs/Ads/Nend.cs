// Stand-in for the nend Unity plugin (banner, native and full-board ads): ads load at once and report through their events.
using System;
using UnityEngine;

namespace NendUnityPlugin.Common
{
	public class NendAdErrorEventArgs : EventArgs { }
}

namespace NendUnityPlugin.AD
{
	public class NendAdBanner : MonoBehaviour
	{
		public event EventHandler AdLoaded;
		/// <summary>
		/// Never raised in this stub, which always loads; the plugin raises it when no ad is
		/// received.
		/// </summary>
		public event EventHandler<Common.NendAdErrorEventArgs> AdFailedToReceive;

		void Start()
		{
			Engine.Post(() => { if (this != null && AdLoaded != null) AdLoaded(this, EventArgs.Empty); });
		}
		public void Show() { Debug.Log("nend: banner " + name + " Show"); }
		public void Hide() { Debug.Log("nend: banner " + name + " Hide"); }
		public void Resume() { Debug.Log("nend: banner " + name + " Resume"); }
		public void Pause() { Debug.Log("nend: banner " + name + " Pause"); }
	}
}

namespace NendUnityPlugin.AD.Native
{
	public class NendAdNative : MonoBehaviour
	{
		public void EnableAutoReload(double interval) { Debug.Log("nend: native auto reload every " + interval + " ms"); }
		public void DisableAutoReload() { Debug.Log("nend: native auto reload off"); }
	}
}

namespace NendUnityPlugin.AD.FullBoard
{
	public class NendAdFullBoard
	{
		public enum FullBoardAdErrorType { FailedAdRequest, FailedDownloadImage, InvalidAdSpaces }

		public event Action<NendAdFullBoard> AdLoaded, AdShown, AdClicked, AdDismissed;
		public event Action<NendAdFullBoard, FullBoardAdErrorType> AdFailedToLoad;

		readonly string spotId;
		bool loaded;

		NendAdFullBoard(string spotId) { this.spotId = spotId; }

		/// <summary>
		/// apiKey is ignored here; nend sends it with the spot id when requesting ads.
		/// </summary>
		public static NendAdFullBoard NewFullBoardAd(string spotId, string apiKey)
		{
			Debug.Log("nend: NewFullBoardAd " + spotId);
			return new NendAdFullBoard(spotId);
		}

		public void Load()
		{
			Debug.Log("nend: full board " + spotId + " Load");
			Engine.Post(() => { loaded = true; if (AdLoaded != null) AdLoaded(this); });
		}

		// Shown now, dismissed in the next frame.
		public void Show()
		{
			Debug.Log("nend: full board " + spotId + " Show");
			if (!loaded) return;
			loaded = false;
			Engine.Post(() =>
			{
				if (AdShown != null) AdShown(this);
				Engine.Post(() => { if (AdDismissed != null) AdDismissed(this); });
			});
		}
	}
}
