/*
 * Modal dialog that pops in, and on its close button plays a back sound, shrinks and fades out,
 * then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Klondike
{
    public class CantPlayRouletteDialog : MonoBehaviour
    {
        public Button closeButton;

        public CanvasGroup background;

        public GameObject container;

        void Awake()
        {
            closeButton.onClick.AddListener(() =>
            {
                Close();
            });
        }

        void Start()
        {
            // setIsFrom animates from scale 0.1 and alpha 0 to the values set on the objects, so
            // the dialog grows and fades in over 0.35 s.
            var containerConfig = new GoTweenConfig().setIsFrom().scale(0.1f).setEaseType(GoEaseType.CubicOut);
            container.transform.Play(containerConfig, 0.35f);
            var backgroundConfig = new GoTweenConfig().setIsFrom().floatProp("alpha", 0f).setEaseType(GoEaseType.CubicOut);
            background.Play(backgroundConfig, 0.35f);
        }

        void Close()
        {
            AudioManager.SharedInstance.PlaySE(Keystore.se_button_back);
            var containerConfig = new GoTweenConfig().scale(0.1f).setEaseType(GoEaseType.SineIn);
            container.transform.Play(containerConfig, 0.3f);
            var backgroundConfig = new GoTweenConfig().floatProp("alpha", 0f).setEaseType(GoEaseType.SineIn);
            // Destruction waits for the background fade's completion callback so the 0.3 s
            // out-animation can finish first.
            background.Play(backgroundConfig, 0.3f, () =>
            {
                Destroy(gameObject);
            });
        }
    }
}
