/*
 * Shows an i-mobile medium rectangle centered on screen. Init creates the view once, and Show and
 * Hide only toggle its visibility. Init must run before Show or Hide, because both act on the id
 * Init stores.
 */
using UnityEngine;

namespace Klondike
{
    public class IMobileRectangle : BannerAdBase
    {
        private int adViewId;
        [SerializeField]
        private ImobileCommonID common;
        [SerializeField]
        private string IOSSpotId;
        [SerializeField]
        private string AndroidSpotId;

        public override void Init()
        {
            IMobileSdkAdsUnityPlugin.registerInline(common.PartnerId, common.AndroidMediaId, AndroidSpotId);
            IMobileSdkAdsUnityPlugin.start(AndroidSpotId);
            adViewId = IMobileSdkAdsUnityPlugin.show(AndroidSpotId,
                                                     IMobileSdkAdsUnityPlugin.AdType.MEDIUM_RECTANGLE,
                                                     IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER,
                                                     IMobileSdkAdsUnityPlugin.AdValignPosition.MIDDLE);
            // The view is visible as soon as show returns, so it is hidden at once until Show is
            // called.
            Hide();
        }

        public override void Show()
        {
            IMobileSdkAdsUnityPlugin.setVisibility(adViewId, true);
        }

        public override void Hide()
        {
            IMobileSdkAdsUnityPlugin.setVisibility(adViewId, false);
        }

        /// <summary>
        /// Only hides the view and keeps adViewId, so a later Show makes the same view visible
        /// again.
        /// </summary>
        public override void DestroyBanner()
        {
            Hide();
        }
    }
}
