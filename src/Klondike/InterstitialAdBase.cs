using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// インタースティシャル広告の基底クラス
    /// </summary>
    public abstract class InterstitialAdBase : MonoBehaviour
    {
        /// <summary>
        /// Raised when a shown ad is closed; AdController attaches a one-shot handler before Show.
        /// </summary>
        public event System.Action OnClose;

        public abstract void Init();

        public abstract bool CanShow();

        public abstract void Show();

        /// <summary>
        /// Called by subclasses when the SDK reports that the ad closed.
        /// </summary>
        protected void Closed()
        {
            if (OnClose != null)
            {
                OnClose();
            }
        }
    }
}
