/*
 * Fills the success dialog's text with the message for reward group A, B or C; any other value,
 * including null, shows group C's message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Klondike
{
    /// <summary>
    /// シリアルコードが成功した時のポップアップ
    /// </summary>
    public class SerialCodeSuccessDialog : MonoBehaviour
    {
        [SerializeField]
        Text rewardText;

        const string textA = "人参30本と\nチケット3枚を\nもらいました";
        const string textB = "人参30本と\nチケット5枚と\nダイヤ10個を\nもらいました";
        const string textC = "ダイヤ10個を\nもらいました";

        public void SetRewardText(string type)
        {
            if (type == "A")
                rewardText.text = textA;
            
            else if (type == "B")
                rewardText.text = textB;
            
            else
                rewardText.text = textC;
        }
    }
}
