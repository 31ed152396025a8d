/*
 * Plays one sound-effect clip as overlapping one-shots on its own AudioSource, lowering each new
 * shot's volume by how many shots are still sounding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Klondike {
  //  AudioSource.PlayOneShot
  [RequireComponent(typeof(AudioSource))]
  public class AudioEffectObject : MonoBehaviour {
    AudioClip clip;
    public AudioSource source;

    public int parallelCount;
    public bool playedOnce;
    public bool isPlaying;

    void Awake () {
      source = GetComponent<AudioSource>();
      playedOnce = false;
      isPlaying = false;
    }

    void Start () {
      source.clip = clip;
    }

    public void Initialize (AudioClip clip) {
      this.clip = clip;
    }

    public void Play (float volume) {
      playedOnce = true;

      // parallelCount only rises inside PlayDuration, after this volume is computed: the first
      // shot plays at full volume, a second during it at volume/1, and a third at volume/2.
      if (parallelCount > 0) {
        volume /= parallelCount;
      }
      source.PlayOneShot(clip, volume);

      // Started by name, this counts the shot as sounding for the clip's length in seconds.
      StartCoroutine("PlayDuration");
    }

    IEnumerator PlayDuration () {
      parallelCount++;
      isPlaying = true;
      yield return new WaitForSeconds(clip.length);
      parallelCount--;
      isPlaying = false;
    }

    public void Stop () {
      source.Stop();
    }

  }
}
