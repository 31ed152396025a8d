/*
 * A dialog that pays a bonus for watching a video ad. Its OK button plays the ad, and when the ad
 * reports completion the bonus items are added, today's date is saved as the bonus day, and the
 * dialog destroys itself. Close also saves the date, so dismissing the dialog uses up the day as
 * well.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Klondike
{
	public class CarrotBonusDialog : UnityEngine.MonoBehaviour
	{
		[SerializeField]
		GameObject button_ok = null;

		Subject<Unit> OnComplte;

		void Start()
		{
			var button = button_ok.GetComponent<Button>();
			button.onClick.AddListener(AdController.SharedInstance.ShowVideoAd);

			AdController.SharedInstance.videoAd.CompletedAsObservable()
			.Subscribe(completed => 
				{
					int value = FixedNumber.bonusItemNum;

					// The bonus is added to the items, then saved along with today's date so the
					// dialog counts as used today.
					SaveManager.SharedInstance.AddItems(value);
					SaveManager.status.carrotBonusDay = System.DateTime.Today;
					SaveManager.SharedInstance.Save();

					Destroy(gameObject);
					if(OnComplte!=null)
					{
						OnComplte.OnNext(Unit.Default);
					}
				}).AddTo(this);
		}

		public void Close()
		{
			SaveManager.status.carrotBonusDay = System.DateTime.Today;
			SaveManager.SharedInstance.Save();

			Destroy(gameObject);
		}

		public IObservable<Unit> CompleteAsObservable()
		{
			return OnComplte ?? (OnComplte = new Subject<Unit>());
		}
	}
}
