/*
 * Pops up a reward window that plays a win sound, shows the picture for the given reward type and
 * closes when its cover button is clicked. Create builds the window from a prefab and sets Reward
 * before Start runs, and Start then uses Reward to pick the sprite. Listeners receive a close
 * signal through OnDidCloseAsObservable.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Klondike
{
    /// <summary>
    /// アイテム報酬が出た時に表示するウィンドウ
    /// </summary>
    public class ItemRewardWindow : MonoBehaviour
    {
        public enum RewardTypes
        {
            Day1,
            Day2,
            Day3,
            Day4,
            Day5,
            Day6,
            Day7,
            Normal,
            AdditionalNormal,
            Hard,
            AdditionalHard,
            Easy,
            AdditionalEasy,
        }

        public RewardTypes Reward { get; set; }

        [SerializeField]
        Button coverButton;

        // 画像の配列はeditorで設定してもらう
        [SerializeField]
        Sprite[] clearTextures;

        // キャラはeditorで設定する
        public Image characterWidget;

        static public ItemRewardWindow Create(
            Transform parent,
            RewardTypes reward)
        {
            var window = Zenmemex.Resource.Instantiate<ItemRewardWindow>("ItemRewardWindow");
            window.transform.SetParent(parent);
            window.transform.Init();
            window.transform.localPosition = Vector3.zero;
            window.Reward = reward;

            return window;
        }

        void Start()
        {
            coverButton.onClick.AddListener(() => {
                Close();
            });

            CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_lottery_win);            

            // clearTextures is indexed by the enum's position, so it needs one sprite for each
            // RewardTypes value in declaration order; for example, Hard picks index 9.
            characterWidget.sprite = clearTextures[(int)Reward];
            characterWidget.SetNativeSize();
        }

        void Close()
        {
            Destroy(gameObject);

            if (OnDidClose != null)
            {
                OnDidClose.OnNext(Unit.Default);
            }
        }

        /// <summary>
        /// The subject is created only when it is requested, so Close sends nothing unless
        /// OnDidCloseAsObservable was called first.
        /// </summary>
        Subject<Unit> OnDidClose;
        public Subject<Unit> OnDidCloseAsObservable()
        {
            return OnDidClose ?? (OnDidClose = new Subject<Unit>());
        }
    }
}
