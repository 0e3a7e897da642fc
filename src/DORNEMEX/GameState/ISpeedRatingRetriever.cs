/*
 * Derives an effective speed rating from base and recent ratings, difficulty and session flags,
 * and maps new ratings back to old ones.
 */
namespace DORNEMEX.GameState
{
    public interface ISpeedRatingRetriever
    {
        int GetEffectiveSpeedRating( int rating, int[] recent_ratings, TrackSettingsConfig.AIFactorType difficulty_choice, bool is_qualifying, bool is_forced, bool is_super_speedway, int current_base_rating );
        int GetOldRating( int new_rating );
    }
}
