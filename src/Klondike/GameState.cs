/*
 * Abstract base for game states as MonoBehaviours, mapping Unity's quit, pause and disable
 * messages onto overridable hooks. Quit and pause hooks run only while the state is enabled, and
 * OnSafeDisable runs on disable unless the app is quitting.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Klondike {
  public abstract class GameState : MonoBehaviour {
    protected abstract void SwitchState<T> () where T : GameState;

    /// <summary>
    /// Set at quit so that the OnDisable calls Unity makes during shutdown do not reach
    /// OnSafeDisable.
    /// </summary>
    bool isQuitting;

    public virtual void OnCangeValue() { }

    void OnApplicationQuit() {
      isQuitting = true;
      if (!enabled)
      {
        return;
      }
      // Quitting while enabled counts as a suspend, and no matching resume follows.
      OnSuspend();
    }

    void OnApplicationPause(bool yes) {
      if (!enabled)
      {
        return;
      }

      if (yes) {
        OnSuspend();
      } else {
        OnResume();
      }
    }

    void OnDisable() {
      if (!isQuitting)
      {
        OnSafeDisable();
      }
    }

    protected virtual void OnSafeDisable() {
    }

    protected virtual void OnSuspend() {
    }

    protected virtual void OnResume() {
    }

    void OnGUI() {
      // AllOnGUI runs before AppOnGUI on every GUI event, which can happen several times per
      // frame.
      AllOnGUI();
      AppOnGUI();
    }

    /// <summary> OnGUI. </summary>
    protected virtual void AllOnGUI() {
    }

    /// <summary> OnGUI. </summary>
    protected virtual void AppOnGUI() {
    }

    protected virtual void EditorOnGUI() {
    }

    /// <summary> KeyEvent. </summary>
    protected virtual void OnEditorKeyUp(KeyCode keyCode) {
    }

    /// <summary> KeyEvent. </summary>
    protected virtual void OnEditorKey(KeyCode keyCode) {
    }

    protected void StartDelayedAction(float delay, System.Action action) {
      // WaitForSeconds follows Time.timeScale, and the action never runs if this GameObject is
      // deactivated or destroyed before the delay ends.
      StartCoroutine(DelayedAction(delay, () => action()));
    }

    IEnumerator DelayedAction(float delay, Action action) {
      yield return new WaitForSeconds(delay);
      action();
    }
  }
}
