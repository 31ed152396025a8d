/*
 * A dialog that trades a video ad for a free item roulette spin. Create keeps one dialog in the
 * static Instance, and Start finds the roulette timer and Main and wires up both buttons. When OK
 * is pressed, the ad plays and the code waits for its first completion. Then the OK button is
 * hidden, the timer starts, and an ItemRoulette opens on the table UI. The first prize reported
 * when the roulette closes is applied to the table and marks an item as used, and after that the
 * dialog destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Klondike
{
    public class FreeItemRouletteDialog : MonoBehaviour
    {
        public static FreeItemRouletteDialog Instance { get; set; }

        [SerializeField]
        private Button okButton;
        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private GameObject itemRoulettePrefab;

        private Timer itemRouletteTimer;
        private Main main;
        private System.IDisposable videoCompleted;

        public static FreeItemRouletteDialog Create(GameObject prefab, Transform parent)
        {
            // While a dialog exists, Create returns it and ignores the given prefab and parent.
            // Unity's overloaded equality treats a destroyed dialog as null, so a new one is built
            // once the old one is gone.
            if (Instance == null)
            {
                var go = Instantiate(prefab) as GameObject;
                var comp = go.GetComponent<FreeItemRouletteDialog>();
                comp.transform.SetParent(parent);
                comp.transform.Init();

                Instance = comp;
            }
            return Instance;
        }

        void Start()
        {
            itemRouletteTimer = Timer.Find("ItemRouletteTimer");
            main = SolitaireGameRoutine.SharedInstance.GetComponent<Main>();

            okButton.onClick.AddListener(OnOkButtonClicked);
            closeButton.onClick.AddListener(Close);
        }

        void OnOkButtonClicked()
        {
            AudioManager.SharedInstance.PlaySE(Keystore.se_button);
            // A later OK press replaces the wait of an earlier one, so one finished ad starts the
            // roulette once.
            if (videoCompleted != null) videoCompleted.Dispose();
            // First ends the wait after one completion, and AddTo disposes the subscription if the
            // dialog is destroyed before the ad finishes.
            videoCompleted = AdController.SharedInstance.videoAd.CompletedAsObservable()
                .First()
                .Subscribe(_ => ShowRoulette())
                .AddTo(gameObject);
            AdController.SharedInstance.ShowVideoAd();
        }

        void ShowRoulette()
        {
            okButton.gameObject.SetActive(false);
            itemRouletteTimer.StartTimer();

            var roulette = ItemRoulette.Create(
                itemRoulettePrefab: itemRoulettePrefab, 
                parent: main.uiTable.gameObject.transform, 
                position: Vector3.zero, 
                scale: Vector3.one, 
                isFree: true);

            roulette.OnCloseAsObservable()
                .First()
                .Subscribe(prize => 
                {
                    // Any prize other than these three only closes the dialog, and isUsedItem is
                    // left unchanged.
                    if (prize == ItemLotteryArea.PrizeType.Search)
                    {
                        SaveManager.status.isUsedItem = true;
                        main.uiTable.ShowAceMarks();
                        if (main.uiTable.PlayTable.HasAceCardOfStock())
                        {
                            main.uiTable.stock.ShowAceMark();
                        }
                    }
                    else if (prize == ItemLotteryArea.PrizeType.All)
                    {
                        SaveManager.status.isUsedItem = true;
                        main.uiTable.MoveAceCards();
                    }
                    else if (prize == ItemLotteryArea.PrizeType.Move)
                    {
                        SaveManager.status.isUsedItem = true;
                        main.uiTable.PlayTable.stock.IsUsingOneCardToPileItem.Value = true;
                    }
                    AutoClose();
                })
                .AddTo(gameObject);
        }

        void AutoClose()
        {
            Destroy(gameObject);
        }

        void Close()
        {
            AudioManager.SharedInstance.PlaySE(Keystore.se_button_back);
            Destroy(gameObject);
        }
    }
}
