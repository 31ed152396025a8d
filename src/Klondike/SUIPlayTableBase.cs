/*
 * Unity component that links card-space models to their views and cards to UICard objects, and
 * runs drag, drop, tap and hover for them. Subclasses call OnInitialize, register each model/view
 * pair with Entry and call GenerateUICards before card views are looked up; the virtual hooks
 * carry the game's responses. A drag passes through PressUICard, which records the cursor,
 * DragStartUICard, which remembers the source space and places the dragging container, DragUICard
 * on each move, which follows the cursor and tracks the hovered space, and DropUICard, which
 * raycasts for the target and always ends with FinishDrag. MoveCard moves card views between
 * spaces and reports each finished animation through DidCardMoveAsObservable.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

using UniRx;
using UnityUtility;

namespace Klondike {
	public abstract class SUIPlayTableBase : MonoBehaviour {
		
		#region shorthands
		protected abstract Vector2 WorldSize {
			get;
		}
		
		public static readonly string TAG_CARDSPACE = "cardspace";
		
		readonly float TABLE_WIDTH_MAX = 1000f;
		#endregion
		
		
		#region properties
		public Vector2 Size {
			get { 
				// Width is capped and 150 units are taken off the height: a 1200×800 world gives
				// 1000×650.
				return new Vector2(Mathf.Min(TABLE_WIDTH_MAX, WorldSize.x), WorldSize.y - 150f); 
			}
		}
		
		public bool IsDragging {
			// True exactly while mDraggingTarget is set; Drag sets it and FinishDrag clears it.
			get { return mDraggingTarget != null; }
		}
		
		public Vector2 CardSize { get; set; }
		
		protected GameObject DraggingContainer {
			get; private set;
		}
		#endregion 
		
		
		#region render position
		/// <summary>
		/// Must run before NewUICard, which sizes cards by _cardWidth, and before DragStartUICard,
		/// which uses DraggingContainer.
		/// </summary>
		protected void OnInitialize()
		{
			DraggingContainer = new GameObject("DRAGGING");
			DraggingContainer.transform.SetParent(transform);
			DraggingContainer.transform.Reset();
			_cardWidth = CalcCardWidth();
		}
		
		protected Vector3 FromTopLeft(float x, float y, float z) {
			// Turns top-left coordinates with y growing down into centre-origin local ones: in an
			// 800×600 world, (0, 0) becomes (-400, 300).
			return new Vector3(-WorldSize.x/2 + x, WorldSize.y/2 - y, z);
		}
		
		protected Vector2 CursorPosition {
			get {
				// Pixels are scaled by the height ratio alone, then shifted to a centre origin:
				// world 16×10 on a 1000-pixel-high screen gives scale 0.01, so mouse (500, 500)
				// maps to (5 - 8, 5 - 5) = (-3, 0).
				var scale = WorldSize.y / Screen.height;
				var xy = (Vector2)(Input.mousePosition * scale)
					.AddX(-WorldSize.x/2)
					.AddY(-WorldSize.y/2);
				return xy;
			}
		}
		
		private float _cardWidth;
		
		/// <summary>
		/// Defaults to the whole world width; subclasses return the width they want for each card.
		/// </summary>
		protected virtual float CalcCardWidth() {
			return WorldSize.x;
		}
		#endregion
		
		
		#region base managing functions
		protected List<UICardSpace> allspaceView = new List<UICardSpace>();
		
		/// <summary>
		/// Both dictionaries are filled together by Entry; Add throws ArgumentException if a space
		/// or view is registered twice.
		/// </summary>
		private Dictionary<CardSpaceModel, UICardSpace> 
			dataToUISpace = new Dictionary<CardSpaceModel, UICardSpace>();
		private Dictionary<UICardSpace, CardSpaceModel> 
			uiToDataSpace = new Dictionary<UICardSpace, CardSpaceModel>();
			
		private Dictionary<int, UICard> mUICardDict;
		
		protected void Entry(CardSpaceModel space, UICardSpace spaceView) {
			spaceView.name = space.ID;
			spaceView.tag = TAG_CARDSPACE;
			spaceView.Initialize(this);
			dataToUISpace.Add(space, spaceView);
			uiToDataSpace.Add(spaceView, space);
			allspaceView.Add(spaceView);
		}
		
		protected CardSpaceModel ToData(UICardSpace spaceView) {
			// Throws KeyNotFoundException for a view that was never registered.
			return uiToDataSpace[spaceView];
		}
		
		protected UICardSpace ToView(CardSpaceModel space) {
			return dataToUISpace[space];
		}
		
		
		protected Card[] GetCards(UICardSpace spaceView) {
			return uiToDataSpace[spaceView].GetAll().ToArray();
		}
		
		protected UICard GetUICard(Card card) {
			// A null card gives a null view; an ID missing from the lookup throws
			// KeyNotFoundException.
			if (card == null) return null;
			
			return mUICardDict[card.ID];
		}
		
		protected UICard[] GetUICards(UICardSpace spaceView) {
			return GetUICards(GetCards(spaceView));
		}
		
		protected UICard[] GetUICards(CardSpaceModel space) {
			return GetUICards(space.GetAll().ToArray());
		}
		
		protected UICard[] GetUICards(Card[] cards) {
			return cards.Select(c => GetUICard(c)).ToArray();
		}
		
		protected void GenerateUICards(Card[] cards) {
			// Replaces any earlier lookup; CardSize comes from the first card created only, and a
			// repeated card ID makes Add throw.
			mUICardDict = new Dictionary<int, UICard>();
			foreach (var c in cards) {
				var uic = NewUICard(c);
				if (mUICardDict.Count == 0) {
					CardSize = uic.Size;
				}
				mUICardDict.Add(c.ID, uic);
			}
		}
		
		protected Card ToData(UICard uic) {
			return uic.Data;
		}
		
		/// <summary>
		/// The joker view is not added to the lookup, so GetUICard never returns it.
		/// </summary>
		protected UICard NewDummyUICard() {
			var c = new Card ();
			c.InitializeAsJoker();
			return NewUICard(c);
		}
		
		protected UICard NewUICard(Card card) {
			var card_ui = Zenmemex.Resource.Instantiate<UICard>("card_ui");
			
			// set actor's layer cause they would be ignored by main camera.
			var layer = LayerMask.NameToLayer("Prime31");
			foreach (var t in card_ui.GetComponentsInChildren<Transform>()) {
				t.gameObject.layer = layer; 
			}
			
			card_ui.transform.SetParent(transform);
			card_ui.transform.Init();
			card_ui.Initialize(card);
			card_ui.ResizeByWidth(_cardWidth);
			card_ui.name = card.ToString();
			card_ui.table = this; 
			
			return card_ui;
		}
		#endregion
		
		
		#region drop
		public void DropUICard(UICard uic) {
			UICardSpace from = mDragStartSpace;
			UICardSpace to = RaycastSearchUISpace();
			
			// A drop outside any space or back onto the starting space goes to
			// OnDropUICardToEmpty.
			if (to == null || to == from ) {
				OnDropUICardToEmpty(uic, from);
				FinishDrag();
				return;
			}
				
			OnDropUICard(uic, from, to);
			FinishDrag();
		}	
		
		protected virtual void OnDropUICard(UICard uic, UICardSpace frm, UICardSpace to) {}
		
		protected virtual void OnDropUICardToEmpty(UICard uic, UICardSpace frm) {}
		
		#endregion
		
		
		#region	drag
		protected UICardSpace mDragStartSpace;
		
		protected UICardSpace FindBelongSpace(UICard uic) {
			foreach (UICardSpace s in allspaceView) {
				if (s.uiCardList.Contains( uic )) {
					return s;
				}
			}
			
			return null;
		}
		
		private Vector3 onPressCursorPosition;
		
		private Transform mDraggingTarget;
		
		public void PressUICard(UICard uic, bool isDown) {
			if (isDown) {
				onPressCursorPosition = CursorPosition;				
			}
		}
		
		/// <summary>
		/// Returns false without changing anything when a drag is already running or the card is
		/// not touchable.
		/// </summary>
		public bool DragStartUICard(UICard uic) {
			if (IsDragging) return false;
			if (!uic.Touchable) return false;
			
			var from = FindBelongSpace( uic );
			// Touch is turned off before the hook runs, so a second press on this card cannot
			// start another drag; a refused start turns it back on.
			uic.Touchable = false;
			mDragStartSpace = from;
			
			DraggingContainer.transform.SetSiblingIndex(1000);
			DraggingContainer.transform.SetParent(transform);
			// The container starts at the cursor position recorded on press, not the current one.
			DraggingContainer.transform.localPosition = onPressCursorPosition;
			
			var can = OnTryDragStartUICard(uic, from);
			if (!can) {
				uic.Touchable = true;
				return false;
			}
			
			// Only after the hook accepts does IsDragging become true.
			Drag(DraggingContainer.transform);
			return true;
		}
		
		protected virtual bool OnTryDragStartUICard(UICard uic, UICardSpace uiSpace) {
			return true;
		}
		
		/// <summary>
		/// Ignored unless a drag started; each call moves the container to the cursor and re-checks
		/// the hover.
		/// </summary>
		public void DragUICard(UICard uic) {
			if (!IsDragging) return;
			
			Dragging();
		}

		private void Drag(Transform container) {
			mDraggingTarget = container;
		}
		
		private void Dragging() {
			mDraggingTarget.localPosition = CursorPosition;
			CheckHoverCardSpace();
		}
		
		private UICardSpace prevHoverSpace = null;
		
		private void CheckHoverCardSpace() {
			
			// The ray starts 100 units in front of the dragged cards and runs forward through
			// them, so the spaces behind are hit; only card spaces count.
			var spaces = Physics.RaycastAll(mDraggingTarget.position.AddZ(-100), Vector3.forward, 100000f)
				.Where(hit => hit.collider.tag == TAG_CARDSPACE)
				.Select(hit => hit.collider.GetComponent<UICardSpace>())
				.Where(space => space != null).ToArray();
			
			if (spaces.IsEmpty()) {
				if (prevHoverSpace != null) {
					OnHoverExit(prevHoverSpace);
					prevHoverSpace = null;
				}
				return;
			}
			
			// When several spaces are hit, each one that differs from the previous gets
			// exit-then-enter in the order returned, so the last of them ends up as
			// prevHoverSpace.
			foreach (var space in spaces) {
				if (prevHoverSpace == null) {
					OnHoverEnter(space);
					prevHoverSpace = space;
				} else {
					if (prevHoverSpace == space) continue;
					OnHoverExit(prevHoverSpace);
					OnHoverEnter(space);
					prevHoverSpace = space;
				}
			}
		}
		
		protected virtual void OnHoverEnter(UICardSpace space) {}
		protected virtual void OnHoverExit(UICardSpace space) {}
		
		/// <summary>
		/// Called on both drop branches; it also closes any open hover with OnHoverExit.
		/// </summary>
		protected void FinishDrag() {
			mDragStartSpace = null;
			mDraggingTarget = null;
			
			if (prevHoverSpace != null) {
				OnHoverExit(prevHoverSpace);
				prevHoverSpace = null;
			}
		}
		#endregion
		
		
		#region tap
		public void TapUICard(UICard uic) {
			// ownerSpace is null when no registered view lists this card.
			var ownerSpace = FindBelongSpace(uic);
			
			OnTapUICard(uic, ownerSpace);
		}
		
		protected virtual void OnTapUICard(UICard uic, UICardSpace uiSpace) {}
		#endregion
		
		
		#region raycastcall
		private UICardSpace RaycastSearchUISpace() {
			RaycastHit hit;
			// The ray starts at the world point of the cursor on this table.
			Vector3 rayOrigin = transform.TransformPoint(CursorPosition);
			// The origin is pulled back 10 units so the forward ray also hits objects slightly
			// nearer than the table plane; a hit card is mapped to the space that holds it.
			rayOrigin.z -= 10f;
			
			bool hasHit = Physics.Raycast(rayOrigin, Vector3.forward, out hit);
			
			if (!hasHit) return null;
			
			var space = hit.collider.GetComponent<UICardSpace>();
			if (space != null) return space;
			
			var uic = hit.collider.GetComponent<UICard>();
			if (uic != null) {
				return FindBelongSpace(uic);
			}
			
			return null;
		}
		#endregion
		
		
		#region move card
		protected virtual void willMoveCard(UICard uic) {}
		protected virtual void didMoveCard(UICard uic) {}
		
		protected void MoveCard(UICardSpace from, UICardSpace to, UICard[] willMove) {
			// Each card leaves the source at once, while the target places it by animation;
			// didMoveCard and the notification run when that card's animation ends.
			foreach (var uic in willMove)
			{
				from.Remove(uic);
				willMoveCard(uic);
				to.AnimateSet(uic, () => {
					didMoveCard(uic);
					// Nothing is emitted until DidCardMoveAsObservable has created the subject.
					if (didCardMove != null)
						didCardMove.OnNext(Unit.Default);
				});
			}
			// Each space is committed once, after all cards of the move have been handed over.
			from.Commit();
			to.Commit();
		}
		
		private Subject<Unit> didCardMove;
		
		public IObservable<Unit> DidCardMoveAsObservable() {
			// Created on first request; later calls return the same subject.
			return didCardMove ?? (didCardMove = new Subject<Unit>());
		}
		#endregion
	}
}
