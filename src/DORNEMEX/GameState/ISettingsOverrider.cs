namespace DORNEMEX.GameState
{
	/// <summary>
	/// A game mode's override of the player's settings. No mode overrides them
	/// (BaseGameState answers null), so it declares nothing yet.
	/// </summary>
	public interface ISettingsOverrider
	{
	}
}
