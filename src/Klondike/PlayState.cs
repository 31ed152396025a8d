/*
 * Drives active play. It builds the auto-play AI and starts the clock; while the state is enabled
 * it keeps the clock, touch input and back button live and updates the time label each frame.
 * After each table change, OnCangeValue checks for a clear, a deadlock or a settled layout and
 * either switches state or starts auto-play. Disabling undoes the setup made on enable.
 */
using UniRx;
using UnityEngine;

namespace Klondike {

    public class PlayState : SolitaireGameState<Main> {
        #region Unity lifecycle

        AI ai;

        private void Awake() {
            ai = transform.CreateChild<AI>();
            ai.Initialzie(main);

            // Starts from table.time, which Update keeps in step with the clock, so a restored
            // table continues its count.
            main.StartTimeCount(main.table.time);
        }

        private void Start() { 
            // Plays a regular voice line every 30 seconds, and AddTo disposes the timer with this
            // component.
            Observable.Interval(System.TimeSpan.FromSeconds(30)).Subscribe(_ => UnityUtility.SingletonMonoBehaviour<VoiceManager>.SharedInstance.PlayRegularVoice()).AddTo(this);
        }

        void OnEnable() {
            main.RestartTimeCount();

            main.uiTable.IsTouchable = true;

            // Back presses undo while playing, and OnSafeDisable clears the handler.
            AppManager.SetOnBack(main.uiTable.Undo);
        }

        protected override void OnSafeDisable() {
            ai.Stop();

            AppManager.SetOnBack(null);

            main.uiTable.IsTouchable = false;

            main.StopTimeCount();

            // Restores normal animation speed, which auto-play may have slowed.
            Constants.animationTimescale = 1f;
        }

        void Update() {
            main.table.time = main.GetElapsedTime();
            main.uiTable.UpdateTimeLabel(main.table.time);
            CachedSingletonMonoBehaviour<PlayerDataCollector>.SharedInstance.SetGameDuration(main.table.time);
        }

        #endregion

        public override void OnCangeValue() {
            // Order matters: a clear takes priority over a deadlock. Auto-play is considered only
            // when neither applies and the config setting is on.
            if (main.table.CheckClear()) {
                SwitchState<ClearState>();
            }
            else if(main.table.CheckDeadlock()) {
                SwitchState<DeadlockState>();
            }
            else if(SaveManager.config.auto_clear_if_normalized && main.table.CheckNormalized()) {
                // The isPlaying guard stops later changes made by the AI from restarting it.
                // During the auto finish the clock stays stopped and animations run at 0.3 speed.
                if(ai.isPlaying == false) {
                    main.StopTimeCount();
                    Constants.animationTimescale = 0.3f;
                    ai.Play();
                }
            }
        }

        public void Debug_toClearState() {
            // Offsets the clock by int.MaxValue before jumping to ClearState, which reads this
            // elapsed time for the best-time record.
            main.StartTimeCount(main.GetElapsedTime() + int.MaxValue);
            SwitchState<ClearState>();
        }

        #region Events

        protected override void OnSuspend() {
            main.Save();
            CachedSingletonMonoBehaviour<PlayerDataCollector>.SharedInstance.SaveGameData();
        }

        protected override void OnResume() {
            main.Delete();
        }

        protected override void AllOnGUI() {
            if (Constants.Release == false) {
                if (GUI.Button(new Rect(50, 100, 100, 50), "clear")) {
                    Debug_toClearState();
                }
                if (GUI.Button(new Rect(190, 100, 100, 50), "auto")) {
                    ToggleAuto();
                }
            }
        }

        private void ToggleAuto() {
            if(ai.isPlaying) {
                ai.Stop();
            } else {
                ai.Play();
            }
        }

        protected override void OnEditorKeyUp(KeyCode keyCode) {
            switch (keyCode) {
                case KeyCode.A:
                    ToggleAuto();
                    break;
                case KeyCode.C:
                    Debug_toClearState();
                    break;
                case KeyCode.R:
                    main.Reset();
                    break;
            }
        }

        protected override void OnEditorKey(KeyCode keyCode) {
            switch (keyCode) {
                case KeyCode.U:
                    main.uiTable.Undo();
                    break;
            }
        }

        #endregion
    }
}
