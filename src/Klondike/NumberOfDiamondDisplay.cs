/*
 * Keeps a label showing the saved diamond count; the subscription sets the text at once and again
 * on every change until this component is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Klondike
{
    /// <summary>
    /// ダイヤの数を表示
    /// </summary>
    public class NumberOfDiamondDisplay : MonoBehaviour
    {
        [SerializeField]
        Text label;

        void Start()
        {
            SaveManager.status.Diamonds
                .Subscribe(v => {
                    label.text = v.ToString();
                })
                .AddTo(this);
        }
    }
}
