/*
 * Career speed rating rule that ignores the supplied ratings. It starts from a base set by the
 * career difficulty, adds a per-league adjustment for the next career event and subtracts 85.
 * Qualifying then passes the result through the base class's qualifying calculation.
 */
using UnityEngine;

namespace DORNEMEX
{
	namespace GameState
	{
		public class CareerSpeedRatingRetriever : ASpeedRatingRetriever, ISpeedRatingRetriever
		{
			private const int DIRT_ADJUSTMENT = -1;
			private const int TRUCK_ADJUSTMENT = -1;
			private const int XFINITY_ADJUSTMENT = 0;
			private const int CUP_ADJUSTMENT = 1;

			private const int EASY = 92;
			private const int NORMAL = 96;
			private const int HARD = 100;
			private const int LEGEND = 107;


			/// <summary>
			/// The league comes from the next career event, not the race in progress; dirt and
			/// truck give -1, xfinity 0 and cup +1.
			/// </summary>
			private int get_league_speed_adjustment()
			{
				ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
				LeagueType next_league = career_progress.GetLeagueTypeForNextEvent();
				switch( next_league )
				{
				case LeagueType.CUP: return CUP_ADJUSTMENT;
				case LeagueType.TRUCK: return TRUCK_ADJUSTMENT;
				case LeagueType.XFINITY: return XFINITY_ADJUSTMENT;
				case LeagueType.DIRT: return DIRT_ADJUSTMENT;
				default: return 0;
				}
			}

			private int clamp( int min, int max, int val )
			{
				int v = DORNEMEXMath.iMin( max, val );
				return DORNEMEXMath.iMax( min, v );
			}

			private int get_career_difficulty()
			{
				TrackSettings.Data ts_data = GSProxy.gameState.GetTrackSettingsData();
				switch( ts_data.careerDifficulty )
				{
				case TrackSettingsConfig.CareerDifficultyType.EASY: return EASY;
				case TrackSettingsConfig.CareerDifficultyType.NORMAL: return NORMAL;
				case TrackSettingsConfig.CareerDifficultyType.HARD: return HARD;
				case TrackSettingsConfig.CareerDifficultyType.LEGEND: return LEGEND;
				default: return -1;
				}
			}

			/// <summary>
			/// Example: NORMAL in a cup event gives 96 + 1 - 85 = 12, and EASY in a dirt event
			/// gives 92 - 1 - 85 = 6. Only is_qualifying and is_super_speedway affect the result.
			/// </summary>
			public override int GetEffectiveSpeedRating( int rating, int[] recent_ratings, TrackSettingsConfig.AIFactorType difficulty_choice, bool is_qualifying, bool is_forced, bool is_super_speedway, int current_base_rating )
			{
				int effective_rating = get_career_difficulty() + get_league_speed_adjustment();

				effective_rating -= 85;
				
				if ( is_qualifying )
				{
					effective_rating = calc_qualify_rating( effective_rating, is_super_speedway );
				}
			
				return effective_rating;
			}
		}
	}

}
