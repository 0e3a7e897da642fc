/*
 * Shared arithmetic for turning a player's track rating into an effective speed rating. Subclasses
 * implement GetEffectiveSpeedRating by chaining the protected steps. Ratings arrive on a new scale
 * and become an old scale by subtracting 85, and the steps after the rebuild work on the old
 * scale. The conversion table maps indices 0 to 20 to new-scale values 92 to 105, and the
 * qualifying thresholds are table entries minus 85.
 */
using System;
using UnityEngine;

namespace DORNEMEX.GameState
{
	public abstract class ASpeedRatingRetriever : ISpeedRatingRetriever
	{
		public abstract int GetEffectiveSpeedRating(int rating, int[] recent_ratings, TrackSettingsConfig.AIFactorType difficulty_choice, bool is_qualifying, bool is_forced, bool is_super_speedway, int current_base_rating);

		/// <summary>
		/// The table is non-decreasing; for example, index 6 holds 97, which is 12 on the old
		/// scale.
		/// </summary>
		protected int[] m_rating_conversions = { 92, 93, 94, 95, 96, 97, 97, 98, 98, 98 ,99, 99, 99, 100, 101, 102, 103, 103, 104, 104, 105 };

		/// <summary>
		/// The incoming rating is replaced, not adjusted: it is rebuilt from current_base_rating
		/// and the player's average rating over all tracks across leagues.
		/// </summary>
		protected int calc_fake_rating_from_previous_track_ratings(int rating, bool is_qualifying, int current_base_rating)
		{
			var gmOptionsHub = DORNEMEXOptionsHub.GetGlobal();
			TrackId track_id = gmOptionsHub.GetEventInfo().track.id;

			int average_across_all_leagues = GSProxy.playerState.GetAverageRatingAtAllTracksAcrossLeagues(0);
			int current_league_track_rating = current_base_rating;

			if (average_across_all_leagues == 0)
			{ // shouldn't be zero, but this needs to be here as a safety check otherwise the initial rating for all tracks could become 0 (pretty bad)
				average_across_all_leagues = get_default_rating();
			}

			if (current_league_track_rating > 0)
			{
				// At or below the average, the two are averaged with integer division; above it,
				// the base is kept. For example, base 95 with average 99 gives 97, while base 101
				// gives 101.
				rating = (current_league_track_rating > average_across_all_leagues) ? current_league_track_rating : (current_league_track_rating + average_across_all_leagues) / 2;
			}
			else
			{
				rating = average_across_all_leagues;
			}

			if (is_qualifying)
			{
				// For qualifying, the result is at least the base rating.
				rating = DORNEMEXMath.iMax(rating, current_league_track_rating);
			}

			rating -= Mathf.RoundToInt(rating * .0f);

			// For example, 97 becomes 12.
			rating -= 85; // convert rating back to old

			return rating;
		}

		/// <summary>
		/// On super speedways, higher old-scale ratings get a penalty: 17 or more gives -10, 14 or
		/// more gives -5, and 12 or more gives -2. For example, 15 gets -5 and, being above 12, a
		/// random +1 to +3, so it ends between 11 and 13.
		/// </summary>
		protected int calc_qualify_rating(int rating, bool is_super_speedway)
		{
			int bonus = 0;
			if (is_super_speedway)
			{//super speedway help
				if (rating >= m_rating_conversions[15] - 85)
				{
					bonus = -10;
				}
				else if (rating >= m_rating_conversions[10] - 85)
				{
					bonus = -5;
				}
				else if (rating >= m_rating_conversions[5] - 85)
				{
					bonus = -2;
				}
				else
				{
					bonus = 0;
				}
			}
			int qualifyRating;
			if (rating <= m_rating_conversions[6] - 85)
			{
				qualifyRating = rating + 1;
			}
			else
			{
				qualifyRating = rating + calc_increase();
			}
			return qualifyRating + bonus;
		}

		private int calc_increase()
		{
			// Range(0, 100) yields 0 to 99, so 10 percent of rolls give 1, 30 percent give 2 and
			// 60 percent give 3.
			int val = UnityEngine.Random.Range(0, 100);
			if (val < 10)
				return 1;
			if (val < 40)
				return 2;
			return 3;
		}

		protected int convert_rating_new_to_old(int rating)
		{
			// The index is clamped to 0 to 20 before the lookup; for example, 25 reads index 20
			// (105) and returns 20.
			rating = clamp(0, m_rating_conversions.Length-1, rating);

			return m_rating_conversions[rating] - 85;
		}

		private int clamp(int min, int max, int val)
		{
			int tmax = DORNEMEXMath.iMin(max, val);
			return DORNEMEXMath.iMax(min, tmax);
		}

		private int calc_recent_rating(int[] recent_ratings)
		{
			int sum = 0;

			for (int i = 0; i < recent_ratings.Length; ++i)
			{
				sum += recent_ratings[i];
			}

			var recentRating = (recent_ratings.Length > 0) ? (sum / recent_ratings.Length) : 0;

			return recentRating;
		}

		protected int calc_difficulty_rating(int rating, TrackSettingsConfig.AIFactorType difficulty_choice)
		{
			// AUTO_MINUS_2 and AUTO_PLUS_2 shift the rating by 2, while AUTO, CUSTOM and any other
			// value leave it unchanged.
			switch(difficulty_choice)
			{
				case TrackSettingsConfig.AIFactorType.AUTO_MINUS_2:
					return rating - 2;
				case TrackSettingsConfig.AIFactorType.AUTO:
					return rating;
				case TrackSettingsConfig.AIFactorType.AUTO_PLUS_2:
					return rating + 2;
				case TrackSettingsConfig.AIFactorType.CUSTOM:
					return rating;
			default:
					return rating;
			}
		}

		protected int calc_recent_finish_adjusted_rating(int rating)
		{
			// Below 5 races across leagues, the rating is returned unchanged. After that, the
			// top-ten share sets the shift: above 0.8 gives +1, above 0.6 gives 0, above 0.4 gives
			// -2, above 0.2 gives -4 and anything lower gives -6. For example, 3 top tens in 10
			// races is 0.3, which gives -4.
			if(GSProxy.playerState.GetPlayerTotalRacesAcrossLeagues(0) < 5f)
			{//too early to tell
				return rating;
			}
			float top_percentage = (float)GSProxy.playerState.GetPlayerTotalTopTensAcrossLeagues(0) / (float)GSProxy.playerState.GetPlayerTotalRacesAcrossLeagues(0);
			if (top_percentage > 0.8f)
				return rating + 1;
			if (top_percentage > 0.6f)
				return rating;
			if (top_percentage > 0.4f)
				return rating + -2;
			if (top_percentage > 0.2f)
				return rating + -4;
			return rating + -6;
		}

		#region ISpeedRatingRetriever Implementation

		int ISpeedRatingRetriever.GetOldRating(int new_rating)
		{
			// Values of 85 and up are shifted down to an index, and smaller values are used as the
			// index directly. For example, 97 reads index 12, which holds 99.
			int convert_new_rating = ( new_rating >= 85 ) ? new_rating - 85 : new_rating;

			return m_rating_conversions[convert_new_rating];
		}

		#endregion// ISpeedRatingRetriever Implementation

		private int get_default_rating()
		{
			// This is the fallback used only when the cross-league average is 0.
			var settings_data = GSProxy.playerState.GetSettingsData();
			return settings_data.defaultRating;
		}
	}
}
