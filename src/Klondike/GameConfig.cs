/*
 * Holds fixed app settings: format strings for server and sticker names, and a persisted pair of
 * web-view display settings. loadUniWebViewConfig reads that pair from PlayerPrefs into the static
 * uniWebViewConfig, and saveUniWebViewConfigPlayerConfig writes it back. The save reads
 * uniWebViewConfig directly, so the config must be loaded or assigned before saving.
 */
using UnityEngine;
using System;

namespace Klondike {
    /// <summary>
    /// ゲーム設定を管理するクラス
    /// </summary>
    public static class GameConfig {
        public enum ForceUpdatePattern {
            NONE, MAJOR, MINOR, BUILD
        };

        public static readonly bool mustConnectNetwork = false;

        public static readonly ForceUpdatePattern forceUpdatePattern = ForceUpdatePattern.BUILD;
        public static readonly string dataStoreURL = "http://data.studio.example/data?name={0}&ver={1}";
        public static readonly string apiURL = "http://api.studio.example/" ;
        public static readonly string apiDevURL = "http://api.studio.example/" ;
        public static readonly string apiBaseURL = "{0}?app_id={1}&app_ver={2}";
        public static readonly string apiBaseWithUserId = "{0}?app_id={1}&app_ver={2}&user_id={3}";
        public static readonly string masterVerName = "Master";
        public static readonly bool includingPurchasedMoney = false;
        public static readonly bool includingNews = false;
        /// <summary>
        /// The D2 format pads each number to two digits, so page 3 and slot 7 produce
        /// "Sticker_p03_07_on".
        /// </summary>
        public static readonly string stickerNameOn = "Sticker_p{0:D2}_{1:D2}_on";
        public static readonly string stickerNameOff = "Sticker_p{0:D2}_{1:D2}_off";
        /// <summary>
        /// This is null until loadUniWebViewConfig runs. The save method dereferences it without a
        /// check.
        /// </summary>
        public static UniWebViewConfig uniWebViewConfig = null;

        /* UniWebViewの情報をプレ表示の流れで見せることがあって、その為の情報 */
        public static void saveUniWebViewConfigPlayerConfig () {
            // The bool is stored as an int, 1 or 0, because PlayerPrefs has no bool type.
            PlayerPrefs.SetInt("showWebViewOnceADay", uniWebViewConfig.showWebViewOnceADay ? 1 : 0);
            
            // Saved and parsed in the invariant culture, whatever the device culture is.
            string s = uniWebViewConfig.lastWebViewOpenedTime.ToString(System.Globalization.CultureInfo.InvariantCulture);

            PlayerPrefs.SetString("lastWebViewOpenedTime", s);
        }

        public static void loadUniWebViewConfig () {
            uniWebViewConfig = new UniWebViewConfig();
            // The default of 1 means that on a first run, with no stored key, the once-a-day
            // option reads as true.
            uniWebViewConfig.showWebViewOnceADay = PlayerPrefs.GetInt ("showWebViewOnceADay", 1) == 1 ? true : false;

            // With no stored time the default is DateTime.MinValue, so any real time counts as
            // later than the last opening.
            var s = PlayerPrefs.GetString ("lastWebViewOpenedTime", DateTime.MinValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
            uniWebViewConfig.lastWebViewOpenedTime = DateTime.Parse (s, System.Globalization.CultureInfo.InvariantCulture);
        }

    }

    public class UniWebViewConfig {
        public bool showWebViewOnceADay;
        
        public DateTime lastWebViewOpenedTime;
    }
}
