/*
 * Handles a won game: it counts the clear, tries to record the best time, saves, reports the win
 * to the data collector and removes the stored table data. It then shows the clear window and
 * loads the result scene once that window closes.
 */
using UniRx;
using UnityEngine;

namespace Klondike {
    public class ClearState : SolitaireGameState<Main> {
        #region Unity lifecycle

        void Start() {
            ++SaveManager.status.clearCount;
            if (Constants.Release == false) {
                Debug.Log("clear count = " + SaveManager.status.clearCount);
            }
            
            SaveManager.status.TryUpdateBestClearTime(main.GetElapsedTime());
            CachedSingletonMonoBehaviour<SaveManager>.SharedInstance.Save();
            CachedSingletonMonoBehaviour<PlayerDataCollector>.SharedInstance.SetWonGame();
            CachedSingletonMonoBehaviour<PlayerDataCollector>.SharedInstance.collectGameData();
            PrefsSerialize.Delete(Keystore.table_data);

            var lululoloClearWindow = Zenmemex.Resource.Instantiate<LLClearWindow>("lululolo_clear_window");
            lululoloClearWindow.transform.SetParent(main.scene.screen.transform);
            lululoloClearWindow.transform.Init();
            lululoloClearWindow.transform.localPosition = Vector3.zero;
            // AddTo ties the subscription to this state's object, so if the state is destroyed
            // first this handler never loads the result scene.
            lululoloClearWindow.ObserveClose().Subscribe(_ => {
                SceneLoader.Load("result");
            }).AddTo(gameObject);
        }

        #endregion
    }
}
