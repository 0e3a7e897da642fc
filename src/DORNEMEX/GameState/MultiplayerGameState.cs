/*
 * Game state for multiplayer. It owns one net game model, builds the car list from it, and gives
 * it to a data provider that reads personas from the same model. When the model has no persona
 * list, the provider falls back to the current league's list. For teams, hot seats, incentives,
 * logos, sponsors and schedules the provider returns null. A persona list holds the player's
 * selected drivers and is refreshed on a league change. The policy turns off race stories and race
 * intros.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using DORNEMEX.Game;
using DORNEMEX.UI;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using NMGIEngineCore;

namespace DORNEMEX.GameState
{
	public class MultiplayerGameState : BaseGameState
	{
		private INetGameModel m_net_game_model;
		private MultiplayerGameDataProvider m_data_provider;

		private QuickRacePersonaList m_player_drivers;

		private IStageResultHandler m_stage_result_handler;
		private IRollingSeasonTracker m_rolling_season_tracker = new RollingSeasonTracker();

		public MultiplayerGameState()
		{
			m_net_game_model = new NetGameModel();
			// The provider gets the same model instance, so the personas it reports follow
			// whatever that model holds.
			m_data_provider = new MultiplayerGameDataProvider(m_net_game_model);
			m_stage_result_handler = new SimpleStageResultHandler();
			m_player_drivers = new QuickRacePersonaList(1);
			// The policy starts from the defaults with two switches turned off, and every other
			// default stays as it is.
			SetGameStatePolicy(make_mp_policy());
		}

		private static GameStatePolicy make_mp_policy()
		{
			var ret = BaseGameState.make_default_policy();
			ret.allowRaceStories = false;
			ret.shouldPlayRaceIntro = false;
			return ret;
		}

		private class MultiplayerGameDataProvider : BaseGameDataProvider
		{
			private INetGameModel m_ngm;
			public MultiplayerGameDataProvider(INetGameModel m)
			{
				m_ngm = m;
			}
			
			public override IPersonaList personaList
			{
				get
				{
					IPersonaList pl = m_ngm.GetPersonaList();
					// The check runs on every read, so as soon as the net model has a persona list
					// it replaces the league's list.
					return pl != null ? pl : LeagueManager.Instance.GetCurrentLeagueDataProvider().personaList;
				}
			}
			public override ITeamList teamList { get { return null; } } // There are no teams in MP
			/// <summary>
			/// Each of these returns null in multiplayer, so any caller that reads them must handle
			/// a missing list.
			/// </summary>
			public override IEventList hotSeatSchedule { get { return null; } }
			public override IHotSeatList hotSeatList { get { return null; } }
			public override IIncentiveOfferList incentiveOfferList { get { return null; } }
			public override IIncentivePayoutSchedule incentivePayoutSchedule { get { return null; } }
			public override IIncentiveList incentiveList { get { return null; } }
			public override ICustomTeamLogoList customTeamLogoList { get { return null; } }
			public override ISponsorInfoList sponsorInfoList { get { return null; } }
			public override IEventList teamPickSchedule { get { return null; } }
		}

		public override INetGameModel GetNetGameModel() { return m_net_game_model; }
		public override IGameDataProvider GetGameDataProvider() { return m_data_provider; }
		public override ISelectedDrivers GetSelectedDrivers() { return m_player_drivers; }
		/// <summary>
		/// The car list is taken directly from the net model.
		/// </summary>
		public override List<CarEntry> MakeCarList() { return m_net_game_model.GetCarList(); }
		public override IStageResultHandler GetStageResultHandler() { return m_stage_result_handler; }
		/// <summary>
		/// The tracker is created with the object and is never replaced.
		/// </summary>
		public override IRollingSeasonTracker GetRollingSeasonTracker() { return m_rolling_season_tracker; }

		public override string GetAnalyticsName()
		{
			return "multiplayer";
		}

		public override void OnLeagueChanged()
		{
			m_player_drivers.OnLeagueChanged();
			// Currently the only thing in MP that depends on the league type is what drivers the player has
		}
	}
}
