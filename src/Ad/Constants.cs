/*
 * Holds the ad identifiers for several networks as compile-time strings, grouped by network inside
 * the nested Ad class so callers read them as Constants.Ad.NAME. Nothing here loads, checks or
 * changes them at runtime.
 */
using UnityEngine;

namespace Ad
{
    public class Constants
    {
        /// <summary>
        /// Each network block keeps one identifier per ad format: banner, rectangle and
        /// interstitial, except maio, which has a single media id.
        /// </summary>
        public class Ad
        {
            //======maio========
            public const string MAIO_MEDIA_ID = "YOUR_MAIO_MEDIA_ID";
            //======ADMOB & AdX========
            public const string ADMOB_BANNER_UNIT_ID = "YOUR_ADMOB_BANNER_UNIT_ID";
            public const string ADMOB_RECTANGLE_UNIT_ID = "YOUR_ADMOB_RECTANGLE_UNIT_ID";
            public const string ADMOB_INTERSTITIAL_UNIT_ID = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

            /// <summary>
            /// The AdX set mirrors the AdMob set format by format.
            /// </summary>
            public const string ADX_BANNER_UNIT_ID = "YOUR_ADX_BANNER_UNIT_ID";
            public const string ADX_RECTANGLE_UNIT_ID = "YOUR_ADX_RECTANGLE_UNIT_ID";
            public const string ADX_INTERSTITIAL_UNIT_ID = "YOUR_ADX_INTERSTITIAL_UNIT_ID";
            //======ADGene========
            public const string ADG_BANNER_ID = "YOUR_ADG_BANNER_ID";
            public const string ADG_RECTANGLE_ID = "YOUR_ADG_RECTANGLE_ID";
            public const string ADG_INTERSTITIAL_ID = "YOUR_ADG_INTERSTITIAL_ID";
            //======FAN========
            public const string FACEBOOK_AUDIENCE_NETWORK_BANNER_PLACEMENT_ID = "YOUR_FAN_BANNER_PLACEMENT_ID";
            public const string FACEBOOK_AUDIENCE_NETWORK_RECTANGLE_PLACEMENT_ID = "YOUR_FAN_RECTANGLE_PLACEMENT_ID";
            public const string FACEBOOK_AUDIENCE_NETWORK_INTERSTITIAL_PLACEMENT_ID = "YOUR_FAN_INTERSTITIAL_PLACEMENT_ID";
        }
    }
}
