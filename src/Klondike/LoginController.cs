/*
 * Tracks the daily login streak and grants the daily bonus once per calendar day. Start waits
 * until no network connection is in progress, then runs FirstLogin on the first launch or
 * CheckLogin afterwards. Both advance loginDays through CalculationLoginDays before calling
 * GrantBouns, because the bonus depends on the updated day, and both then save.
 * CalculationLoginDays also raises the static shouldShowStampCard flag when the current day's
 * stamp has not been shown. LoginedInToday tells other code whether today's bonus was already
 * taken.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;
using Zenmemex;

namespace Klondike
{
    /// <summary>
    /// ログイン日数を保存する。
    /// </summary>
    public class LoginController : CachedSingletonMonoBehaviour<LoginController>
    {  
        public static bool LoginedInToday = false;

        /// <summary>
        /// This property is created in Awake, so it is null until this component has woken, and
        /// nothing here sets it back to false.
        /// </summary>
        public static ReactiveProperty<bool> shouldShowStampCard;

        protected override void Awake()
        {
            base.Awake();

            shouldShowStampCard = new ReactiveProperty<bool>(false);
        }

        /// <summary>
        /// アプリを落とさないかぎり接続確立しているので、1回のみ行うため、コルーチンスタート時にチェック
        /// </summary>
        IEnumerator Start()
        {
            // Because Start is a coroutine, this check runs once per frame until no connection is
            // active.
            while(NetworkController.SharedInstance.IsAnyConnect())
            {
                yield return null;
            }

            if (SaveManager.status.firstLogin)
                FirstLogin();
            else
                CheckLogin();
        }

        /// <summary>
        /// ログインしたらまず呼ぶ
        /// </summary>
        public void CheckLogin()
        {
            // Only whole days are compared: a date stored yesterday gives 1, and a date stored
            // today gives 0.
            var sinceLastLogin = DateTime.Today - SaveManager.status.loginToday;
            int daysSinceLastLogin = (int)sinceLastLogin.TotalDays;

            // 昨日ログイン
            if (daysSinceLastLogin == 1)
            {
                CalculationLoginDays();
                GrantBouns();
                SaveManager.status.loginToday = DateTime.Today;

                LoginedInToday = false;
            }
            // 複数日ログインしていない
            else if (daysSinceLastLogin > 1)
            {
                // A gap of two or more days restarts the streak at day 1 and week 1.
                CalculationLoginDays(1, true);
                GrantBouns();
                SaveManager.status.loginToday = DateTime.Today;

                LoginedInToday = false;
            }
            // 既にボーナスを受け取っている
            else
            {
                // A stored date of today, or a later one, grants nothing, but the state is still
                // saved below.
                Debug.Log("cant get bouns");
                LoginedInToday = true;
            }

            SaveManager.SharedInstance.Save();
        }

        /// <summary>
        /// ログインしたらまず呼ぶ。初回ログイン用
        /// </summary>
        void FirstLogin()
        {
            SaveManager.status.firstLogin = false;
            CalculationLoginDays();
            GrantBouns();
            // This is set after CalculationLoginDays, so the first login always starts in week 1.
            SaveManager.status.loginWeeks = 1;
            SaveManager.status.loginToday = DateTime.Today;

            SaveManager.SharedInstance.Save();

            LoginedInToday = false;
        }

        /// <summary>
        /// 何日ログインしたか
        /// 週の初めにリセット、7日目になると、次の日はリセットする
        /// </summary>
        void CalculationLoginDays(int value = 1, bool reset = false)
        {
            if (reset)
            {
                SaveManager.status.loginDays = value;
                SaveManager.status.loginWeeks = 1;

                // reset stampCardData
                // -1だと7日目の報酬を受け取りっていない
                SaveManager.status.showedStamp = -1;
            }
            else if (SaveManager.status.loginDays >= 7)
            {
                // After day 7, the next consecutive login wraps to day 1 and counts as a new week.
                SaveManager.status.loginDays = 1;
                ++SaveManager.status.loginWeeks;
            }
            else
                SaveManager.status.loginDays += value;

            // ここから先は、スタンプカードの取得判定
            var day  = SaveManager.status.loginDays % 7;
            // 7日目の報酬を受け取れないのでね
            if (day == 0)
            {
                // Day 7 gives 0 for day, so it is checked against stamp index 6. Other days
                // compare day - 1; for example, loginDays 3 with showedStamp 1 raises the flag.
                if (SaveManager.status.showedStamp != 6)
                    shouldShowStampCard.Value = true;

                return;
            }

            // offset
            if (day - 1 != SaveManager.status.showedStamp)
                shouldShowStampCard.Value = true;

            else
                return;
        }

        /// <summary>
        /// ログインボーナスを付与
        /// </summary>
        public void GrantBouns()
        {
            // Pays carrots for the current loginDays: 1, 2, 3, 1, 2, 3 and 5 for days 1 to 7, plus
            // 1, 2 and 3 diamonds on days 4 to 6, and nothing for any other value. IncreateCarrots
            // is overwritten with today's amount, while highCarrots accumulates. This method does
            // not save; its callers do.
            var status = SaveManager.status;

            var loginDays = SaveManager.status.loginDays;
            int amount = 0;

            switch (loginDays)
            {
                case 1:
                    amount = 1;
                    status.Carrots.Value += amount;
                    status.highCarrots += amount;
                    status.IncreateCarrots = amount;
                    break;

                case 2:
                    amount = 2;
                    status.Carrots.Value += amount;
                    status.highCarrots += amount;
                    status.IncreateCarrots = amount;
                    break;

                case 3:
                    amount = 3;
                    status.Carrots.Value += amount;
                    status.highCarrots += amount;
                    status.IncreateCarrots = amount;
                    break;

                case 4:
                    amount = 1;
                    status.Carrots.Value += amount;
                    status.highCarrots += amount;
                    status.IncreateCarrots = amount;
                    ++status.Diamonds.Value;
                    break;

                case 5:
                    amount = 2;
                    status.Carrots.Value += amount;
                    status.highCarrots += amount;
                    status.IncreateCarrots = amount;
                    status.Diamonds.Value += 2;
                    break;

                case 6:
                    amount = 3;
                    status.Carrots.Value += amount;
                    status.highCarrots += amount;
                    status.IncreateCarrots = amount;
                    status.Diamonds.Value += 3;
                    break;

                case 7:
                    amount = 5;
                    status.Carrots.Value += amount;
                    status.highCarrots += amount;
                    status.IncreateCarrots = amount;
                    break;

                default:
                    break;
            }
        }
    }
}
