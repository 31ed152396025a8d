/*
 * Dialog that offers a video ad. The OK button calls AdController's ShowVideoAd, ChangeMessage
 * swaps in the completed title and hides the button, and Close destroys the dialog after possibly
 * stamping rouletteTime.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Klondike
{
    public class VideoAdDialog : MonoBehaviour
    {
        /// <summary>
        /// タイトルテキスト
        /// </summary>
        [SerializeField]
        private GameObject title = null;

        /// <summary>
        /// 広告閲覧完了タイトルテキスト
        /// </summary>
        [SerializeField]
        private GameObject title_completed = null;

        /// <summary>
        /// OKボタン
        /// </summary>
        [SerializeField]
        private GameObject button_ok = null;

        void Start()
        {
            var buttonOk = button_ok.GetComponent<Button>();
            // Each OK press asks AdController to show the ad; the dialog itself stays open.
            buttonOk.onClick.AddListener(AdController.SharedInstance.ShowVideoAd);
        }

        /// <summary>
        /// メッセージ変更
        /// </summary>
        public void ChangeMessage()
        {
            title.SetActive(false);
            title_completed.SetActive(true);
            button_ok.SetActive(false);
        }

        /// <summary>
        /// 動画広告を見るダイアログ閉じる
        /// </summary>
        public void Close()
        {
            var now = System.DateTime.Now;
            // rouletteTime moves to now only when at least 3 hours have passed since it, in local
            // time: 3.5 hours later resets it, while 1.5 hours later keeps it.
            if ((now - SaveManager.status.rouletteTime).TotalHours >= 3)
            {
                SaveManager.status.rouletteTime = now;
                SaveManager.SharedInstance.Save();
            }
            Destroy(gameObject);
        }
    }
}
