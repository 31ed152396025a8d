/*
 * Carries a flat set of settings: per-network ad values, roulette costs, a minimum app version and
 * an asset bundle version. It also gives a built-in default set and two checks over these values.
 * Every field is a public string, so numbers and versions are parsed only when IsVersionValid or
 * ShouldDownloadAssetBundle read them. A bad value fails at that point, not when the object is
 * filled.
 */
using System;
using UnityEngine;

namespace Klondike
{
    public class DatastoreJSON
    {
        public string adgeneration_b;
        public string adgeneration_r;
        public string adgeneration_i;
        public string admob_b;
        public string admob_r;
        public string admob_i;
        public string adx_b;
        public string adx_r;
        public string adx_i;
        public string fan_b;
        public string fan_r;
        public string fan_i;
        public string imobile_b;
        public string imobile_r;
        public string imobile_i;
        public string nend_b;
        public string nend_r;
        public string nend_i;
        public string applovin_i;
        public string applovin_m;
        public string maio_m;
        public string unityads_m;
        public string interstitial;
        public string min_version;
        public string roulette_play_cost_low;
        public string roulette_play_cost_medium;
        public string roulette_play_cost_high;
        public string roulette_increase_cost_low;
        public string roulette_increase_cost_medium;
        public string roulette_increase_cost_high;
        public string asset_bundle_version;

        /// <summary>
        /// Returns a fixed default with every field set. Most ad fields are "10", the three _m
        /// fields are "1", "2" and "3", and min_version is "1.0.0". IsVersionValid therefore passes
        /// for any version from 1.0.0 up, and ShouldDownloadAssetBundle is true only for
        /// currentVersion 0 or below.
        /// </summary>
        public static DatastoreJSON CreateOfflineData()
        {
            return new DatastoreJSON()
            {
                adgeneration_b = "10",
                adgeneration_i = "10",
                adgeneration_r = "10",
                admob_b = "10",
                admob_i = "10",
                admob_r = "10",
                adx_b = "10",
                adx_i = "10",
                adx_r = "10",
                applovin_i = "10",
                applovin_m = "2",
                fan_b = "10",
                fan_i = "10",
                fan_r = "10",
                imobile_b = "10",
                imobile_i = "10",
                imobile_r = "10",
                interstitial = "10",
                maio_m = "1",
                min_version = "1.0.0",
                nend_b = "10",
                nend_i = "10",
                nend_r = "10",
                unityads_m = "3",
                roulette_play_cost_low = "6",
                roulette_play_cost_medium = "12",
                roulette_play_cost_high = "5",
                roulette_increase_cost_low = "2",
                roulette_increase_cost_medium = "2",
                roulette_increase_cost_high = "1",
                asset_bundle_version = "1"
            };
        }

        /// <summary>
        /// An empty or null min_version accepts every version. Otherwise System.Version compares
        /// part by part, so "1.2.0" rejects 1.1.9 and accepts 1.2.0. A malformed min_version makes
        /// the Version constructor throw.
        /// </summary>
        public bool IsVersionValid(Version version)
        {
            return string.IsNullOrEmpty(min_version) ||
                version >= new Version(min_version);
        }

        /// <summary>
        /// With stored "3", currentVersion 2 gives true and 3 gives false. Int32.Parse throws if
        /// asset_bundle_version is null or not numeric.
        /// </summary>
        public bool ShouldDownloadAssetBundle(int currentVersion)
        {
            return currentVersion < Int32.Parse(asset_bundle_version);
        }
    }
}
