using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Klondike.Tests
{
	/// <summary>
	/// What the boot scene would hold: the loaded save data and a VoiceManager (foundation piling
	/// plays a voice); and a table with a fresh deck whose cards a test places itself.
	/// </summary>
	static class Fixture
	{
		public static SaveManager Boot()
		{
			Engine.Reset();
			PlayerPrefs.DeleteAll();
			var save = new GameObject("SaveManager").AddComponent<SaveManager>();
			save.Load();
			var voice = new GameObject("VoiceManager").AddComponent<VoiceManager>();
			typeof(VoiceManager).GetField("voiceClips", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(voice, new[] { ScriptableObject.CreateInstance<VoiceClips>() });
			return save;
		}

		public static Playtable Table()
		{
			Boot();
			return new Playtable { deck = new KlondikeDeckGenerator().Generate() };
		}

		/// <summary>The table's card of that suit and rank, turned as asked.</summary>
		public static Card C(this Playtable table, Card.SUIT suit, int rank, bool up = true)
		{
			var card = table.deck.All.First(c => c.Suit == suit && c.Rank == rank);
			card.State = up ? Card.STATE.FRONT : Card.STATE.BACK;
			return card;
		}
	}
}
