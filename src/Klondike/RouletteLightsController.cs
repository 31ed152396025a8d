using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// The lights around a roulette, run by PatternFlashingLights.
    /// </summary>
    public class RouletteLightsController : MonoBehaviour
    {
        [SerializeField]
        private PatternFlashingLights lights;

        private bool playing;

        /// <summary>
        /// Starts the light pattern once; later calls (ItemRoulette calls it every frame) do nothing.
        /// </summary>
        public void ShowLight()
        {
            if (playing) return;
            playing = true;
            lights.Init();
        }
    }
}
