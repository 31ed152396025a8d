/*
 * Marks the session as sitting on the title screen and keeps the title music running without
 * restarting it.
 */
using UnityEngine;
using Sylatec;
using UnityEngine.Purchasing;

namespace Klondike {
    public class TitleScene : MonoBehaviour {
        void Start () {
            AdController.SharedInstance.HideNative ();

            if (!AudioManager.SharedInstance.IsPlaying (Keystore.bgm_title))
                AudioManager.SharedInstance.SwitchBGM (Keystore.bgm_title);

            // GameScene deletes this flag when play starts.
            PrefsSerialize.Save (Keystore.quit_on_title, 1);
        }
    }
}
