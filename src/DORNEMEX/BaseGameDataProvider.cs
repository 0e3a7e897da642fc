/*
 * Forwards game data queries to the league data provider that GameDataManager.GetLeagueData
 * returns. It looks that provider up again on every property read and caches nothing, so results
 * follow whichever league is current. Tweets, career car numbers and the race story asset manager
 * come from the GameDataManager singleton instead, so they stay the same across leagues. Every
 * member is virtual. The subclass replaces only the persona list with one given at construction,
 * while all other properties still forward.
 */
using System;
using System.Collections.Generic;

using DORNEMEX.TrackData;

namespace DORNEMEX
{
	public class BaseGameDataProvider : IGameDataProvider
	{
		/// <summary>
		/// This is the shared lookup behind every league-backed property; the result is not stored.
		/// </summary>
		protected static ILeagueDataProvider get_current_league_dp()
		{
			return GameDataManager.GetLeagueData();
		}

		#region IGameDataProvider Implementation
        public virtual IPersonaList personaList { get { return get_current_league_dp().personaList; } }
		public virtual ITrackList trackList { get { return get_current_league_dp().trackList; } }
		public virtual IEventList eventList { get { return get_current_league_dp().eventList; } }

		public virtual IUpgradeList upgradeList { get { return get_current_league_dp().upgradeList; } }

		public virtual ISeasonList championshipSeasonList { get { return get_current_league_dp().seasonList; } }
		public virtual List<ISeasonInfo> championshipDefaultSeasonSlotList { get { return get_current_league_dp().defaultSeasonSlotList; } }

		/// <summary>
		/// Array.ConvertAll builds a new array on every read, casting each league event set to
		/// IEventSet.
		/// </summary>
		public virtual IEventSet[] multiplayerEventSets { get { return Array.ConvertAll(get_current_league_dp().multiplayerEventSets, x => (IEventSet)x); } }

		public virtual CareerSeasonDefinition careerSeasonDefinition { get { return get_current_league_dp().careerSeasonDefinition; } }

        public virtual ITeamList teamList { get { return get_current_league_dp().teamList; } }
		public virtual IEventList hotSeatSchedule { get { return get_current_league_dp().hotSeatSchedule; } }
		public virtual IHotSeatList hotSeatList { get { return get_current_league_dp().hotSeatList; } }

        public virtual IIncentiveOfferList incentiveOfferList { get { return get_current_league_dp().incentiveOfferList; } }

        public virtual IIncentivePayoutSchedule incentivePayoutSchedule { get { return get_current_league_dp().incentivePayoutSchedule; } }

        public virtual IIncentiveList incentiveList { get { return get_current_league_dp().incentiveList; } }
        public virtual PayoutSchedule payoutSchedule { get { return get_current_league_dp().payoutSchedule; } }

        // misc
        public virtual ICustomTeamLogoList customTeamLogoList { get { return get_current_league_dp().customTeamLogoList; } }

        public virtual ISponsorInfoList sponsorInfoList { get { return get_current_league_dp().sponsorInfoList; } }

        public virtual IEventList teamPickSchedule { get { return get_current_league_dp().teamPickSchedule; } }

		/// <summary>
		/// This comes from the GameDataManager instance, not the current league.
		/// </summary>
		public virtual TweetList tweetList { get { return Types.BaseSingleton<GameDataManager>.Instance.tweetList; } }

		public virtual ICareerCarNumberList careerCarNumberList{ get { return Types.BaseSingleton<GameDataManager>.Instance.careerCarNumberList; } }

        public virtual IRaceStoryAssetManager raceStoryAssetManager { get { return Types.BaseSingleton<GameDataManager>.Instance.raceStoryAssetManager; } }

		#endregion // IGameDataProvider Implementation

	}
	public class BaseGameDataProviderWithCustomPersonaList : BaseGameDataProvider
	{
		/// <summary>
		/// It is fixed at construction, and the override below returns it unchanged, null included.
		/// </summary>
		IPersonaList m_persona_list = null;

		public BaseGameDataProviderWithCustomPersonaList(IPersonaList pl)
		{
			m_persona_list = pl;
		}
		public override IPersonaList personaList { get { return m_persona_list; } }
	}
}
