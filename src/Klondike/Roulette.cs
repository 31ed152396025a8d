/*
 * A roulette panel that spends carrots to try to unlock one card or wallpaper design. Create
 * copies the prefab and sets the design, cost and reward type, then init marks one random area as
 * the design. StartSpin spends the cost, saves, loops a sound and runs the rotation tween; when
 * the tween emits, Lotteried reads the indicator and calls Win or Lose. The unlockButton flag is
 * shared by StartSpin, Update and the close button, so no new spin starts and the panel cannot
 * close while a result is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UniRx;

namespace Klondike
{
    /// <summary>
    /// デザイン抽選: a spin costs carrots; the design area under the indicator unlocks the design.
    /// </summary>
    public class Roulette : MonoBehaviour, IRoulette
    {
        public enum RewardType
        {
            Card,
            Wallpaper
        }

        [SerializeField]
        private GameObject roulette;
        [SerializeField]
        private IndicatorChecker indicator;
        [SerializeField]
        private LotteryAreaController[] areas;
        // The design's picture, on the winning area and in the win effect
        [SerializeField]
        private Sprite designSprite;
        [SerializeField]
        private GameObject successEffect;
        [SerializeField]
        private GameObject failedDialogPrefab;
        [SerializeField]
        private GameObject loseEffectPrefab;
        [SerializeField]
        private RouletteLightsController rouletteLights;
        [SerializeField]
        private RouletteDirection direction;
        [SerializeField]
        private ShowMessageController message;
        [SerializeField]
        private Button closeButton;

        string designName;
        DatastoreManager.RouletteCost cost;
        RewardType rewardType;

        Subject<Unit> OnSpinCompleted = new Subject<Unit>();
        Subject<Unit> OnUnlocked = new Subject<Unit>();
        Subject<Unit> OnClickPurchaseButton = new Subject<Unit>();

        /// <summary>
        /// False from the start of a spin until its result is over.
        /// </summary>
        private bool unlockButton = true;

        public static Roulette Create(string name, DatastoreManager.RouletteCost cost, GameObject prefab, Transform parent, RewardType type)
        {
            var go = prefab.Copy();
            go.transform.SetParent(parent);
            go.transform.Init();
            // The last sibling is drawn on top of the other children of parent.
            go.transform.SetAsLastSibling();

            var roulette = go.GetComponent<Roulette>();
            roulette.designName = name;
            roulette.cost = cost;
            roulette.rewardType = type;
            roulette.init();
            return roulette;
        }

        void init()
        {
            // Random.Range with ints excludes the upper bound, so the design lands on an index
            // from 0 to areas.Length - 1, for example 0 to 7 with eight areas; areas must not be
            // empty.
            areas[UnityEngine.Random.Range(0, areas.Length)].ChangeAreaTypeToDesign(designSprite);
            rouletteLights.ShowLight();
            message.init();
            closeButton.onClick.AddListener(() =>
            {
                if (unlockButton) CloseRoulette();
            });
        }

        void Update()
        {
            // Checked every frame, so the hint appears as soon as carrots reach the cost and hides
            // while a spin or its result is pending.
            if (unlockButton && CanRun()) direction.Show();
            else direction.Hide();
        }

        int Cost
        {
            // Looked up on every access, so a changed cost in DatastoreManager applies to the next
            // check and the next spend.
            get { return DatastoreManager.SharedInstance.GetRouletteCost(cost); }
        }

        public IObservable<Unit> OnSpinCompletedAsObservable()
        {
            return OnSpinCompleted.AsObservable();
        }

        /// <summary>
        /// Emits when a win has unlocked the design.
        /// </summary>
        public IObservable<Unit> OnUnlockedAsObservable()
        {
            return OnUnlocked.AsObservable();
        }

        /// <summary>
        /// Emits when the purchase button of the lose dialog (wallpapers) is pressed; the roulette
        /// then closes.
        /// </summary>
        public IObservable<Unit> OnClickPurchaseButtonAsObservable()
        {
            return OnClickPurchaseButton.AsObservable();
        }

        public bool CanRun()
        {
            return SaveManager.status.TotalCarrots.Value >= Cost;
        }

        public bool DayOnceChange()
        {
            return false;
        }

        public bool UnlockButton()
        {
            return unlockButton;
        }

        /// <summary>
        /// The carrots are spent when the spin starts.
        /// </summary>
        public void StartSpin()
        {
            // Returns before spending on a second press during a spin or when carrots are short,
            // so the cost is taken once per spin.
            if (!unlockButton || !CanRun()) return;
            unlockButton = false;
            SaveManager.SharedInstance.ConsumeItem(Cost);
            // Saved right after spending, so the spent carrots are stored before the result is
            // known.
            SaveManager.SharedInstance.Save();

            // Started by name because the string form of StopCoroutine in Lotteried stops only
            // coroutines started by name.
            StartCoroutine("PlayRotateSE");
            // TakeUntilDestroy ends the subscription if the panel is destroyed during the spin,
            // and Lotteried then never runs.
            RotationTween().TakeUntilDestroy(gameObject).Subscribe(_ => Lotteried());
        }

        /// <summary>
        /// Spins 2000 to 2400 degrees further, as ItemRoulette does.
        /// </summary>
        IObservable<Unit> RotationTween()
        {
            return roulette.transform.ObserveTween(x =>
            {
                // The target z is the negative of the current angle minus 2000 to 2400 degrees;
                // for example, a current 30 and a draw of 22 give -30 - 2200 = -2230.
                var rot = new Vector3(0, 0, -x.localEulerAngles.z - 100f * UnityEngine.Random.Range(20f, 24f));
                var config = new GoTweenConfig();
                config.localEulerAngles(rot).setEaseType(GoEaseType.ExpoOut);
                return Go.to(x, 3.0f, config);
            }).TakeUntilDestroy(roulette);
        }

        IEnumerator PlayRotateSE()
        {
            while (true)
            {
                AudioManager.SharedInstance.PlaySE(Keystore.se_roulette_rotate);
                // A tick every 0.05 s, so 20 per second, until Lotteried stops it.
                yield return new WaitForSeconds(0.05f);
            }
        }

        void Lotteried()
        {
            StopCoroutine("PlayRotateSE");
            if (indicator.CheckPrize() == LotteryAreaController.PrizeType.Design) Win();
            else Lose();
            // Emitted after Win or Lose, so on a win subscribers see OnUnlocked first.
            OnSpinCompleted.OnNext(Unit.Default);
        }

        void Win()
        {
            AudioManager.SharedInstance.PlaySE(Keystore.se_lottery_win);
            if (rewardType == RewardType.Card) SaveManager.design.UnlockCard(designName);
            else SaveManager.design.UnlockWallpaper(designName);
            SaveManager.SharedInstance.Save();
            OnUnlocked.OnNext(Unit.Default);

            var effect = RouletteEffectController.Create(successEffect, transform, designSprite);
            StartCoroutine(CloseAfter(effect.gameObject));
        }

        /// <summary>
        /// After a loss the roulette stays for another spin once the dialog or effect closes.
        /// </summary>
        void Lose()
        {
            if (rewardType == RewardType.Wallpaper)
            {
                var dialog = FailedRouletteDialog.Create(failedDialogPrefab, transform);
                // unlockButton stays false until the dialog closes, so the next spin waits for it;
                // First and AddTo(this) limit each handler to one event and end it with the panel.
                dialog.CloseAsObservable().First().Subscribe(_ => unlockButton = true).AddTo(this);
                dialog.PurchaseAsObservable().First().Subscribe(_ =>
                {
                    OnClickPurchaseButton.OnNext(Unit.Default);
                    CloseRoulette();
                }).AddTo(this);
            }
            else
            {
                AudioManager.SharedInstance.PlaySE(Keystore.se_lottery_lose);
                LoseEffectForCard.Create(loseEffectPrefab, transform)
                    .CloseAsObservable().First().Subscribe(_ => unlockButton = true).AddTo(this);
            }
        }

        /// <summary>
        /// Waits until the win effect has destroyed itself.
        /// </summary>
        IEnumerator CloseAfter(GameObject effect)
        {
            // A destroyed GameObject compares equal to null through Unity's overloaded ==, which
            // ends the loop.
            while (effect != null)
            {
                yield return null;
            }
            CloseRoulette();
        }

        public void CloseRoulette()
        {
            AudioManager.SharedInstance.PlaySE(Keystore.se_button_back);
            // Destroying the panel also ends the subscriptions tied to it by AddTo and
            // TakeUntilDestroy.
            Destroy(gameObject);
        }
    }
}
