/*
 * Shows the stock pile: face-down cards stacked at the stock's spot and up to three face-up pulled
 * cards fanned to the right, with only the newest face-up card touchable. PlayView creates it,
 * calls Setup and feeds it the model's stock order through UpdatePosition or
 * AnimateUpdatePosition; _UpdatePosition rebuilds pulledUICards on each pass, and
 * CalcLocalPosition reads it. A nearly transparent button over the pile forwards taps to
 * PlayView.PullStock.
 */
using UnityEngine;
using UniRx;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Klondike {
    /// <summary>
    /// for only stock
    /// </summary>
	public class StockSpaceView : UICardSpace{
		private readonly Color BG_COLOR = new Color(1.0f, 1.0f, 1.0f, 0.6f);

        /// <summary>
        /// Pulled cards beyond this number share the last fan slot.
        /// </summary>
        private readonly int MAX_SHOW = 3;
		public readonly float SPACE_FOR_PULLED = 10.0f;

		[SerializeField]
		private Image buttonSprite;

		[SerializeField]
		private SUILabel countLabel;

        [SerializeField]
        GameObject AceMark;

        float Width{
            get{
                return CardSize.x * 2;
            }
        }

        List<UICard> pulledUICards = new List<UICard>();
        PlayView playView;
        Vector3 showStep;
        Vector3 showOffset;
		/// <summary>
		/// Stays false until Setup finishes, and didSet does nothing while it is false.
		/// </summary>
		public bool isTouchable = false;
		public void Setup(PlayView playtableView){

            if( PlayerPrefs.GetString(Constants.ShowedFristHowToPlayKey) != "true" ){
                OnHowTo();
            }

			// Only the RGB of BG_COLOR is used; an alpha of 0.01 keeps the button almost invisible
			// but still clickable.
			buttonSprite.color = new Color(BG_COLOR.r, BG_COLOR.g, BG_COLOR.b, 0.01f);
			MakeButton (buttonSprite);
            playView = playtableView;

			// With a CardSize of (150, 210), showStep is (50, 70) and showOffset is (160, -70, 0).
			showStep = CardSize / MAX_SHOW;
			showOffset = new Vector3(
								CardSize.x + SPACE_FOR_PULLED, 
								-showStep.y,
								0f
			);
            SetupCountLabel ();

			isTouchable = true;
		} 	

		void Update(){
			// Kept last every frame so the button stays above cards whose sibling order was just
			// changed.
			buttonSprite.transform.SetAsLastSibling ();
		}

        void SetupCountLabel(){
			bool isStockCountShowable = SaveManager.config.show_stock_count;
			if (!isStockCountShowable) {
				countLabel.gameObject.SetActive (false);
				return;
			}

            //--- reset sizes
			Vector2 labelSize = new Vector2 (CardSize.x, CardSize.y / 3.0f);
            countLabel.Resize(labelSize);
			float offsetY = -30.0f;

			// With CardSize.y 210 the label is 70 high and sits at y = -140 - 210 - 30 = -380.
			countLabel.transform.localPosition = new Vector3 (0, -labelSize.y * 2 - CardSize.y + offsetY, 0);
			countLabel.UpdateText (string.Empty);
			countLabel.Depth = Depth;
        }



        void MakeButton(Image sprite){
			Button button = sprite.gameObject.AddComponent<Button> ();
			button.onClick.AddListener (OnPushButton);
        }


        protected override void didSet(UICard uic)
        {
			if (!this.isTouchable) {
				return;
			}
			uic.Touchable = !uic.IsBack;
		
        }

        private int CalcReversedDepth(UICard uic)
        {
            // Earlier cards get higher sibling indexes: with 10 cards, index 0 gives 11 and index
            // 9 gives 2.
            return 1 + uiCardList.Count - GetCardIndex(uic);
        }
        	
        public void OnPushButton(){
            if (!playView.IsTouchable)
            {
                return;
            }
            playView.PullStock ();
		}

        public void UpdateCountLabel(){
			int count = uiCardList.Where (uic => uic.IsBack).Count ();
            countLabel.UpdateText(count.ToString());
			//カードが残っていたら表示、0枚なら非表示
			if (count > 0) {
				countLabel.ShowLabel ();
			} else {
				countLabel.HideLabel ();
			}
        }

        public void OnHowTo(){
			// The first call only sets the flag; later calls play the button sound. The window
			// shown depends on the saved game level.
			if (PlayerPrefs.GetString (Constants.ShowedFristHowToPlayKey) != "true") {
				PlayerPrefs.SetString (Constants.ShowedFristHowToPlayKey, "true");
			} else {
				CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE (Keystore.se_button);
			}
			Firebase.Analytics.FirebaseAnalytics.LogEvent ("howto");
			HowtoWindow window;

			if (PlayerPrefs.GetInt ("game_level") != (int)Config.Level.Big) {
				window = HowtoWindow.Create ("help_window");
			} else {
				window = HowtoWindow.Create ("help_hardmode_window");
			}
			CachedSingletonMonoBehaviour<AdController>.SharedInstance.ShowInterstitialInMenu ();
		}
        

		/// <summary>
		/// Pulled cards are placed counting from the newest; other cards stack with y equal to the
		/// count minus their index and z equal to minus their index.
		/// </summary>
		protected override Vector3 CalcLocalPosition(UICard uic){
			if (pulledUICards.Contains (uic)) {
				int pulledIndex = pulledUICards.IndexOf (uic);
				uic.transform.SetSiblingIndex (pulledUICards.Count + 1 + pulledIndex);
				return CalcPulledPosition (pulledUICards.Count - 1 - pulledIndex);
			} else {
				int unpulledIndex = uiCardList.IndexOf (uic);
				return new Vector3 (0, uiCardList.Count - unpulledIndex, -unpulledIndex);
			}
		}

		protected override void willRemove(UICard uic){
			pulledUICards.Remove (uic);
		}
		protected override void didRemove(UICard uic){
			_UpdatePosition (true);
		}

		/// <summary>
		/// Index 0 is the newest pulled card, and the index is clamped at 2. With the numbers
		/// above, index 0 gives (260, -70, 2) and index 2 or more gives (160, 70, 0).
		/// </summary>
		private Vector3 CalcPulledPosition(int index){
            
			int maxShowMinusOne = MAX_SHOW - 1;
			index = Mathf.Min(index, maxShowMinusOne);
            
			return new Vector3((maxShowMinusOne - index) * showStep.x,
							   index * showStep.y, 
							   maxShowMinusOne - index) + showOffset;
		}

		public void AnimateUpdatePosition(UICard[] all){
			// Replaces the list with the given order, animates the cards into place and then
			// refreshes the count.
			uiCardList = new List<UICard> (all);
			_UpdatePosition (true);

            UpdateCountLabel();
        }

		public void UpdatePosition(UICard[] all){
			uiCardList = new List<UICard> (all);
			_UpdatePosition (false);

            UpdateCountLabel (); 
		}


		public void ShowAceMark(){
			AceMark.SetActive (true);
		}

		public void HideAceMark(){
			AceMark.SetActive (false);
		}

		/// <summary>
		/// Face-down cards are refreshed, reordered and placed on the pile. Face-up cards are
		/// counted with j in list order, so the last face-up card gets fan index 0 and is the only
		/// one made touchable and interactable.
		/// </summary>
		private void _UpdatePosition(bool animate){

			int numberOfFaceup = uiCardList.Where ((uic) => uic.Data.State == Card.STATE.FRONT).Count ();
			int i = 0;
			int j = 0;
			pulledUICards.Clear ();
			foreach (UICard uic in uiCardList) {
				uic.Touchable = false; 
				if (uic.Data.State == Card.STATE.BACK) {
					uic.Refresh ();
					uic.transform.SetSiblingIndex (CalcReversedDepth (uic));
					Vector3 lpos = CalcLocalPosition (uic);
					if (animate) {
						LocalMove (uic, lpos);
					} else {
						uic.transform.localPosition = lpos;
					}
				} else {
					uic.PlayRefresh ();
					uic.transform.SetSiblingIndex (uiCardList.Count + i);
					pulledUICards.Add (uic);
					uic.Touchable = (numberOfFaceup - 1 == j);
					uic.GetComponent<Button> ().interactable = (numberOfFaceup - 1 == j);
					Vector3 lpos = CalcPulledPosition (numberOfFaceup - 1 - j);
					if (animate) {
						LocalMove (uic, lpos);
					} else {
						uic.transform.localPosition = lpos;
					}
					j++;
				}
				i++;
			}
		}
    }
}
