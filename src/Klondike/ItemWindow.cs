/*
 * Shows the in-game item pop-up, which has three card items, a help button, a cancel button and a
 * roulette button that is unlocked by a timer and paid for with a rewarded video. Create builds
 * one shared window from the "item_window" resource, and Start wires the buttons and plays the
 * opening tween. Each item handler spends one saved item count, sets
 * SaveManager.status.isUsedItem, changes the table held by Main and then calls Close. Close tweens
 * the window away, destroys it and restarts Main's time count. Roulette prizes apply the same
 * three table effects without spending a count.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Firebase.Analytics;

namespace Klondike
{
	public class ItemWindow : MonoBehaviour {
		[SerializeField] CanvasGroup background;
		[SerializeField] GameObject container;
		[SerializeField] Button searchButton;
		[SerializeField] Button aceToPileButton;
		[SerializeField] Button oneCardToPileButton;
		[SerializeField] Button helpButton;
		[SerializeField] Button cancelButton;
		[SerializeField] Button rouletteButton;
		[SerializeField] Image fukidashi;
		[SerializeField] GameObject itemRoulettePrefab;

		/// <summary>
		/// Shared timer found by name in Start. Its stopped state decides whether the roulette
		/// button and the fukidashi image are shown.
		/// </summary>
		Timer itemRouletteTimer;

		// static
		public static ItemWindow Instance { get; set; }

		Main main;
		/// <summary>
		/// Looks up Main on the SolitaireGameRoutine singleton on first use and reuses it
		/// afterwards.
		/// </summary>
		Main CachedMain
		{
			get { return main ?? (main = CachedSingletonMonoBehaviour<SolitaireGameRoutine>.SharedInstance.GetComponent<Main>()); }
		}

		/// <summary>
		/// Returns the existing window while Instance is set. Otherwise it copies the "item_window"
		/// prefab, moves it to the end of its sibling list so it draws over its siblings, and
		/// stores it as Instance.
		/// </summary>
		public static ItemWindow Create () {
			if (Instance == null) {
				// インスタンスを作り
				var prefab = Resources.Load<GameObject>("item_window");
				var window = prefab.Copy().GetComponent<ItemWindow>();
				window.transform.SetAsLastSibling();
				window.transform.Init();
				Instance = window;
			}

			return Instance;
		}

		void Start () {

			FirebaseAnalytics.LogEvent("item_window");

			searchButton.onClick.AddListener (OnSearchButtonClicked);
			aceToPileButton.onClick.AddListener (OnAceToPileButtonClicked);
			oneCardToPileButton.onClick.AddListener (OnOneCardToPileButtonClicked);
			helpButton.onClick.AddListener (OnHelpButtonClicked);
			cancelButton.onClick.AddListener (OnCancelButtonClicked);
			// Once an item has been used, by a button here or by a roulette prize, every later
			// opening starts with the item buttons disabled and the roulette entry hidden while
			// the saved flag stays set.
			if(SaveManager.status.isUsedItem) {
				searchButton.interactable = false;
				aceToPileButton.interactable = false;
				oneCardToPileButton.interactable = false;
				rouletteButton.gameObject.SetActive(false);
				fukidashi.gameObject.SetActive(false);
			}
			rouletteButton.onClick.AddListener(OnRouletteButtonClicked);
			itemRouletteTimer = Timer.Find("ItemRouletteTimer");
			// Runs on every value of the recovery countdown. The roulette button and bubble are
			// visible only while the timer is stopped and no item has been used. AddTo(this)
			// disposes the subscription when this component is destroyed.
			itemRouletteTimer.RecoveryTimeLeft.Subscribe(v => {
				if(!SaveManager.status.isUsedItem){
					rouletteButton.gameObject.SetActive(itemRouletteTimer.IsStop);
					fukidashi.gameObject.SetActive(itemRouletteTimer.IsStop);
				}
			}).AddTo(this);
			// Any completed video ad opens the roulette while this window exists, not only one
			// started from the roulette button.
			CachedSingletonMonoBehaviour<AdController>.SharedInstance.videoAd.CompletedAsObservable().Subscribe(completed => {
				ShowRoulette();
			}).AddTo(this);;

			// setIsFrom makes the tween run from scale 0.1 and alpha 0 back to the prefab's
			// current values over 0.35 s, so the window pops in.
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

		public void OnSearchButtonClicked () {
			// With no search items left the click does nothing and the window stays open; the same
			// guard shape is used by the other two item handlers.
			if(SaveManager.status.NumberOfSearchItem.Value <= 0) {
				return;
			}
			SaveManager.status.NumberOfSearchItem.Value--;
			// Setting the flag here makes Start disable the items on the next opening.
			SaveManager.status.isUsedItem = true;
			CachedMain.uiTable.ShowAceMarks();
			// The stock gets its own ace mark only when the table reports an ace in it.
			if (CachedMain.table.HasAceCardOfStock()) {
				CachedMain.uiTable.stock.ShowAceMark();
			}
			PlaySE();
			Close ();
		}
		public void OnAceToPileButtonClicked () {
			if(SaveManager.status.NumberOfAceToPileItem.Value <= 0) {
				return;
			}
			SaveManager.status.NumberOfAceToPileItem.Value--;
			SaveManager.status.isUsedItem = true;
			CachedMain.uiTable.MoveAceCards();
			PlaySE();
			Close ();
		}
		public void OnOneCardToPileButtonClicked () {
			if(SaveManager.status.NumberOfOneCardToPileItem.Value <= 0) {
				return;
			}
			SaveManager.status.NumberOfOneCardToPileItem.Value--;
			SaveManager.status.isUsedItem = true;
			// Only sets a reactive flag on the stock; this method moves no card itself.
			CachedMain.table.stock.IsUsingOneCardToPileItem.Value = true;
			PlaySE();
			Close ();
		}
		public void OnHelpButtonClicked () {
			ItemDescriptionWindow.Create ();
			PlaySE();
		}
		public void OnCancelButtonClicked () {
			Close();
			PlayBackSE();
		}

		/// <summary>
		/// Plays the back sound on every close, including closes that follow an item click.
		/// </summary>
		public void Close () {
			AudioManager.SharedInstance.PlaySE(Keystore.se_button_back);
			// No item can be used while the window closes.
			searchButton.interactable = false;
			aceToPileButton.interactable = false;
			oneCardToPileButton.interactable = false;
			// Shrinks the container to scale 0.1 and fades the background to alpha 0 over 0.3 s;
			// the object is destroyed only when the background tween completes.
			var containerTween = new GoTweenConfig()
				.scale(0.1f)
				.setEaseType(GoEaseType.SineIn);
			containerTween.Play(container.transform, 0.3f);

			var backgroundTween = new GoTweenConfig()
				.floatProp("alpha", 0f)
				.setEaseType(GoEaseType.SineIn);

			backgroundTween.Play(background, 0.3f, () => {
				Destroy(gameObject);
			});
			// Called at once, not in the tween callback, so the time count resumes while the
			// window is still fading out.
			CachedMain.RestartTimeCount();
		}
		void PlaySE () {
			AudioManager.SharedInstance.PlaySE(Keystore.se_button);
		}
		void PlayBackSE () {
			AudioManager.SharedInstance.PlaySE(Keystore.se_button_back);
		}

		/// <summary>
		/// This only starts the video; the roulette appears through the video-completion
		/// subscription set up in Start.
		/// </summary>
		void OnRouletteButtonClicked() {
			AudioManager.SharedInstance.PlaySE(Keystore.se_button);
			CachedSingletonMonoBehaviour<AdController>.SharedInstance.ShowVideoAd();
		}

		/// <summary>
		/// Restarts ItemRouletteTimer each time a roulette is shown, then creates the roulette
		/// under the table UI.
		/// </summary>
		void ShowRoulette() {
			itemRouletteTimer.StartTimer();
			var roulette = ItemRoulette.Create(itemRoulettePrefab, CachedMain.uiTable.gameObject.transform, Vector3.zero, Vector3.one, true);
			// First() acts on only the first close event. Search, All and Move apply the same
			// table effect as the matching item button but spend no item count; any other prize
			// just closes the window.
			roulette.OnCloseAsObservable().First().Subscribe(prize => {
				if(prize == ItemLotteryArea.PrizeType.Search) {
					SaveManager.status.isUsedItem = true;
					CachedMain.uiTable.ShowAceMarks();
					if (CachedMain.uiTable.PlayTable.HasAceCardOfStock()) {
						CachedMain.uiTable.stock.ShowAceMark();
					}
				}
				else if(prize == ItemLotteryArea.PrizeType.All) {
					SaveManager.status.isUsedItem = true;
					CachedMain.uiTable.MoveAceCards();
				}
				else if(prize == ItemLotteryArea.PrizeType.Move) {
					SaveManager.status.isUsedItem = true;
					CachedMain.uiTable.PlayTable.stock.IsUsingOneCardToPileItem.Value = true;
				}
				Close();
			}).AddTo(this);
		}
	}
}
