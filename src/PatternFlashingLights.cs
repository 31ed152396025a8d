/*
 * Cycles a single lit object through lights, each staying on for playWaitTime seconds, repeating
 * until Stop.
 */
using UnityEngine;
using System.Collections;

public class PatternFlashingLights : MonoBehaviour
{
    [SerializeField]
    private GameObject[] lights;
    private GameObject oldLight;
    private Coroutine coroutine;
    private int length;
    private float time;
    public float playWaitTime = 3.0f;

    public void Init()
    {
        length = 0;
        this.time = playWaitTime;
        foreach (var light in lights)
        {
            light.SetActive(false);
            length++;
        }
        // Requires at least one light; the first is lit at once so something shows before the
        // coroutine's first swap.
        lights[0].SetActive(true);
        oldLight = lights[0];
        coroutine = StartCoroutine("PlayPattern"); //ライトアニメーション開始
    }

    public void Stop()
    {
        // Only halts the cycle, leaving the current light on.
        StopCoroutine(coroutine);
    }

    IEnumerator PlayPattern()
    {
        foreach (GameObject light in lights)
        {
            // time counts down per frame, and the swap happens on the first frame of each light's
            // slot; with three lights and a 3 s wait, each shows for 3 s, then the run restarts.
            while (time > 0)
            {
                if (!light.activeSelf)
                {
                    oldLight.SetActive(false);
                    light.SetActive(true);
                    oldLight = light;
                }
                time -= Time.deltaTime;
                yield return null;
            }
            time = playWaitTime;
        }
        // Starts a new coroutine when the run is over, so the pattern loops; Stop halts the
        // latest one.
        coroutine = StartCoroutine("PlayPattern");
    }
}
