using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Klondike
{
    /// <summary>
    /// アイテムの数を表示
    /// </summary>
    public class NumberOfItemDisplay : MonoBehaviour
    {
        [SerializeField]
        Text ItemLabel1;

        [SerializeField]
        Text ItemLabel2;

        [SerializeField]
        Text ItemLabel3;

        void Start()
        {
            // These subscriptions are not tied to this object and outlive it; the null checks
            // guard the labels after they are destroyed.
            SaveManager.status.NumberOfSearchItem
                .Subscribe(v => {
                    if (ItemLabel1) ItemLabel1.text = v.ToString();
                });

            SaveManager.status.NumberOfAceToPileItem
                .Subscribe(v => {
                    if (ItemLabel2) ItemLabel2.text = v.ToString();
                });

            SaveManager.status.NumberOfOneCardToPileItem
                .Subscribe(v => {
                    if (ItemLabel3) ItemLabel3.text = v.ToString();
                });
        }
    }
}
