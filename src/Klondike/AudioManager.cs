/*
 * Singleton that plays sound effects and one looping background track. Effects reuse one
 * AudioEffectObject child per clip and play a frame later. Music lives in a single AudioObject
 * child, which is destroyed and recreated for each new track. Clips come from the serialized clips
 * array, except in PlayBGM, which loads its clip through AssetBundleLoader. The checkMute
 * predicates let callers veto any clip by name before it plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;
using UniRx;
using System.Linq;

namespace Klondike {
  public class AudioManager : CachedSingletonMonoBehaviour<AudioManager> {
		/// <summary>
		/// Cache of effect players keyed by clip; an entry is added the first time a clip plays and
		/// is never removed.
		/// </summary>
		private Dictionary<AudioClip, AudioEffectObject> audioEffectObjectDict = new Dictionary<AudioClip, AudioEffectObject>();
		/// <summary>
		/// Both predicates default to allowing every clip; replacing one with a predicate that
		/// returns true for a name silences that name.
		/// </summary>
		public Predicate<string> checkMuteSE = (string str) => false;
		public Predicate<string> checkMuteBGM = (string str) => false;

		[SerializeField, Range(0.0f, 1.0f)]
		public float _seVolume;

		[SerializeField, Range(0.0f, 1.0f)]
		public float _bgmVolume;

		public AudioClip[] clips;

    public static float master_volum = 1f;
    public static float volume_bgm_default = 0.26f;
    AudioObject bgmObject;

    public void Initialize (float seVolume, float bgmVolume) {
      _seVolume = seVolume;
      _bgmVolume = bgmVolume;
    }

    public void PlaySE (string name) {
      // The volume is fixed here from master_volum and _seVolume as they stand before the
      // two-argument overload refreshes _seVolume.
      PlaySE(name, master_volum * _seVolume);
    }

		public void PlaySE (string name, float volume) {
			if (checkMuteSE(name)) {
				return;
			}
			var e = this.GetOrCreateAudioEffectObject(this.GetClip(name));
      // The refreshed setting only affects a later call, because this call's volume was already
      // passed in.
      _seVolume = SaveManager.config.se;
			this.StartCoroutine(this.PlayAudioEffectObject(e, volume));
		}

		private IEnumerator PlayAudioEffectObject(AudioEffectObject aeo, float volume) {
			yield return null;
			aeo.Play(volume);
		}

		private AudioEffectObject GetOrCreateAudioEffectObject(AudioClip clip) {
			if (this.audioEffectObjectDict.ContainsKey(clip)) {
				return this.audioEffectObjectDict[clip];
			}

			var e = this.transform.CreateChild<AudioEffectObject>();

			e.name = "aeo_" + clip.name;
			e.Initialize(clip);
			this.audioEffectObjectDict.Add(clip, e);

			return e;
		}

    public bool IsPlaying (string name)
    {
      // Matches by clip name only, so this is also true for a track that is muted or fading.
      return bgmObject != null && bgmObject.GetComponent<AudioSource>().clip.name == name;
    }

    public void PlayBGM (string name) {
			// 消音設定中である場合、再生しない
			if (checkMuteBGM(name)) {
				return;
			}

			// すでになる場合stopの必要がある
			if (bgmObject) {
				this.StopBGM();
			}

			// Loading is asynchronous: the new object is created only when the first clip arrives,
			// and First() ignores any later emission.
			CachedSingletonMonoBehaviour<AssetBundleLoader>.SharedInstance.LoadSoundsAsset(name)
			.First()
			.Subscribe(clip => {
				this.bgmObject = this.CreateAudioObject(clip);
				// With master 1 and _bgmVolume 0.5, the track plays at 1 × 0.5 × 0.26 = 0.13.
				this.bgmObject.Play(master_volum * this._bgmVolume * volume_bgm_default);
			});
    }

    public void FadeinBGM (string name, float volume, Action callback = null) {
			if (checkMuteBGM(name)) {
				if (callback != null) {
					callback();
				}
				return;
			}
      // Unlike PlayBGM, this takes the clip from the local clips array.
      if (bgmObject) {
        this.StopBGM();
      }
      bgmObject = CreateAudioObject(GetClip(name));
      // Here the caller's volume takes the place of volume_bgm_default, so passing 0.26 gives the
      // same level as PlayBGM.
      bgmObject.Fadein(master_volum * this._bgmVolume * volume, callback);
    }

    AudioObject CreateAudioObject (AudioClip clip) {
      var to = this.transform.CreateChild<AudioObject>();
      to.name = "audio_object";
      to.Initialize(clip);

      // Background tracks loop, and each new object's fade speed is set to 0.02 per frame.
      to.GetComponent<AudioSource>().loop = true;
      to.fader.step = 0.02f;

      return to;
    }
    public void SwitchBGM(string to) {
      // Fades the current track out first, then PlayBGM destroys the faded object and starts the
      // new one; with no current track, the callback runs at once.
      this.FadeoutBGM(() => this.PlayBGM(to));
    }

    public void StopBGM () {
      if (bgmObject == null) {
        return;
      }

      // Only the GameObject is destroyed and the field keeps its reference, so the checks on
      // bgmObject rely on Unity reporting a destroyed object as null.
      Destroy(bgmObject.gameObject);
    }

    public void FadeoutBGM (Action callback) {
      if (bgmObject == null) {
        if (callback != null) {
          callback();
        }
        return;
      }

      bgmObject.Fadeout(callback);
    }

    public void SetVolumeBGM () {
      if (bgmObject == null)
        return;

      // Uses the same product as PlayBGM, so call it after changing _bgmVolume or master_volum.
      bgmObject.SetVolume(master_volum * this._bgmVolume * volume_bgm_default);
    }

    public void SetMuteBGM (bool yes) {
      if (bgmObject == null)
        return;

      bgmObject.Mute(yes);
    }

    public bool Have(string name) {
      // Looks up a direct child by GameObject name, such as an aeo_ effect object or audio_object.
      return this.transform.Find(name) != null;
    }

    AudioClip GetClip(string name) {
			// Returns null when no clip in the array has that name.
			return this.clips.Where(c => c.name == name).FirstOrDefault();
    }

  }
}
