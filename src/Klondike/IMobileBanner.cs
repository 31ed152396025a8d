/*
 * Shows an i-mobile banner at the bottom center through IMobileSdkAdsUnityPlugin. Init registers
 * and starts the Android spot, and the first Show creates the view. Later Show and Hide calls
 * toggle that same view through its stored id, and DestroyBanner only hides it.
 */
using UnityEngine;

namespace Klondike
{
    public class IMobileBanner : BannerAdBase
    {

        private int adViewTopId;
        private int adViewBottomId;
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
        }

        public override void Show()
        {
            base.Show();
            // Zero means no view exists yet. The id returned by show is kept, so repeat calls
            // reuse the view instead of adding another.
            if (adViewBottomId == 0)
            {
                adViewBottomId =  IMobileSdkAdsUnityPlugin.show(AndroidSpotId,
                                                                IMobileSdkAdsUnityPlugin.AdType.BANNER,
                                                                IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER,
                                                                IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM);
            }
            else
            {
                IMobileSdkAdsUnityPlugin.setVisibility(adViewBottomId, true);
            }
        }

        public override void Hide()
        {
            base.Hide();
            // If Hide runs before any Show, the id passed here is still 0.
            IMobileSdkAdsUnityPlugin.setVisibility(adViewBottomId, false);
        }

        public override void DestroyBanner()
        {
            Hide();
        }
    }
}
