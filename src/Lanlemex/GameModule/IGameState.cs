namespace Lanlemex.GameModule
{
	/// <summary>
	/// A state of the game's turn machine. update returns the next state, or null to stay.
	/// </summary>
	public interface IGameState
	{
		void enter(GameStateManager m);
		IGameState update(GameStateManager m);
	}
}
