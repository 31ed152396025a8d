/*
 * Shows the in-game menu pop-up with title, reset and close buttons, plus a rectangle ad while it
 * is open. Create builds one shared window under the given parent and shows the ad, and Start
 * plays the opening tween and wires the buttons. Each button hides the ad and runs PlayCloseTween,
 * which destroys the window, restarts Main's time count and only then runs that button's action.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.Analytics;

namespace Klondike
{
	public class MenuWindow : MonoBehaviour {
		[SerializeField] CanvasGroup background;
		[SerializeField] GameObject container;
		[SerializeField] Button titleButton;
		[SerializeField] Button resetButton;
		[SerializeField] Button closeButton;

		// static
		public static MenuWindow Instance { get; set; }

		Main main;
		Main CachedMain
		{
			get { return main ?? (main = CachedSingletonMonoBehaviour<SolitaireGameRoutine>.SharedInstance.GetComponent<Main>()); }
		}

		/// <summary>
		/// Returns the current Instance if it is set. Otherwise it copies the "menu_window" prefab
		/// under parent and shows the rectangle ad once, at creation.
		/// </summary>
		public static MenuWindow Create(Transform parent) {
			if (Instance == null) {
				// インスタンスを作り
				var prefab = Resources.Load<GameObject>("menu_window");
				var window = prefab.Copy().GetComponent<MenuWindow>();
				window.transform.SetParent(parent);
				window.transform.Init();
				window.ShowAd();
				Instance = window;
			}

			return Instance;
		}

		void Start () {

			FirebaseAnalytics.LogEvent("menu_window");

			PlayShowTween();
			titleButton.onClick.AddListener (OnTitleButtonClicked);
			resetButton.onClick.AddListener (OnResetButtonClicked);
			closeButton.onClick.AddListener (OnCloseButtonClicked);
		}

		// ボタン操作
		public void OnTitleButtonClicked () {
			PlaySE();
			HideAd();
			// Game data is collected right away, before the 0.3 s close tween; Exit runs only
			// after the tween completes.
			CachedSingletonMonoBehaviour<PlayerDataCollector>.SharedInstance.collectGameData();
			PlayCloseTween (() => {
				FirebaseAnalytics.LogEvent("menu", "action", "title");
				CachedSingletonMonoBehaviour<SolitaireGameRoutine>.SharedInstance.GetComponent<Main>().Exit();
			});
		}

		public void OnResetButtonClicked () {
			PlaySE();
			HideAd();
			PlayCloseTween (() => {
				FirebaseAnalytics.LogEvent("menu", "action", "reset");
				// retryCount rises only on reset, just before Main.Reset runs.
				SaveManager.status.retryCount++;
				CachedSingletonMonoBehaviour<SolitaireGameRoutine>.SharedInstance.GetComponent<Main>().Reset();
			});
		}

		public void OnCloseButtonClicked () {
			PlayBackSE();
			HideAd();
			PlayCloseTween (null);
		}

		void PlayShowTween()
		{
			var containerTween = new GoTweenConfig()
				.setIsFrom()
				.scale(0.1f)
				.setEaseType(GoEaseType.CubicOut);
			containerTween.Play(container.transform, 0.35f);

			var backgroundTween = new GoTweenConfig()
				.setIsFrom()
				.floatProp("alpha", 0f)
				.setEaseType(GoEaseType.CubicOut);
			backgroundTween.Play(background, 0.35f);
		}
		/// <summary>
		/// OnCompleted may be null, as the close button passes it. Unity defers Destroy to the end
		/// of the frame, so the time count restart and OnCompleted still run inside the same
		/// callback.
		/// </summary>
		void PlayCloseTween (System.Action OnCompleted)
		{
			var containerTween = new GoTweenConfig()
				.scale(0.1f)
				.setEaseType(GoEaseType.SineIn);
			containerTween.Play(container.transform, 0.3f);

			var backgroundTween = new GoTweenConfig()
				.floatProp("alpha", 0f)
				.setEaseType(GoEaseType.SineIn);

			backgroundTween.Play(background, 0.3f, () => {
				Destroy(gameObject);

				CachedMain.RestartTimeCount();

				if (OnCompleted != null) {
					OnCompleted();
				}
			});
		}

		void PlaySE () {
			AudioManager.SharedInstance.PlaySE(Keystore.se_button);
		}

		void PlayBackSE () {
			AudioManager.SharedInstance.PlaySE(Keystore.se_button_back);
		}

		void ShowAd()
		{
			CachedSingletonMonoBehaviour<AdController>.SharedInstance.ShowRectangle();
		}

		void HideAd()
		{
			CachedSingletonMonoBehaviour<AdController>.SharedInstance.HideRectangle();
		}
	}
}
