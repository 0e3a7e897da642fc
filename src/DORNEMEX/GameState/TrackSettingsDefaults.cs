/*
 * Fills the track-level race options of a TrackSettings.Data for an experience level: AI strength,
 * damage, career difficulty, race length, wear, tire behaviour, flags and stages. MakeDefaults
 * creates a fresh Data and passes it to SetDefaultsForExperience. Every branch of
 * SetDefaultsForExperience overwrites the same ten fields and leaves any other fields of the Data
 * as they were.
 */
using DORNEMEX.GameState;
namespace DORNEMEX.GameState
{
	/// <summary>
	/// Container that just holds a static function that will set the defaults and users experience
	/// Too many dependencies in the class to have this in a standard function. Even instantiating a TrackSettings
	/// class with an active GSrefs barfs
	/// </summary>
	public static class TrackSettingsDefaults
	{
		/// <summary>
		/// Any Experience value other than Casual, Normal or Hard falls to the final branch and
		/// gets the Expert settings.
		/// </summary>
		public static void SetDefaultsForExperience( TrackSettings.Data dst, Settings.Experience e )
		{
			if ( e == Settings.Experience.Casual )
			{
				dst.aiFactor =					TrackSettingsConfig.AIFactorType.CUSTOM;
				dst.custom_ai = 				85;
				dst.damage =                    TrackSettingsConfig.DamageSettings.NO_DAMAGE;
				dst.careerDifficulty =          TrackSettingsConfig.CareerDifficultyType.EASY;
				// Casual race length depends on the mode at the moment of the call: 4% in career
				// mode, 2% elsewhere. The other levels use a fixed length.
				dst.raceLength =				GSProxy.IsCareerMode() ? TrackSettingsConfig.RaceLengthType.PERCENT_4 : TrackSettingsConfig.RaceLengthType.PERCENT_2;
				dst.wearFactor =				TrackSettingsConfig.WearFactorType.WEAR_1X;
				dst.playerTireWear =            PhysType.PlayerTireWear.PTW_SLOWER;
				dst.playerTireWearGripFalloff = PhysType.PlayerTireWearGripFalloff.PTG_MORE;
				dst.flag =                      TrackSettingsConfig.FlagSettingsType.NO_FLAGS;
				dst.enableStages =              TrackSettingsConfig.EnableStagesType.DISABLED;
			}
			else if( e == Settings.Experience.Normal )
			{
				// Normal alone uses the AUTO AI factor. Casual, Hard and Expert set CUSTOM with
				// custom_ai of 85, 97 and 100.
				dst.aiFactor =					TrackSettingsConfig.AIFactorType.AUTO;
				dst.custom_ai = 				87;
				dst.damage =                    TrackSettingsConfig.DamageSettings.LIGHT_DAMAGE;
				dst.careerDifficulty =          TrackSettingsConfig.CareerDifficultyType.NORMAL;
				dst.raceLength =				TrackSettingsConfig.RaceLengthType.PERCENT_4;
				dst.wearFactor =				TrackSettingsConfig.WearFactorType.WEAR_1X;
				dst.playerTireWear =            PhysType.PlayerTireWear.PTW_NORMAL;
				dst.playerTireWearGripFalloff = PhysType.PlayerTireWearGripFalloff.PTG_NORMAL;
				dst.flag =                      TrackSettingsConfig.FlagSettingsType.NO_FLAGS;
				dst.enableStages =              TrackSettingsConfig.EnableStagesType.DISABLED;
			}
			else if( e == Settings.Experience.Hard )
			{
				dst.aiFactor =					TrackSettingsConfig.AIFactorType.CUSTOM;
				dst.custom_ai = 				97;
				dst.damage =                    TrackSettingsConfig.DamageSettings.LIGHT_DAMAGE;
				dst.careerDifficulty =          TrackSettingsConfig.CareerDifficultyType.HARD;
				dst.raceLength =				TrackSettingsConfig.RaceLengthType.PERCENT_7;
				dst.wearFactor =				TrackSettingsConfig.WearFactorType.WEAR_1X;
				dst.playerTireWear =            PhysType.PlayerTireWear.PTW_NORMAL;
				dst.playerTireWearGripFalloff = PhysType.PlayerTireWearGripFalloff.PTG_NORMAL;
				dst.flag =                      TrackSettingsConfig.FlagSettingsType.ALL_FLAGS;
				dst.enableStages =              TrackSettingsConfig.EnableStagesType.DISABLED;
			}
			else
			{
				// Expert sets full damage, 4x wear, 13% race length, strict yellows and multiple
				// stages.
				dst.aiFactor =					TrackSettingsConfig.AIFactorType.CUSTOM;
				dst.custom_ai = 				100;
				dst.damage =                    TrackSettingsConfig.DamageSettings.FULL_DAMAGE;
				dst.careerDifficulty =          TrackSettingsConfig.CareerDifficultyType.LEGEND;
				dst.raceLength =				TrackSettingsConfig.RaceLengthType.PERCENT_13;
				dst.wearFactor =				TrackSettingsConfig.WearFactorType.WEAR_4X;
				dst.playerTireWear =            PhysType.PlayerTireWear.PTW_NORMAL;
				dst.playerTireWearGripFalloff = PhysType.PlayerTireWearGripFalloff.PTG_LESS;
				dst.flag =                      TrackSettingsConfig.FlagSettingsType.ALL_FLAGS_STRICT_YELLOWS;
				dst.enableStages =              TrackSettingsConfig.EnableStagesType.ENABLED;
			}
		}

		/// <summary>
		/// Only the ten fields set above differ from a new TrackSettings.Data.
		/// </summary>
		public static TrackSettings.Data MakeDefaults( Settings.Experience e )
		{
			var dst = new TrackSettings.Data();
			SetDefaultsForExperience( dst, e );
			return dst;
		}
	}
}
