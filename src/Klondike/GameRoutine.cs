/*
 * Generic singleton base for a game's controller. It tracks current and previous players, runs a
 * state machine whose states are components on one shared child object, and owns an elapsed-time
 * counter. Switching disables the calling state and enables or adds the target state type.
 */
using UnityUtility;
using UnityEngine;

using SA.Common.Pattern;

namespace Klondike {
  public class GameRoutine<T> : CachedSingletonMonoBehaviour<T> where T : MonoBehaviour
  {
    public GamePlayer PrevPlayer { get; protected set; }
    public GamePlayer CurrentPlayer { get; protected set; }

    GameObject stateObject;
    protected GameState prevState;
    protected GameState currentState;

    bool isGameLoaded = false;

    public void SwitchPlayer(GamePlayer next)
    {
      PrevPlayer = CurrentPlayer;
      CurrentPlayer = next;
    }

    public GamePlayer CreatePlayer(string name)
    {
      var o = new GameObject(name);
      // Players are parented under the routine, so they are destroyed with it.
      o.transform.SetParent(transform);
      return o.AddComponent<GamePlayer>();
    }

    public void SwitchState<ST>(GameState current) where ST: GameState
    {
      Debug.Log(typeof(ST));
      // prevState is the state that asked for the switch, which need not be the currentState
      // field.
      this.prevState = current;

      // The holder object is created on the first switch and reused afterwards.
      if (stateObject == null)
      {
        stateObject = new GameObject("StateObject");
        stateObject.transform.SetParent(this.transform);
        stateObject.transform.Reset();
      }

      if (prevState != null)
      {
        prevState.enabled = false;
      }

      // A state component is added once per type and re-enabled on later switches, so its fields
      // keep their values between visits.
      currentState = stateObject.GetComponent<ST>();
      if (!currentState)
      {
        currentState = stateObject.AddComponent<ST>();
      }
      currentState.enabled = true;
    }

    protected void OnChangeValue() {
      if (currentState == null) {
        return;
      }

      currentState.OnCangeValue();
    }

    TimeController.TimeCounter timeCounter;

    public void StartTimeCount(float start = 0f) {
      timeCounter = TimeController.GetCounter(start);
      // The game counts as ready only once timing has started; GetElapsedTime and StopTimeCount
      // need this call first.
      isGameLoaded = true;
    }

    public bool GameIsReady() {
      return isGameLoaded;
    }

    public float GetElapsedTime() {
      return timeCounter.GetElapsedTime();
    }

    public void StopTimeCount() {
      timeCounter.Pause();
    }

    public void RestartTimeCount() {
      // Unlike the other time methods, this one handles a missing counter by starting one from
      // zero.
      if (timeCounter == null) {
        StartTimeCount();
        return;
      }
      timeCounter.ReStart();
    }
  }

  public class GamePlayer : MonoBehaviour
  {

  }
}
