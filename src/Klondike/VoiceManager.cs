using System;
using UnityEngine;

namespace Klondike
{
    /// <summary>
    /// Plays the character's lines. voiceClips holds one set per wallpaper, in Design.bgList order;
    /// the game lines come from the set of the current wallpaper. A new line cuts off the last one.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class VoiceManager : UnityUtility.SingletonMonoBehaviour<VoiceManager>
    {
        [SerializeField]
        private VoiceClips[] voiceClips;

        [Range(0.0f, 1.0f)]
        public float _voiceVolume;

        private VoiceClips Current
        {
            get { return voiceClips[Array.IndexOf(SaveManager.design.bgList, SaveManager.design.currentWallpaper.Value)]; }
        }

        public void setVoiceVolume(float volume)
        {
            _voiceVolume = volume;
        }

        public void PlayStartVoice() { Play(Current.start); }
        public void PlayStockVoice() { Play(Current.stock); }
        public void PlayFoundationVoice() { Play(Current.foundation); }
        public void PlayMenuVoice() { Play(Current.menu); }
        public void PlayUndoVoice() { Play(Current.back); }
        public void PlayItemVoice() { Play(Current.item); }
        public void PlayClearVoice() { Play(Current.clear); }

        /// <summary>One of the five regular lines, at random.</summary>
        public void PlayRegularVoice()
        {
            var c = Current;
            Play(new[] { c.regular1, c.regular2, c.regular3, c.regular4, c.regular5 }[UnityEngine.Random.Range(0, 5)]);
        }

        /// <summary>The n-th line of a wallpaper's set, from the start again after the last.</summary>
        public void PlayVoice(int wallpaper, int n)
        {
            var clips = voiceClips[wallpaper];
            Play(clips[n % clips.Count]);
        }

        private void Play(AudioClip clip)
        {
            var source = GetComponent<AudioSource>();
            source.Stop();
            source.clip = clip;
            source.volume = _voiceVolume;
            source.Play();
        }
    }
}
