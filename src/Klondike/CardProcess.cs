using System.Collections;

namespace Klondike {
	/// <summary>
	/// One entry of the table's history.
	/// </summary>
	public abstract class CardProcess : IHashSerializable {
		public IDictionary ToHash() {
			return OnToHash();
		}

		public void LoadHash(IDictionary data) {
			OnLoad(data);
		}

		protected abstract IDictionary OnToHash();
		protected abstract void OnLoad(IDictionary data);
	}

	/// <summary>
	/// A move of the selected card (and those on it) from one space to another. The hash keeps
	/// only IDs; after LoadHash the ids are filled and the table binds From, To and Selected.
	/// </summary>
	public class MoveParam : IHashSerializable {
		public CardSpaceModel From { get; set; }
		public CardSpaceModel To { get; set; }
		public Card Selected { get; set; }

		public string from_id;
		public string to_id;
		public int selected_id;

		public MoveParam() {}

		public MoveParam(CardSpaceModel from, CardSpaceModel to, Card selected) {
			From = from;
			To = to;
			Selected = selected;
		}

		/// <summary>
		/// All three ends are set and the cards really change space.
		/// </summary>
		public bool IsValid() {
			return From != null && To != null && Selected != null && From != To;
		}

		public IDictionary ToHash() {
			return new Hashtable {
				{ "from_id", From.ID },
				{ "to_id", To.ID },
				{ "selected_id", Selected.ID }
			};
		}

		public void LoadHash(IDictionary data) {
			from_id = data.GetString("from_id");
			to_id = data.GetString("to_id");
			selected_id = data.GetInt("selected_id");
		}
	}
}
