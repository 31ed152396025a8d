/*
 * On enable it switches straight back to PlayState, so play continues.
 */
using UnityEngine;

namespace Klondike {
    public class DeadlockState : SolitaireGameState<Main> {
        #region Unity lifecycle

        private void OnEnable() {
            SwitchState<PlayState>();
        }

        #endregion
    }
}
