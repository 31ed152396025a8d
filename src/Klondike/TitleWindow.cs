/*
 * Drives the title menu. Start is a coroutine that shows the speech bubble at most once, waits one
 * frame, marks today's login, and then may run a stamp-card then item-roulette chain. Each button
 * handler plays a sound and opens its window. Some handlers also log an analytics event or request
 * a menu interstitial.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Sylatec;
using Zenmemex;
using UnityEngine.UI;
using System;
using UnityUtility;
using System.Linq;
using System.IO;
using UniRx;
using Firebase.Analytics;

namespace Klondike {
    public class TitleWindow : MonoBehaviour {
        [SerializeField] private GameObject cardWindow;
        [SerializeField] private GameObject wallpaperWindow;
        [SerializeField] private GameObject designPackWindow;
        [SerializeField] private UnityEngine.GameObject stampWindow;
        [SerializeField] private UnityEngine.GameObject roulettePrefab;
        [SerializeField] private GameObject shopWindow;
        [SerializeField] private GameObject storeShopWindow;
        [SerializeField] private GameObject desginsScrollView;
        [SerializeField] private GameObject fukidashi;
        [SerializeField] private GameObject difficulityOption;
        [SerializeField] private UnityEngine.UI.Button designPackButon;
        [SerializeField] private GameObject itemRoulettePrefab;

        System.Collections.IEnumerator Start () {
            FirebaseAnalytics.LogEvent("title");

            AdController.SharedInstance.HideRectangle ();
            AdController.SharedInstance.ShowBanner ();

            //まだふきだし表示してない、且つ今持っている販促券の総数が6枚以上なら
            if (!SaveManager.status.showedFukidashi && SaveManager.status.Carrots.Value >= 6) {
                SaveManager.status.showedFukidashi = true;
                SaveManager.SharedInstance.Save ();

                fukidashi.SetActive (true);
            } else {
                fukidashi.SetActive (false);
            }

            designPackButon.onClick.AddListener (OnDesignPackButtonClicked);

            // Yielding here delays the login and stamp logic by one frame after the UI is set up.
            yield return null;
            if (!LoginController.LoginedInToday) {
                    
                LoginController.LoginedInToday = true;
            }


            // Only the first value is examined. If it is false the chain ends with no window; if
            // it is true the stamp card opens.
            LoginController.shouldShowStampCard
                .First()
                .Where(v => v)
                .SelectMany(_ => {
                    AudioManager.SharedInstance.PlaySE(Keystore.se_stamp);
                    // The flag is cleared before the stamp window opens, so returning to the title
                    // does not show the stamp card again.
                    LoginController.shouldShowStampCard.Value = false;
                    return StampWindow.Create(stampWindow, this.gameObject.transform).ObserveClose();
                })
                .SelectMany(_ => {
                    // The roulette only opens after the stamp window has closed. Its first close
                    // value is the prize.
                    var roulette = ItemRoulette.Create(itemRoulettePrefab, gameObject.transform, Vector3.zero, Vector3.one, true);

                    return roulette.OnCloseAsObservable().First();
                })
                
                .Subscribe(prize => {
                    // Three prize types each add one item to a stored counter. Any other prize
                    // adds nothing, and the status is saved either way.
                    if (prize == ItemLotteryArea.PrizeType.Search) {
                        SaveManager.status.NumberOfSearchItem.Value++;
                    } else if (prize == ItemLotteryArea.PrizeType.All) {
                        SaveManager.status.NumberOfAceToPileItem.Value++;
                    } else if (prize == ItemLotteryArea.PrizeType.Move) {
                        SaveManager.status.NumberOfOneCardToPileItem.Value++;
                    }
                    SaveManager.SharedInstance.Save();
                })
                .AddTo(this.gameObject);

        }

        public void OnStart () {
            AudioManager.SharedInstance.PlaySE (Keystore.se_button);

            difficulityOption.SetActive (true);
        }

        public void OnExitDifficulityOption() {
            AudioManager.SharedInstance.PlaySE (Keystore.se_button_back);

            difficulityOption.SetActive (false);
        }

        public void OnHowTo () {
            FirebaseAnalytics.LogEvent("title_howto");

            AudioManager.SharedInstance.PlaySE (Keystore.se_button);

            HowtoWindow window = HowtoWindow.Create ("help_window");

            AdController.SharedInstance.ShowInterstitialInMenu ();
        }

        /* 設計図セットボタンを押したときの挙動 */
        public void OnDesignPackButtonClicked () {
            AudioManager.SharedInstance.PlaySE (Keystore.se_button);

            fukidashi.SetActive (false);


            AdController.SharedInstance.ShowInterstitialInMenu ();

            designPackWindow.SetActive (true);
        }

        public void OnSetting () {
            FirebaseAnalytics.LogEvent("setting");
            
            AudioManager.SharedInstance.PlaySE (Keystore.se_button);
            SettingWindow window = Resource.Instantiate<SettingWindow> ("setting_window");
            // The settings window is parented to this window, while the statistics window below
            // goes under this window's parent.
            window.transform.SetParent (transform);

            AdController.SharedInstance.ShowInterstitialInMenu ();
        }

        public void OnStatisticButtonClicked()
        {
            FirebaseAnalytics.LogEvent("statistics");

            AudioManager.SharedInstance.PlaySE(Keystore.se_button);
            StatisticManager manager = Resource.Instantiate<StatisticManager>("statistic_window");
            manager.transform.SetParent(transform.parent);
        }

        public void OnClickPrivacyPolicyButton() {
            // EscapeUriString percent-encodes the spaces and non-ASCII characters before the URL
            // is handed to the OS.
            string url = Uri.EscapeUriString ("https://www.studio.example/privacy/policy.php?id=SAMPLEAPP - サンプル ソリティアの時間");
            Application.OpenURL (url);
        }
    }
}
