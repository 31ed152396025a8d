/*
 * Drives one AdGeneration ad slot. A banner uses ADGUnitySDK, and a rectangle uses either the
 * loading or the result rectangle SDK class, chosen by location. Init configures and loads the
 * slot and names this GameObject as the SDK's message target. The three ADG methods handle those
 * messages. The first ad received calls LoadSuccess, and a failed load is requested again at once.
 * Reaching the error limit hides the slot through AdController and, at most once per init, asks
 * DatastoreManager to reroll the provider.
 */
using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// AdGeneration バナー広告
    /// </summary>
    public class AdGenBanner : BannerAdBase
    {
        /// <summary>
        /// Decides which SDK class every method targets: Banner selects ADGUnitySDK, and any other
        /// size selects a rectangle class.
        /// </summary>
        private BannerAdSize _bannerType;

        public enum RectangleLocation
        {
            Loading,
            Result
        }

        /// <summary>
        /// Read only when the instance is not a banner; it stays at the default Loading until
        /// InitRectangle sets it.
        /// </summary>
        private RectangleLocation location;

        /// <summary>
        /// The static flags are shared between the banner and the rectangle instances; each
        /// rectangle keeps its own received flag, which InitRectangle resets.
        /// </summary>
        private static bool rerollRectangleOnce = false;
        private static bool rerollBannerOnce = false;
        private static bool adBannerReceived = false;
        private bool adRectangleReceived = false;

        public override void Show()
        {
            // Runs before the SDK call so the base flag records the request even if no ad has
            // loaded yet.
            base.Show();
            if (_bannerType == BannerAdSize.Banner)
            {
                ADGUnitySDK.showADG();
            }
            else if (location == RectangleLocation.Loading)
            {
                ADGUnitySDKLoadingRectangle.showADG();
            }
            else //location == RectangleLocation.Result
            {
                ADGUnitySDKResultRectangle.showADG();
            }
        }

        public override void Hide()
        {
            base.Hide();
            if (_bannerType == BannerAdSize.Banner)
            {
                ADGUnitySDK.hideADG();
            }
            else if (location == RectangleLocation.Loading)
            {
                ADGUnitySDKLoadingRectangle.hideADG();
            }
            else
            {
                ADGUnitySDKResultRectangle.hideADG();
            }
        }

        public override void DestroyBanner()
        {
            // Only hides the ad; the SDK's finish call is left to OnApplicationQuit.
            Hide();
        }

        public void InitRectangle(string bannerId, BannerAdSize type, BannerAdPosition position, RectangleLocation location)
        {
            // Must be set before Init, because Init's rectangle branch reads location to choose
            // the SDK class.
            this.location = location;
            rerollRectangleOnce = false;
            adRectangleReceived = false;
            Init(bannerId, type, position);
        }

        //Hack to init 2 different rectangles
        public override void Init(string bannerId, BannerAdSize type, BannerAdPosition position)
        {
            // Runs before _bannerType is replaced, so it hides the previously configured slot. It
            // also clears the base show flag, so the new ad stays hidden when it loads until Show
            // is called.
            Hide();
            _bannerType = type;
            string vert;
            // Only Top maps to TOP, so Bottom and Center both give BOTTOM. The rectangle branches
            // ignore vert and always use BOTTOM.
            if (position == BannerAdPosition.Top)
            {
                vert = "TOP";
            }
            else
            {
                vert = "BOTTOM";
            }
            if (type == BannerAdSize.Banner)
            {
                ADGUnitySDK.AndroidLocationID = bannerId;
                Debug.Log("Init Banner for Android with Id : " + bannerId);
                ADGUnitySDK.AdType = "SP";
                ADGUnitySDK.Horizontal = "CENTER";
                ADGUnitySDK.Vertical = vert;
                ADGUnitySDK.MessageObjName = gameObject.name;
                // The banner's reroll and received flags are static, so resetting them here
                // affects every AdGenBanner instance.
                rerollBannerOnce = false;
                adBannerReceived = false;
                ADGUnitySDK.initADG();
                ADGUnitySDK.loadADG();
            }
            else if (location == RectangleLocation.Loading)
            {
                ADGUnitySDKLoadingRectangle.AndroidLocationID = bannerId;
                ADGUnitySDKLoadingRectangle.Vertical = "BOTTOM";
                // The last margin entry is half the screen height minus 125. For example, a 1920
                // pixel tall screen gives 960 - 125 = 835.
                ADGUnitySDKLoadingRectangle.Margin = new int[] { 0, 0, 0, (int)(Screen.height * 0.5) - 125 };
                Debug.Log("Init Loading Rectangle for Android with Id : " + bannerId);
                ADGUnitySDKLoadingRectangle.AdType = "RECT";
                ADGUnitySDKLoadingRectangle.Horizontal = "CENTER";
                ADGUnitySDKLoadingRectangle.MessageObjName = gameObject.name;
                ADGUnitySDKLoadingRectangle.initADG();
                ADGUnitySDKLoadingRectangle.loadADG();
            }
            else
            {
                // This branch is taken for any rectangle whose location is Result.
                ADGUnitySDKResultRectangle.AndroidLocationID = bannerId;
                ADGUnitySDKResultRectangle.Vertical = "BOTTOM";
                ADGUnitySDKResultRectangle.Margin = new int[] { 0, 0, 0, (int)(Screen.height * 0.5) - 125 };
                Debug.Log("Init Result Rectangle for Android with Id : " + bannerId);
                ADGUnitySDKResultRectangle.AdType = "RECT";
                ADGUnitySDKResultRectangle.Horizontal = "CENTER";
                ADGUnitySDKResultRectangle.MessageObjName = gameObject.name;
                ADGUnitySDKResultRectangle.initADG();
                ADGUnitySDKResultRectangle.loadADG();
            }
        }

        /// <summary>
        /// SDK message handler for a received ad. Only the first one after init triggers
        /// LoadSuccess. Later ads, or any ad after a reroll has started, return early. For example,
        /// a banner refresh that arrives once adBannerReceived is true does nothing.
        /// </summary>
        private void ADGReceiveAd(string msg)
        {
            if (_bannerType == BannerAdSize.Banner)
            {
                Debug.Log("ADGReceiveAd for banner" + msg);
                if (adBannerReceived || rerollBannerOnce)
                {
                    return;
                }

                adBannerReceived = true;
                LoadSuccess();
            }
            else
            {
                Debug.Log("ADGReceiveAd for rectangle" + msg);
                if (adRectangleReceived || rerollRectangleOnce)
                {
                    return;
                }

                adRectangleReceived = true;
                LoadSuccess();
            }
        }

        /// <summary>
        /// Requests the same slot again at once. Repeated failures end only through the SDK's
        /// error-limit message.
        /// </summary>
        private void ADGFailedToReceiveAd(string msg)
        {
            if (_bannerType == BannerAdSize.Banner)
            {
                Debug.Log("ADGFailedToReceiveAd for banner : " + msg);
                ADGUnitySDK.loadADG();
            }
            else
            {
                Debug.Log("ADGFailedToReceiveAd for rectangle : " + msg);
                if (location == RectangleLocation.Loading)
                {
                    ADGUnitySDKLoadingRectangle.loadADG();
                }
                else
                {
                    ADGUnitySDKResultRectangle.loadADG();
                }
            }
        }

        /// <summary>
        /// Hides the matching slot through AdController. A reroll is asked for only if no ad has
        /// been received and no reroll has happened since the last init, so a later error-limit
        /// message cannot trigger a second reroll.
        /// </summary>
        private void ADGExceedErrorLimit(string msg)
        {
            if (_bannerType == BannerAdSize.Banner)
            {
                Debug.Log("ADGExceedErrorLimit for banner : " + msg);
                // HideBanner acts on the datastore's current banner type, so it reaches this
                // component only while AdGeneration is still selected.
                AdController.SharedInstance.HideBanner();
                if (rerollBannerOnce || adBannerReceived)
                {
                    return;
                }

                rerollBannerOnce = true;
                DatastoreManager.SharedInstance.rerollBanner();
            }
            else
            {
                Debug.Log("ADGExceedErrorLimit for rectangle : " + msg);
                AdController.SharedInstance.HideRectangle();
                if (rerollRectangleOnce || adRectangleReceived)
                {
                    return;
                }

                rerollRectangleOnce = true;
                DatastoreManager.SharedInstance.rerollRectangle();
            }
        }

        /// <summary>
        /// Ends the SDK class this instance drives, chosen by the same banner-or-location rule as
        /// Show and Hide.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (_bannerType == BannerAdSize.Banner)
            {
                ADGUnitySDK.finishADG();
            }
            else if (location == RectangleLocation.Loading)
            {
                ADGUnitySDKLoadingRectangle.finishADG();
            }
            else
            {
                ADGUnitySDKResultRectangle.finishADG();
            }
        }
    }
}
