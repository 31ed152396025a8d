/*
 * Handles the difficulty choice. Each of the three handlers plays a sound, logs the level and
 * opens a WaitingWindow under this object's parent. When that window's start button fires, the
 * level is stored in PlayerPrefs under "game_level", the saved table data is deleted and the game
 * scene loads.
 */
using UnityEngine;
using UniRx;
using Firebase.Analytics;

namespace Klondike
{
	public class OptionWindow : MonoBehaviour {
		[SerializeField] GameObject waitingWindowPrefab;
		void OnEnable () {
			FirebaseAnalytics.LogEvent("option_window");
		}
		// ボタン操作
		public void OnSelectEasy () {
			AudioManager.SharedInstance.PlaySE(Keystore.se_button);
			FirebaseAnalytics.LogEvent("level", "action", "easy");

			var window = WaitingWindow.Create(waitingWindowPrefab, transform.parent.transform, true);
			// First() acts on only the first start press. AddTo(gameObject) drops the subscription
			// if this object is destroyed before then.
			window.ObserveStartButton().First().Subscribe(_ => {
				PlayerPrefs.SetInt("game_level", (int)Config.Level.Easy);
				PrefsSerialize.Delete(Keystore.table_data);
				SceneLoader.Load("game");
			}).AddTo(gameObject);
		}
		public void OnSelectNormal () {
			AudioManager.SharedInstance.PlaySE(Keystore.se_button);
			FirebaseAnalytics.LogEvent("level", "action", "normal");
			var window = WaitingWindow.Create(waitingWindowPrefab, transform.parent.transform, true);
			window.ObserveStartButton().First().Subscribe(_ => {
				PlayerPrefs.SetInt("game_level", (int)Config.Level.Normal);
				PrefsSerialize.Delete(Keystore.table_data);
				SceneLoader.Load("game");
			}).AddTo(gameObject);
		}

		public void OnSelectDifficult () {
			AudioManager.SharedInstance.PlaySE(Keystore.se_button);
			// Logged as "hard" but stored as Config.Level.Big, the value ResultWindow also treats
			// as hard.
			FirebaseAnalytics.LogEvent("level", "action", "hard");
			var window = WaitingWindow.Create(waitingWindowPrefab, transform.parent.transform, true);
			window.ObserveStartButton().First().Subscribe(_ => {
				PlayerPrefs.SetInt("game_level", (int)Config.Level.Big);
				PrefsSerialize.Delete(Keystore.table_data);
				SceneLoader.Load("game");
			}).AddTo(gameObject);
		}
	}
}
