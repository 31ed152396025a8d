using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// AdGeneration インタースティシャル広告. The SDK reports to this object by message, so it
    /// needs a game object of its own name.
    /// </summary>
    public class AdGenInterstitial : InterstitialAdBase
    {
        private bool isReady;

        public override void Init()
        {
            ADGUnitySDKInterstitial.AndroidLocationID = Ad.Constants.Ad.ADG_INTERSTITIAL_ID;
            ADGUnitySDKInterstitial.AdType = "FREE";
            ADGUnitySDKInterstitial.MessageObjName = gameObject.name;
            ADGUnitySDKInterstitial.initADG();
            ADGUnitySDKInterstitial.loadADG();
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
                ADGUnitySDKInterstitial.showADG();
            }
        }

        private void ADGReceiveAd(string msg)
        {
            Debug.Log("ADGReceiveAd for interstitial " + msg);
            isReady = true;
        }

        private void ADGFailedToReceiveAd(string msg)
        {
            Debug.Log("ADGFailedToReceiveAd for interstitial : " + msg);
        }

        /// <summary>
        /// Loads the next ad as soon as the shown one closes.
        /// </summary>
        private void ADGCloseInterstitial(string msg)
        {
            Debug.Log("ADGCloseInterstitial " + msg);
            Closed();
            ADGUnitySDKInterstitial.loadADG();
        }

        private void OnApplicationQuit()
        {
            ADGUnitySDKInterstitial.finishADG();
        }
    }
}
