/*
 * Binds the settings window controls to SaveManager.config. Each control is set to its stored
 * value, then given a handler that writes the new value and saves at once. The close button
 * destroys the whole window. The initialized flag keeps the toggle sound silent until Start has
 * finished, so any callback fired during setup plays nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityUtility;

namespace Klondike {
    public class SettingWindow : MonoBehaviour {    
        [SerializeField] private Button closeButton;
        [SerializeField] private Slider seVolume;
        [SerializeField] private Slider bgmVolume;
        [SerializeField] private Slider voiceVolume;
        [SerializeField] private UISlideToggleButton tapMoveToggle;
        [SerializeField] private UISlideToggleButton autoClearToggle;
        [SerializeField] private UISlideToggleButton autoFaceupToggle;

        private bool initialized = false;

        void Start () {
            closeButton.onClick.AddListener (() => Destroy (gameObject));
            
            // Each value is assigned before its listener is attached, so setting the starting
            // value does not go through the handler.
            seVolume.value = SaveManager.config.se;
            seVolume.onValueChanged.AddListener (val => {
                SaveManager.config.se = val;

                // The SE slider plays the toggle sound on change, which lets the player hear the
                // new volume.
                PlayToggleSE ();

                SaveManager.SharedInstance.Save ();
            });

            bgmVolume.value = SaveManager.config.bgm;
            bgmVolume.onValueChanged.AddListener (val => {
                SaveManager.config.bgm = val;

                // The value is copied to the audio manager first, then SetVolumeBGM applies it to
                // the playing music.
                AudioManager.SharedInstance._bgmVolume = val;
                AudioManager.SharedInstance.SetVolumeBGM ();

                SaveManager.SharedInstance.Save ();
            });

            voiceVolume.value = SaveManager.config.voice;
            voiceVolume.onValueChanged.AddListener (val => {
                SaveManager.config.voice = val;

                VoiceManager.SharedInstance.setVoiceVolume (val);

                SaveManager.SharedInstance.Save ();
            });

            tapMoveToggle.value = SaveManager.config.tap_move;
            tapMoveToggle.onChangeValue = ( yes ) => {
                PlayToggleSE ();
                SaveManager.config.tap_move = yes;
                SaveManager.SharedInstance.Save ();
            };
            tapMoveToggle.Init ();

            autoClearToggle.value = SaveManager.config.auto_clear_if_normalized;
            autoClearToggle.onChangeValue = ( yes ) => {
                PlayToggleSE ();
                SaveManager.config.auto_clear_if_normalized = yes;
                SaveManager.SharedInstance.Save ();
            };
            autoClearToggle.Init ();

            autoFaceupToggle.value = SaveManager.config.auto_faceup_tableau;
            autoFaceupToggle.onChangeValue = ( yes ) => {
                PlayToggleSE ();
                SaveManager.config.auto_faceup_tableau = yes;
                SaveManager.SharedInstance.Save ();
            };
            autoFaceupToggle.Init ();

            initialized = true;
        }

        private void PlayToggleSE () 
        {
            if (initialized) 
            {
                AudioManager.SharedInstance.PlaySE (Keystore.se_button_toggle);
            }
        }
    }
}
