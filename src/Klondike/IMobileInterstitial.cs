using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// i-mobile full-screen ad. The plugin reports to this object by message, so it needs a game
    /// object of its own name.
    /// </summary>
    public class IMobileInterstitial : InterstitialAdBase
    {
        [SerializeField]
        private ImobileCommonID common;
        [SerializeField]
        private string AndroidSpotId;

        private bool isReady;

        public override void Init()
        {
            IMobileSdkAdsUnityPlugin.addObserver(gameObject.name);
            IMobileSdkAdsUnityPlugin.registerFullScreen(common.PartnerId, common.AndroidMediaId, AndroidSpotId);
            IMobileSdkAdsUnityPlugin.start(AndroidSpotId);
        }

        public override bool CanShow()
        {
            return isReady;
        }

        public override void Show()
        {
            if (isReady)
            {
                isReady = false;
                IMobileSdkAdsUnityPlugin.show(AndroidSpotId);
            }
        }

        private void imobileSdkAdsSpotIsReady(string spotId)
        {
            if (spotId == AndroidSpotId)
            {
                isReady = true;
            }
        }

        /// <summary>
        /// Starts the spot again after a close, so the next ad is ready for the next show.
        /// </summary>
        private void imobileSdkAdsSpotDidClose(string spotId)
        {
            if (spotId == AndroidSpotId)
            {
                Closed();
                IMobileSdkAdsUnityPlugin.start(AndroidSpotId);
            }
        }
    }
}
