/*
 * Lets the player pick a card design from a row of buttons. Start pairs each button with a design
 * key, shows the locks and routes every click to OnSelectBackground. OnSelectBackground finds the
 * key of the clicked button and hands it to TryUpdateBG. For a design that is not unlocked,
 * TryUpdateBG opens a roulette. Otherwise it highlights the button, stores the key in
 * SaveManager.design.currentCard and starts loading the card assets.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;

namespace Klondike
{
	public class CardWindow : MonoBehaviour
	{
		[SerializeField] GameObject roulettePrefab;
		[SerializeField] List<Button> bgDesignButtons;

		/// <summary>
		/// Keys are a bgList entry plus "_trump". It is filled in Start and read in both
		/// directions: key to button, and button back to key.
		/// </summary>
		Dictionary<string, Button> bgDesignButtonDict = new Dictionary<string, Button>();

		void Start ()
		{
			// ロックの初期表示設定
			for (int i = 0; i < bgDesignButtons.Count; i++) {
				var button = bgDesignButtons[i];
				// Button i pairs with bgList[i], so the two lists must be in the same order. Add
				// throws if two buttons produce the same key.
				var key = SaveManager.design.bgList[i] + "_trump";
				bgDesignButtonDict.Add(key, button);
				if (SaveManager.design.GetLockedCards().Contains(key)) button.GetComponent<LockedView>().Lock();
				button.onClick.AddListener(OnSelectBackground);
			}
			// If the saved card is not in the unlocked list, this opens a roulette on start
			// instead of highlighting a button.
			TryUpdateBG(SaveManager.design.currentCard.Value);
		}

		public void OnClose()
		{
			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button_back);
			gameObject.SetActive(false);
		}

		public void OnSelectBackground()
		{
			// One listener serves every button, so the clicked button is taken from the
			// EventSystem selection and looked up among the dictionary values.
			var selected = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
			var bgName = bgDesignButtonDict.Where(i => i.Value == selected).First().Key;
			if (bgName == SaveManager.design.currentCard.Value) {
				return;	// 現在と同じだったら何もしない
			}
			// A locked design plays its own sound inside TryUpdateBG and returns false, so only a
			// real change plays this sound and saves.
			if(TryUpdateBG(bgName)) {
				CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button);
				CachedSingletonMonoBehaviour<SaveManager>.SharedInstance.Save();
			}
		}

		bool TryUpdateBG(string bgName)
		{
			// 購入前
			var wasUnlocked = SaveManager.design.unlockedCards.Contains(bgName);
			// The roulette's button is found by GameObject name, so each button must be named
			// exactly like its key. Winning only unlocks that button's view; nothing is selected,
			// and false is returned either way.
			if (!wasUnlocked) {
				foreach (var btn in bgDesignButtons) {
					if (btn.gameObject.name == bgName) {
						CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE(Keystore.se_button);
						var roulette = Roulette.Create(bgName, DatastoreManager.RouletteCost.Low, roulettePrefab, transform, Roulette.RewardType.Card);
						roulette.OnUnlockedAsObservable().SubscribeWithState (btn, (_, itemAsState) => itemAsState.GetComponent<LockedView>().Unlock()).AddTo (roulette);
						break;
					}
				}
				return false;
			}

			// フレームの装飾更新
			foreach (var btn in bgDesignButtons) {
				var selected = bgDesignButtonDict[bgName] == btn;
				var isLocked = btn.GetComponent<LockedView>().isLocking;
				foreach (var item in btn.transform.Children()) {
					if (item.name == "frame") {
						// Locked buttons keep their frame and scale unchanged, while their
						// checkmark still follows the selection.
						if (isLocked) continue; // ロックされている場合は 強調フレーム は常に非表示
						item.gameObject.SetActive(selected);
						if (selected) btn.transform.localScale = Vector3.one * 1.1f;
						else btn.transform.localScale = Vector3.one;
					} else if (item.name == "Checkmark") {
						item.gameObject.SetActive(selected);
					}
				}
			}

			SaveManager.design.currentCard.Value = bgName;

			// The yield instruction is not yielded on here, so the method returns true without
			// waiting for the load.
			Observable.First(CachedSingletonMonoBehaviour<AssetBundleLoader>.SharedInstance.LoadCardsAsset(bgName)).ToYieldInstruction();

			return true;
		}
	}
}
