/*
 * Drives the clear screen. Awake hides ads, and ShowResult shows the clear time and either the
 * clear or the new-record image, then asks ReviewReminderProxy to continue with videoWindowShow.
 * That dialog offers a rewarded video: cancelling grants the base reward for the stored game
 * level, while a completed video grants the video reward. Each reward is written into
 * SaveManager.status, saved at once and shown in an ItemRewardWindow. Retry and title leave
 * through WaitingWindow and SceneLoader.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using System.Collections;
using Firebase.Analytics;

namespace Klondike
{
	public class ResultWindow : MonoBehaviour {

		[SerializeField] Text clearTimeLabel;
		[SerializeField] Text highscoreLabel;
		[SerializeField] Image clearSprite;
		[SerializeField] Image newRecordSprite;
		[SerializeField] Button retryButton;
		[SerializeField] Button titleButton;
		[SerializeField] GameObject videoWindow;
		[SerializeField] Image cancelButton;
		[SerializeField] Image watchButton;
		[SerializeField] Image watchButtonText;
		[SerializeField] Image centerText;
		[SerializeField] GameObject waitingWindowPrefab;

		[SerializeField] Sprite easyCancelButtonSprite;
		[SerializeField] Sprite easyWatchButtonSprite;
		[SerializeField] Sprite easyWatchButtonTextSprite;
		[SerializeField] Sprite easyTextSprite;
		[SerializeField] Sprite hardCancelButtonSprite;
		[SerializeField] Sprite hardWatchButtonSprite;
		[SerializeField] Sprite hardWatchButtonTextSprite;
		[SerializeField] Sprite hardTextSprite;

		[SerializeField] Transform videoDialogScaler;

		/// <summary>
		/// Starts as an empty action, so OnFinishInterstital can call it without a null check.
		/// </summary>
		System.Action onFinishLoad = () => {};

		//
		// Properties
		//
		string PlayMode {
			// Maps the stored "game_level": Big gives "hard", Easy gives "easy", and any other
			// value gives "normal".
			get {
				if (PlayerPrefs.GetInt("game_level") == (int)Config.Level.Big) {
					return "hard";
				} else if (PlayerPrefs.GetInt("game_level") == (int)Config.Level.Easy) {
					return "easy";
				} else {
					return "normal";
				}
			}
		}

		// Unity functions

		void Awake () {
			FirebaseAnalytics.LogEvent("result");
			// All three ad formats are hidden as the result screen starts; the reward paths show
			// the rectangle again later.
			CachedSingletonMonoBehaviour<AdController>.SharedInstance.HideBanner();
			CachedSingletonMonoBehaviour<AdController>.SharedInstance.HideRectangle();
			CachedSingletonMonoBehaviour<AdController>.SharedInstance.HideNative();
		}

		void Start () {
			// The video dialog starts at zero scale and grows to full size over 0.25 s.
			videoDialogScaler.localScale = new Vector3(0, 0, 1);
			videoDialogScaler.scaleTo(0.25f, new Vector3(1, 1, 1));
		}

		/// <summary>
		/// Hides the rectangle ad again when the result screen goes away, even if a reward path had
		/// shown it.
		/// </summary>
		void OnDestroy () {
			CachedSingletonMonoBehaviour<AdController>.SharedInstance.HideRectangle();
		}

		public void ShowResult () {
			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.SwitchBGM(Keystore.bgm_result);

			CachedSingletonMonoBehaviour<AdController>.SharedInstance.HideRectangle();

			// Exactly one of the two images is active, chosen by isNewRecord.
			clearSprite.gameObject.SetActive(!SaveManager.status.isNewRecord);
			newRecordSprite.gameObject.SetActive(SaveManager.status.isNewRecord);

			clearTimeLabel.text = Formatter.FormatedStringAutoLang(SaveManager.status.currentClearTime);

			// Back navigation behaves like the title button.
			AppManager.SetOnBack(OnTitle);
			// videoWindowShow is handed to the proxy as the callback; it ignores the bool it
			// receives.
			CachedSingletonMonoBehaviour<ReviewReminderProxy>.SharedInstance.Show("result", videoWindowShow);
		}

		void OnFinishInterstital () {
			onFinishLoad();
		}

		//
		// User Interactions
		void ButtonPush () {
			AudioManager.SharedInstance.PlaySE(Keystore.se_button);
		}

		/// <summary>
		/// The banner is shown at once while the WaitingWindow is up; the game scene loads only on
		/// its first start press.
		/// </summary>
		public void OnRetry () {

			ButtonPush ();
			CachedSingletonMonoBehaviour<AdController>.SharedInstance.HideRectangle();
			FirebaseAnalytics.LogEvent("result", "action", "retry");

			var window = WaitingWindow.Create(waitingWindowPrefab, transform.parent.transform, true);
			window.ObserveStartButton().First().Subscribe(_ =>{
				SceneLoader.Load("game");
			}).AddTo(gameObject);

			CachedSingletonMonoBehaviour<AdController>.SharedInstance.ShowBanner();
		}

		public void OnTitle () {

			ButtonPush ();
			CachedSingletonMonoBehaviour<AdController>.SharedInstance.HideRectangle();
			FirebaseAnalytics.LogEvent("result", "action", "title");

			SceneLoader.Load("title");

		}

		void videoWindowShow(bool show)
		{
			// Normal keeps the prefab's sprites, while Easy and Big swap in their own set.
			// SetNativeSize below resizes each image to whichever sprite it now has.
			if (PlayerPrefs.GetInt("game_level") == (int)Config.Level.Easy) {
				cancelButton.sprite = easyCancelButtonSprite;
				watchButton.sprite = easyWatchButtonSprite;
				watchButtonText.sprite = easyWatchButtonTextSprite;
				centerText.sprite = easyTextSprite;
			} else if (PlayerPrefs.GetInt("game_level") == (int)Config.Level.Big) {
				cancelButton.sprite = hardCancelButtonSprite;
				watchButton.sprite = hardWatchButtonSprite;
				watchButtonText.sprite = hardWatchButtonTextSprite;
				centerText.sprite = hardTextSprite;
			}

			cancelButton.SetNativeSize();
			watchButton.SetNativeSize();
			watchButtonText.SetNativeSize();
			centerText.SetNativeSize();

			// A completed video grants the video reward through CreateItemRewardWindow; the
			// subscription ends with this component.
			CachedSingletonMonoBehaviour<AdController>.SharedInstance.videoAd.CompletedAsObservable().Subscribe(completed =>
			{
				StartCoroutine(CreateItemRewardWindow());
			}).AddTo(this);;

			videoWindow.SetActive(true);
		}

		IEnumerator CreateItemRewardWindow()
		{
			// フレーム待たないと、下記メソッドで広告状況の取得ができないので
			yield return null;
			// The reward is granted and saved before its window opens; the rectangle ad returns
			// when the reward window closes.
			var type = GiveVideoReward();
			var window = ItemRewardWindow.Create(transform, type);

			window.OnDidCloseAsObservable().Subscribe(x => {
				CachedSingletonMonoBehaviour<AdController>.SharedInstance.ShowRectangle();
			});
		}

		public void OnVideoCancel()
		{
			// Shrinks the dialog to zero over 0.25 s; hiding it and granting the reward happen
			// only when the tween completes.
			var tween = videoDialogScaler.scaleTo(0.25f, new Vector3(0, 0, 1));
			tween.setOnCompleteHandler(_ => {
				videoWindow.SetActive(false);
				var type = GiveReward();
				// Easy gets no base reward, so no reward window opens and the rectangle ad is
				// shown again directly.
				if (type == ItemRewardWindow.RewardTypes.Easy) {
					CachedSingletonMonoBehaviour<AdController>.SharedInstance.ShowRectangle();
					return;
				}
				var window = ItemRewardWindow.Create(transform, type);
					window.OnDidCloseAsObservable().Subscribe(x => {
					CachedSingletonMonoBehaviour<AdController>.SharedInstance.ShowRectangle();
				});
			});
		}

		public void OnVideoWatch()
		{
			// The video starts at once without waiting for the shrink tween; its reward comes from
			// the completion subscription in videoWindowShow.
			var tween = videoDialogScaler.scaleTo(0.25f, new Vector3(0, 0, 1));
			tween.setOnCompleteHandler(_ => {
				videoWindow.SetActive(false);
			});
			CachedSingletonMonoBehaviour<AdController>.SharedInstance.ShowVideoAd();
		}

		/// <summary>
		/// Base reward after the video is cancelled: Big grants FixedNumber.clearHardItemNum
		/// diamonds, Easy grants nothing, and any other level grants FixedNumber.clearItemNum
		/// carrots.
		/// </summary>
		ItemRewardWindow.RewardTypes GiveReward()
		{
			ItemRewardWindow.RewardTypes type;
			if (PlayerPrefs.GetInt("game_level") == (int)Config.Level.Big)
			{
				type = ItemRewardWindow.RewardTypes.Hard;
				GiveOneDiamond();
			}
			else if (PlayerPrefs.GetInt("game_level") == (int)Config.Level.Easy)
			{
				type = ItemRewardWindow.RewardTypes.Easy;
			}
			else
			{
				type = ItemRewardWindow.RewardTypes.Normal;
				GiveOneCarrot();
			}
			return type;
		}

		/// <summary>
		/// Reward after a completed video: Big grants viewAdHardItemNum diamonds, Easy grants
		/// clearItemNum carrots and other levels grant viewAdItemNum carrots. Each is tagged with
		/// an Additional reward type.
		/// </summary>
		ItemRewardWindow.RewardTypes GiveVideoReward()
		{
			ItemRewardWindow.RewardTypes type;
			if (PlayerPrefs.GetInt("game_level") == (int)Config.Level.Big)
			{
				type = ItemRewardWindow.RewardTypes.AdditionalHard;
				GiveTwoDiamond();
			}
			else if (PlayerPrefs.GetInt("game_level") == (int)Config.Level.Easy)
			{
				type = ItemRewardWindow.RewardTypes.AdditionalEasy;
				GiveOneCarrot();
			}
			else
			{
				type = ItemRewardWindow.RewardTypes.AdditionalNormal;
				GiveThreeCarrot();
			}
			return type;
		}

		/// <summary>
		/// Adds the amount to highCarrots, records it in IncreateCarrots (which is overwritten, not
		/// added to), passes it to AddItems and saves. For example, with highCarrots at 10 and
		/// clearItemNum at 1, highCarrots becomes 11 and IncreateCarrots 1.
		/// </summary>
		void GiveOneCarrot()
		{
			var carrots = FixedNumber.clearItemNum;
			SaveManager.status.highCarrots = SaveManager.status.highCarrots + carrots;
			SaveManager.status.IncreateCarrots = carrots;
			SaveManager.SharedInstance.AddItems(carrots);
			SaveManager.SharedInstance.Save();
		}

		/// <summary>
		/// Same steps as GiveOneCarrot, with FixedNumber.viewAdItemNum as the amount.
		/// </summary>
		void GiveThreeCarrot()
		{
			var carrots = FixedNumber.viewAdItemNum;
			SaveManager.status.highCarrots = SaveManager.status.highCarrots + carrots;
			SaveManager.status.IncreateCarrots = carrots;
			SaveManager.SharedInstance.AddItems(carrots);
			SaveManager.SharedInstance.Save();
		}

		/// <summary>
		/// Adds FixedNumber.clearHardItemNum to Diamonds.Value and saves at once.
		/// </summary>
		void GiveOneDiamond()
		{
			var diamonds = FixedNumber.clearHardItemNum;
			SaveManager.status.Diamonds.Value = SaveManager.status.Diamonds.Value + diamonds;
			SaveManager.SharedInstance.Save();
		}

		/// <summary>
		/// Same as GiveOneDiamond, with FixedNumber.viewAdHardItemNum as the amount.
		/// </summary>
		void GiveTwoDiamond()
		{
			var diamonds = FixedNumber.viewAdHardItemNum;
			SaveManager.status.Diamonds.Value = SaveManager.status.Diamonds.Value + diamonds;
			SaveManager.SharedInstance.Save();
		}
	}
}
