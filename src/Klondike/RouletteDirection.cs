using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// The spin hint on a roulette, shown while a spin may start; the roulette calls Show or Hide
    /// every frame.
    /// </summary>
    public class RouletteDirection : MonoBehaviour
    {
        public void Show()
        {
            if (!gameObject.activeSelf) gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (gameObject.activeSelf) gameObject.SetActive(false);
        }
    }
}
