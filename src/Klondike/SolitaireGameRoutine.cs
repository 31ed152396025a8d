namespace Klondike
{
	/// <summary>
	/// The routine of one solitaire game: it deals or loads the table, saves it, and switches its states.
	/// </summary>
	public abstract class SolitaireGameRoutine : GameRoutine<SolitaireGameRoutine>
	{
		public abstract void NewGame();

		public abstract void LoadGame();

		public abstract void Save();

		public void SwitchState<ST>() where ST : GameState
		{
			SwitchState<ST>(currentState);
		}
	}

	/// <summary>
	/// A state of the solitaire routine, which it reaches as main.
	/// </summary>
	public class SolitaireGameState<T> : GameRoutineState<SolitaireGameRoutine> where T : SolitaireGameRoutine
	{
		protected T main
		{
			get { return (T)routine; }
		}
	}
}
