/*
 * Checks a typed serial code when its button is pressed, grants the reward for that code's group
 * once per device and replaces itself with a result dialog. The dictionary maps each accepted code
 * to a reward group, and redeemed codes are remembered in PlayerPrefs under the code itself. init
 * must be called with the parent transform before any check, because the result dialog is placed
 * under that transform.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Klondike
{
    /// <summary>
    /// シリアルコードを使った時に表示されるポップアップ
    /// </summary>
    public class SerialCodeDialog : MonoBehaviour
    {
        [SerializeField]
        InputField input;

        [SerializeField]
        GameObject successDialog;

        [SerializeField]
        GameObject failDialog;

        [SerializeField]
        GameObject successedDialog;

        static readonly Dictionary<string, string> serialCodes = new Dictionary<string, string>()
        {
            {"2098347564", "A"},
            {"8724572290", "A"},
            {"7584357523", "A"},
            {"923471", "B"},
            {"837454", "B"},
            {"247234", "B"},
            {"846593", "C"},
            {"183659", "C"},
            {"389374", "C"},
        };

        Transform parent;

        public void init(Transform parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// ボタンで呼ばれる
        /// </summary>
        public void SerialCodeCheck()
        {
            CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button);

            // When nothing matches, FirstOrDefault returns the default pair with a null key and
            // value, which falls through to the fail dialog.
            var code = serialCodes.FirstOrDefault(_code => _code.Key == input.text);

            // シリアルコードが使用済み
            if (!code.Equals(default(KeyValuePair<string, string>)) && PlayerPrefs.GetString(code.Key) == "true")
            {
                CreateResultDialog(successedDialog);
            }
            else if (code.Value == "A")
            {
                // The code is marked as used before the reward is granted, so entering the same
                // code again takes the already-used branch.
                PlayerPrefs.SetString(code.Key, "true");

                // Group A gives 30 carrots, B gives 30 carrots and 10 diamonds, and C gives 10
                // diamonds; each branch saves right away.
                SaveManager.status.Carrots.Value += 30;
                SaveManager.status.highCarrots += 30;
                SaveManager.status.IncreateCarrots = 30;
                SaveManager.SharedInstance.Save();

                var go = CreateResultDialog(successDialog);
                go.GetComponent<SerialCodeSuccessDialog>().SetRewardText(code.Value);
            }
            else if (code.Value == "B")
            {
                PlayerPrefs.SetString(code.Key, "true");

                SaveManager.status.Carrots.Value += 30;
                SaveManager.status.highCarrots += 30;
                SaveManager.status.IncreateCarrots = 30;
                SaveManager.status.Diamonds.Value += 10;
                SaveManager.SharedInstance.Save();

                var go = CreateResultDialog(successDialog);
                go.GetComponent<SerialCodeSuccessDialog>().SetRewardText(code.Value);
            }
            else if (code.Value == "C")
            {
                PlayerPrefs.SetString(code.Key, "true");

                SaveManager.status.Diamonds.Value += 10;
                SaveManager.SharedInstance.Save();
                
                var go = CreateResultDialog(successDialog);
                go.GetComponent<SerialCodeSuccessDialog>().SetRewardText(code.Value);
            }
            else
            {
                Debug.LogWarning("code is null");
                CreateResultDialog(failDialog);
            }
        }

        /// <summary>
        /// Builds the result dialog under parent and destroys this dialog; Unity destroys objects
        /// at the end of the frame, so the caller can still configure the returned object.
        /// </summary>
        GameObject CreateResultDialog(GameObject baseDialog)
        {
            var go = Instantiate(baseDialog);
            go.transform.SetParent(parent);
            // SetParent keeps the world scale by default, so the local scale is reset to 1.
            go.transform.localScale = Vector3.one;

            // 戻るボタンを押した後、配置するので、消す
            Destroy(gameObject);
            return go;
        }

        /// <summary>
        /// 戻るボタンで呼ばれる
        /// </summary>
        public void OnClose()
        {
            CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button_back);
            Destroy(gameObject);
        }
    }
}
