/*
 * Builds and drives the on-screen Klondike table. Initialize takes the Playtable from Main,
 * creates a view for the stock, each foundation and each tableau from prefabs, pairs each view
 * with its model through Entry, lays them out and wires the buttons and UniRx subscriptions. Drag,
 * drop and tap input arrives through the base-class overrides; each move is first tried on the
 * Playtable model, and only a non-empty array of moved cards is animated with MoveCard. Undo pops
 * the model's history and plays the reverse on the views, while the item helpers push aces or low
 * ranks to the foundations through the model's WithoutHistory calls. Initialize must run before
 * any other member, since most of them read data, main, stock or stockSpace.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UniRx;
using Klondike;

namespace Klondike
{
	
	public class PlayView : SUIPlayTableBase
	{
		//セル間の余白
		public readonly float SPACE_FOUNDATION_AND_FREESPACE = 20.0f;
		public readonly float MARGIN_LINE_Y = 20.0f;

		//tableauスペースの余白
		public readonly float MARGIN_SPACE_TABLEAU = 10.0f;

		//foundationとtableauのライン間の余白
		public readonly float MARGIN_BETWEEN_FOUNDATION_AND_TABLEAU = 80.0f;

		/// <summary>
		/// Filled by GenerateUITableau and GenerateUIFoundations in the order of the model lists;
		/// Replace reads both, so they must exist before layout.
		/// </summary>
		private List<UITableauSpace> tableaus;
		private List<UIFoundationSpace> foundations;
		/// <summary>
		/// Set by GenerateUIStock; the IsTouchable setter writes through to it, so that property
		/// can only be set after Initialize.
		/// </summary>
		public StockSpaceView stock;
		StockSpace stockSpace;
		UIDealearHandSpace dealerView;

		//game data
		Playtable data;

		//stock
		[SerializeField]
		GameObject stockPrefab;

		//tableau
		[SerializeField]
		GameObject tableauPrefab;

		//foundation
		[SerializeField]
		GameObject foundationPrefab;

		//timer
		[SerializeField]
		SUILabel timerLabel;

		[SerializeField]
		GameObject itemRoulettePrefab;

        Main main;

		[SerializeField]
		GameObject carrotBonusDialog;

		[SerializeField]
		Button menuButton;

		[SerializeField]
		Button undoButton;

		[SerializeField]
		Button itemButton;

        public bool IsTouchable {
            get {
                return m_isTouchable;
            } 
            // One assignment keeps the table flag and the stock view's own isTouchable equal, so
            // the stock button and the card input are blocked together.
            set {
                m_isTouchable = stock.isTouchable= value;
            }
        }

        /// <summary>
        /// Returns true unconditionally, so the guard at the top of PullStock never stops a pull.
        /// </summary>
        public bool IsPullable
        {
            get
            {
                return true;
            }
        }

        public Playtable PlayTable{
            get{ 
                return data;
            }
        }

		protected override Vector2 WorldSize {
			get {
                return main.scene.screen.referenceResolution;
			}
		}

        /// <summary>
        /// Card handed back by RollbackPull when the pile item ends; willMoveCard watches for its
        /// view to move, refreshes the stock one frame later and then clears this field.
        /// </summary>
        Card moveUsedCard = null;

		/// <summary>
		/// Incremented by PullStock each time a pull leaves no face-down card in the stock view,
		/// counting passes through the stock.
		/// </summary>
		int numberOfAroundPull = 0;

        bool m_isTouchable;

        /// <summary>
        /// Card views are generated before the spaces so GetUICards can find them during Entry and
        /// restore, and layout in Replace runs only after stock, foundations and tableaus all
        /// exist.
        /// </summary>
        public void Initialize(Main main){
            this.main = main;
            data = main.table;

			OnInitialize();

			GenerateUICards(data.LoadAllCard());
			GenerateUIStock(data.stock);
			GenerateUIFoundations(data.foundations.ToArray());
			GenerateUITableau(data.tableaus.ToArray());

			menuButton.onClick.AddListener (ShowMenuWindow);
			undoButton.onClick.AddListener (PushUndo);
			itemButton.onClick.AddListener (ShowItemWindow);
			// A missing game_level key counts as not Big, so undo stays enabled by default.
			bool isBigStock = PlayerPrefs.HasKey ("game_level") && PlayerPrefs.GetInt ("game_level") == (int)Config.Level.Big;
			undoButton.interactable = !isBigStock;

			Replace();

			//back state.
			foreach( UICard uic in GetUICards(data.stock)){
				stock.Set(uic);
			}


			// Skip(1) ignores the first value emitted, so only later changes act: true makes the
			// face-up cards flash, false stops flashing, takes back the pull made just before the
			// item and keeps that card in moveUsedCard.
			data.stock.IsUsingOneCardToPileItem.Skip(1).Subscribe(v => {
				if(v){
					//カードを集める演出中
                    FlashCards();
				}else{
                    StopFlashCards();
					//アイテム使用直前に引いたカードを最初に戻す
                    moveUsedCard = main.table.stock.RollbackPull();
                    RefreshStock();
				}
			}).AddTo(this);


			this.stockSpace.OnTakeCard().
				Subscribe((Card c) => {
					// ストックのエースがなくなったらエースマークを消す
					if(KlondikeDeckGenerator.card_rank_min == c.Rank && !data.HasAceCardOfStock()){
						stock.HideAceMark();
					}
				}).AddTo(this);

			// Buffer(3) groups pulled-card events in threes, so the stock voice plays once per
			// three pulls: pulls one and two are silent and the third plays it.
			this.stockSpace.OnPullCard().
				Buffer(3).
				Subscribe((IList<Card> cardList) => {
					VoiceManager.SharedInstance.PlayStockVoice();
				}).AddTo(this);

			// Moving the stock view to the last sibling makes it draw over the other spaces.
			stock.transform.SetAsLastSibling();

			// The carrot bonus is offered once a day, not beside the free roulette dialog (one video would pay both).
			if (SaveManager.status.carrotBonusDay < System.DateTime.Today && FreeItemRouletteDialog.Instance == null) {
				// The copy is parented to the table's parent so it sits beside the table rather
				// than inside its layout.
				var dialog = carrotBonusDialog.Copy();
				dialog.transform.SetParent(transform.parent);
				dialog.transform.Init();
			}
		}
        /// <summary>
        /// With Size.x of 1080 and seven tableaus the width is 1080 / 7 - 10, about 144.3; with no
        /// tableaus the float division gives infinity.
        /// </summary>
        protected override float CalcCardWidth()
		{
            //--- tableauのカードの幅を画面サイズによって、決定する。
            return Size.x / data.tableaus.Count - MARGIN_SPACE_TABLEAU;
		
        }

		float CalcTopAdHeight()
		{
			return main.scene.screen.referenceResolution.y;
		}

		void PushUndo(){
			VoiceManager.SharedInstance.PlayUndoVoice ();
			Undo ();
		}
        
		/// <summary>
		/// Does nothing until the game is ready; the timer is stopped before the item window opens.
		/// </summary>
		void ShowItemWindow(){
			if (!main.GameIsReady()) {
				return;
			}

			main.StopTimeCount ();
			VoiceManager.SharedInstance.PlayItemVoice ();
			ItemWindow.Create ();
		}

		/// <summary>
		/// PushMenuCount counts menu opens since the last interstitial. The first open only raises
		/// it to 1, the second shows the first ad and sets ShowedFirstInterstaitial. After that,
		/// with an interval of 3, opens raise the count 0 to 1, 2 and 3, and the fourth open shows
		/// the ad and resets it to 0.
		/// </summary>
		void ShowMenuWindow(){
			//１度も広告を出していない　かつ　一手以上進めていたなら　１度だけ広告を出す
			if (!main.GameIsReady()) {
				return;
			}

			main.StopTimeCount ();
			int pushMenuCount = PlayerPrefs.GetInt ("PushMenuCount", 0);

			if (pushMenuCount >= 1 && PlayerPrefs.GetInt ("ShowedFirstInterstaitial", 0) == 0) {
				CachedSingletonMonoBehaviour<AdController>.SharedInstance.ShowInterstatial (null);
				PlayerPrefs.SetInt ("ShowedFirstInterstaitial", 1);
				PlayerPrefs.SetInt ("PushMenuCount", 0);
			} else if (pushMenuCount >= CachedSingletonMonoBehaviour<DatastoreManager>.SharedInstance.InterstitialInterval) {
				CachedSingletonMonoBehaviour<AdController>.SharedInstance.ShowInterstatial (null);
				PlayerPrefs.SetInt ("PushMenuCount", 0);
			} else {
				PlayerPrefs.SetInt ("PushMenuCount", ++pushMenuCount);
			}
			// Writes the counters to disk so the pacing survives an app restart.
			PlayerPrefs.Save ();

			VoiceManager.SharedInstance.PlayMenuVoice ();
            MenuWindow.Create(this.transform.parent);


		}

        /// <summary>
        /// Stacks rows with NGUIWall from top to bottom: a 130-pixel gap, a three-column row with
        /// the timer in its last column, a card-height row holding the stock and the foundations, a
        /// gap, then the tableau row. The two-card-width gap matches StockSpaceView's Width, room
        /// for the pulled cards it fans out beside the stock.
        /// </summary>
        void Replace()
        {
			NGUIWall wall = this.transform.CreateChild<NGUIWall> ();
			wall.Initialize (Size);
			wall.AddEmptyLine (130);
			NGUIWallCountLine topLine = wall.AddCountLine (timerLabel.bgSprite.sprite.rect.height + MARGIN_LINE_Y*2, 3);
			topLine.AddSpace (2);
			topLine.Add (new NGUIWall.Cell(1, timerLabel.gameObject));


			NGUIWallSpaceLine spaceLine = wall.AddSpaceLine (CardSize.y);
			spaceLine.SetWidth (Size.x - MARGIN_SPACE_TABLEAU*2);
			spaceLine.Add (new NGUIWall.CellPixel (CardSize.x, stock.gameObject));
			foreach (UIFoundationSpace fs in foundations) {
				spaceLine.Add (new NGUIWall.CellPixel (CardSize.x, fs.gameObject));
			}
			spaceLine.AddSpace(new int[]{ 0 }, MARGIN_SPACE_TABLEAU);
			spaceLine.AddSpace (new int[]{ 1 }, CardSize.x * 2);
			spaceLine.AddSpace (new int[]{ 2, 3, 4, 5, 6, 7, 8 }, MARGIN_SPACE_TABLEAU);

			wall.AddEmptyLine (MARGIN_BETWEEN_FOUNDATION_AND_TABLEAU);

			NGUIWallLine tableauLine = wall.AddCountLineAuto (CardSize.y, MakeWidget (tableaus).ToArray ());
			tableauLine.SetWidth (Size.x - MARGIN_SPACE_TABLEAU*2);

			wall.UpdatePosition ();
        }

		/// <summary>
		/// Yields lazily; Replace forces it with ToArray before handing the widgets to
		/// AddCountLineAuto.
		/// </summary>
		IEnumerable<RectTransform> MakeWidget<T>(List<T> spaces) where T:UICardSpace {
            foreach (T s in spaces){
				yield return s.GetComponent<RectTransform> ();
			}
		}

		/// <summary>
		/// Re-sets every card view into its space from model membership, refreshes its face and
		/// commits, so the views match the model after a bulk change. Tableaus are refitted without
		/// animation, and the stock is placed last from the model's order.
		/// </summary>
		public void ReloadAll(){
			foreach (UICardSpace space in allspaceView) {
				UICard[] uics = GetUICards (space);
				foreach (UICard uic in uics) {
					space.Set (uic);
					uic.Refresh ();
				}
				space.Commit ();
				if (space is UITableauSpace) {
					((UITableauSpace)space).RepositionAutoFit (false);
				}
			}
			stock.UpdatePosition (GetUICards (main.table.stock.GetAll ().ToArray ()));
		}

		public void CommitAll(){
			foreach (UICardSpace space in allspaceView) {
				space.Commit ();
			}
		}

		/// <summary>
		/// Every child of the stock view is put on a named layer. Setup receives this table so the
		/// stock's button can call back into PullStock.
		/// </summary>
		private void GenerateUIStock(StockSpace data)
		{
            this.stockSpace = data;
			StockSpaceView spaceView = stockPrefab.Copy().GetComponent<StockSpaceView>();
			foreach(Transform child in spaceView.GetComponentsInChildren<Transform>()){
				child.gameObject.layer = LayerMask.NameToLayer("Prime31");
			}
			spaceView.transform.SetParent(this.transform);
			spaceView.transform.Init();
			Entry(data, spaceView);
			spaceView.Setup (this);
			stock = spaceView;
        }

        /// <summary>
        /// dataとtableauView両方をEntry
        /// </summary> 
        private void GenerateUITableau(TableauModel[] datas){

            tableaus = new List<UITableauSpace>(); 

			foreach (int i in Enumerable.Range(0, datas.Length)){
				UITableauSpace v = tableauPrefab.Copy().GetComponent<UITableauSpace>();
                v.transform.SetParent(this.transform);
                v.transform.Init();
				Entry (datas [i], v);
                // The index passed to Setup is the tableau's position in the model list.
                v.Setup(i);
                tableaus.Add(v);
            }
        }

        /// <summary>
        /// foundation型にData, View配列をEntry
        /// </summary>
        private void GenerateUIFoundations(FoundationModel[] datas){

            foundations = new List<UIFoundationSpace>();
            foreach (FoundationModel d in datas)
            {
                UIFoundationSpace v = foundationPrefab.Copy().GetComponent<UIFoundationSpace>();
                v.transform.SetParent(this.transform);
                v.transform.Init();
				Entry (d, v);
				// Each foundation view is set up with the suit of its model.
				v.Setup(d.Suit);
                foundations.Add(v);
            }
        }

		public void UpdateTimeLabel(float time){
			if (timerLabel.IsLabelShown) {
				timerLabel.ShowLabel ();
			}
			// The time is formatted in English without milliseconds.
			string timeString = Klondike.Formatter.FormatedStringWithoutMilisec (time, Formatter.Language.English);
			timerLabel.UpdateText (timeString);
		}

		protected override void OnDropUICardToEmpty(UICard uic, UICardSpace from){
			ReturnDraggingUICards (from);
        }

		void ReturnDraggingUICards(UICardSpace to){
			// Every card still under DraggingContainer animates back to the given space and plays
			// the set sound when it lands.
			foreach (UICard dragging in DraggingContainer.GetComponentsInChildren<UICard> ()) {
				to.AnimateSet (dragging,
					() => CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE (Keystore.se_card_set)
				);
			}
			if (to != null) {
				to.Commit ();
			}
		}


		/// <summary>
		/// The model decides legality; an empty array means the move was refused and the dragged
		/// cards go back to where they came from.
		/// </summary>
		protected override void OnDropUICard(UICard uic, UICardSpace from, UICardSpace to){
			CardSpaceModel d_from = ToData (from);
			CardSpaceModel d_to = ToData (to);
			Card[] moveCards = data.TryMoveWithOpenHistory (data.CreateMoveParam (d_from, d_to, uic.Data));
			if(moveCards.IsEmpty()){
				ReturnDraggingUICards(from);
            }else{
				MoveCard (from, to, GetUICards(moveCards));
            }
        }

		/// <summary>
		/// Same check as a drop, but from models, as used by taps; on refusal it returns false and
		/// leaves the views untouched.
		/// </summary>
		public bool TryMove(CardSpaceModel from, CardSpaceModel to, Card selected ){
			Card[] moveCards = data.TryMoveWithOpenHistory (data.CreateMoveParam (from, to, selected));
			if(moveCards.IsEmpty()){
				return false;
			}
			MoveCard (ToView(from), ToView(to), GetUICards(moveCards));
			return true;
		}

		public void MoveAceCards(){
			// Subscribes before moving so that, after each card move, every tableau the model
			// reports as faceupable has its top turned up without history. Tableau aces are forced
			// onto the foundation of their suit first, then aces from the stock; each card is
			// flipped face up after its move.
			DidCardMoveAsObservable ().Subscribe (
				_ => {
					foreach (TableauModel tableau in data.FindFaceupables ()) {
						TryTurnupTableauWithoutHistory (tableau);
					}
				} );
			foreach( Card card in data.AceCards() ){
				UICard uic = GetUICard (card);
				UICardSpace from = FindBelongSpace (uic);
				FoundationModel foundation = data.foundations.Find (fd => fd.Suit == card.Suit);
				Card[] moveCards =
					data.ForcedMoveFromTableauWithoutHistory
						(
							data.CreateMoveParam
							(
								ToData (from),
								foundation,
								card)
						);
				MoveCard(from, ToView(foundation), GetUICards( moveCards  ));
				CommitAll ();
				card.Flip (Card.STATE.FRONT);
				uic.PlayRefresh ();
			}
			foreach( Card card in stockSpace.AceCards() ){
				UICard uic = GetUICard (card);
				UICardSpace from = FindBelongSpace (uic);
				FoundationModel foundation = data.foundations.Find (fd => fd.Suit == card.Suit);
				MoveParam param = data.CreateMoveParam (stockSpace, foundation, card);
				Card[] moveCards =
					data.TryMoveWithoutHistory (param);
				MoveCard(from, ToView(foundation), GetUICards( moveCards  ));
				CommitAll ();
				card.Flip (Card.STATE.FRONT);
				uic.PlayRefresh ();
				// The stock shrank, so its face-down count is refreshed after each ace taken from
				// it.
				stock.UpdateCountLabel();
			}
		}

		//指定した数字のカードをfoundationへ動かす
		public void MoveCards(int number){
			// Same pattern as MoveAceCards, for every card of the given number on the table, then
			// in the stock.
			foreach( Card card in data.FindCardsOfNumber(number) ){
				UICard uic = GetUICard (card);
				UICardSpace from = FindBelongSpace (uic);
				FoundationModel foundation = data.foundations.Find (fd => fd.Suit == card.Suit);
				Card[] moveCards =
					data.ForcedMoveFromTableauWithoutHistory
						(
							data.CreateMoveParam
							(
								ToData (from),
								foundation,
								card)
						);
				MoveCard(from, ToView(foundation), GetUICards( moveCards  ));
				CommitAll ();
				card.Flip (Card.STATE.FRONT);
				uic.PlayRefresh ();
			}
			foreach( Card card in stockSpace.FindCardsOfNumber(number) ){
				UICard uic = GetUICard (card);
				UICardSpace from = FindBelongSpace (uic);
				FoundationModel foundation = data.foundations.Find (fd => fd.Suit == card.Suit);
				MoveParam param = data.CreateMoveParam (stockSpace, foundation, card);
				Card[] moveCards =
					data.TryMoveWithoutHistory (param);
				MoveCard(from, ToView(foundation), GetUICards( moveCards  ));
				CommitAll ();
				card.Flip (Card.STATE.FRONT);
				uic.PlayRefresh ();
			}
		}

		public void MoveAceToSixCards(){
			DidCardMoveAsObservable ().Subscribe (
				_ => {
					foreach (TableauModel tableau in data.FindFaceupables ()) {
						TryTurnupTableauWithoutHistory (tableau);
					}
				} );

			// Calls MoveCards for 1 through 6 in ascending order, so lower numbers reach the
			// foundations first.
			for(int i=1;i<=6;i++){
				MoveCards (i);
			}
			stock.UpdateCountLabel();
		}

		void FlashCards(){
			foreach (Card card in data.FrontCards()) {
				GetUICard (card).Flash ();
			}
		}

		void StopFlashCards(){
			// Stops flashing on the table cards and on the stock cards, so no card is left
			// flashing.
			foreach (Card card in data.AllCards()) {
				GetUICard (card).StopFlash ();
			}
			foreach (Card card in data.stock.m_cards) {
				GetUICard (card).StopFlash ();
			}
		}

		/// <summary>
		/// The model gains the card before its view moves from the stock, keeping both in step.
		/// </summary>
		public void Deal(CardSpaceModel to, Card card){
			to.Add (card);
			UICard uic = GetUICard (card);
			MoveCard (stock, ToView (to), new UICard[]{ uic });
			uic.PlayRefresh ();
			stock.UpdateCountLabel ();
		}

        /// <summary>
        /// The model pulls first, then the stock view is animated to the model's order. When the
        /// last face-down card is pulled, the count becomes 0 and numberOfAroundPull goes up by
        /// one.
        /// </summary>
        public void PullStock(){
            if( !IsPullable ){
                return;
            }
            main.table.PullStock ();
			RefreshStock ();

			int count = stock.uiCardList.Where (uic => uic.IsBack).Count ();
			//ストックが空になったら周回カウント
			if (0 == count) {
				numberOfAroundPull++;
			}
		}

		public void ShowAceMarks(){
			foreach (Card card in data.AceCards()) {
				GetUICard (card).ShowAceMark ();
            }
        }

        /// <summary>
        /// Refuses the drag when input is blocked, when the card is face down, or when the model
        /// returns no movable cards from it; otherwise those cards are moved under
        /// DraggingContainer.
        /// </summary>
        protected override bool OnTryDragStartUICard(UICard uic, UICardSpace uiSpace){
            if (!IsTouchable) {
                return false;
            }
            
			if (uic.IsBack ) {
				return false;
			}

			Card[] cards = data.GetMovableCards (ToData (uiSpace), uic.Data);
			if (cards.IsEmpty ()) {
				return false;
			}

			UICard[] uics = GetUICards (cards);
			MakeDraggingObject (uics);

			return true;
		}


		/// <summary>
		/// Dragged cards are reparented and made untouchable so they take no input while they
		/// follow the pointer.
		/// </summary>
		void MakeDraggingObject(UICard[] moveUICards){
			//DraggingObject
			moveUICards.Indexed ().ForeachImmediate ((i) => {
				i.val.transform.SetParent (DraggingContainer.transform);
				i.val.Touchable = false;
			});
		}

        /// <summary>
        /// A tap on a face-down tableau card tries to turn up that tableau's top. A face-up card
        /// moves only when the tap_move setting is on or the card is flashing; if the model finds
        /// no destination the card shakes and the error sound plays.
        /// </summary>
        protected override void OnTapUICard(UICard uic, UICardSpace uiSpace){
            if (!IsTouchable)
            {
                return;
            }
			if (uic.IsBack) {
				if (uiSpace is UITableauSpace){
					TryTurnupTableau (ToData (uiSpace) as TableauModel);
				}
				return;
			}
			//カード押したときの動作。設定で切り替えられる
			if (!SaveManager.config.tap_move && !uic.IsFlashing) {
				return;
			}

			MoveParam param = data.CreateMoveParamAuto (ToData (uiSpace), uic.Data);
			if (null == param) {
				uic.PlayShake ();
				CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE (Keystore.se_error);
				return;
			}
			TryMove (param.From, param.To, param.Selected);
		}

		/// <summary>
		/// Uses TryFaceupTop, whereas TryTurnupTableauWithoutHistory uses
		/// TryFaceupTopWithoutHistory; the view is refreshed only when the model turned a card.
		/// </summary>
		public void TryTurnupTableau(TableauModel tableau){
			UITableauSpace uts = (UITableauSpace)ToView (tableau);
			if (main.table.TryFaceupTop (tableau)) {
				CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE (Keystore.se_card_pull);
				uts.RefreshCardFace ();
			}
		}

		public void TryTurnupTableauWithoutHistory(TableauModel tableau){
			if (main.table.TryFaceupTopWithoutHistory (tableau)) {
				CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE (Keystore.se_card_pull);
				UITableauSpace uts = (UITableauSpace)ToView (tableau);
                uts.RefreshCardFace ();
			}
		}

		/// <summary>
		/// With auto_faceup_tableau on, the automatic turn-up is reverted first. Then one process
		/// is popped and reversed by its type: a move animates the rolled-back cards from To back
		/// to From, a pull is rolled back in the stock, and a turn-up is turned face down again.
		/// The analytics event is logged even when there is nothing to undo.
		/// </summary>
		public void Undo(){
			Firebase.Analytics.FirebaseAnalytics.LogEvent ("play", "action", "undo");
			if(SaveManager.config.auto_faceup_tableau){
				TableauModel top = main.table.ApplyTurnUpHistory ();
				if (top != null) {
					ToView (top).Commit ();
				}
			}
			CardProcess cardProcess = data.PopCardProcessHistory ();
			if ( null == cardProcess	) {
				return;
			}
            CachedSingletonMonoBehaviour<PlayerDataCollector>.SharedInstance.SetUndoUsed ();
			if( cardProcess is MoveCardProcess){
				MoveCardProcess mcp = (MoveCardProcess)cardProcess;
				Card[] cards = main.table.TryRollbackMove (mcp);
				MoveCard (ToView (mcp.Param.To), ToView (mcp.Param.From), GetUICards (cards));
				// A move taken from the stock also needs the stock relaid so the returned card
				// sits in its pile.
				if(mcp.Param.From is StockSpace){
					RefreshStock ();
				}
			}else if( cardProcess is StockPullProcess){
				//fromは確実にStockspace
				main.table.stock.RollbackPull ();
				RefreshStock ();
			}else if( cardProcess is TableauTurnUpProcess){
				TableauModel tableau = main.table.FacedownTop (cardProcess as TableauTurnUpProcess);
				ToView (tableau).Commit ();
            }
        }

        /// <summary>
        /// Plays the pull sound and animates the stock view to the model's current order.
        /// </summary>
        public void RefreshStock()
        {
            CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE (Keystore.se_card_pull);
			stock.AnimateUpdatePosition(GetUICards(main.table.stock.GetAll().ToArray()));
        }

		/// <summary>
		/// When moveUsedCard is set, it waits one frame and compares instance IDs; only if the card
		/// that moved is that card's view is the stock refreshed and the field cleared.
		/// </summary>
		protected override void willMoveCard(UICard uic){
			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE (Keystore.se_card_move);
			if (moveUsedCard != null) {
				Observable.NextFrame ().Subscribe (_ => {
					if (uic.gameObject.GetInstanceID () == GetUICard (moveUsedCard).gameObject.GetInstanceID ()) {
						RefreshStock ();
						moveUsedCard = null;
					}
				}).AddTo (this);
			}
		}

		protected override void didMoveCard(UICard uic){
			CachedSingletonMonoBehaviour<AudioManager>.SharedInstance.PlaySE (Keystore.se_card_set);
		}
		
		
	}
}
