/*
 * Defines the private types CareerProgress uses: per-league historic seasons, calendar weeks, an
 * event paired with its league, the save snapshot, a calendar filter and season preparation
 * options. It also holds the explicit interface implementations. Sponsor queries read the player's
 * bracket position, fan count and reputation, then ask the sponsor manager to check each sponsor
 * against them. Tweet, news and tutorial queries pass straight through to their managers.
 * Post-season calls read or change m_post_season_league_status. GetSaveData gathers every
 * subsystem's data into one CareerProgressSaveable, while NotifyLoad only keeps the loaded object
 * in m_save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using DORNEMEX.Game;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;

using DORNEMEX.Types;
using DORNEMEX.GameState;
using PhysType;

namespace DORNEMEX.GameState
{
	public partial class CareerProgress : ICareerProgress,
		IStandingsResultsHandler,
		IParticipantAngerCoordinator
	{
		/// <summary>
		/// Holds one IHistoricSeasons per league. The constructor fills all four leagues with a new
		/// HistoricSeasons, so GetSaveData can call each league's GetSaveData without a null check.
		/// </summary>
		private class HistoricSeasonBundle
		{
			public LeagueBundle<IHistoricSeasons> historicSeasons;

			public HistoricSeasonBundle()
			{
				historicSeasons = new LeagueBundle<IHistoricSeasons>();
				historicSeasons.cup = new HistoricSeasons();
				historicSeasons.xfinity = new HistoricSeasons();
				historicSeasons.truck = new HistoricSeasons();
				historicSeasons.dirt = new HistoricSeasons();
			}

			/// <summary>
			/// Counts only the slots where GetPastSeason returns an object, so Count() of 3 with
			/// one null slot gives 2.
			/// </summary>
			private int count_non_null_seasons(IHistoricSeasons hs)
			{
				int count = 0;
				for (int i = 0; i < hs.Count(); ++i)
					if (null != hs.GetPastSeason(i)) 
						count++;
				return count;
			}

			/// <summary>
			/// Uses the cup league's raw Count() as the career season count, null slots included;
			/// GetSaveData subtracts one from it during the post season.
			/// </summary>
			public int Count { get { return historicSeasons.cup.Count(); } }

			/// <summary>
			/// LeagueType.MAX asks for the career-wide count and returns the raw cup count; any
			/// other league returns the number of its non-null past seasons.
			/// </summary>
			public int GetCount(LeagueType series)
			{
				if (series == LeagueType.MAX)
					return Count;

				if (series == LeagueType.MAX)
					return 0;
				return count_non_null_seasons(historicSeasons.GetByLeague(series));
			}

			public IHistoricSeasons GetHistoricSeasonsByLeague(LeagueType league_type)
			{
				return historicSeasons.GetByLeague(league_type);
			}
		}

		/// <summary>
		/// One calendar week of seven days; array index i is cast to DayOfWeek, so index 0 is
		/// Sunday and 6 is Saturday.
		/// </summary>
		private struct Week
		{
			public SeasonEvent.Date startDate;
			public SeasonEvent.Date endDate;
			public CalendarDay[] days;

			public Week(SeasonEvent.Date start_date, SeasonEvent.Date end_date)
			{
				startDate = start_date;
				endDate = end_date;
				days = new CalendarDay[7];
				for (int i = 0; i < 7; ++i) 
					days[i].dayOfWeek = (DayOfWeek)i;
			}
		}

		/// <summary>
		/// Keeps a season event together with the league whose calendar it came from.
		/// </summary>
		private struct SeasonEventWithLeague
		{
			public LeagueType leagueType;
			public SeasonEvent seasonEvent;

			public SeasonEventWithLeague(SeasonEvent season_event, LeagueType league_type)
			{
				leagueType = league_type;
				seasonEvent = season_event;
			}
		}

		/// <summary>
		/// Snapshot written to and read from the save. The object-typed fields hold whatever each
		/// subsystem's GetSaveData returns.
		/// </summary>
		private class CareerProgressSaveable
		{
			public CareerSummary summary; // for display in the career menu -- available even w/o full initialization
			public LeagueBundle<object> careerSeriesManagers;
			public object careerPlayerState;
			public LeagueBundle<object> historicSeasons;
			/// <summary>
			/// Together with currentDay, this marks the player's position in the season calendar.
			/// </summary>
			public int currentWeekIdx;
			public DayOfWeek currentDay;
			public object rivalManager;
			public LeagueBundle<object> facilities;
			public LeagueBundle<object> pausedFacilities;
			public object tweetManager;
			public LeagueBundle<PostSeasonStatus> postSeasonLeagueStatus;
			public LeagueBundle<bool> hasSeenSeriesIntro;
			public object tutorialManager;
			public LeagueBundle<bool> hasNewTeamPick;
			public bool careerStarted;
			public TeamChassisType raceChassis;
			public bool canViewGarageSetups;
		}

		/// <summary>
		/// Decides, per event and league, whether a calendar entry is kept.
		/// </summary>
		private delegate bool EventCalendarFilter(SeasonEvent e, LeagueType league);

		// ICareerProgress functions
		List<SponsorStatusDisplay> ICareerProgress.GetAllSponsors(LeagueType league)
		{
			// The bracket position comes from this league's season, while fans and reputation are
			// career-wide. All three are read once before the loop and reused for every sponsor,
			// which each get a flag for position, fans and alignment.
			ISponsorInfoList all_sponsors = m_sponsor_manager.GetAllSponsors(league);

			List<SponsorStatusDisplay> all_sponsor_status = new List<SponsorStatusDisplay>();

			ISeasonProgressPlayerViewModel playerVm = m_career_series_managers.GetByLeague(league).GetSeasonProgressPlayerViewModel();
			int temp_league_rank = playerVm.GetBracketPos();
			ICareerPlayerState temp_cps = m_career_player_state;
			int temp_fans = temp_cps.GetFans();
			int rep = m_relation_manager.CalcReputation();

			foreach (ISponsorInfo si in all_sponsors)
			{
				SponsorStatusDisplay ssd = new SponsorStatusDisplay();
				ssd.sponsor = new SponsorDisplay(si, m_sponsor_manager.GetLogo(si.id));
				ssd.metPositionReq = m_sponsor_manager.CheckPos(si, temp_league_rank);
				ssd.metFanCountReq = m_sponsor_manager.CheckFans(si, temp_fans);
				ssd.metAlignmentRequirement = m_sponsor_manager.CheckAlignment(si, rep);
				all_sponsor_status.Add(ssd);
			}
			return all_sponsor_status;
		}

		List<SponsorDisplay> ICareerProgress.GetAvailableSponsors(LeagueType league)
		{
			ISeasonProgressPlayerViewModel playerVm = m_career_series_managers.GetByLeague(league).GetSeasonProgressPlayerViewModel();
			int temp_league_rank = playerVm.GetBracketPos();
			ICareerPlayerState temp_cps = m_career_player_state;
			int temp_fans = temp_cps.GetFans();
			int rep = m_relation_manager.CalcReputation();

			// Only the signable sponsors that share the highest rank are returned. Ranks 1, 3, 3
			// give the two rank-3 sponsors. Because best_rank starts at 0, a list whose ranks are
			// all negative yields nothing, and an empty list yields an empty result.
			List<ISponsorInfo> sponsor_list = m_sponsor_manager.GetSignableSponsors(league, temp_league_rank, temp_fans, rep);
			int best_rank = 0;
			for (int i = 0; i < sponsor_list.Count; ++i)
			{
				if (sponsor_list[i].rank > best_rank) 
					best_rank = sponsor_list[i].rank;
			}

			List<SponsorDisplay> av_list = new List<SponsorDisplay>();
			for (int i = 0; i < sponsor_list.Count; ++i)
			{
				if (sponsor_list[i].rank == best_rank)
					av_list.Add(new SponsorDisplay(sponsor_list[i], m_sponsor_manager.GetLogo(sponsor_list[i].id)));
			}
			return av_list;
		}

		SponsorStatusDisplay ICareerProgress.GetSponsor(LeagueType league)
		{
			// Finds the sponsor currently on the player's team for this league by its id, then
			// runs the same three checks that GetAllSponsors uses.
			ICareerPlayerStateController cpsc = m_career_player_state;
			PlayerOwnedTeam team = cpsc.GetPlayerOwnedTeamForLeague(league);
			SponsorDisplay sd = team.GetSponsor();
			ISponsorInfo si = m_sponsor_manager.GetSponsor(league, sd.id);

			ISeasonProgressPlayerViewModel playerVm = m_career_series_managers.GetByLeague(league).GetSeasonProgressPlayerViewModel();
			// Despite its name, this is the player's bracket position, compared against the
			// sponsor's position requirement.
			int posReq = playerVm.GetBracketPos();
			ICareerPlayerState temp_cps = m_career_player_state;
			int temp_fans = temp_cps.GetFans();
			int rep = m_relation_manager.CalcReputation();

			SponsorStatusDisplay ssd = new SponsorStatusDisplay();
			ssd.sponsor = new SponsorDisplay(si, m_sponsor_manager.GetLogo(si.id));
			ssd.metPositionReq = m_sponsor_manager.CheckPos(si, posReq);
			ssd.metFanCountReq = m_sponsor_manager.CheckFans(si, temp_fans);
			ssd.metAlignmentRequirement = m_sponsor_manager.CheckAlignment(si, rep);
			return ssd;
		}

		List<TweetDisplayInfo> ICareerProgress.GetTweets()
		{
			return m_tweet_manager.CheckForTweets();
		}

		List<TweetDisplayInfo> ICareerProgress.GetMentorMessages()
		{
			return m_tweet_manager.CheckForMentorMessages();
		}

		List<CareerNewsDisplayInfo> ICareerProgress.GetCareerNews()
		{
			return m_tweet_manager.CheckForNewsMessages();
		}

		List<TweetDisplayInfo> ICareerProgress.GetAgentMessages()
		{
			return m_tweet_manager.CheckForAgentMessages();
		}

		bool ICareerProgress.CheckForVideo(int tweet_id)
		{
			return m_tweet_manager.CheckForVideo(tweet_id);
		}

		void ICareerProgress.NotifyTweetViewed(TweetDisplayInfo tweet)
		{
			m_tweet_manager.NotifyTweetViewed(tweet);
		}

		void ICareerProgress.NotifyNewsViewed(CareerNewsDisplayInfo news_message)
		{
			m_tweet_manager.NotifyNewsViewed(news_message);
		}

		IPersona ICareerProgress.GetTweetDisplayOverridePersona(int tweet_id)
		{
			return m_tweet_manager.GetDisplayOverridePersona(tweet_id);
		}

		LeagueBundle<PostSeasonStatus> ICareerProgress.GetAllPostSeasonStatus()
		{
			return m_post_season_league_status;
		}

		PostSeasonStatus ICareerProgress.GetCurrentPostSeasonPlannedStatus()
		{
			return get_current_post_season_planned_status();
		}

		PostSeasonStatus ICareerProgress.GetPostSeasonStatus(LeagueType league)
		{
			return m_post_season_league_status.GetByLeague(league);
		}

		void ICareerProgress.SetPostSeasonStatusPlan(LeagueBundle<bool> plan)
		{
			// Copies each league's planned flag from the plan onto its status; the lambda returns
			// the updated status for that league.
			m_post_season_league_status.SetForEachLeague((pss, l) =>
			{
				pss.isPlanned = plan.GetByLeague(l);
				return pss;
			});
		}

		void ICareerProgress.AcceptPaintJob(LeagueType league)
		{
			// Paint acceptance is the last step: training done sets PSS_WORK, work done sets
			// PSS_PAINT, and accepting the paint job sets PSS_COMPLETE.
			PostSeasonStatus pss = m_post_season_league_status.GetByLeague(league);
			pss.state = PostSeasonState.PSS_COMPLETE;
		}

		void ICareerProgress.NotifyPostSeasonTrainingDone(LeagueType league)
		{
			PostSeasonStatus pss = m_post_season_league_status.GetByLeague(league);
			pss.state = PostSeasonState.PSS_WORK;
		}

		void ICareerProgress.NotifyPostSeasonWorkDone(LeagueType league)
		{
			PostSeasonStatus pss = m_post_season_league_status.GetByLeague(league);
			pss.state = PostSeasonState.PSS_PAINT;
		}

		bool ICareerProgress.AreSeriesAvailableToRace()
		{
			// Racing is allowed only once every league has reached PSS_COMPLETE.
			return m_post_season_league_status.TestAllLeagues(pss => pss.state == PostSeasonState.PSS_COMPLETE);
		}

		IEnumerator ICareerProgress.UpdatePlayerCarNumForSeries()
		{
			// The car number comes from a coroutine and is only read after the yield. The current
			// league is looked up after the wait and gets the number on its post-season status.
			var get_player_car_num = new ProductiveCoroutine<string>(get_player_car_number());
			yield return get_player_car_num;

			LeagueType league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
			m_post_season_league_status.GetByLeague(league).carNum = get_player_car_num.Value();
		}

		bool ICareerProgress.ShouldShowTutorial(TutorialType tutorial_type)
		{
			return m_tutorial_manager.ShouldShowTutorial(tutorial_type);
		}

		void ICareerProgress.NotifyTutorialShown(TutorialType tutorial_type)
		{
			m_tutorial_manager.NotifyTutorialShown(tutorial_type);
		}
		// END ICareerProgress
		
		bool IParticipantAngerCoordinator.IsParticipantStartingThisRaceMad(ParticipantId p)
		{
			// An invalid id never counts as mad. Otherwise a participant is mad when their persona
			// is one of the player's rivals.
			if (p == ParticipantId.INVALID_ID)
				return false;

			var spi = get_current_series_manager().GetSeasonProgress().GetParticipantSeasonInfo(p);
			return m_relation_manager.IsPersonaRival(spi.personaId);
		}

		void IParticipantAngerCoordinator.NotifyIncidentOccurred(ParticipantId p, AIIncidentType t)
		{
			if (p == ParticipantId.INVALID_ID)
				return;

			var spi = get_current_series_manager().GetSeasonProgress().GetParticipantSeasonInfo(p);
			// Incidents are buffered per persona for the current race, in m_incidents_this_race.
			m_incidents_this_race.Add(new IncidentPacket(spi.personaId, t));
		}

		void IStandingsResultsHandler.SubmitRaceResults(ISPParticipantRaceResults[] race)
		{
			submit_race_results(race, true);
		}

		void IStandingsResultsHandler.RemoveLastSubmittedRaceResults(IEventInfo e)
		{
			// Undoes the last result in the current series' season progress, then clears the event
			// league override that was set for that event.
			IStandingsResultsHandler isrh = get_current_series_manager().GetSeasonProgress();
			isrh.RemoveLastSubmittedRaceResults(e);
			clear_current_event_league_override();
		}

		void IStandingsResultsHandler.CommitRaceResults(RaceResultsHandler race_results_handler)
		{
			commit_race_results(race_results_handler, true, true);
		}

		public object GetSaveData()
		{
			// m_save is only created while activated. When not activated, the method returns
			// whatever NotifyLoad stored, or null if nothing was loaded.
			if (m_save == null && is_activated())
				m_save = new CareerProgressSaveable();

			CareerProgressSaveable career = m_save;
			if (is_activated())
			{
				var summary = new CareerSummary();
				// During POST_SEASON one season is subtracted, so a count of 4 is shown as 3
				// seasons.
				summary.seasonCount = get_career_progress_state() == CareerProgressState.POST_SEASON ? m_historic_seasons.Count - 1 : m_historic_seasons.Count;
				summary.nextTrack = get_next_track_name();
				career.summary = summary;
				career.raceChassis = m_race_chassis;
				career.careerSeriesManagers = new LeagueBundle<object>();
				career.careerSeriesManagers.dirt = m_career_series_managers.dirt.GetSaveData();
				career.careerSeriesManagers.truck = m_career_series_managers.truck.GetSaveData();
				career.careerSeriesManagers.xfinity = m_career_series_managers.xfinity.GetSaveData();
				career.careerSeriesManagers.cup = m_career_series_managers.cup.GetSaveData();
				career.careerPlayerState = m_career_player_state.GetSaveData();
				career.historicSeasons = new LeagueBundle<object>();
				career.historicSeasons.cup = m_historic_seasons.historicSeasons.cup.GetSaveData();
				career.historicSeasons.xfinity = m_historic_seasons.historicSeasons.xfinity.GetSaveData();
				career.historicSeasons.truck = m_historic_seasons.historicSeasons.truck.GetSaveData();
				career.historicSeasons.dirt = m_historic_seasons.historicSeasons.dirt.GetSaveData();
				career.currentDay = m_current_day;
				career.currentWeekIdx = m_current_week_idx;
				career.rivalManager = m_relation_manager.GetRelationManagerSaveData();
				career.facilities = new LeagueBundle<object>();

				// Only leagues that currently have a team facility get facility data; the other
				// leagues keep their default entry.
				if (null != m_current_team_facility_bundle.cup) 
					career.facilities.cup = m_current_team_facility_bundle.cup.GetSaveData();
				if (null != m_current_team_facility_bundle.xfinity) 
					career.facilities.xfinity = m_current_team_facility_bundle.xfinity.GetSaveData();
				if (null != m_current_team_facility_bundle.truck) 
					career.facilities.truck = m_current_team_facility_bundle.truck.GetSaveData();
				if (null != m_current_team_facility_bundle.dirt) 
					career.facilities.dirt = m_current_team_facility_bundle.dirt.GetSaveData();

				// The paused facility, post-season status, series intro and team pick bundles are
				// stored as they are rather than through a GetSaveData call.
				career.pausedFacilities = m_paused_team_facilities; // this is now a bundle as well
				career.tweetManager = m_tweet_manager.GetSaveData();
				career.postSeasonLeagueStatus = m_post_season_league_status;
				career.hasSeenSeriesIntro = m_has_seen_series_intro;
				career.tutorialManager = m_tutorial_manager.GetSaveData();
				career.hasNewTeamPick = m_has_new_team_pick;

				career.careerStarted = m_career_started;
				career.canViewGarageSetups = m_can_view_garage_setups;
				m_save = career;
			}

			return career;
		}

		/// <summary>
		/// A null argument counts as success and leaves m_save unchanged, and any other type
		/// returns false. The data is kept but not applied to the subsystems here.
		/// </summary>
		public bool NotifyLoad(object data)
		{
			if (data == null)
				return true;
			if (data is CareerProgressSaveable)
				m_save = (CareerProgressSaveable)data;
			else
				return false;
			return true;
		}

		/// <summary>
		/// Options passed when a season is prepared, covering where the data comes from, whether to
		/// resume from the save, whether to create the team manager and hot seat scheduler, and
		/// next season's vehicles and start league.
		/// </summary>
		struct PrepareSeasonParams
		{
			public IGameDataProvider gameDataProvider;
			public bool shouldLoadFromSave; // load from a save will use the last state that the game was in before saving/quitting.
			public bool shouldCreateTeamManagerAndHotSeatScheduler;

			// next season
			public LeagueBundle<CarAppearanceId> nextSeasonVehicle;
			public LeagueType startLeague;
		}

		/// <summary>
		/// Builds a per-league report of membership and rank. For each league it then adds either
		/// the hot seat line or the joined team's name, with "NULL" when there is no team.
		/// </summary>
		private void log_career_player_state()
		{
			ICareerPlayerState temp_cps = m_career_player_state;

			string playerStr = "--- Player Rank ---\n";
			for (int i = 0; i < (int)LeagueType.MAX; ++i)
			{
				LeagueType league = (LeagueType)i;
				playerStr += string.Format("Player is in {0}: {1}, rank: {2}", league, temp_cps.PlayerIsInLeague(league), temp_cps.GetPlayerRank(league));
				playerStr += "\n";

				if (temp_cps.PlayerIsInHotSeatLeague() && temp_cps.GetHotSeatLeague() == league)
					playerStr += string.Format("   Player is in {0} Hot Seat.\n", league);
				else if (temp_cps.PlayerIsInLeague(league))
					playerStr += string.Format("   Player is on {0}\n", temp_cps.GetJoinedTeamByLeague(league) == null ? "NULL" : temp_cps.GetJoinedTeamByLeague(league).teamName);
			}
		}

		/// <summary>
		/// Builds a per-league report of team picks, listing each pick by index with "EMPTY" for a
		/// null id; a null or empty list is reported as 0 picks.
		/// </summary>
		private void log_team_picks()
		{
			ICareerPlayerStateController cps = m_career_player_state;
			string teamPicks = "--- Team Picks ---\n";
			for (int i = 0; i < (int)LeagueType.MAX; ++i)
			{
				LeagueType league = (LeagueType)i;
				List<TeamId> picks = cps.GetTeamPicks(league);
				if (picks == null || picks.Count < 1)
					teamPicks += string.Format("{0}: Has 0 picks.\n", league);
				else
				{
					teamPicks += string.Format("{0}: Has {1} picks.\n", league, picks.Count);
					for (int j = 0; j < picks.Count; ++j)
					{
						TeamId id = picks[j];
						teamPicks += string.Format("   {0}. {1}\n", j, id == null ? "EMPTY" : id.ToString());
					}
				}
			}
		}
	}
}
