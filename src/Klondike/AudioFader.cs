/*
 * Coroutine-driven volume fade for the attached AudioSource, with optional callbacks when a fade
 * in or fade out finishes.
 */
using System.Collections;
using UnityEngine;

namespace Klondike {
  [RequireComponent(typeof(AudioSource))]
  public class AudioFader : MonoBehaviour {
    public float step = 0.02f;
    public System.Action didFadein;
    public System.Action didFadeout;

    AudioSource _audio;

    AudioSource audioSource {
      get {
        if (_audio == null) {
          _audio = GetComponent<AudioSource>();
        }
        return _audio;
      }
    }

    public void Fadein (float to) {
      // Each public fade first stops any running fade, so a cancelled fade never calls its
      // callback.
      StopAllCoroutines();
      StartCoroutine(_Fade(to, didFadein));
    }

    public void Fadeout () {
      StopAllCoroutines();
      StartCoroutine(_Fade(0.0f, didFadeout));
    }

    public void Fade (float to, System.Action callback = null) {
      StopAllCoroutines();
      StartCoroutine(_Fade(to, callback));
    }

    IEnumerator _Fade (float to, System.Action callback) {
      var t = 0f;
      var frm = audioSource.volume;

      // t grows by step once per frame and is clamped to exactly 1, so the loop ends. With step
      // 0.02 a fade takes 50 frames, whatever that is in seconds.
      while (t != 1f) {
        t = t + step > 1f ? 1f : t + step;
        yield return null;

        // The volume is written after the yield, so nothing changes on the starting frame; the
        // lerp starts from the volume captured when the fade began.
        audioSource.volume = Mathf.Lerp(frm, to, t);
      }

      if (callback != null)
        callback();
    }
  }
}
