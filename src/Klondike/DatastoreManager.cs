using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// Remote settings: which ad network serves the banner, the rectangle and the interstitials,
    /// the interstitial pacing and the roulette costs. Offline it uses DatastoreJSON's defaults.
    /// </summary>
    public class DatastoreManager : CachedSingletonMonoBehaviour<DatastoreManager>
    {
        public enum BannerType { AdGeneration, AdMob, Adx, FacebookAudienceNetwork, IMobile, Nend }
        public enum RectangleType { AdGeneration, AdMob, Adx, FacebookAudienceNetwork, IMobile, Nend }
        public enum InterstitialType { AdGeneration, AdMob, Adx, FacebookAudienceNetwork, IMobile, Nend, Applovin }
        public enum RouletteCost { Low, Medium, High }

        public bool Initialized { get; private set; }
        public DatastoreJSON AdData { get; private set; }
        public BannerType bannerType;
        public RectangleType rectangleType;
        /// <summary>Interstitial networks in the order they are tried; a weight of 0 leaves one out.</summary>
        public List<InterstitialType> interstitialTypes = new List<InterstitialType>();
        /// <summary>Menu calls between two interstitials.</summary>
        public int InterstitialInterval { get; private set; }

        private void Start()
        {
            var url = string.Format(GameConfig.dataStoreURL, Application.identifier, Application.version);
            NetworkController.SharedInstance.Connect(url,
                json => Setup(CommonUtility.SharedInstance.ConvertData<DatastoreJSON>(json) ?? DatastoreJSON.CreateOfflineData()),
                error => Setup(DatastoreJSON.CreateOfflineData()));
        }

        private void Setup(DatastoreJSON data)
        {
            AdData = data;
            bannerType = Pick(BannerWeights());
            rectangleType = Pick(RectangleWeights());
            var left = InterstitialWeights().Where(w => w.Value > 0).ToList();
            interstitialTypes.Clear();
            while (left.Count > 0)
            {
                var type = Pick(left);
                interstitialTypes.Add(type);
                left.RemoveAll(w => w.Key == type);
            }
            InterstitialInterval = ToInt(data.interstitial);

            if (!data.IsVersionValid(new Version(Application.version)))
            {
                Debug.LogWarning("This version is older than min_version " + data.min_version);
            }
            // A newer bundle on the server makes the design window download it again.
            if (SaveManager.status != null && data.ShouldDownloadAssetBundle(SaveManager.status.assetBundleVersion))
            {
                SaveManager.status.hasDownloadedBundle = false;
            }

            Initialized = true;
            if (AdController.SharedInstance != null)
            {
                AdController.SharedInstance.StartCoroutine(AdController.SharedInstance.InitInterstitial());
            }
        }

        public int GetRouletteCost(RouletteCost cost)
        {
            switch (cost)
            {
                case RouletteCost.Low: return ToInt(AdData.roulette_play_cost_low);
                case RouletteCost.Medium: return ToInt(AdData.roulette_play_cost_medium);
                default: return ToInt(AdData.roulette_play_cost_high);
            }
        }

        /// <summary>
        /// After the banner network gives up, another one is picked by weight and set up and shown.
        /// </summary>
        public void rerollBanner()
        {
            bannerType = Pick(BannerWeights().Where(w => w.Key != bannerType).ToList());
            AdController.SharedInstance.InitBanner();
            AdController.SharedInstance.ShowBanner();
        }

        public void rerollRectangle()
        {
            rectangleType = Pick(RectangleWeights().Where(w => w.Key != rectangleType).ToList());
            AdController.SharedInstance.InitRectangle();
        }

        private List<KeyValuePair<BannerType, int>> BannerWeights()
        {
            var d = AdData;
            return Weights<BannerType>(d.adgeneration_b, d.admob_b, d.adx_b, d.fan_b, d.imobile_b, d.nend_b);
        }

        private List<KeyValuePair<RectangleType, int>> RectangleWeights()
        {
            var d = AdData;
            return Weights<RectangleType>(d.adgeneration_r, d.admob_r, d.adx_r, d.fan_r, d.imobile_r, d.nend_r);
        }

        private List<KeyValuePair<InterstitialType, int>> InterstitialWeights()
        {
            var d = AdData;
            return Weights<InterstitialType>(d.adgeneration_i, d.admob_i, d.adx_i, d.fan_i, d.imobile_i, d.nend_i, d.applovin_i);
        }

        /// <summary>Pairs each enum value, in declaration order, with its weight.</summary>
        private static List<KeyValuePair<T, int>> Weights<T>(params string[] weights)
        {
            return ((T[])Enum.GetValues(typeof(T))).Select((t, i) => new KeyValuePair<T, int>(t, ToInt(weights[i]))).ToList();
        }

        /// <summary>
        /// Weighted random choice: with weights 10, 30 the second is picked three times in four.
        /// When every weight is 0 the first is taken.
        /// </summary>
        private static T Pick<T>(List<KeyValuePair<T, int>> weights)
        {
            var r = UnityEngine.Random.Range(0, weights.Sum(w => w.Value));
            foreach (var w in weights)
            {
                if (r < w.Value)
                {
                    return w.Key;
                }
                r -= w.Value;
            }
            return weights[0].Key;
        }

        /// <summary>A missing or malformed value counts as 0.</summary>
        private static int ToInt(string value)
        {
            int n;
            return int.TryParse(value, out n) ? n : 0;
        }
    }
}
