/*
 * Two-image toggle switch. Init shows onButton or offButton to match the current value.
 * ChangeShowButton swaps the visible image, flips the value and reports the new value through
 * onChangeValue. Setting value directly does not touch the images until Init runs again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Klondike
{
    public class UISlideToggleButton : MonoBehaviour
    {
        [SerializeField] Image onButton;
        [SerializeField] Image offButton;

        private bool current;

        public bool value
        {
            get
            {
                return this.current;
            }
            set
            {
                this.current = value;
            }
        }

        public System.Action<bool> onChangeValue;

        #region public method

        public void Init()
        {
            if (!this.current)
            {
                this.offButton.gameObject.SetActive(true);
                this.onButton.gameObject.SetActive(false);
            }
            else
            {
                this.offButton.gameObject.SetActive(false);
                this.onButton.gameObject.SetActive(true);
            }
        }

        public void SetClickThumbToggleEvent()
        {
        }

        /// <summary>
        /// ボタンの表示を切り替え
        /// </summary>
        public void ChangeShowButton()
        {
            // With no handler set, a call changes nothing: neither the images nor the value.
            if (this.onChangeValue == null)
            {
                return;
            }

            // The choice follows offButton's active state, not current, so the images and the
            // value can disagree if value was set without calling Init.
            if (this.offButton.gameObject.activeSelf)
            {
                this.onButton.gameObject.SetActive(true);
                this.offButton.gameObject.SetActive(false);
            }
            else
            {
                this.onButton.gameObject.SetActive(false);
                this.offButton.gameObject.SetActive(true);
            }
            current = !current;
            this.onChangeValue(this.current);
        }

        /// <summary>
        /// クリックされた時に実行される
        /// </summary>
        private void OnClickThumbToggle()
        {
            // This only flips the stored value. It neither updates the images nor calls
            // onChangeValue.
            value = !value;
        }
        #endregion

    }
}
