using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// i-mobile text ad across the top of the screen. Each Show puts up a fresh view in place of
    /// the last one, so AdController can refresh it after a long pause.
    /// </summary>
    public class IMobileText : MonoBehaviour
    {
        private int adViewId;
        [SerializeField]
        private ImobileCommonID common;
        [SerializeField]
        private string AndroidSpotId;

        public void Show()
        {
            if (adViewId != 0)
            {
                IMobileSdkAdsUnityPlugin.setVisibility(adViewId, false);
            }
            IMobileSdkAdsUnityPlugin.registerInline(common.PartnerId, common.AndroidMediaId, AndroidSpotId);
            IMobileSdkAdsUnityPlugin.start(AndroidSpotId);
            adViewId = IMobileSdkAdsUnityPlugin.show(AndroidSpotId,
                                                     IMobileSdkAdsUnityPlugin.AdType.BANNER,
                                                     IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER,
                                                     IMobileSdkAdsUnityPlugin.AdValignPosition.TOP);
        }
    }
}
