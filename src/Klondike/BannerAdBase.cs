/*
 * Base class for banner slots. Show and Hide record the latest request, and subclasses call
 * LoadSuccess when their ad arrives. LoadSuccess then calls the subclass Show only if the latest
 * request was to show.
 */
using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// バナー広告の基底クラス
    /// </summary>
    public abstract class BannerAdBase : MonoBehaviour
    {
        /// <summary>
        /// Starts true, so an ad that loads before any Show or Hide call is shown.
        /// </summary>
        protected bool _shouldShowWhenLoadComplete = true;

        public virtual void Init()
        {
        }

        public virtual void Init(string bannerId, BannerAdSize type, BannerAdPosition position)
        {
        }

        public virtual void Show()
        {
            _shouldShowWhenLoadComplete = true;
        }

        public virtual void Hide()
        {
            _shouldShowWhenLoadComplete = false;
        }

        public abstract void DestroyBanner();

        protected void LoadSuccess()
        {
            if (_shouldShowWhenLoadComplete)
            {
                Debug.Log("Show load success");
                Show();
            }						
        }
    }
}
