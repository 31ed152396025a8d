/*
 * A tabbed dialog explaining three items, with one tab button per item and an image showing that
 * item's description. Create keeps a single window in the static Instance, loading it from the
 * Resources prefab item_description_window. Start wires the buttons, plays the opening tween and
 * selects the search tab. Each tab handler disables its own button to mark the selected tab,
 * enables the other two and swaps the sprite. Close tweens out and destroys the object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityUtility;
using UniRx;
using Zenmemex;

namespace Klondike
{
	public class ItemDescriptionWindow : MonoBehaviour
	{
		[SerializeField] CanvasGroup background;
		[SerializeField] GameObject container;

		[SerializeField] Button searchButton;
		[SerializeField] Button aceToPileButton;
		[SerializeField] Button oneCardToPileButton;
		[SerializeField] Button closeButton;
		[SerializeField] Image description;
		
		[SerializeField] Sprite searchItemSprite;
		[SerializeField] Sprite allItemSprite;
		[SerializeField] Sprite moveItemSprite;
		
		public static ItemDescriptionWindow Instance { get; set; }

		Main main;

		Main CachedMain
		{
			// Looked up once from the GameObject of the SolitaireGameRoutine singleton and then
			// kept in main.
			get { return main ?? (main = CachedSingletonMonoBehaviour<SolitaireGameRoutine>.SharedInstance.GetComponent<Main>()); }
		}
		
		public static ItemDescriptionWindow Create()
		{
			// Once the window is destroyed, Unity's overloaded == treats Instance as null, so a
			// new window is loaded.
			if (Instance == null)
			{
				var go           = Resources.Load<GameObject>("item_description_window").Copy();
				var instance     = go.GetComponent<ItemDescriptionWindow>();
				// As the last sibling, the window draws above the other children of its parent.
				instance.transform.SetAsLastSibling();
				instance.transform.Init();
				Instance         = instance;
			}
			return Instance;
		}

		void Start ()
		{
			searchButton.onClick.AddListener(OnSearchButtonClicked);
			aceToPileButton.onClick.AddListener(OnAceToPileButtonClicked);
			oneCardToPileButton.onClick.AddListener(OnOneCardToPileButtonClicked);
			closeButton.onClick.AddListener(Close);

			// setIsFrom grows the container from scale 0.1 and fades the background in from alpha
			// 0 over 0.35 seconds.
			var containerTween = new GoTweenConfig()
				.setIsFrom().scale(0.1f)
				.setEaseType(GoEaseType.CubicOut);
			container.transform.Play(containerTween, 0.35f);

			var backgroundTween = new GoTweenConfig()
				.setIsFrom().floatProp("alpha", 0f)
				.setEaseType(GoEaseType.CubicOut);
			background.Play(backgroundTween, 0.35f);

			// Opening on the search tab also means the button sound plays as the window appears.
			OnSearchButtonClicked();
		}

		public void OnSearchButtonClicked()
		{
			// The disabled button marks the current tab, so the same tab cannot be chosen twice in
			// a row.
			searchButton.interactable = false;
			aceToPileButton.interactable = true;
			oneCardToPileButton.interactable = true;
			description.sprite = searchItemSprite;
			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button);
		}
	  
		public void OnAceToPileButtonClicked()
		{
			searchButton.interactable = true;
			aceToPileButton.interactable = false;
			oneCardToPileButton.interactable = true;
			description.sprite = allItemSprite;
			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button);
		}
	  
		public void OnOneCardToPileButtonClicked()
		{
			searchButton.interactable = true;
			aceToPileButton.interactable = true;
			oneCardToPileButton.interactable = false;
			description.sprite = moveItemSprite;
			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button);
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
