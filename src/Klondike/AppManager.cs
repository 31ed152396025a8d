/*
 * Singleton that turns the Home, Escape and Menu keys (and Backspace in the editor) into a
 * replaceable back callback. It also runs a replaceable hook before quitting and counts launches
 * in saved preferences.
 */
using System;
using SA.Common.Pattern;
using UnityEngine;

namespace Klondike {
  public class AppManager : CachedSingletonMonoBehaviour<AppManager> {
    private readonly string KEY_BOOT_COUNT = "boot_count";

    public Action onBack = () => {};
    public Action willQuit = () => { };

    void Update () {
      // Checked every frame, so each key press calls onBack once, whichever screen last replaced
      // it.
      if (Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu) ||
          (Application.isEditor && Input.GetKeyDown(KeyCode.Backspace))) {
        if (onBack != null) {
          onBack();
        }
      }
    }

    public static void SetOnBack(Action onBack) {
      SharedInstance.onBack = onBack;
    }

    public static void SetWillQuit(Action willQuit) {
      SharedInstance.willQuit = willQuit;
    }

    /// <summary>
    /// Each read has a side effect: it returns the stored count and saves count + 1. A first read
    /// gives 0 and the next gives 1, so read it once per launch.
    /// </summary>
    public int bootCount {
      get {
        var count = PrefsSerialize.LoadInt(KEY_BOOT_COUNT, 0);
        PrefsSerialize.Save(KEY_BOOT_COUNT, count + 1);
        return count;
      }
    }

    public static void Quit() {
      // willQuit runs before Application.Quit so listeners can act while the app still exists.
      if (SharedInstance.willQuit != null) {
        SharedInstance.willQuit();
      }
      Application.Quit();
    }

  }
}
