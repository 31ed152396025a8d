/*
 * Shows a Facebook Audience Network interstitial. Init disposes any old ad, then creates a new
 * one, registers it on this game object and starts loading it. The load callback sets isLoaded,
 * and the close callback reports Closed and calls Init again.
 */
using UnityEngine;

namespace Klondike
{
    public class FacebookAudienceNetworkInterstitial : InterstitialAdBase
    {
        /// <summary>
        /// A FAN interstitial shows once: it is disposed after closing and a new one is loaded.
        /// </summary>
        private AudienceNetwork.InterstitialAd interstitialAd;
        /// <summary>
        /// Set only by the load callback; cleared by Init and by Show, so one loaded ad is shown at
        /// most once.
        /// </summary>
        private bool isLoaded;

        public override void Init()
        {
            if (interstitialAd != null)
            {
                interstitialAd.Dispose();
            }
            isLoaded = false;

            interstitialAd = new AudienceNetwork.InterstitialAd(Ad.Constants.Ad.FACEBOOK_AUDIENCE_NETWORK_INTERSTITIAL_PLACEMENT_ID);
            interstitialAd.Register(gameObject);

            interstitialAd.InterstitialAdDidLoad = () =>
            {
                isLoaded = true;
            };

            interstitialAd.InterstitialAdDidClose = () =>
            {
                Debug.Log("Facebook Interstitial closed");
                Closed();
                Init();
            };

            interstitialAd.LoadAd();
        }

        public override bool CanShow()
        {
            return isLoaded;
        }

        public override void Show()
        {
            if (isLoaded)
            {
                isLoaded = false;
                interstitialAd.Show();
            }
        }
    }
}
