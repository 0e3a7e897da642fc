/*
 * Returns an Experience value, a type taken from the game settings.
 */
using static DORNEMEX.GameState.Settings;

public interface IDifficultyReporter
{
    Experience GetExperience();
}
