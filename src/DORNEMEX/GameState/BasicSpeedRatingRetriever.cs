/*
 * Applies the base class steps in a fixed order: rebuild from track history, qualifying
 * adjustment, difficulty shift, then recent-finish adjustment. A forced rating skips both
 * history-based steps, so the passed value goes straight into the qualifying and difficulty
 * adjustments.
 */
using UnityEngine;
using DORNEMEX.GameState;

namespace DORNEMEX.GameState
{
	public class BasicSpeedRatingRetriever : ASpeedRatingRetriever, ISpeedRatingRetriever
	{	
		public BasicSpeedRatingRetriever() : base()
		{
		}

		public override int GetEffectiveSpeedRating(int rating, int[] recent_ratings, TrackSettingsConfig.AIFactorType difficulty_choice, bool is_qualifying, bool is_forced, bool is_super_speedway, int current_base_rating)
		{
			if (!is_forced)
			{
				rating = calc_fake_rating_from_previous_track_ratings(rating, is_qualifying, current_base_rating);
			}
			if (is_qualifying)
			{
				rating = calc_qualify_rating(rating, is_super_speedway);
			}
			rating = calc_difficulty_rating(rating, difficulty_choice);

			if (!is_forced)
			{
				rating = calc_recent_finish_adjusted_rating(rating);
			}

			return rating;
		}
	}
}
