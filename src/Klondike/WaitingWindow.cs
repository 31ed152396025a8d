/*
 * A loading overlay with an animated dotted label and a start button whose clicks are exposed as
 * an observable. With autoClosing set, a rectangle ad is shown, and after 3.5 seconds the start
 * button replaces the label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Firebase.Analytics;

namespace Klondike
{
	public class WaitingWindow : MonoBehaviour
	{
		public Button startButton;
		public Text loadingLabel;

		private bool autoClosing;
		public Subject<Unit> startButtonSubject = new Subject<Unit>();

		public static WaitingWindow Create(GameObject prefab, Transform parent, bool autoClosing = true)
		{
			var go = Instantiate(prefab) as GameObject;
			go.transform.SetParent(parent);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			var w = go.GetComponent<WaitingWindow>();
			// Awake has already run during Instantiate but Start has not, so Start still reads
			// this value.
			w.autoClosing = autoClosing;
			return w;
		}

		void Awake()
		{
			FirebaseAnalytics.LogEvent("loading");
			startButton.gameObject.SetActive(false);
			startButton.onClick.AddListener(() => startButtonSubject.OnNext(Unit.Default));
		}

		void Start()
		{
			if (autoClosing)
			{
				CachedSingletonMonoBehaviour<AdController>.SharedInstance.ShowRectangle();

				Observable.Timer(TimeSpan.FromSeconds(3.5))
					.Subscribe(_ =>
					{
						startButton.gameObject.SetActive(true);
						loadingLabel.gameObject.SetActive(false);
					})
					.AddTo(gameObject);
			}

			var dotCountMax = 3;
			var dotCount = 0;
			string originalString = loadingLabel.text;

			// Every 0.25 seconds the label cycles through zero to three trailing dots. AddTo stops
			// the timer when the object is destroyed.
			Observable.Interval(TimeSpan.FromSeconds(0.25f))
				.Subscribe(_ =>
				{
					loadingLabel.text = originalString + new string('.', dotCount);
					dotCount++;
					if (dotCount > dotCountMax)
					{
						dotCount = 0;
					}
				})
				.AddTo(gameObject);
		}

		public IObservable<Unit> ObserveStartButton()
		{
			return startButtonSubject.AsObservable();
		}
	}
}
