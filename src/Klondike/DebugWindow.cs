/*
 * Declares an empty game state over Main with no members of its own.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Klondike
{
	public class DebugWindow : SolitaireGameState<Main>
	{

	}
}
