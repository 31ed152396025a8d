/*
 * Wraps one AudioSource and its AudioFader as a background track, keeping the target volume so
 * that muting can fade out and unmuting can fade back to it.
 */
using System;
using UnityEngine;
using UnityUtility;

namespace Klondike {
  [RequireComponent(typeof(AudioSource))]
  [RequireComponent(typeof(AudioFader))]
  public class AudioObject : MonoBehaviour {
    public AudioSource source;
    public AudioFader fader;

    /// <summary>
    /// Set only by Play and Fadein. SetVolume does not change it, so a later Mute(false) fades back
    /// to the last Play or Fadein level.
    /// </summary>
    public float volume { get; private set; }

    void Awake() {
      source = GetComponent<AudioSource>();
      fader = GetComponent<AudioFader>();
    }

    public void Initialize(AudioClip clip) {
      source.clip = clip;
    }

    public void Play(float volume) {
      this.volume = volume;

      fader.enabled = false;
      source.volume = volume;
      source.Play();
    }

    public void Fadein(float volumeTo, Action callback) {
      volume = volumeTo;

      fader.didFadein = callback;
      // The fader lerps from the source's current volume toward volumeTo while playback starts
      // immediately.
      fader.Fadein(volumeTo);
      source.Play();
    }

    public void Fadeout(Action callback) {
      fader.didFadeout = callback;
      fader.Fadeout();
    }

    public void FadeVolume(float to) {
      fader.Fade(to);
    }

    public void SetVolume(float to) {
      source.volume = to;
    }

    /// <summary>
    /// Muting is a fade to 0 rather than a pause, so playback carries on silently.
    /// </summary>
    public void Mute (bool yes) {
      if (yes) {
        fader.Fadeout();
      }
      else {
        fader.Fadein(volume);
      }
    }

  }
}
