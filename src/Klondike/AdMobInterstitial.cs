/*
 * Shows an AdMob interstitial and keeps the next one loading. Init builds an ad and requests it,
 * and CanShow reports whether it has loaded. The close handler reports to the base class and calls
 * Init again.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

namespace Klondike
{
    /// <summary>
    /// AdMob のインタースティシャル広告を管理するクラス
    /// </summary>
    public class AdMobInterstitial : InterstitialAdBase
    {
        /// <summary>
        /// An AdMob interstitial shows once, so a new one is built and loaded after each close.
        /// </summary>
        private InterstitialAd _interstitial;

        protected virtual string UnitId
        {
            get { return Ad.Constants.Ad.ADMOB_INTERSTITIAL_UNIT_ID; }
        }

        public override void Init()
        {
            // Init runs again after every close, so the spent ad is destroyed before a fresh one
            // replaces it.
            if (_interstitial != null)
            {
                _interstitial.Destroy();
            }

            _interstitial = new InterstitialAd(UnitId);
            _interstitial.OnAdClosed += OnAdClosed;
            _interstitial.LoadAd(new AdRequest.Builder().AddTestDevice(string.Empty).Build());
        }

        public override bool CanShow()
        {
            return _interstitial != null && _interstitial.IsLoaded();
        }

        public override void Show()
        {
            if (CanShow())
            {
                _interstitial.Show();
            }
        }

        private void OnAdClosed(object sender, EventArgs args)
        {
            Debug.Log(GetType().Name + " OnAdClosed");
            // Closed runs before Init, so the base class learns of the close before the ad is
            // rebuilt.
            Closed();
            Init();
        }
    }
}
