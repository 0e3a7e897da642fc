/*
 * Takes an Experience value from the game settings through UpdateExperience.
 */
using static DORNEMEX.GameState.Settings;

public interface IDifficultyListener
{
    void UpdateExperience(Experience exp);
}
