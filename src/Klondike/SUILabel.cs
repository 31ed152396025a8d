/*
 * Wraps a uGUI Text and a background Image for a label. The label is shown or hidden by activating
 * its GameObject, and the background by enabling the Image. Depth is only stored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Klondike
{
    public class SUILabel : MonoBehaviour {
        public Text label;
        public Image bgSprite;

        private int depth;

        #region property

        public int Depth
        {
            get { return depth; }
            set { depth = value; }
        }
        #endregion

        #region public method

        public void UpdateText(string text)
        {
            label.text = text;
        }

        public void Resize(Vector2 size)
        {
        }

        /// <summary>
        /// ラベルが表示されていれば true
        /// </summary>
        public bool IsLabelShown
        {
            // activeInHierarchy is also false when a parent is inactive, even right after
            // ShowLabel.
            get { return label.gameObject.activeInHierarchy; }
        }
        /// <summary>
        /// ラベル表示
        /// </summary>
        public void ShowLabel()
        {
            label.gameObject.SetActive(true);
        }
        /// <summary>
        ///  ラベルを非表示
        /// </summary>
        public void HideLabel()
        {
            label.gameObject.SetActive(false);
        }


        /// <summary>
        /// 背景を表示
        /// </summary>
        public void ShowBG()
        {
            // Only the Image component is toggled, so the background object and any children stay
            // active.
            bgSprite.enabled = true;
        }

        /// <summary>
        /// 背景を非表示
        /// </summary>
        public void HideBG()
        {
            bgSprite.enabled = false;
        }

        #endregion
    }
}
