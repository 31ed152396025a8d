/*
 * Wraps a Facebook Audience Network AdView. Init creates and loads the view and stores the
 * vertical offset that Show passes to it. Hide disposes the view, and isExisting reports whether
 * one is alive, so AdController calls Init again before showing after a hide.
 */
using UnityEngine;
using AudienceNetwork;
using AudienceNetwork.Utility;

namespace Klondike
{
    public class FacebookAudienceNetworkBanner : BannerAdBase
    {
        private AudienceNetwork.AdView adView;
        /// <summary>
        /// Vertical offset worked out in Init. It keeps its previous value if the position matches
        /// none of the cases.
        /// </summary>
        double y = 0;
        /// <summary>
        /// True from the view's creation until DestroyBanner disposes it.
        /// </summary>
        private bool exist;

        public bool isExisting()
        {
            return exist;
        }

        public override void Init(string bannerId, BannerAdSize type, BannerAdPosition position)
        {
            base.Init(bannerId, type, position);
            //Add emulator as test device
            AudienceNetwork.AdSettings.AddTestDevice("YOUR_TEST_DEVICE_HASH_1");
            AudienceNetwork.AdSettings.AddTestDevice("YOUR_TEST_DEVICE_HASH_2");

            AudienceNetwork.AdSize size;
            int height;
            switch (type)
            {
                case BannerAdSize.Banner:
                    size = AdSize.BANNER_HEIGHT_50;
                    height = 50;
                    break;
                case BannerAdSize.Rectangle:
                    size = AdSize.RECTANGLE_HEIGHT_250;
                    height = 250;
                    break;
                default:
                    size = AdSize.BANNER_HEIGHT_50;
                    height = 50;
                    break;
            }

            switch (position)
            {
                case BannerAdPosition.Bottom:
                    // Places the ad flush with the bottom. For example, if
                    // AdUtility.convert(Screen.height) returns 640, a banner gets y = 640 - 50 =
                    // 590.
                    y = AdUtility.convert(Screen.height) - height;
                    break;
                case BannerAdPosition.Center:
                    // Centers the ad. For a rectangle the integer half height is 125, so a
                    // converted height of 640 gives 320 - 125 = 195.
                    y = (AdUtility.convert(Screen.height) )/2 - (height/2) ;
                    break;
                case BannerAdPosition.Top:
                    y = 0;
                    break;
            }

            // Create the AdView, using a placement id from the Audience Network Developer site.
            adView = new AudienceNetwork.AdView(bannerId, size);
            // Set before loading, so isExisting is true even while the load is still pending.
            exist = true;
            adView.Register(gameObject);

            adView.AdViewDidLoad = () =>
            {
                LoadSuccess();
            };

            adView.AdViewDidFailWithError = (error) =>
            {
                Debug.Log("Facebook Banner failed to load with error: " + error);
            };

            // Initiate a request to load an ad.
            adView.LoadAd();
        }

        public override void Show()
        {
            base.Show();
            if (adView && exist)
            {
                adView.Show(y);
            }
        }

        public override void Hide()
        {
            // Hiding disposes the view instead of just concealing it, so the next show needs a new
            // Init.
            DestroyBanner();
        }

        public override void DestroyBanner()
        {
            if (adView)
            {
                adView.Dispose();
                // Lets AdController's isExisting check detect that the view must be rebuilt.
                exist = false;
            }
        }
    }
}
