/*
 * Shows a progress pop-up during a store purchase or restore. Create builds one shared window from
 * "purchase_process_window" under the given parent. Close tweens it away, destroys it and clears
 * Instance, so the next Create builds a new one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Klondike
{
	public class PurchaseProcessWindow : MonoBehaviour {
		[SerializeField] CanvasGroup background;
		[SerializeField] GameObject container;
		[SerializeField] Text description;

		// static
		public static PurchaseProcessWindow Instance { get; set; }
		public enum TransactionType{
			Purchase,
			Restore
		}
		public static PurchaseProcessWindow Create (
			Transform parent,
			TransactionType type = TransactionType.Purchase
		) {
			if (Instance == null) {
				// インスタンスを作り
				var prefab = Resources.Load<GameObject>("purchase_process_window");
				var window = prefab.Copy().GetComponent<PurchaseProcessWindow>();
				window.transform.SetParent(parent);
				window.transform.Init();
				// A purchase keeps the prefab's own text; only Restore replaces it with the
				// restore message.
				if(type == TransactionType.Restore)
				{
					window.description.text = "リストア処理中です";
				}

				Instance = window;

			}

			return Instance;
		}

		// function
		void Start () {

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

		public void Close () {
			// Calling Close when no window is registered does nothing.
			if(Instance == null)
			{
				return;
			}

			var containerTween = new GoTweenConfig()
				.scale(0.1f)
				.setEaseType(GoEaseType.SineIn);
			containerTween.Play(container.transform, 0.3f);

			var backgroundTween = new GoTweenConfig()
				.floatProp("alpha", 0f)
				.setEaseType(GoEaseType.SineIn);

			backgroundTween.Play(background, 0.3f, () => {
				Destroy(gameObject);
				// Instance is cleared only after the 0.3 s tween, so a Create during the fade
				// returns this closing window.
				Instance = null;
			});
			PlayBackSE();
		}

		// 音
		void PlaySE () {
			AudioManager.SharedInstance.PlaySE(Keystore.se_button);
		}
		void PlayBackSE () {
			AudioManager.SharedInstance.PlaySE(Keystore.se_button_back);
		}
	}
}
