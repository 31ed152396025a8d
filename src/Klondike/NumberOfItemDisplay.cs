/*
 * Shows the saved counts of three item kinds in three labels, each bound to its own
 * ReactiveProperty in SaveManager.status so that the text follows every change.
 */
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
            // The subscriptions end with this object.
            SaveManager.status.NumberOfSearchItem
                .Subscribe(v => {
                    // A label left unassigned in the editor is skipped instead of being written.
                    if (ItemLabel1) ItemLabel1.text = v.ToString();
                }).AddTo(this);

            SaveManager.status.NumberOfAceToPileItem
                .Subscribe(v => {
                    if (ItemLabel2) ItemLabel2.text = v.ToString();
                }).AddTo(this);

            SaveManager.status.NumberOfOneCardToPileItem
                .Subscribe(v => {
                    if (ItemLabel3) ItemLabel3.text = v.ToString();
                }).AddTo(this);
        }
    }
}
