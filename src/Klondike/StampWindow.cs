/*
 * Daily login stamp card on a seven-day cycle. Start maps loginDays to a slot (loginDays % 7,
 * where 0 means the seventh day), clears per-day showedStamp flags at a cycle restart, shows
 * already earned stamps and grows the background in. When that tween ends, CheckCanShowStamp
 * activates today's stamp. The first stamp item to finish its entry tween then triggers
 * ShowStampEffect, which marks the day, opens the reward window and saves. Closing destroys the
 * window, and OnDestroy saves again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using Firebase.Analytics;

namespace Klondike
{
    public class StampWindow : MonoBehaviour
    {
        /// <summary>
        /// Prefab copied onto today's stamp by ShowStampEffect.
        /// </summary>
        [SerializeField]
        private GameObject effect = null;
        [SerializeField]
        private GameObject bg = null;
        /// <summary>
        /// Indices 0..6 hold days 1..7 for the new-stamp animation; loginedDays uses the same order
        /// for earned markers.
        /// </summary>
        [SerializeField]
        private List<GameObject> canLoginDays = null;
        [SerializeField]
        private List<GameObject> loginedDays = null;
        [SerializeField]
        private GameObject fristWeekBounsIcons = null;

        /// <summary>
        /// Slot 0..6 from loginDays % 7, where 0 stands for the seventh day, e.g. 14 gives 0 (day
        /// 7) and 10 gives 3.
        /// </summary>
        private int shownumber;
        private int days = 1;
        private Subject<Unit> OnCloseSubject = new Subject<Unit>();

        public static StampWindow Create(GameObject prefab, Transform parent)
        {
            var go = Instantiate(prefab);
            go.transform.SetParent(parent);
            go.transform.SetSiblingIndex(1000);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            return go.GetComponent<StampWindow>();
        }

        void Start()
        {
            FirebaseAnalytics.LogEvent("daily_bonus");
            days = SaveManager.status.loginDays;
            shownumber = days % 7;
            // The first-week bonus icons are shown on every open.
            fristWeekBounsIcons.SetActive(true);
            // リセット確認
            if (days != 1 && shownumber == 1 && SaveManager.status.showedStamp_7)
            {
                // On days 8, 15 and so on after a finished week (showedStamp_7 set), only day 1 is
                // cleared, so ShowStampEffect can award it and clear the rest.
                SaveManager.status.showedStamp_1 = false;
            }
            else if (days == 1)
            {
                // The first login starts with every day unmarked.
                SaveManager.status.showedStamp_1 = false;
                SaveManager.status.showedStamp_2 = false;
                SaveManager.status.showedStamp_3 = false;
                SaveManager.status.showedStamp_4 = false;
                SaveManager.status.showedStamp_5 = false;
                SaveManager.status.showedStamp_6 = false;
                SaveManager.status.showedStamp_7 = false;
            }

            // エフェクト
            canLoginDays.Select(go =>
            {
                // Take(1) below means only the first item to finish triggers the effect, and only
                // once.
                return go.GetComponent<StampWindowItemUI>().ObserveDone();
            })
             .Merge()
             .Take(1)
             .SubscribeWithState(this, (_, self) =>
             {
                 self.ShowStampEffect();
             });

            // ログイン済のスタンプ表示
            ShowLoginedStamp();

            // ローディング終了アニメーション
            ShowTween().TakeUntilDestroy(gameObject).SubscribeWithState(this, (_, self) =>
            {
                // Today's stamp is activated only after the background has finished growing in.
                self.CheckCanShowStamp();
            });
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        public IObservable<Unit> ObserveClose()
        {
            // Raised by OnClose right after Destroy is requested.
            return OnCloseSubject.AsObservable();
        }


        /// <summary>
        /// ログインボーナス獲得エフェクト
        /// </summary>
        public void ShowStampEffect()
        {
            // Maps the slot to a canLoginDays index and a reward, e.g. shownumber 3 sets
            // showedStamp_3, picks Day3 and uses index 2, while 0 uses index 6 and Day7.
            var number = shownumber;
            var type = ItemRewardWindow.RewardTypes.Day1;
            if (number == 0)
            {
                number = 6;
                SaveManager.status.showedStamp_7 = true;
                type = ItemRewardWindow.RewardTypes.Day7;
            }
            else
            {
                // A new week's first day also clears days 2 to 7, so the rest of the card can be
                // earned again.
                if (number == 1 && !SaveManager.status.showedStamp_1)
                {
                    SaveManager.status.showedStamp_1 = true;
                    SaveManager.status.showedStamp_2 = false;
                    SaveManager.status.showedStamp_3 = false;
                    SaveManager.status.showedStamp_4 = false;
                    SaveManager.status.showedStamp_5 = false;
                    SaveManager.status.showedStamp_6 = false;
                    SaveManager.status.showedStamp_7 = false;
                    type = ItemRewardWindow.RewardTypes.Day1;
                }
                else if (number == 2 && !SaveManager.status.showedStamp_2)
                {
                    SaveManager.status.showedStamp_2 = true;
                    type = ItemRewardWindow.RewardTypes.Day2;
                }
                else if (number == 3 && !SaveManager.status.showedStamp_3)
                {
                    SaveManager.status.showedStamp_3 = true;
                    type = ItemRewardWindow.RewardTypes.Day3;
                }
                else if (number == 4 && !SaveManager.status.showedStamp_4)
                {
                    SaveManager.status.showedStamp_4 = true;
                    type = ItemRewardWindow.RewardTypes.Day4;
                }
                else if (number == 5 && !SaveManager.status.showedStamp_5)
                {
                    SaveManager.status.showedStamp_5 = true;
                    type = ItemRewardWindow.RewardTypes.Day5;
                }
                else if (number == 6 && !SaveManager.status.showedStamp_6)
                {
                    SaveManager.status.showedStamp_6 = true;
                    type = ItemRewardWindow.RewardTypes.Day6;
                }
                // Slots 1..6 map to indices 0..5.
                number--;
            }

            ItemRewardWindow.Create(transform, type);
            // Persists the flags just set.
            SaveManager.SharedInstance.Save();
            var target = Instantiate(effect);
            // The effect is parented to today's stamp and reset to its origin at unit scale.
            target.transform.SetParent(canLoginDays[number].transform);
            target.transform.localScale = Vector3.one;
            target.transform.localPosition = Vector3.zero;
            target.SetActive(true);
        }

        /// <summary>
        /// ログインスタンプを表示するかをチェック
        /// </summary>
        void CheckCanShowStamp()
        {
            // showedStamp stores the index of the last activated canLoginDays item; slot 0 always
            // records 6.
            if (shownumber == 0)
            {
                if (!SaveManager.status.showedStamp_7)
                {
                    // Day 7's stamp appears only once per cycle, guarded by its flag.
                    canLoginDays[6].SetActive(true);
                    SaveManager.status.showedStamp_7 = true;
                }
                SaveManager.status.showedStamp = 6;
            }
            else
            {
                // Activates today's stamp only when a different index was recorded last, e.g.
                // shownumber 4 activates index 3 unless showedStamp is already 3.
                if (shownumber - 1 != SaveManager.status.showedStamp)
                {
                    canLoginDays[shownumber - 1].SetActive(true);
                    SaveManager.status.showedStamp = shownumber - 1;
                }
            }
        }

        /// <summary>
        /// スタンプ表示
        /// </summary>
        void ShowLoginedStamp()
        {
            // Checks days 1 up to the current slot (7 for slot 0) and shows the marker of each
            // earned day.
            var number = shownumber;
            if (number == 0)
            {
                number = 7;
            }
            for (var i = 0; i < number; i++)
            {
                if (CanShowLoginedStamp(i + 1))
                {
                    loginedDays[i].SetActive(true);
                }

            }
        }

        /// <summary>
        /// Maps 1 to 6 to showedStamp_1..6; any other number, including 7, reads showedStamp_7.
        /// </summary>
        bool CanShowLoginedStamp(int number)
        {
            if (number == 1)
            {
                if (!SaveManager.status.showedStamp_1)
                {
                    return false;
                }
                return true;
            }
            else if (number == 2)
            {
                if (!SaveManager.status.showedStamp_2)
                {
                    return false;
                }
                return true;
            }
            else if (number == 3)
            {
                if (!SaveManager.status.showedStamp_3)
                {
                    return false;
                }
                return true;
            }
            else if (number == 4)
            {
                if (!SaveManager.status.showedStamp_4)
                {
                    return false;
                }
                return true;
            }
            else if (number == 5)
            {
                if (!SaveManager.status.showedStamp_5)
                {
                    return false;
                }
                return true;
            }
            else if (number == 6)
            {
                if (!SaveManager.status.showedStamp_6)
                {
                    return false;
                }
                return true;
            }
            else
            {
                if (!SaveManager.status.showedStamp_7)
                {
                    return false;
                }
                return true;
            }
        }

        public void OnClose()
        {
            AudioManager.SharedInstance.PlaySE(Keystore.se_button_back);
            // Destroy is deferred to the end of the frame, so the close signal below is still
            // sent.
            Destroy(gameObject);
            OnCloseSubject.OnNext(Unit.Default);
        }

        void OnDestroy()
        {
            // Saves on every destruction, including a scene unload, not just through OnClose.
            SaveManager.SharedInstance.Save();
        }

        IObservable<Unit> ShowTween()
        {
            // The background starts flat (y scale 0) and springs to full size over 0.6 s with
            // BackOut.
            return bg.transform.ObserveTween(x =>
            {
                var config = new GoTweenConfig();
                config.scale(new Vector3(1.0f, 1.0f, 1.0f))
                .setEaseType(GoEaseType.BackOut);
                return Go.to(bg.transform, 0.6f, config);
            }, x => x.localScale = new Vector3(1.0f, 0f, 1.0f)).TakeUntilDestroy(bg.gameObject);
        }
    }
}
