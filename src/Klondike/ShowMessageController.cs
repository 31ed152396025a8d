/*
 * Alternates two message objects on a timer. init turns on typeTwo_normal, loads the wait time and
 * starts Blink. Blink swaps typeOne and typeTwo, counts waitTime down by deltaTime, then starts
 * itself again as a new coroutine.
 */
using UnityEngine;
using System.Collections;

namespace Klondike
{
    public class ShowMessageController : MonoBehaviour
    {
        [SerializeField] GameObject typeOne;
        [SerializeField] GameObject typeTwo;
        [SerializeField] GameObject typeTwo_normal;
        [SerializeField] Roulette roulette;

        private float waitTimeBox;
        public float waitTime = 0.5f;

        public void init()
        {
            this.typeTwo_normal.SetActive(true);
            this.waitTimeBox = this.waitTime;
            // Starting the coroutine by name lets StopCoroutine("Blink") stop the cycle.
            this.StartCoroutine("Blink");
        }

        IEnumerator Blink()
        {
            if (this.typeOne.activeSelf)
            {
                this.typeOne.SetActive(false);
                this.typeTwo.SetActive(true);
            }
            else
            {
                this.typeOne.SetActive(true);
                this.typeTwo.SetActive(false);
            }
            // The loop runs while the value is still at zero, so each wait lasts slightly longer
            // than waitTime.
            while (this.waitTimeBox >= 0)
            {
                this.waitTimeBox -= Time.deltaTime;
                yield return null;
            }
            this.waitTimeBox = this.waitTime;
            this.StartCoroutine("Blink");
        }
    }
}
