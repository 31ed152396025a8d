/*
 * Animates a "Now Loading" label with one to three trailing dots.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Klondike {
    public class LoadingWindow : MonoBehaviour {

        public Text label;

        private string loadingText;

        private float waitDuration = 0.25f;
        private int dotCountMax = 3;

        public void Initialize() {
            loadingText = "Now Loading";
            label.text = loadingText;

            // The coroutine is started by its name, so the string must match the method name Anim.
            StartCoroutine ("Anim");
        }

        private IEnumerator Anim() {
            
            int dotCount = 0;

            while (true) {
                // Each step waits 0.25 s. The text cycles through 0, 1, 2 and 3 dots, so one full
                // loop takes one second, and it runs until the object stops.
                yield return new WaitForSeconds (waitDuration);

                label.text = loadingText + new string ('.', dotCount);
                dotCount++;

                if (dotCount > dotCountMax) {
                    dotCount = 0;
                }
            }
        }
    }
}
