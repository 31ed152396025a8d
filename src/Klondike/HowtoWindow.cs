/*
 * A paged help dialog with three pages, each built from two localized help strings. Create keeps a
 * single window in the static Instance. Start plays an opening tween, the arrow buttons step the
 * page between 0 and pageMax, and Close tweens out and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityUtility;
using Firebase.Analytics;
using Zenmemex;

namespace Klondike
{
	public class HowtoWindow : MonoBehaviour
	{
		[SerializeField] CanvasGroup background;
		[SerializeField] GameObject container;

		[SerializeField] Text labelDescription;

		[SerializeField] Button buttonPrevPage;
		[SerializeField] Button buttonNextPage;

		[SerializeField] Text labelPage;
		
		[SerializeField] bool isHardMode;

		string[] descriptions = new string[]{};

		public static HowtoWindow Instance { get; set; }

		public static HowtoWindow Create(string prefabName)
		{
			// After Close destroys the window, Unity's overloaded == makes Instance compare equal
			// to null, so the next call builds a fresh window.
			if (Instance == null)
			{
				var window = Zenmemex.Resource.Instantiate<HowtoWindow>(prefabName);
				window.transform.Init();
				window.transform.SetAsLastSibling();
				Instance = window;
			}
			return Instance;
		}

		void Awake()
		{
			descriptions = new string[] 
			{ 
					MergeLocalizedDescription("1", "2"), 
					MergeLocalizedDescription("3", "4"), 
					MergeLocalizedDescription("5", "6") 
				};

			// In hard mode no page is set here, so the labels and buttons keep whatever the prefab
			// shows.
			if (!isHardMode)
			{
				SetPage(0);
			}
		}

		void Start()
		{
			FirebaseAnalytics.LogEvent("play_howto");

			// setIsFrom animates from scale 0.1, and alpha 0 below, to the current values over
			// 0.35 seconds.
			var containerTween = new GoTweenConfig()
				.setIsFrom().scale(0.1f)
				.setEaseType(GoEaseType.CubicOut);
			container.transform.Play(containerTween, 0.35f);

			var backgroundTween = new GoTweenConfig()
				.setIsFrom().floatProp("alpha", 0f)
				.setEaseType(GoEaseType.CubicOut);
			background.Play(backgroundTween, 0.35f);
		}

		string MergeLocalizedDescription(params string[] keys)
		{
			// For the keys "1" and "2", this returns the text of help_body_1 and help_body_2
			// separated by a blank line.
			return keys.Select(k => SingletonMonoBehaviour<Localize>.SharedInstance.GetText("help_body_" + k)).JoinedString("\n\n");
		}

		public int page;
		int pageMin { get { return 0; } }
		/// <summary>
		/// With three descriptions this is 2, so pages run from 0 to 2 and are shown as 1/3 to 3/3.
		/// </summary>
		int pageMax { get { return descriptions.Length - 1; } }

		public void PrevPage()
		{
			if (page == pageMin) return;
			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button);
			// The field is changed first and its new value is passed on, so page and the display
			// stay in step.
			SetPage(page -= 1);
		}

		public void NextPage()
		{
			if (page == pageMax) return;
			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button);
			SetPage(page += 1);
		}

		void SetPage(int page)
		{
			labelDescription.text = descriptions[page];
			labelPage.text = string.Format("{0}/{1}", page + 1, pageMax + 1);
			buttonPrevPage.gameObject.SetActive(!(page == pageMin));
			buttonNextPage.gameObject.SetActive(!(page == pageMax));
		}

		public void Close()
		{
			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button_back);

			var containerTween = new GoTweenConfig()
				.setEaseType(GoEaseType.SineIn)
				.scale(0.1f);
			container.transform.Play(containerTween, 0.3f);

			var backgroundTween = new GoTweenConfig()
				.setEaseType(GoEaseType.SineIn)
				.floatProp("alpha", 0f);
			// Only the completion of the background tween destroys the object; both tweens last
			// 0.3 seconds.
			background.Play(backgroundTween, 0.3f, () =>
				{
					Destroy(gameObject);
				});
		}
	}
}
