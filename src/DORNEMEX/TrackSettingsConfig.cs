/*
 * Defines the option enums for race handicap settings and pairs each selectable value with its
 * display text in fixed, read-only lists. The GetAvailable methods return those lists in display
 * order. The Get…Info methods find a value's entry by linear search through find_x and return null
 * when the list has no entry for it. RaceLengthInfo also turns a race-length percentage into a lap
 * count for a given event.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DORNEMEX.GameState;
using UnityEngine;

namespace DORNEMEX
{
	/// <summary>
	/// Contains definitions and enums for using TrackSettingsConfig which contains a collections of options for Handicapping Practice/Qualify and Race
	/// </summary>
	public static class TrackSettingsConfig
	{
		// Making a few enums public for convenience
		public enum AIFactorType
		{
			AUTO_MINUS_2,
			AUTO,
			AUTO_PLUS_2,
			CUSTOM
		}

		/// <summary>
		/// Values are explicit (-3, 0, 3, 6) rather than sequential. TrackSettingsDefaults picks
		/// one per experience level.
		/// </summary>
		public enum CareerDifficultyType
		{
			EASY = -3,
			NORMAL = 0,
			HARD = 3,
			LEGEND = 6
		}

		public enum DamageSettings
		{
			NO_DAMAGE,
			LIGHT_DAMAGE,
			FULL_DAMAGE
		}

		public enum EnableStagesType
		{
			DISABLED,
			ENABLED
		}

		public enum FlagSettingsType
		{
			NO_FLAGS,
			BLACK_FLAGS,
			ALL_FLAGS,
			ALL_FLAGS_STRICT_YELLOWS,
			/// <summary>
			/// ALL_FLAGS_MANUAL has no entry in m_flag_settings, so it is not offered and
			/// GetFlagSettingsInfo returns null for it.
			/// </summary>
			ALL_FLAGS_MANUAL
		}

		/// <summary>
		/// Each value equals its percentage, which GetRaceLengthPercentage reads back with a cast.
		/// </summary>
		public enum RaceLengthType
		{
			PERCENT_2 = 2,
			PERCENT_3 = 3,
			PERCENT_4 = 4,
			PERCENT_7 = 7,
			PERCENT_13 = 13,
			PERCENT_25 = 25,
			PERCENT_50 = 50,
			PERCENT_100 = 100,
		}

		public enum WearFactorType
		{
			WEAR_1X,
			WEAR_2X,
			WEAR_3X,
			WEAR_4X
		}

		//////////////////////////
		// Types

		public class EnumStringPair< EnumT >
		{
			/// <summary>
			/// An enum value paired with its display text, both fixed at construction.
			/// </summary>
			public readonly EnumT   t;
			public readonly string  displayText;

			public EnumStringPair( EnumT t, string displayText )
			{
				this.t = t;
				this.displayText = displayText;
			}

			/// <summary>
			/// Returns the enum member's name, such as "PERCENT_4", not the display text.
			/// </summary>
			public string GetId()
			{
				return t.ToString();
			}
		}

		public class AIFactorInfo : EnumStringPair< AIFactorType >
		{
			public AIFactorInfo( AIFactorType t, string displayText ) : base( t, displayText ) {}
		}

		public class RaceLengthInfo : EnumStringPair< RaceLengthType >
		{
			public RaceLengthInfo( RaceLengthType t, string displayText ) : base( t, displayText ) {}

			public int GetLapCountForEvent( EventId e )
			{
				IEventInfo eventInfo = EventListUtil.GetEventInfo( e );
				// Scales the event's lap count by the percentage and rounds with Mathf.Round,
				// which sends exact halves to the even integer. For example, 200 laps at 4% gives
				// 8. 75 laps at 2% gives 1.5, rounded to 2. 25 laps at 2% gives 0.5, rounded to 0.
				int lapCount = (int)Mathf.Round( eventInfo.laps * GetRaceLengthPercentage( t ) / 100.0f );
				// Raises a rounded 0 from very short lengths to 1, so an event gets at least one
				// lap.
				lapCount = DORNEMEXMath.iMax( lapCount, 1 );
				return lapCount;
			}
		}

		public class WearFactorInfo : EnumStringPair< WearFactorType >
		{
			public WearFactorInfo( WearFactorType t, string displayText ) : base( t, displayText ) {}
		}

		public class CareerDifficultyInfo : EnumStringPair< CareerDifficultyType >
		{
			public CareerDifficultyInfo( CareerDifficultyType t, string displayText ) : base( t, displayText ) { }

		}

		public class FlagSettingsInfo : EnumStringPair< FlagSettingsType >
		{
			public FlagSettingsInfo( FlagSettingsType t, string displayText ) : base( t, displayText ) {}
		}

		public class EnableStagesInfo : EnumStringPair< EnableStagesType >
		{
			public EnableStagesInfo( EnableStagesType t, string displayText ) : base( t, displayText ) { }
		}

		//////////////////////////

		static readonly IList< AIFactorInfo > m_ai_factors =
			new ReadOnlyCollection< AIFactorInfo >(
				new[]
				{
					new AIFactorInfo( AIFactorType.AUTO_MINUS_2, "Auto (Easy)" ),
					new AIFactorInfo( AIFactorType.AUTO, "Auto" ),
					new AIFactorInfo( AIFactorType.AUTO_PLUS_2, "Auto (Hard)" ),
					new AIFactorInfo( AIFactorType.CUSTOM, "Custom" )
				}
			);

		/// <summary>
		/// Wrapping the array in a ReadOnlyCollection stops callers of the GetAvailable methods
		/// from adding or removing entries. The array order is the order offered.
		/// </summary>
		static readonly IList< RaceLengthInfo > m_race_lengths =
			new ReadOnlyCollection< RaceLengthInfo >(
				new[]
				{
					new RaceLengthInfo( RaceLengthType.PERCENT_2, "2%" ),
					new RaceLengthInfo( RaceLengthType.PERCENT_3, "3%" ),
					new RaceLengthInfo( RaceLengthType.PERCENT_4, "4%" ),
					new RaceLengthInfo( RaceLengthType.PERCENT_7, "7%" ),
					new RaceLengthInfo( RaceLengthType.PERCENT_13, "13%" ),
					new RaceLengthInfo( RaceLengthType.PERCENT_25, "25%" ),
					new RaceLengthInfo( RaceLengthType.PERCENT_50, "50%" ),
					new RaceLengthInfo( RaceLengthType.PERCENT_100, "100%" ),
				}
			);
		
		/// <summary>
		/// Works because each RaceLengthType value is its own percentage, so PERCENT_13 gives 13.
		/// </summary>
		public static int GetRaceLengthPercentage( RaceLengthType t ) { return (int)t; }

		static readonly IList< WearFactorInfo > m_wear_factors =
			new ReadOnlyCollection< WearFactorInfo >(
				new[]
				{
					new WearFactorInfo( WearFactorType.WEAR_1X, "Normal" ),
					new WearFactorInfo( WearFactorType.WEAR_2X, "2x Normal" ),
					new WearFactorInfo( WearFactorType.WEAR_3X, "3x Normal" ),
					new WearFactorInfo( WearFactorType.WEAR_4X, "4x Normal" ),
				}
			);

		static readonly IList< CareerDifficultyInfo > m_career_difficulties =
			new ReadOnlyCollection< CareerDifficultyInfo >(
				new[]
				{
					new CareerDifficultyInfo( CareerDifficultyType.EASY, "Easy" ),
					new CareerDifficultyInfo( CareerDifficultyType.NORMAL, "Normal" ),
					new CareerDifficultyInfo( CareerDifficultyType.HARD, "Hard" ),
					new CareerDifficultyInfo( CareerDifficultyType.LEGEND, "Legend" )
				}
			);

		static readonly IList< FlagSettingsInfo > m_flag_settings =
			new ReadOnlyCollection< FlagSettingsInfo >(
				new[]
				{
					new FlagSettingsInfo( FlagSettingsType.NO_FLAGS, "No Flags" ),
					new FlagSettingsInfo( FlagSettingsType.BLACK_FLAGS, "Black Flags" ),
					new FlagSettingsInfo( FlagSettingsType.ALL_FLAGS, "All (Relaxed Yellow)" ),
					new FlagSettingsInfo( FlagSettingsType.ALL_FLAGS_STRICT_YELLOWS, "All (Strict Yellow)" )
				}
			);

		static readonly IList< EnableStagesInfo > m_enable_stages =
			new ReadOnlyCollection< EnableStagesInfo >(
				new[]
				{
					new EnableStagesInfo( EnableStagesType.DISABLED, "Single Race Stage" ),
					new EnableStagesInfo( EnableStagesType.ENABLED, "Multiple Race Stages" )
				}
			);

		/// <summary>
		/// Each of these returns the same shared list instance, not a copy.
		/// </summary>
		public static IList< AIFactorInfo > GetAvailableAIFactors() { return m_ai_factors; }
		public static IList< RaceLengthInfo > GetAvailableRaceLengths() { return m_race_lengths; }
		public static IList< WearFactorInfo > GetAvailableWearFactors() { return m_wear_factors; }
		public static IList< CareerDifficultyInfo > GetAvailableCareerDifficulties() { return m_career_difficulties; }
		public static IList< FlagSettingsInfo > GetAvailableFlagSettings() { return m_flag_settings; }
		public static IList< EnableStagesInfo > GetAvailableEnableStages() { return m_enable_stages; }

		/// <summary>
		/// Compares with Equals on the boxed enum, so an entry matches only the same enum type and
		/// value. Returns the first match, or null when the value has no entry.
		/// </summary>
		private static T find_x< T, EnumT >( IList<T> l, EnumT e )
		where T : EnumStringPair< EnumT >
		where EnumT : System.IComparable
		{
			for( int q=0 ; q < l.Count ; ++q )
			{
				var t = l[q].t;
				if( t.Equals( e ) )
				{
					return l[q];
				}
			}
			return null;
		}

		/// <summary>
		/// All six lookups share find_x, so none throws on a missing value; they return null
		/// instead.
		/// </summary>
		public static AIFactorInfo GetAIFactorInfo( AIFactorType ai )
		{
			return find_x( m_ai_factors, ai );
		}

		public static RaceLengthInfo GetRaceLengthInfo( RaceLengthType t )
		{
			return find_x( m_race_lengths, t );
		}

		public static WearFactorInfo GetWearFactorInfo( WearFactorType w )
		{
			return find_x( m_wear_factors, w );
		}

		public static CareerDifficultyInfo GetCareerDifficultyInfo( CareerDifficultyType cd )
		{
			return find_x( m_career_difficulties, cd );
		}

		public static FlagSettingsInfo GetFlagSettingsInfo( FlagSettingsType flag )
		{
			return find_x( m_flag_settings, flag );
		}

		public static EnableStagesInfo GetEnableStagesInfo( EnableStagesType t )
		{
			return find_x( m_enable_stages, t );
		}
	};
}
