/*
 * Keeps the model side of a card table: the registered card spaces, a deck, elapsed time and an
 * undo history of card processes. Spaces registered through Entry are sorted into takable and
 * pilable lists by the interfaces they implement, and the finders pair takable cards with pilable
 * spaces whose CanPile accepts them, filtered by overridable table-wide checks. TryMove runs the
 * same checks, moves the cards, raises onChangeValue and records a MoveCardProcess, and the capped
 * history drops its oldest entry. ToHash and LoadHash write and read time, deck, space contents
 * and history as one dictionary, and loading rebuilds the deck first because spaces and history
 * resolve cards by ID through it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Hashtable = System.Collections.Hashtable;
using IDictionary = System.Collections.IDictionary;

namespace Klondike {
	[System.Serializable]
	public class MoveCardProcess : CardProcess {
		/// <summary>
		/// Used when loading; Param starts empty so OnLoad can fill it.
		/// </summary>
		public MoveCardProcess() {
			Param = new MoveParam();
		}
		
		public MoveCardProcess(MoveParam param, Card[] moved) {
			Param = param;
			// Only card IDs are kept so the process can be serialized; TryRollbackMove turns them
			// back into cards through the deck.
			movedCardIds = moved.Select(c => c.ID).ToArray();
		}
		
		public MoveParam Param { get; private set; }
		
		public int[] movedCardIds;
		
		protected override IDictionary OnToHash ()
		{
			return new Hashtable {
				{ "param", Param.ToHash() },
				{ "moved", movedCardIds }
			};
		}
		
		protected override void OnLoad (IDictionary data)
		{
			// Only the stored IDs come back here; PlaytableBase.LoadHistory then sets the From, To
			// and Selected references from them.
			Param.LoadHash(data["param"] as IDictionary);
			movedCardIds = data.GetIntArray("moved");
		}
	}
	
	/// <summary>
	/// Subclasses register their spaces with Entry, implement CheckClear and may override the table
	/// checks, the history cap and the serialization hooks.
	/// </summary>
	public abstract class PlaytableBase : IHashSerializable {
		
		#region methods
		public Deck deck;
		
		public float time;

		public abstract bool CheckClear();
		
		/// <summary>
		/// Registration order here is the order used by serialization and by SelectSpace.
		/// </summary>
		protected List<CardSpaceModel> allSpaces = new List<CardSpaceModel>();
		
		[field:NonSerialized]
		public event System.Action onChangeValue = () => {};
		
		/// <summary>
		/// Oldest process first; the last element is the one an undo takes.
		/// </summary>
		public List<CardProcess> mHistory =  new List<CardProcess>();
		private List<CardSpaceModel> pilableSpaces = new List<CardSpaceModel>();
		private List<CardSpaceModel> takableSpaces = new List<CardSpaceModel>();
		protected PlaytableBase() {}

		/// <summary>
		/// A space implementing both interfaces goes into both lists; registering one space twice
		/// would make the finders visit it twice.
		/// </summary>
		protected void Entry(CardSpaceModel space) {
			allSpaces.Add(space);
			
			if (space is IPilable)
				pilableSpaces.Add(space);
			if (space is ITakable)
				takableSpaces.Add(space);
		}
		
		// SELECTION
		public CardSpaceModel SelectSpace(string id) {
			// First throws InvalidOperationException when no registered space has this ID.
			return allSpaces.Where(s=>s.ID == id).First();
		}
		
		// LOADER
		public Card[] LoadAllCard() {
			return allSpaces.SelectMany(s=>s.GetAll()).ToArray();
		}
		
		// FINDER
		public Card[] GetMovableCards(CardSpaceModel take, Card selected) {
			var takable = take as ITakable;
			if (takable == null) return new Card[0];
			
			var willTake = takable.GetWillTake (selected);
			// An empty array rather than null, so callers can test Length either way.
			if (!CanMoveByTableInfo(take, willTake))
				return new Card[0];
				
			return willTake;
		}
		
		protected virtual bool CanMoveByTableInfo(CardSpaceModel space, Card[] willTake) {
			return true;
		}
		
		public MoveParam CreateMoveParam(CardSpaceModel take, CardSpaceModel pile, Card selected) {
			return new MoveParam(take, pile, selected);
		}
		
		/// <summary>
		/// Lazy: results come out one at a time, so CheckDeadlock can stop at the first. Order is
		/// takable spaces in registration order, each of their takable cards, then pilable spaces
		/// in registration order; nothing here keeps the source space out of the targets, only
		/// CanPile decides.
		/// </summary>
		public IEnumerable<MoveParam> FindMovableParams() {
			foreach (var space in takableSpaces) {
				var takable = (ITakable)space;
				var takables = takable.GetTakables();
				//choose some card
				if (takables.IsEmpty()) continue;
				foreach (var card in takables) {
					foreach (var p in FindPilableParams(space, card)) {
						yield return p;
					}
				}
			}
		}
		
		protected IEnumerable<MoveParam> FindPilableParams(CardSpaceModel takeSpace, Card selected) {
			if (!(takeSpace is ITakable)) yield break;

			var takable = (ITakable)takeSpace;
			var willTake = takable.GetWillTake (selected);
			
			foreach (var pileSpace in pilableSpaces) {
				var pilable = (IPilable)pileSpace;
				// The space's own rule is checked first, then the table-wide rule on the full
				// MoveParam.
				if (!pilable.CanPile (willTake)) continue;
				
				var param = CreateMoveParam(takeSpace, pileSpace, selected);
				if (!CanPileByTableInfo(param, willTake))
					continue;
				yield return param;
			}
		}
		
		// MOVE ACTION
		/*
		A->B가 불가능한 경우 null 리턴
		성공인 경우, A에서 M을 떼어내고 B에 M을 더한 뒤 취득의 결과리스트(M)을 리턴
		
		ITakable과 IPilable을 상속하지 않은 경우 null 리턴
		*/
		public Card[] TryMove(MoveParam param) {
			// Every refusal returns null, unlike GetMovableCards, which returns an empty array.
			if (param == null || !param.IsValid())
				return null;
				
			var take = param.From as ITakable;
			var pile = param.To as IPilable;
			
			if (take == null || pile == null) return null;
			
			var willTake = take.GetWillTake (param.Selected);
			if (!pile.CanPile (willTake)) return null;
			if (!CanPileByTableInfo(param, willTake)) return null;
			
			/// Try MOVE
			var moved = take.Take (param.Selected);
			pile.Pile (moved);
			onChangeValue();
			
			// Moves onto a StockSpace are not recorded, so no undo entry exists for them.
			if (!(param.To is StockSpace))
				AppendCardProcessHistory(new MoveCardProcess(param, moved));
				
			return moved;
		}
		
		// 기본적으로 TableauModel의 디폴트시트만 대상.
		public Card[] ForcedMoveFromTableauWithoutHistory(MoveParam param)
		{
			var take = param.From as TableauModelBase;
			var pile = param.To as IPilable;
			
			var moved = take.TakeOne(param.Selected);
			pile.Pile (moved);
			onChangeValue();
			
			return moved;
		}
		
		// 실행 취소 불가능.
		// 분배 등에서 사용
		public Card[] TryMoveWithoutHistory(MoveParam param) {
			var take = param.From as ITakable;
			var pile = param.To as IPilable;
			
			var willTake = take.GetWillTake (param.Selected);
			var moved = take.Take (param.Selected);
			pile.Pile (moved);
			onChangeValue();
				
			return moved;
		}
		
		/// <summary>
		/// Undoes a recorded move by handing the cards back to the source and target spaces; it
		/// neither removes the process from the history nor raises onChangeValue, so callers pair
		/// it with PopCardProcessHistory.
		/// </summary>
		public Card[] TryRollbackMove(MoveCardProcess p) {
			var movedCards = new List<Card>();
			foreach (var id in p.movedCardIds) {
				movedCards.Add(deck.Select(id));
			}
			Card[] moved = movedCards.ToArray();
			
			var take = p.Param.From as ITakable;
			var pile = p.Param.To as IPilable;

			take.RollbackTaked(moved);
			pile.RollbackPiled(moved);
			
			return moved;
		}
		
		protected virtual bool CanPileByTableInfo(MoveParam param, Card[] willTake) {
			return true;
		}
		
		protected virtual int GetHistoryMax() {
			return FixedNumber.defaultMaxHistory;
		}
		
		/// <summary>
		/// One entry is dropped per append: with a cap of 3, a fourth append gives Count 4 &gt; 3
		/// and index 0, the oldest, is removed, leaving 3.
		/// </summary>
		protected void AppendCardProcessHistory(CardProcess process) {
			mHistory.Add(process);
			if (mHistory.Count > GetHistoryMax()) {
				if (!Constants.Release) {
					Debug.LogError("drop a piece of process history");
				}
				mHistory.RemoveAt(0);
			}
		}
		
		public CardProcess RecentCardProcessHistory
		{
			get {
				// Null when the history is empty.
				return mHistory.LastOrDefault();
			}
		}
		
		public CardProcess PopCardProcessHistory()
		{
			var p = RecentCardProcessHistory;
			if (p == null) return null;
			
			mHistory.Remove(p);
			return p;
		}

		public void DeleteHistory()
		{
			mHistory.Clear();
		}
		#endregion
		
		
		#region Serialize
		/// <summary>
		/// Keys written are time, deck, spaces and history, plus whatever the subclass adds through
		/// ToHashOption.
		/// </summary>
		public IDictionary ToHash ()
		{
			var root = new Hashtable();
			var info = CreateHashTableInfo();
			var cstatus = CreateHashCardSpaceStatus();
			var history = CreateHashHistory();
			
			root.UpdateWith(info).UpdateWith(cstatus).UpdateWith(history);
			
			var option = ToHashOption();
			if (option != null)
				root.UpdateWith(option);
			return root;
		}
		
		private Hashtable CreateHashTableInfo()
		{
			return new Hashtable {
				{ "time", time },
				{ "deck", deck.ToHash() }
			};
		}
		
		private Hashtable CreateHashCardSpaceStatus()
		{
			var spaces = new List<Hashtable>();
			
			foreach (var space in allSpaces)
			{
				spaces.Add(new Hashtable {
					{ "id", space.ID },
					{ "card_ids", space.GetAll().Select(c=>c.ID).ToArray() }
				});
			}

			return new Hashtable {
				{ "spaces", spaces }
			};
		}
		
		private Hashtable CreateHashHistory()
		{
			var h = new Hashtable {
				{ "history", mHistory.Select(p=> new Hashtable {
					{ "value", p.ToHash() },
					{ "type", p.GetType().Name }
				}).ToArray() }
			};
			return h;
		}
		
		protected virtual Hashtable ToHashOption() {
			return null;
		}
		
		/// <summary>
		/// Order matters: LoadTableInfo builds the deck that the later steps use to look up cards,
		/// and the spaces must already be registered because they are matched by ID.
		/// </summary>
		public void LoadHash(IDictionary data) {
			LoadTableInfo(data);
			LoadCardSpaceStatus(data);
			LoadHistory(data);
			LoadHashOption(data);
		}
		
		private void LoadTableInfo(IDictionary data) {
			// On a parse failure TryParse sets time to 0.
			float.TryParse(data.GetString("time"), out time);
			deck = new Deck();
			deck.LoadHash(data["deck"] as IDictionary);
		}
		
		private void LoadCardSpaceStatus(IDictionary data) {
			var spaces = (IList)data["spaces"];
			foreach (IDictionary dict in spaces) {
				// Find gives null when no registered space has the stored ID.
				var space = allSpaces.Find(s => {
					return s.ID == dict.GetString("id");
				});
				
				var ids = dict.GetIntArray("card_ids");
				var cards = new List<Card>();
				for (int i=0; i<ids.Length; i++) {
					cards.Add(deck.Select(ids[i]));
				}
				
				space.Set(cards);
			}
		}
		
		private void LoadHistory(IDictionary data) {
			var list = data["history"] as IList;
			for (int i=0; i<list.Count; i++) {
				var dict = list[i] as IDictionary;
				
				var typeText = dict.GetString("type");
				// A bare name usually fails Type.GetType, so the MoveCardProcess namespace is
				// prefixed: "MoveCardProcess" becomes "Klondike.MoveCardProcess".
				var type = Type.GetType(typeText) ?? Type.GetType(typeof(MoveCardProcess).Namespace + "." + typeText);
				CardProcess p = null;
				if (type == typeof(MoveCardProcess)) {
					var mp = new MoveCardProcess();
					mp.LoadHash(dict["value"] as IDictionary);
					// Turns the stored IDs back into live space and card references.
					mp.Param.From = SelectSpace(mp.Param.from_id);
					mp.Param.To = SelectSpace(mp.Param.to_id);
					mp.Param.Selected = deck.Select(mp.Param.selected_id);
					p = mp;
				} else {
					// Other types go to the subclass hook; the base hook returns null, so such
					// entries are logged and skipped.
					p = OnLoadCustomProcess(type, dict["value"] as IDictionary);
				}
				
				// A process that could not be loaded is logged and left out of the history.
				if (p == null) {
					Debug.LogError("null process in history!");
					continue;
				}
				
				mHistory.Add(p);
			}
		}
		
		protected virtual CardProcess OnLoadCustomProcess(Type type, IDictionary data) {
			return null;
		}
		
		protected virtual void LoadHashOption(IDictionary data) {
		}
		#endregion
		

		
		
		
		/// <summary>
		/// True only when FindMovableParams yields nothing; the first result ends the enumeration.
		/// </summary>
		public virtual bool CheckDeadlock() {
			foreach (var p in FindMovableParams()) {
				return false;
			}
			return true;
		}
	}
}
