/*
 * Wraps a Google Mobile Ads BannerView for one slot. Init maps the shared size and position enums
 * to AdMob values, replaces any earlier view and starts loading. A successful load calls
 * LoadSuccess, so the base class decides whether the banner appears. Show and Hide do nothing
 * until Init has created a view.
 */
using UnityEngine;
using GoogleMobileAds.Api;

namespace Klondike
{
    /// <summary>
    /// AdMob のバナー広告を管理するクラス
    /// </summary>
    public class AdMobBanner : BannerAdBase
    {
        private BannerView _bannerView;

        public override void Show()
        {
            base.Show();
            if (_bannerView != null)
            {
                _bannerView.Show();
            }
        }

        public override void Hide()
        {
            base.Hide();
            if (_bannerView != null)
            {
                _bannerView.Hide();
            }
        }

        public override void DestroyBanner()
        {
            if (_bannerView != null)
            {
                _bannerView.Destroy();
                // Set to null so Show, Hide and a later DestroyBanner skip the disposed view.
                _bannerView = null;
            }
        }
        
        public override void Init(string bannerId, BannerAdSize type, BannerAdPosition position)
        {
            base.Init(bannerId, type, position);
            // Destroys any previous view so that initializing again does not leave an old banner
            // on screen.
            DestroyBanner();

            AdSize size;

            switch (type)
            {
                case BannerAdSize.Banner:
                    size = AdSize.Banner;
                    break;
                case BannerAdSize.Rectangle:
                    size = AdSize.MediumRectangle;
                    break;
                // Sizes without a case fall back to the standard banner, and positions without a
                // case fall back to the bottom.
                default:
                    size = AdSize.Banner;
                    break;
            }

            AdPosition pos;

            switch (position)
            {
                case BannerAdPosition.Bottom:
                    pos = AdPosition.Bottom;
                    break;
                case BannerAdPosition.Center:
                    pos = AdPosition.Center;
                    break;
                case BannerAdPosition.Top:
                    pos = AdPosition.Top;
                    break;
                default:
                    pos = AdPosition.Bottom;
                    break;
            }

            _bannerView = new BannerView(bannerId, size, pos);

            AdRequest request = new AdRequest.Builder()
                .AddTestDevice(string.Empty)
                .Build();

            _bannerView.LoadAd(request);

            // LoadSuccess shows the banner only if no Hide has come after the last Show.
            _bannerView.OnAdLoaded += (sender, args) =>
            {
                Debug.Log("AdMobBanner OnAdLoaded");

                LoadSuccess();
            };

            _bannerView.OnAdFailedToLoad += (sender, args) =>
            {
                Debug.Log("OnAdFailedToLoad OnAdLoaded");
            };
        }
    }
}
