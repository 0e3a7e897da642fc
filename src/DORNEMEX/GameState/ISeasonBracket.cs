using UnityEngine;

namespace DORNEMEX.GameState
{
    /// <summary>
    /// All brackets are categorized into three different rules. ResetPoints, ConvertRemainingPoints, and ApplyAllNewPoints.
    /// Reset points just resets the participants points, providing each a certain amount of points that they are required to win for.(such as 3000 starting points lost by 1, ...).
    /// ApplyAllNewPoints does no point modifications. (such as 800 points carried over for next round)
    /// ConvertRemainingPoints simply adds up all remaining points to the base points and assigns it back out. (such as sprint series rounds 1, 2, and 3)
    /// </summary>
    public interface ISeasonBracket
    {
        /// <summary>
        /// Internal key for the bracket; displayName is the text shown to the player.
        /// </summary>
        string bracketName { get; }

        string displayName { get; }

        Sprite bracketSprite { get; }

        // Number of races that will occur in this bracket
        int numRaces { get; }

        // Number of drivers that will advance to the next bracket or will be considered the "champion"
        int numChaseDrivers { get; }

        // Threshold in which drivers will need to have won num_wins races by in this bracket.
        int upperNeedsWinsThreshold { get; }

        // Threshold in which drivers will need to have won fewer than or equal to the num_lower_wins races by in this bracket.
        int lowerNeedsWinsThreshold { get; }

        // Threshold in which that if a driver's points standing exceeds this threshold, making his points standing higher than 
        // the number of races in the bracket multiplied by this threshold, they will automatically advance to the next bracket
        int upperNeedsPointsThreshold { get; }

        // The base number of points each driver in this round will get at the start, before earned points for each race.
        //
        // Example: If set to 4800 and this is the 2nd round in the over-time playoff series, every driver in the playoff
        // series will have their remaining points from the first round added to 4800 before the start of the second round.
        int basePoints { get; }


        /// <summary>
        /// Marks a playoff bracket; numChaseDrivers says how many drivers move on from it.
        /// </summary>
        bool isChase { get; }

        /// <summary>
        /// Flags type, so more than one points rule may be combined on a single bracket.
        /// </summary>
        SeasonBracket.PointsRulesFlags pointsRules { get; }
        SeasonBracket.AdvancementRules advancementRules { get; }
    }
}
