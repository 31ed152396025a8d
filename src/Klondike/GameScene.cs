/*
 * Sets up the play scene. It switches the music and ads, may offer the free item roulette, then
 * either resumes a suspended game or starts a new one. Both paths go through Init, which tears
 * down any previous routine and screen content before a fresh Main component is created under a
 * "main" object. The quit_on_title flag that TitleScene saves is deleted here, so it marks only a
 * session that ends on the title screen.
 */
using UnityEngine;
using Zenmemex;
using UnityUtility;
using Sylatec;
using UnityEngine.UI;
using Firebase.Analytics;

namespace Klondike {
    public class GameScene : MonoBehaviour {
        private SolitaireGameRoutine routine;
        public CanvasScaler screen;
        public Image bgTexture;

        public GameObject freeItemRouletteDialogPrefab;

        //　プレイ開始時、DLCの音を更新
        protected void Start () {

            // The wallpaper's music is only switched in when BGM volume is above zero.
            if (SaveManager.config.bgm > 0f) {
                //　選択された壁紙のBGMの再生
                string clipName = Keystore.ClipNameByWallpapaer (SaveManager.design.currentWallpaper.Value);
                AudioManager.SharedInstance.SwitchBGM (clipName);
            }

            VoiceManager.SharedInstance._voiceVolume = SaveManager.config.voice;

            AdController.SharedInstance.ShowNative ();

            PrefsSerialize.Delete (Keystore.quit_on_title);

            AppManager.SetOnBack (null);

            AdController.SharedInstance.ShowBanner ();

            //　遊び方表示済みで、ルーレットのタイマーが止まっていればダイアログを表示する
            if (PlayerPrefs.GetString(Constants.ShowedFristHowToPlayKey) == "true") {
                var timer = Timer.Find("ItemRouletteTimer");
                if (timer.IsStop) {
                    FreeItemRouletteDialog.Create(freeItemRouletteDialogPrefab, this.gameObject.transform);
                }
            }

            // Saved table data decides the path. If it can be loaded the game is restored,
            // otherwise a new deal begins.
            if (HasSuspendedData ()) {
                Init ();
                CreateGameRoutine ().LoadGame ();
            } else {
                StartNewGame ();
            }
        }

        private void Init () {

            AdController.SharedInstance.HideRectangle ();

            FirebaseAnalytics.LogEvent ("play");

            // Teardown comes before anything new is built, so a restart never leaves two routines
            // or stale screen objects alive.
            TryTerminate ();

            // The animation timescale is reset to 1 for every game, whatever an earlier one left
            // it at.
            Constants.animationTimescale = 1f;

            // 壁紙の描画
            if (AssetBundleLoader.SharedInstance.CachedWallpaper != null) {
                Texture2D tex = AssetBundleLoader.SharedInstance.CachedWallpaper;
                bgTexture.sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), Vector2.zero);      
            }

            //　ゲーム開始時に喋るセリフを再生
            VoiceManager.SharedInstance.PlayStartVoice ();
        }

        public void StartNewGame () {
            Init ();

            SolitaireGameRoutine newRoutine = CreateGameRoutine ();
            newRoutine.NewGame ();
        }

        /// <summary>
        /// The routine object is parented to this scene object, not to the screen canvas, so the
        /// screen cleanup in TryTerminate does not remove it.
        /// </summary>
        private SolitaireGameRoutine CreateGameRoutine () {
            var go = new GameObject("main");
            go.transform.SetParent(transform);
            go.transform.Init ();

            var main = go.AddComponent<Main>();
            main.Initialize (this);

            routine = main;

            return routine;
        }

        public bool HasSuspendedData () {
            return PrefsSerialize.IsLoadable (Keystore.table_data);
        }

        public void QuitGame () {
            AdController.SharedInstance.HideNative ();

            SceneLoader.Load ("title");
        }

        #region Private Methods

        private void TryTerminate () {
            DestroyRoutine ();

            // Children of the canvas are removed with the deferred Destroy. The routine, by
            // contrast, is removed with DestroyImmediate.
            screen.transform.Children ().ForeachImmediate ( c => Destroy (c.gameObject) );
        }

        private void DestroyRoutine () {
            if (routine == null)
                return;

                
            // DestroyImmediate removes the old routine at once, before CreateGameRoutine adds a
            // new one in the same frame.
            DestroyImmediate (routine.gameObject);
            routine = null;
        }

        #endregion
    }
}
