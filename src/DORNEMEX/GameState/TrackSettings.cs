/*
 * Holds the current race settings, which start from the Normal experience defaults and are
 * replaced wholesale when a save loads. In normal play Get hands out the live object. In
 * competition mode it returns a shallow copy with the AI forced to custom level 105, so Get never
 * writes the competition values into the stored settings.
 */
using Newtonsoft.Json;
using System;

namespace DORNEMEX.GameState
{
	public class TrackSettings
	{
		private Data								m_data;

		public TrackSettings()
		{
			m_data = TrackSettingsDefaults.MakeDefaults(Settings.Experience.Normal);
		}

		public TrackSettings.Data Get()
		{
			if(CompetitionMode.IsCompetitionModeEnabled())
			{
				TrackSettings.Data d = m_data.Clone();
				d.custom_ai = 105;
				d.aiFactor  = TrackSettingsConfig.AIFactorType.CUSTOM;
				return d;
			}

			return m_data;
		}

		/// <summary>
		/// Returns the live settings object, never the competition-adjusted copy that Get may
		/// produce.
		/// </summary>
		public object GetTrackSettingsSaveData()
		{
			return m_data;
		}

		/// <summary>
		/// Anything that is not a Data object is rejected, and the previous settings stay in place.
		/// </summary>
		public bool NotifyTrackSettingsLoad(object o)
		{
			Data d = o as Data;
			if(d == null)
			{
				return false;
			}
			else
			{
				m_data = d;
				return true;
			}
		}
		
		[Serializable]
		public class Data
		{
			public TrackSettingsConfig.AIFactorType	 	aiFactor;
			public int										custom_ai;
			public TrackSettingsConfig.DamageSettings		damage;
			public TrackSettingsConfig.CareerDifficultyType	careerDifficulty;
			public TrackSettingsConfig.RaceLengthType	 	raceLength;
			public TrackSettingsConfig.WearFactorType	 	wearFactor;
			public PhysType.PlayerTireWear					playerTireWear;
			public PhysType.PlayerTireWearGripFalloff		playerTireWearGripFalloff;
			public TrackSettingsConfig.FlagSettingsType	 	flag;
			public TrackSettingsConfig.EnableStagesType		enableStages;

			public bool ShouldUseCustomAI()
			{
				return aiFactor == TrackSettingsConfig.AIFactorType.CUSTOM;
			}

			/// <summary>
			/// MemberwiseClone copies field by field, so a new field is included automatically. Set
			/// and IsEqual list every field by hand and must be extended together.
			/// </summary>
			public Data Clone()
			{
				return (Data) MemberwiseClone();
			}
			
			public void Set(Data d)
			{
				aiFactor			= d.aiFactor;
				custom_ai			= d.custom_ai;
				damage				= d.damage;
				careerDifficulty	= d.careerDifficulty;
				raceLength			= d.raceLength;
				wearFactor			= d.wearFactor;
				playerTireWear		= d.playerTireWear;
				playerTireWearGripFalloff	= d.playerTireWearGripFalloff;
				flag 				= d.flag;
				enableStages		= d.enableStages;
			}

			public bool IsEqual(Data d)
			{
				return (aiFactor	  == d.aiFactor &&
					custom_ai		  == d.custom_ai &&
					damage			  == d.damage &&
					careerDifficulty  == d.careerDifficulty &&
					raceLength		  == d.raceLength &&
					wearFactor		  == d.wearFactor &&
					playerTireWear	  == d.playerTireWear &&
					playerTireWearGripFalloff == d.playerTireWearGripFalloff &&
					flag			  == d.flag &&
					enableStages	  == d.enableStages);
			}
		} // end class Data
	}
}
