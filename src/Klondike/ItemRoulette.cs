/*
 * Item prize roulette. Create instantiates and places it, sets the cost to 0 when free or 1
 * otherwise, and starts a per-frame loop that shows or hides the spin control from unlockButton.
 * StartSpin locks that control, starts a repeating rotate sound and tweens the wheel. When the
 * tween ends, Lotteried stops the sound, calls ConsumeItem with the cost, reads the prize under
 * the indicator and saves. The prize's success effect plays until it destroys itself, after which
 * the roulette destroys itself and OnClose reports the prize.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UniRx;
using Firebase.Analytics;

namespace Klondike
{
    /// <summary>
    /// アイテム抽選
    /// </summary>
    public class ItemRoulette : MonoBehaviour, IRoulette
    {
        [SerializeField]
        private GameObject roulette;
        [SerializeField]
        private GameObject indicator;
        [SerializeField]
        private GameObject successEffect;
        [SerializeField]
        private GameObject failEffect;
        [SerializeField]
        private GameObject arrow;
        [SerializeField]
        private RouletteLightsController rouletteLights;

        // 賞品のテクスチャ
        [SerializeField]
        private Sprite itemSearchTexture;
        [SerializeField]
        private Sprite itemAllTexture;
        [SerializeField]
        private Sprite itemMoveTexture;

        [SerializeField]
        private RouletteDirection direction;

        /// <summary>
        /// 抽選完了通知
        /// </summary>
        Subject<Unit> OnSpinCompleted;
        /// <summary>
        /// Created lazily by OnCloseAsObservable; AutoCloseRoulette raises it directly, so that
        /// method must have been called before the success effect ends.
        /// </summary>
        Subject<ItemLotteryArea.PrizeType> OnClose;

        /// <summary>
        /// 抽選を行ったら一定時間変化しない
        /// </summary>
        private bool unlockButton = true;

        /// <summary>
        /// ボタンを押した時に消費するにんじんの数
        /// </summary>
        public int lotteryNeedCarrots = 1;

        /// <summary>
        /// isFree gives a cost of 0, otherwise 1, replacing the inspector value; init is private
        /// and only called here, so the per-frame loop runs only for roulettes built through
        /// Create.
        /// </summary>
        public static ItemRoulette Create(GameObject itemRoulettePrefab, Transform parent, Vector3 position, Vector3 scale, bool isFree = false)
        {
            var go = Instantiate(itemRoulettePrefab);
            go.transform.SetParent(parent);
            go.transform.SetAsLastSibling();
            go.transform.localPosition = position;
            go.transform.localScale = scale;

            var roulette = go.GetComponent<ItemRoulette>();
            // 無料抽選か
            roulette.lotteryNeedCarrots = isFree ? 0 : 1;
            roulette.init();
            return roulette;
        }

        void Awake()
        {
            FirebaseAnalytics.LogEvent("item_roulette");
        }

        void init()
        {
            // Runs each frame until this component is destroyed, keeping the arrow hidden, the
            // lights running and the spin control matching unlockButton.
            Observable.EveryUpdate().Subscribe(_ =>
            {
                // 矢印を非表示
                arrow.SetActive(false);
                // ライトアニメーション
                rouletteLights.ShowLight();
                // ボタン制御
                if (unlockButton)
                {
                    // ボタンのアクティブ化
                    direction.Show();
                }
                else
                {
                    // ボタンの非アクティブを化
                    direction.Hide();
                }
            }).AddTo(this);
        }

        /// <summary>
        /// 抽選完了通知
        /// </summary>
        public IObservable<Unit> OnSpinCompletedAsObservable()
        {
            // Lazy creation: Lotteried only signals if a subscriber asked for this before the spin
            // ended.
            return OnSpinCompleted ?? (OnSpinCompleted = new Subject<Unit>());
        }

        public IObservable<ItemLotteryArea.PrizeType> OnCloseAsObservable()
        {
            return OnClose ?? (OnClose = new Subject<ItemLotteryArea.PrizeType>());
        }

        /// <summary>
        /// 抽選できるかの確認
        /// </summary>
        public bool CanRun()
        {
            // Item spins are always allowed and, per DayOnceChange, have no once-a-day limit.
            return true;
        }

        /// <summary>
        /// 抽選が1日1回までの場合はtrue
        /// </summary>
        public bool DayOnceChange()
        {
            return false;
        }

        /// <summary>
        /// ボタンが押せるか
        /// </summary>
        public bool UnlockButton()
        {
            return unlockButton;
        }

        /// <summary>
        /// 再生スタート
        /// </summary>
        public void StartSpin()
        {
            // Ignores presses while a spin is running; CheckResult clears the lock.
            if (unlockButton)
            {
                // ボタンが入力できないようにする
                unlockButton = false;

                // Started by name so Lotteried can stop it with StopCoroutine using the same name.
                StartCoroutine("PlayRotateSE");
                PlayRotateAnimation();
            }
        }

        /// <summary>
        /// ルーレット回転アニメーション
        /// </summary>
        void PlayRotateAnimation()
        {
            FirebaseAnalytics.LogEvent("item_roulette", "action", "play");
            // If the roulette is destroyed mid-spin the completion never arrives, so Lotteried
            // never runs and no cost is consumed.
            RotationTween().TakeUntilDestroy(gameObject).SubscribeWithState(this, (_, self) =>
            {
                self.Lotteried();
            });
        }

        /// <summary>
        /// ルーレットアニメーション
        /// </summary>
        IObservable<Unit> RotationTween()
        {
            return roulette.transform.ObserveTween(x =>
            {
                // Example: Random gives 22 and z is 30, so addend is -2200 and the target is -30 -
                // 2200 = -2230 degrees, an ExpoOut spin of over six turns in 3 s.
                var rot = ResolveTargetValue(x.localEulerAngles.z, -100f * Random.Range(20f, 24f));
                var config = new GoTweenConfig();
                config.localEulerAngles(rot)
                .setEaseType(GoEaseType.ExpoOut);
                return Go.to(x, 3.0f, config);
            }, x =>
            {
                // A zero addend keeps z and zeroes the x and y angles.
                x.localEulerAngles = ResolveTargetValue(x.localEulerAngles.z, 0f);
            }).TakeUntilDestroy(roulette.gameObject);
        }

        /// <summary>
        /// A negative addend also negates the current z before adding; otherwise the two are
        /// summed.
        /// </summary>
        Vector3 ResolveTargetValue(float z = 0, float addend = 0)
        {
            if (addend < 0f)
            {
                return new Vector3(0, 0, -z + addend);
            }
            else
            {
                return new Vector3(0, 0, z + addend);
            }
        }

        void Lotteried()
        {
            StopCoroutine("PlayRotateSE");
            // The cost is taken only once the wheel stops, and the Save below persists it.
            SaveManager.SharedInstance.ConsumeItem(lotteryNeedCarrots);
            CheckResult();
            SaveManager.SharedInstance.Save();
            if (OnSpinCompleted != null)
            {
                OnSpinCompleted.OnNext(Unit.Default);
            }
        }

        /// <summary>
        /// Waits about 0.05 s of frame time, at least one frame, plays the rotate sound, then
        /// restarts itself by name, ticking until stopped.
        /// </summary>
        IEnumerator PlayRotateSE()
        {
            var waitTime = 0.05f;
            while (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
                yield return null;
            }
            AudioManager.SharedInstance.PlaySE(Keystore.se_roulette_rotate);
            StartCoroutine("PlayRotateSE");
        }

        /// <summary>
        /// 結果をチェック
        /// </summary>
        void CheckResult()
        {
            // The indicator must carry an IndicatorItemChecker; whichever area lies under it
            // decides the prize.
            var prize = indicator.GetComponent<IndicatorItemChecker>().CheckPrize();
            LotterySuccessed(prize);
            // ボタンを押せるようにする
            unlockButton = true;
        }

        void LotterySuccessed(ItemLotteryArea.PrizeType prizeType)
        {
            // The fanfare plays for every result, None included.
            AudioManager.SharedInstance.PlaySE(Keystore.se_game_clear); //ファンファーレ
            // None matches no case, so the effect receives a null sprite.
            Sprite successTexture = null;
            switch (prizeType)
            {
                case ItemLotteryArea.PrizeType.Search:
                    successTexture = itemSearchTexture;
                    break;
                case ItemLotteryArea.PrizeType.All:
                    successTexture = itemAllTexture;
                    break;
                case ItemLotteryArea.PrizeType.Move:
                    successTexture = itemMoveTexture;
                    break;
            }
            var effect = RouletteEffectController.Create(successEffect, transform, successTexture);

            StartCoroutine(AutoCloseRoulette(effect.gameObject, prizeType));
        }

        /// <summary>
        /// 賞品表示後、一定時間でルーレットを閉じる
        /// </summary>
        IEnumerator AutoCloseRoulette(GameObject successEffect, ItemLotteryArea.PrizeType prizeType)
        {
            // Unity's null check turns true once the effect destroys itself; it is polled once per
            // frame.
            while (successEffect != null)
            {
                yield return null;
            }
            // Destroy takes effect at the end of the frame, so the OnNext below still runs.
            CloseRoulette();
            OnClose.OnNext(prizeType);
        }

        /// <summary>
        /// ルーレット画面を閉じる処理
        /// </summary>
        public void CloseRoulette()
        {
            // Public, so the roulette can also be closed without a result, in which case OnClose
            // is not raised.
            AudioManager.SharedInstance.PlaySE(Keystore.se_button_back);
            Destroy(gameObject);
        }
    }
}
