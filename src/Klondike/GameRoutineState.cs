/*
 * Base for the states of one routine: it finds the routine singleton on first use and passes
 * itself as the previous state when switching.
 */
using SA.Common.Pattern;

namespace Klondike {
  public class GameRoutineState<T> : GameState where T : GameRoutine<T> {
    private T _routine;

    protected T routine {
      get {
        if (_routine == null) {
          _routine = CachedSingletonMonoBehaviour<T>.SharedInstance;
        }

        return _routine;
      }
    }

    protected override void SwitchState<ST>() {
      routine.SwitchState<ST>(this);
    }
  }
}
