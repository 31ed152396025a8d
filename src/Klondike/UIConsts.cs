/*
 * Static layout values and texture name tables shared by the card UI; the class holds no instance
 * state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Klondike
{
    public class UIConsts : MonoBehaviour
	{
        public static int FLOATING_DEPTH = -10;
		public static readonly Vector2 CARD_COLLIDER_PADDING = new Vector2(10, 10);

		/// <summary>
		/// Texture name prefix for each suit. NONE has no entry, so looking it up through the
		/// indexer throws KeyNotFoundException.
		/// </summary>
		public static readonly Dictionary<Card.SUIT, string> CARD_TEX_PREFIX_TABLE =
			new Dictionary<Card.SUIT, string>{
					{Card.SUIT.HEART, "Heart"},
					{Card.SUIT.DIAMOND, "Dia"},
					{Card.SUIT.CLUB, "Club"},
					{Card.SUIT.SPADE, "Spade"},
		};

		/// <summary>
		/// Foundation background names by suit, with an empty name for NONE.
		/// </summary>
		public static readonly Dictionary<Card.SUIT, string> FOUNDATION_BG_TEX_TABLE
		= new Dictionary<Card.SUIT, string>{
			{Card.SUIT.NONE, string.Empty},
			{Card.SUIT.HEART, "Play_Homecell_Heart"},
			{Card.SUIT.DIAMOND, "Play_Homecell_Dia"},
			{Card.SUIT.CLUB, "Play_Homecell_Club"},
			{Card.SUIT.SPADE, "Play_Homecell_Spade"},
		};

		public class CardSpace
		{
			/// <summary>
			/// The y value is the gap between tableau cards as a fraction of card height, which is
			/// how UITableauSpace uses it.
			/// </summary>
			public static readonly Vector3 PILE_FRONT_MARGIN = new Vector3(0f, 0.35f, 1f);
			public static readonly Vector3 PILE_BACK_MARGIN = new Vector3(0f, 0.12f, 1f);

			public static readonly int DEPTH_BASE = -500;
			public static readonly float COLLIDER_PADDING = 10f;
		}

		public static GoEaseType defaultEase = GoEaseType.CubicOut;
    }
}
