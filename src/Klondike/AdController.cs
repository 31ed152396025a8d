/*
 * Chooses which ad network serves each slot and forwards init, show and hide calls to the matching
 * serialized component. The choice comes from the DatastoreManager singleton's bannerType,
 * rectangleType and interstitialTypes. Start shows the text ad, hides the native ad and waits at
 * most ten seconds for the datastore before initializing the banner and rectangle. The show
 * coroutines instead wait for the datastore with no limit. Each call reads the datastore type
 * afresh, so init, show and hide act on the same provider only while that type stays unchanged.
 * Interstitials are tried in list order, and the first one that can show is used.
 */
using UnityEngine;
using Ad;
using UniRx;

namespace Klondike
{
    /// <summary>
    /// 広告表示の制御するクラス
    /// </summary>
    public class AdController : CachedSingletonMonoBehaviour<AdController>
    {
        /// <summary>
        /// リモートから広告データを取得するまでの待ち時間
        /// </summary>
        private const float REMOTE_AD_TIME_OUT = 10f;

        /// <summary>
        /// Recorded when the app pauses and compared on resume to decide whether the text ad is
        /// shown again.
        /// </summary>
        private System.DateTime pauseTime = new System.DateTime();

        /// <summary>
        /// Seconds added up from frame deltas while InitializedAd waits; reset to zero each time
        /// that coroutine starts.
        /// </summary>
        private float remoteAdWaitTime;

        [SerializeField]
        private AdGenBanner adGenBanner;

        [SerializeField]
        private AdGenBanner adGenRectangle;

        [SerializeField]
        private AdGenInterstitial adGenInterstitial;

        [SerializeField]
        private AdMobBanner adMobBanner;

        [SerializeField]
        private AdMobBanner adMobRectangle;

        [SerializeField]
        private AdMobInterstitial adMobInterstitial;

        [SerializeField]
        private AdMobBanner adxBanner;

        [SerializeField]
        private AdMobBanner adxRectangle;

        [SerializeField]
        private AdxInterstitial adxInterstitial;

        [SerializeField]
        private FacebookAudienceNetworkBanner FANBanner;

        [SerializeField]
        private FacebookAudienceNetworkBanner FANRectangle;

        [SerializeField]
        private FacebookAudienceNetworkInterstitial FANInterstitial;

        [SerializeField]
        private IMobileBanner iMobileBanner;

        [SerializeField]
        private IMobileRectangle iMobileRectangle;

        [SerializeField]
        private IMobileInterstitial iMobileInterstitial;

        [SerializeField]
        private GameObject imobileTextAd;

        [SerializeField]
        private NendAdsController nendAdController;

        [SerializeField]
        private NendFullBoardController nendInterstitial;

        /// <summary>
        /// Public as well as serialized, so other code can reach the video ad directly besides
        /// ShowVideoAd.
        /// </summary>
        [SerializeField]
        public VideoAd videoAd;

        [SerializeField]
        private AppLovinInterstitial applovinInterstitial;

        /// <summary>
        /// Number of ShowInterstitialInMenu calls skipped since the last interstitial attempt; it
        /// runs from 0 to 4.
        /// </summary>
        private int changeSceneCount = 0;

        private void Start()
        {
            // The text ad and native ad are handled at once because they do not depend on the
            // datastore.
            ShowTextAd();
            HideNative();
            StartCoroutine(InitializedAd());
        }

        /// <summary>
        /// Waits for the datastore, then initializes the banner and rectangle. The wait stops early
        /// once the summed frame time exceeds REMOTE_AD_TIME_OUT. At 60 frames per second each
        /// deltaTime is about 0.0167, so the loop gives up after roughly 600 frames. Initialization
        /// then uses whatever types the datastore holds at that moment.
        /// </summary>
        private System.Collections.IEnumerator InitializedAd()
        {
            remoteAdWaitTime = 0;
            while (!DatastoreManager.SharedInstance.Initialized)
            {
                remoteAdWaitTime += Time.deltaTime;
                if (remoteAdWaitTime > REMOTE_AD_TIME_OUT)
                {
                    break;
                }

                // Yields one frame per check so the game keeps running while it waits.
                yield return null;
            }

            // Reached either after the datastore is ready or after the timeout break; both paths
            // initialize.
            InitBanner();
            InitRectangle();
        }

        public void ShowTextAd()
        {
            imobileTextAd.GetComponent<IMobileText>().Show();
        }

        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                // DateTime.Now is local time; only the difference to the resume time is used.
                pauseTime = System.DateTime.Now;
            }
            else
            {
                // A short absence is ignored. For example, a pause of 2.5 minutes gives
                // TotalMinutes 2.5, which is under 3, so the method returns without showing the
                // text ad. A pause of 5 minutes goes on to ShowTextAd.
                if ((System.DateTime.Now.Subtract(pauseTime).TotalMinutes < 3))
                {
                    return;
                }
                ShowTextAd();
            }
        }

        //Init the following type of ads for ease of use
        public void InitBanner()
        {
            // Only the provider chosen by bannerType is initialized; the other banner components
            // stay untouched.
            switch (DatastoreManager.SharedInstance.bannerType)
            {
                case DatastoreManager.BannerType.AdGeneration:
                    Debug.Log("Banner will come from ADG");
                    adGenBanner.Init("YOUR_ADG_BANNER_LOCATION_ID", BannerAdSize.Banner, BannerAdPosition.Bottom);
                    break;
                case DatastoreManager.BannerType.AdMob:
                    Debug.Log("Banner will come from AdMob");
                    adMobBanner.Init("YOUR_ADMOB_BANNER_UNIT_ID", BannerAdSize.Banner, BannerAdPosition.Bottom);
                    break;
                case DatastoreManager.BannerType.Adx:
                    Debug.Log("Banner will come from Adx");
                    adxBanner.Init("YOUR_ADX_BANNER_UNIT_ID", BannerAdSize.Banner, BannerAdPosition.Bottom);
                    break;
                case DatastoreManager.BannerType.FacebookAudienceNetwork:
                    Debug.Log("Banner will come from FacebookAudienceNetwork");
                    FANBanner.Init("YOUR_FAN_BANNER_PLACEMENT_ID", BannerAdSize.Banner, BannerAdPosition.Bottom);
                    break;
                case DatastoreManager.BannerType.IMobile:
                    Debug.Log("Banner will come from IMobile");
                    // The IMobile component is initialized without an id or placement.
                    iMobileBanner.Init();
                    break;
                case DatastoreManager.BannerType.Nend:
                    // Nend needs no init here; its banner is shown directly through
                    // nendAdController in ShowBannerWithWait.
                    Debug.Log("Banner will come from Nend");
                    break;
            }
        }

        public void InitRectangle()
        {
            // The same pattern as InitBanner, but driven by rectangleType and with centered
            // placement.
            switch (DatastoreManager.SharedInstance.rectangleType)
            {
                case DatastoreManager.RectangleType.AdGeneration:
                    Debug.Log("Rectangles will come from ADG");
                    // InitRectangle with the Loading location makes the AdGeneration component use
                    // its loading-rectangle SDK class.
                    adGenRectangle.InitRectangle("YOUR_ADG_RECTANGLE_LOCATION_ID", BannerAdSize.Rectangle, BannerAdPosition.Center, AdGenBanner.RectangleLocation.Loading);
                    break;
                case DatastoreManager.RectangleType.AdMob:
                    Debug.Log("Rectangles will come from AdMob");
                    adMobRectangle.Init("YOUR_ADMOB_RECTANGLE_UNIT_ID", BannerAdSize.Rectangle, BannerAdPosition.Center);
                    break;
                case DatastoreManager.RectangleType.Adx:
                    Debug.Log("Rectangles will come from Adx");
                    adxRectangle.Init("YOUR_ADX_RECTANGLE_UNIT_ID", BannerAdSize.Rectangle, BannerAdPosition.Center);
                    break;
                case DatastoreManager.RectangleType.FacebookAudienceNetwork:
                    Debug.Log("Rectangles will come from FacebookAudienceNetwork");
                    FANRectangle.Init("YOUR_FAN_RECTANGLE_PLACEMENT_ID", BannerAdSize.Rectangle, BannerAdPosition.Center);
                    break;
                case DatastoreManager.RectangleType.IMobile:
                    Debug.Log("Rectangles will come from IMobile");
                    iMobileRectangle.Init();
                    break;
                case DatastoreManager.RectangleType.Nend:
                    // As with the banner, the Nend rectangle is only shown later through
                    // nendAdController.
                    Debug.Log("Rectangles will come from Nend");
                    break;
            }
        }

        //Show the following type of ads for ease of use
        public void ShowBanner()
        {
            // Returns at once; the banner appears only after the coroutine finds the datastore
            // initialized.
            StartCoroutine(ShowBannerWithWait());
        }

        private System.Collections.IEnumerator ShowBannerWithWait()
        {
            // Unlike InitializedAd, this loop has no timeout, so the show keeps waiting as long as
            // the datastore is not initialized.
            while (!DatastoreManager.SharedInstance.Initialized)
            {
                yield return null;
            }
            switch (DatastoreManager.SharedInstance.bannerType)
            {
                case DatastoreManager.BannerType.AdGeneration:
                    Debug.Log("Show Banner ADG");
                    adGenBanner.Show();
                    break;
                case DatastoreManager.BannerType.AdMob:
                    Debug.Log("Show Banner AdMob");
                    adMobBanner.Show();
                    break;
                case DatastoreManager.BannerType.Adx:
                    Debug.Log("Show Banner Adx");
                    adxBanner.Show();
                    break;
                case DatastoreManager.BannerType.FacebookAudienceNetwork:
                    // The FAN banner's Hide disposes its view, so after any hide it must be
                    // initialized again before Show can display anything.
                    if(!FANBanner.isExisting())
                    {
                        // InitBanner reads bannerType again, and here it is
                        // FacebookAudienceNetwork, so only the FAN banner is rebuilt.
                        InitBanner();
                    }
                    Debug.Log("Show Banner FacebookAudienceNetwork");
                    FANBanner.Show();
                    break;
                case DatastoreManager.BannerType.IMobile:
                    Debug.Log("Show Banner IMobile");
                    iMobileBanner.Show();
                    break;
                case DatastoreManager.BannerType.Nend:
                    Debug.Log("Show Banner Nend");
                    nendAdController.ShowBanner();
                    break;
            }
        }

        public void ShowRectangle()
        {
            // Returns at once; the rectangle appears only after the datastore is initialized.
            StartCoroutine(ShowRectangleWithWait());
        }

        private System.Collections.IEnumerator ShowRectangleWithWait()
        {
            while (!DatastoreManager.SharedInstance.Initialized)
            {
                yield return null;
            }
            switch (DatastoreManager.SharedInstance.rectangleType)
            {
                case DatastoreManager.RectangleType.AdGeneration:
                    Debug.Log("Show Loading Rectangle AdGeneration");
                    adGenRectangle.Show();
                    break;
                case DatastoreManager.RectangleType.AdMob:
                    Debug.Log("Show Loading Rectangle AdMob");
                    adMobRectangle.Show();
                    break;
                case DatastoreManager.RectangleType.Adx:
                    Debug.Log("Show Loading Rectangle Adx");
                    adxRectangle.Show();
                    break;
                case DatastoreManager.RectangleType.FacebookAudienceNetwork:
                    // The same rebuild rule as the FAN banner: hiding the rectangle disposes it,
                    // so it is re-initialized here.
                    if(!FANRectangle.isExisting())
                    {
                        InitRectangle();
                    }
                    Debug.Log("Show Loading Rectangle FacebookAudienceNetwork");
                    FANRectangle.Show();
                    break;
                case DatastoreManager.RectangleType.IMobile:
                    Debug.Log("Show Loading Rectangle IMobile");
                    iMobileRectangle.Show();
                    break;
                case DatastoreManager.RectangleType.Nend:
                    Debug.Log("Show Loading Rectangle Nend");
                    nendAdController.ShowRectangle();
                    break;
            }
        }

        /// <summary>
        /// A coroutine, so the caller must run it with StartCoroutine. It initializes the
        /// interstitial providers in the datastore's list order, one per frame.
        /// </summary>
        public System.Collections.IEnumerator InitInterstitial()
        {
            var interstitialTypes = DatastoreManager.SharedInstance.interstitialTypes;

            foreach (var type in interstitialTypes)
            {
                InterstitialAdBase interstitialAd = null;
                // Maps each listed type to its serialized component. The mapping must match the
                // one in ShowInterstatial.
                switch (type)
                {
                    case DatastoreManager.InterstitialType.AdGeneration: // ADG
                        interstitialAd = adGenInterstitial;
                        break;
                    case DatastoreManager.InterstitialType.AdMob: // AdMob
                        interstitialAd = adMobInterstitial;
                        break;
                    case DatastoreManager.InterstitialType.FacebookAudienceNetwork: // FAN
                        interstitialAd = FANInterstitial;
                        break;
                    case DatastoreManager.InterstitialType.IMobile: // IMobile
                        interstitialAd = iMobileInterstitial;
                        break;
                    case DatastoreManager.InterstitialType.Adx: // Adx
                        interstitialAd = adxInterstitial;
                        break;
                    case DatastoreManager.InterstitialType.Nend: // Nend
                        interstitialAd = nendInterstitial;
                        break;
                    case DatastoreManager.InterstitialType.Applovin: // AppLovin
                        interstitialAd = applovinInterstitial;
                        break;
                }
                // Relies on every listed type matching a case above and on its field being
                // assigned in the inspector.
                interstitialAd.Init();

                // 優先度を考慮して、同時に読み込みだすと FULL の取得に失敗する状況を少し回避する
                yield return null;
            }
        }

        /// <summary>
        /// Shows at most one interstitial. It picks the first provider in interstitialTypes order
        /// whose CanShow is true, so the list order sets the priority. onClose runs when that ad
        /// closes, or immediately if no provider is ready.
        /// </summary>
        public void ShowInterstatial(System.Action onClose = null)
        {
            var interstitialTypes = DatastoreManager.SharedInstance.interstitialTypes;

            foreach (var type in interstitialTypes)
            {
                InterstitialAdBase interstitialAd = null;
                switch (type)
                {
                    case DatastoreManager.InterstitialType.AdGeneration: // adg
                        interstitialAd = adGenInterstitial;
                        break;
                    case DatastoreManager.InterstitialType.AdMob: // AdMob
                        interstitialAd = adMobInterstitial;
                        break;
                    case DatastoreManager.InterstitialType.FacebookAudienceNetwork: // FAN
                        interstitialAd = FANInterstitial;
                        break;
                    case DatastoreManager.InterstitialType.IMobile: // IMobile
                        interstitialAd = iMobileInterstitial;
                        break;
                    case DatastoreManager.InterstitialType.Adx: // Adx
                        interstitialAd = adxInterstitial;
                        break;
                    case DatastoreManager.InterstitialType.Nend: // Nend
                        interstitialAd = nendInterstitial;
                        break;
                    case DatastoreManager.InterstitialType.Applovin: // AppLovin
                        interstitialAd = applovinInterstitial;
                        break;
                }

                // A provider that has not loaded is skipped, and the next type in the list is
                // tried.
                if (interstitialAd != null && interstitialAd.CanShow())
                {
                    // The close handler is attached before Show, so a close raised during or right
                    // after showing is not missed.
                    SetInterstitialAdAction(interstitialAd, onClose);

                    interstitialAd.Show();
                    // Returns right after the first successful show, so later providers are never
                    // asked.
                    return;
                }
            }

            // 結局どれも取れなかったら即コールバックを叩く
            if (onClose != null)
            {
                onClose();
            }
        }

        /// <summary>
        /// Subscribes a one-shot handler to the provider's OnClose event. It runs the caller's
        /// callback and then unsubscribes itself, so handlers from earlier shows do not pile up and
        /// fire again.
        /// </summary>
        private void SetInterstitialAdAction(InterstitialAdBase interstitialAd, System.Action onClose)
        {
            // Declared as null first so the lambda can refer to itself when it removes the
            // subscription.
            System.Action closeHandler = null;
            closeHandler = () =>
            {
                if (onClose != null)
                {
                    onClose();
                }

                interstitialAd.OnClose -= closeHandler;
            };

            interstitialAd.OnClose += closeHandler;
        }

        /// <summary>
        /// Unlike the show methods, this does not wait for the datastore; it acts on whatever
        /// bannerType is current. AdGenBanner calls it when it reaches its error limit.
        /// </summary>
        public void HideBanner()
        {
            switch (DatastoreManager.SharedInstance.bannerType)
            {
                case DatastoreManager.BannerType.AdGeneration:
                    Debug.Log("Hide Banner ADG");
                    adGenBanner.Hide();
                    break;
                case DatastoreManager.BannerType.AdMob:
                    Debug.Log("Hide Banner AdMob");
                    adMobBanner.Hide();
                    break;
                case DatastoreManager.BannerType.Adx:
                    Debug.Log("Hide Banner Adx");
                    adxBanner.Hide();
                    break;
                case DatastoreManager.BannerType.FacebookAudienceNetwork:
                    Debug.Log("Hide Banner FacebookAudienceNetwork");
                    FANBanner.Hide();
                    break;
                case DatastoreManager.BannerType.IMobile:
                    Debug.Log("Hide Banner IMobile");
                    iMobileBanner.Hide();
                    break;
                case DatastoreManager.BannerType.Nend:
                    Debug.Log("Hide Banner Nend");
                    nendAdController.HideBanner();
                    break;
            }
        }

        public void HideRectangle()
        {
            // Hides the rectangle of the current rectangleType, also without waiting for the
            // datastore.
            switch (DatastoreManager.SharedInstance.rectangleType)
            {
                case DatastoreManager.RectangleType.AdGeneration:
                    Debug.Log("Hide Rectangle ADG");
                    adGenRectangle.Hide();
                    break;
                case DatastoreManager.RectangleType.AdMob:
                    Debug.Log("Hide Rectangle AdMob");
                    adMobRectangle.Hide();
                    break;
                case DatastoreManager.RectangleType.Adx:
                    Debug.Log("Hide Rectangle Adx");
                    adxRectangle.Hide();
                    break;
                case DatastoreManager.RectangleType.FacebookAudienceNetwork:
                    Debug.Log("Hide Rectangle FacebookAudienceNetwork");
                    FANRectangle.Hide();
                    break;
                case DatastoreManager.RectangleType.IMobile:
                    Debug.Log("Hide Rectangle IMobile");
                    iMobileRectangle.Hide();
                    break;
                case DatastoreManager.RectangleType.Nend:
                    Debug.Log("Hide Rectangle Nend");
                    nendAdController.HideRectangle();
                    break;
            }
        }

        public void ShowNative()
        {
            // The native ad always comes from Nend, whatever the datastore settings are.
            nendAdController.ShowNative();
        }

        public void HideNative()
        {
            nendAdController.HideNative();
        }

        /// <summary>
        /// Attempts an interstitial on every fifth call. Starting from 0, calls one to four raise
        /// the count to 1, 2, 3 and 4 and return. The fifth call sees 4, resets the count to 0 and
        /// calls ShowInterstatial.
        /// </summary>
        public void ShowInterstitialInMenu()
        {
            if (changeSceneCount >= 4)
            {
                changeSceneCount = 0;
            }
            else
            {
                changeSceneCount = changeSceneCount + 1;
                return;
            }
            // Called without a close callback, so nothing runs when this interstitial closes.
            ShowInterstatial();
        }

        public void ShowVideoAd()
        {
            // Uses the public videoAd field directly, with no availability check here.
            videoAd.Show();
        }
    }
}
