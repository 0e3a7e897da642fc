/*
 * Declares the contracts for career mode, online play and the top-level game state container, plus
 * the enums and value structs they pass around. IGameState is the root: its getters hand out the
 * season, career, fan, upgrade, network and settings services, and GameStatePolicy carries
 * per-mode behaviour flags. ICareerProgress gathers career flow, teams, workshop, relationships
 * and messages, and also serves standings results and driver anger by inheriting those interfaces.
 * Saved state moves through paired GetSaveData and NotifyLoad methods over untyped objects.
 * Long-running steps return IEnumerator for the caller to step, as with Unity coroutines.
 */
using System;
using System.Linq;
using DORNEMEX.Game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NMGIEngineCore;

namespace DORNEMEX.GameState
{
	/// <summary>
	/// Bundles the collaborators passed to ICareerPlayerStateController.LoadExtraData; because this
	/// is a struct, any field left unset is null, and data is typed as object, so the loader
	/// decides how to read it.
	/// </summary>
	public struct CPS_ExtraDataParams
	{
		public object data;
		public DORNEMEX.Game.HotSeatScheduler hot_seat_scheduler;
		public DORNEMEX.Game.TeamManager team_manager;
		public IncentiveFactory incentive_factory;
		public IIncentiveList incentive_list;
		public SponsorManager sponsor_manager;
		public LeagueBundle<Game.TeamFacility> team_facility_bundle;
	}

	/// <summary>
	/// Drives and edits the player's career record: the Notify methods mark career milestones, and
	/// the rest set and read hot seat, team, incentive, money, sponsor and name state, much of it
	/// keyed by league.
	/// </summary>
	public interface ICareerPlayerStateController
	{
		void NotifyPrepareSeason();
		void NotifyCommitRaceResults(DORNEMEX.Game.RaceResultsHandler race_results, LeagueType league);
		void NotifyReadyToRace();
		void NotifyStartNewSeason();
		void NotifyStartPostSeason();

		List<TeamId> GetHotSeatExcludeTeams();
		void ResetHotSeatExcludeTeams();
		void SetLeagueRank(int rank, LeagueType league);
		int GetLeagueRank(LeagueType league);
		void SetHotSeatRank(int rank);
		int GetHotSeatRank();
		IHotSeat GetHotSeat();
		/// <summary>
		/// Reports the hot seat outcome together with the event it belonged to and the finishing
		/// position reached.
		/// </summary>
		void CompleteHotSeat(bool success, EventId event_id, int finish_pos);
		void ClearRecentlyCompletedGoals();
		void SetScheduledHotSeat(IHotSeat hot_seat);
		bool HasHotSeat();
		HotSeatDisplay GetScheduledHotSeat();
		void ActivateHotSeat();

		/// <summary>
		/// Joining takes the car appearance to use next season along with the team, while leaving
		/// needs only the team id.
		/// </summary>
		void JoinTeam(TeamDisplay team, CarAppearanceId next_season_car);
		void LeaveTeam(TeamId team_id);

    /// <summary>
    /// Team picks are held in per-league slots, and slot_idx selects which slot SetTeamPick fills
    /// or RemoveTeamPickSlot removes.
    /// </summary>
    void AddTeamPickSlot(LeagueType league);
    List<TeamId> GetTeamPicks(LeagueType league);
    void SetTeamPick(LeagueType league, TeamId team_id, int slot_idx);
    void RemoveTeamPickSlot(LeagueType league, int slot_idx);

    TeamId GetSpecialInviteTeam(LeagueType league);
		void SetSpecialInviteTeam(LeagueType league, TeamId team_id);

		void SetPlayerOwnedTeamForLeague(PlayerOwnedTeam team, LeagueType league);
		void ActivatePlayerOwnedTeamForLeague(LeagueType league);
		PlayerOwnedTeam GetPlayerOwnedTeamForLeague(LeagueType league);

		/// <summary>
		/// Money changes only through separate add and remove calls, each taking an amount; there
		/// is no direct setter.
		/// </summary>
		void AddMoney(int money);
		void RemoveMoney(int money);
		void AddFans(int fans);

		/// <summary>
		/// Offers are stored per league, while GetIncentive and CompleteIncentive act on the
		/// league's incentive itself rather than on the offer.
		/// </summary>
		void SetIncentiveOffer(IncentiveOffer incentive_offer, LeagueType league);
		IncentiveOffer GetIncentiveOffer(LeagueType league);
		Incentive GetIncentive(LeagueType league);
		void CompleteIncentive(LeagueType league);
		List<TeamId> GetUnlockedHotSeatTeamIds();
		bool IsIntroSeason();
		/// <summary>
		/// Unlike the other setters, this returns a bool, so callers can tell when a load did not
		/// succeed.
		/// </summary>
		bool LoadExtraData(CPS_ExtraDataParams p);
		CarAppearanceId GetNextSeasonCar(LeagueType league);

		void SetSponsorName(LeagueType league, string sponsor_name);
		string GetSponsorName(LeagueType league);

		void SetCharacterFirstName(string first_name);
		string GetCharacterFirstName();
		void SetCharacterLastName(string last_name);
		string GetCharacterLastName();

		void SetIntroLeague(LeagueType league);
		LeagueType GetIntroLeague();
	}

	/// <summary>
	/// Gives the career queries that player-facing screens read, such as money, fans, momentum,
	/// joined teams, goal positions and the active hot seat, plus a few actions: practice payout,
	/// incentive acceptance and team appearance.
	/// </summary>
	public interface ICareerPlayerState
	{
		CarAppearanceId GetNextEventAppearance();

		Sprite GetPlayerPic();
		bool PlayerIsInLeague(LeagueType league);
		bool PlayerIsInHotSeatLeague();
		LeagueType GetHotSeatLeague();
		int GetPlayerRank(LeagueType league);


		int GetMoney();
		int GetLifetimeEarnings();
		int CalculateMoneySum(int value_a, int value_b);

		/// <summary>
		/// The practice payout can be awarded or cancelled, and its amount is available through a
		/// separate calculation call and a getter.
		/// </summary>
		void AwardPracticePayout();
		void CancelPracticePayout();
		int CalcPracticeAwardPayout();
		int GetPracticeAwardMoney();

		int GetFans();
		bool HasMomentum();
		bool JustGainedMomentum();

		List<ITeamDisplay> GetJoinedTeams();
		ITeamDisplay GetJoinedTeamByLeague(LeagueType league_type);
		ITeamDisplay GetJoinedTeamByLeagueInRecentSeason(LeagueType league_type);
    CarAppearanceId GetPlayerTeamAppearance(LeagueType league_type);
		void SetPlayerTeamAppearance(LeagueType league_type, CarAppearanceId car_appearance_id);

		IncentiveDisplay GetCurrentIncentive(LeagueType league);
		void AcceptIncentiveContract(IncentiveId incentive_id, LeagueType league);

		int GetGoalPos(LeagueType league);
		int GetPracticeQualifyGoalPos(LeagueType league);
		HotSeatDisplay GetActiveHotSeat();

		float GetRecentPosUpRaceTimeDelta();
		float GetRecentPosDownRaceTimeDelta();

	}

	/// <summary>
	/// Reasons passed to INetGameModel.Disconnect and GracefullyDisconnect; UserRequest is 0 and
	/// therefore the default value.
	/// </summary>
	public enum DisconnectReason
	{
		UserRequest,
		HorrificSynchronization,
		GameIsSuspended,
		PlayerInactivity,
		PlayerDrivingBackwards,
		ReceivedError
	}

#region Career

	/// <summary>
	/// Career stage markers; DEACTIVATED is 0, so a fresh or default value reads as deactivated.
	/// </summary>
	public enum CareerProgressState
	{
		DEACTIVATED,
		PRE_CAREER,
		PRE_SEASON,
		READY_TO_RACE,
		POST_RACE,
		POST_EVENT,
		PRE_EVENT,
		POST_SEASON,
		POST_CAREER,
		RETIRED
	}

	public enum CareerTrackUpgradeType
	{
		SHORT,
		SPEEDWAY,
		SUPER_SPEEDWAY,
		ROAD,
		BANKED,
		FLAT
	}

	/// <summary>
	/// Inside this namespace, DayOfWeek means this enum and not System.DayOfWeek, because a type in
	/// the enclosing namespace wins over one brought in by using System. Here MONDAY is 0, whereas
	/// System.DayOfWeek starts at Sunday, so values must not be cast between the two.
	/// </summary>
	public enum DayOfWeek
	{
		MONDAY,
		TUESDAY,
		WEDNESDAY,
		THURSDAY,
		FRIDAY,
		SATURDAY,
		SUNDAY,

		/// <summary>
		/// A sentinel equal to the day count, 7; any new entry would have to go before it.
		/// </summary>
		LENGTH
	}

	/// <summary>
	/// One entry of the list GetNextWeeksSchedule returns; todaysEvent and leagueLogo are
	/// references and are null in a default value.
	/// </summary>
	public struct CalendarDay
	{
		public DayOfWeek dayOfWeek;
		public IEventInfo todaysEvent;
		public LeagueType eventsLeague;
		public Sprite leagueLogo;
		public bool isHotSeat;
	}

	/// <summary>
	/// Chooses whether standings counted through an event include or exclude the final event.
	/// </summary>
	public enum GetStandingsInfoThroughEventOptions
	{
		EXCLUDE_FINAL_EVENT,
		INCLUDE_FINAL_EVENT
	}

	/// <summary>
	/// Selects between a hot seat offer and its result, which matches GetHotSeatOffer and
	/// GetHotSeatResult both returning HotSeatOfferDisplay.
	/// </summary>
	public enum HotSeatOfferType
	{
		HST_OFFER,
		HST_RESULT
	}

	/// <summary>
	/// Tracks driver anger from incidents: NotifyIncidentOccurred records an incident by its AI
	/// incident type, and IsParticipantStartingThisRaceMad answers per participant for the coming
	/// race.
	/// </summary>
	public interface IParticipantAngerCoordinator
	{
		bool IsParticipantStartingThisRaceMad(ParticipantId p);
		void NotifyIncidentOccurred(ParticipantId p, PhysType.AIIncidentType t);
	}

	/// <summary>
	/// Through its two base interfaces, an implementer of this central career contract also serves
	/// standings results and anger tracking, which IGameState can also hand out on their own.
	/// </summary>
	public interface ICareerProgress : IStandingsResultsHandler, IParticipantAngerCoordinator
	{
		CareerProgressState GetCurrentState();

		CareerSummary GetSummary();

		// true if the player has been activated / played at least 1 season
		bool IsCareerInProgress();

		/// <summary>
		/// These lookups take an explicit league, while GetCurrentSeasonProgress and its view-model
		/// siblings further down choose the league themselves.
		/// </summary>
		ISeasonProgress GetSeasonProgressByLeague(LeagueType league_type);

		ISeasonProgressViewModel GetSeasonProgressViewModelByLeague(
			LeagueType league_type);

		ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModelByLeague(
			LeagueType league_type);

		IHistoricSeasons GetHistoricSeasonsByLeague(LeagueType league);

		int GetHistoricParticipatedSeasonCountByLeague(LeagueType league);

		bool IsFirstFullSeason(LeagueType league);

		void SetCharacterName(string first_name, string last_name);

		bool IsPlayerDrivingCustomCar(LeagueType league);

		CarAppearanceId GetPlayerCarAppearance(LeagueType league);

		bool IsGarageSetupAvailable(LeagueType league);

		// This is the one that should be used most of the time, unless we
		// need to look up another league explicitly
		ISeasonProgress GetCurrentSeasonProgress();

		ISeasonProgressViewModel GetCurrentSeasonProgressViewModel();
		ISeasonProgressPlayerViewModel GetCurrentSeasonProgressPlayerViewModel();
		IUpgradeCollection GetUpgrades();

		PhysType.DraftBuddyConfiguration GetDraftBuddyConfiguration(PersonaId persona_id);

		LeagueType GetLeagueTypeForNextEvent();
		LeagueType GetLeagueTypeForPreviousEvent();
		LeagueType GetLeagueTypeForHighestJoinedTeam();

		bool ArePlayoffsActiveForAnySeason();
		CareerStatusPacket GetCareerStatusPacket();
		/// <summary>
		/// The returned enumerators do their work only as the caller steps them, for example as
		/// Unity coroutines; NotifyReadyToRace and SimRace are plain calls that finish before
		/// returning.
		/// </summary>
		IEnumerator NotifyEventComplete();
		void NotifyReadyToRace();
		IEnumerator NotifyStartNewSeason();
		IEnumerator NotifyPreSeasonComplete();
		void SimRace();

		bool IsPlayerInRace();
		DayOfWeek GetCurrentDay();
		int GetCurrentWeek();
		int GetCurrentSeasonCount();
		/// <summary>
		/// This overload is keyed by league; the parameterless form above gives a count without
		/// naming a series.
		/// </summary>
		int GetCurrentSeasonCount(LeagueType series);
		List<CalendarDay> GetNextWeeksSchedule();

		bool ShouldStartSeriesIntro(LeagueType league);
		bool ShouldTakeIntroPath();
		void NotifySeriesIntroStarted(LeagueType league);
		LeagueType GetIntroSeries();

		/// <summary>
		/// Each getter returns the display object for one result or offer screen.
		/// </summary>
		SimResultDisplay GetSimResult();
		HotSeatOfferDisplay GetHotSeatResult();
		IncentiveResultDisplay GetIncentiveResult();
		RaceResultDisplay GetRaceResultDisplay();
		OfferDisplay GetOffer();
		HotSeatOfferDisplay GetHotSeatOffer();
		IncentiveOfferDisplay GetIncentiveOffer();
		TeamInviteDisplay GetTeamInvite();

		bool JustMadeThePlayoffs();
		/// <summary>
		/// Takes the bracket size as a parameter, so one method covers every playoff cut size.
		/// </summary>
		bool JustMadeBracketX(int participant_count);

		List<TeamSlot> GetTeamSlots();
		List<TeamDisplay> GetAllTeams(LeagueType league_type);
		List<TeamStatusDisplay> GetAvailableTeams(LeagueType league_type);
		List<TeamStatusDisplay> GetAllTeamStatuses(LeagueType league_type);
		List<TeamContractDisplay> GetTeamContracts(LeagueType league);
		TeamDisplay GetTeamById(TeamId team_id);
		TeamDisplay GetTeamByEventId(EventId event_id);
		/// <summary>
		/// Joining names the persona the player replaces on the team and the car appearance for
		/// next season.
		/// </summary>
		void JoinTeam(TeamId team_id, PersonaId persona_to_replace, CarAppearanceId next_season_car);
		void LeaveTeam(TeamId team_id);

    List<ITeamDisplay> GetTeamPicks(LeagueType league);
    void SetTeamPick(LeagueType league, TeamId team_id, int slot_idx);
		bool HasNewTeamPick(LeagueType league);

    // The player gets at most 1 of these each league, that's why it
    // just returns 1 ITeamDisplay
		ITeamDisplay GetSpecialInviteTeam(LeagueType league);

		ICustomTeamLogoList GetCustomTeamLogoList();

		string[] GetCustomTeamNameList();

		bool CanPlayerOwnTeam();
		/// <summary>
		/// Starting a team needs a name, logo, league, chassis type, employee and sponsor, while
		/// ContinuePlayerOwnedTeam needs only the league and sponsor.
		/// </summary>
		void StartPlayerOwnedTeam(string team_name,
			CustomTeamLogoId team_logo_id,
			LeagueType league,
			TeamChassisType chassis_type,
			EmployeeId employee_id,
			SponsorId sponsor_id);
		void ContinuePlayerOwnedTeam(LeagueType league, SponsorId sponsor_id);
		ITeamDisplay GetPlayerOwnedTeam(LeagueType league);
		bool HasPlayerOwnedTeamInLeague(LeagueType league);
		int GetPlayerOwnedTeamCost(LeagueType league);

		int GetReputationScore();

		List<RelationDisplay> GetCurrentRelations();
		RelationDisplay GetCurrentRelation(PersonaId requested_driver);

		List<ResponseDisplay> GetRecentIncidentList();
		List<ResponseDisplay> GetRecentPleasantList();
		List<ResponseDisplay> GetRecentFriendsList();
		List<ResponseDisplay> GetRecentRivalsList();

		bool IsRival( PersonaId driver );
		bool IsFriend( PersonaId driver );

		int GetRecentIncidentCount();

		bool HadRecentIncidentofSeverity(PhysType.AIIncidentType severity);

		int GetRivalCountByAngerLevel(int anger_level, LeagueType league_type);
		int GetRivalCountAtAngerLevel(int anger_level, LeagueType league_type);
		int GetRivalCountByAngerLevelInAnyLeague(int anger_level);
		int GetFriendCountByFriendLevel(int friend_level, LeagueType league_type);
		int GetFriendCountAtFriendLevel(int friend_level, LeagueType league_type);
		int GetFriendCountByFriendLevelInAnyLeague(int friend_level);

		// Some relationship counting magic.
		// I generally want to know how many relationships I have at a
		// specific level (ie 4 rivals with max anger) or how many (ie
		// any relationship (friend OR rival)) are at that level (ie 3
		// of my relationships are max level - but are in different
		// leagues)
		int GetRelationshipCountAcrossAllLeaguesAtLevel(
			bool on_rival_side, int level);

		// If sender is NOT A VALID driver playing in this series, resend from series list.
		PersonaId ValidateGenericTweetSender(PersonaId sender,
			LeagueType series, List<PersonaId> exclusion_list);
		PhysType.AIIncidentType GetInteractionWith(PersonaId racer);
		void ImproveRelationship(PersonaId racer);
		/// <summary>
		/// WorsenRelationship takes an isMinor flag that ImproveRelationship lacks.
		/// </summary>
		void WorsenRelationship(PersonaId racer, bool isMinor);

		ICareerPlayerState GetCareerPlayerState();

		/// <summary>
		/// Activation needs the game data provider and a starting league, runs as an enumerator,
		/// and pairs with Deactivate and IsActivated.
		/// </summary>
		IEnumerator Activate(
			IGameDataProvider game_data_provider,
			LeagueType start_league);
		void Deactivate();
		bool IsActivated();

		IEnumerator SkipToPostSeason();
		void FakeRace();

    /// <summary>
    /// Career-wide totals; each one has an InLeague counterpart below that narrows the count to a
    /// single league.
    /// </summary>
    int CalcTotalWins();
    int CalcTotalChampionshipWins();
    int CalcTotalTop5s();
    int CalcTotalTop10s();
    int CalcTotalTop20s();
    int CalcTotalPoleQualifies();
    int CalcTotalLapsCompleted();
    int CalcTotalLapsLed();
    int CalcTotalRaces();

    int CalcTotalWinsInLeague(LeagueType league);
    int CalcTotalChampionshipWinsInLeague(LeagueType league);
    int CalcTotalTop5sInLeague(LeagueType league);
    int CalcTotalTop10sInLeague(LeagueType league);
    int CalcTotalTop20sInLeague(LeagueType league);
    int CalcTotalPoleQualifiesInLeague(LeagueType league);
    int CalcTotalLapsCompletedInLeague(LeagueType league);
    int CalcTotalLapsLedInLeague(LeagueType league);
    int CalcTotalRacesInLeague(LeagueType league);

		// Chassis
    int GetChassisCountMax();
    /// <summary>
    /// Many workshop calls take both a league and a bay_idx; GetPlayerBayIndex gives the player's
    /// bay for a league.
    /// </summary>
    int GetChassisCount(LeagueType league, int bay_idx);
    ChassisDisplay[] GetAllChassis(LeagueType league, int bay_idx);
		/// <summary>
		/// Takes the same inputs as GetAllChassis plus an event id that the result depends on.
		/// </summary>
		ChassisDisplay[] GetAllTrackAdjustedChassis(LeagueType league, int bay_idx,
			EventId event_id);
		void UpdateChassisForRace();
		void SetRaceChassis(LeagueType league, int bay_idx, TeamChassisType chassis_type);
    void AutoPickRaceChassis(LeagueType league, int bay_idx);
    TeamChassisType GetRaceChassis();
    ChassisDisplay[] GetAllPurchaseableChassis(LeagueType league, int bay_idx);
    ChassisDisplay[] GetAllInitialPurchaseableChassis(LeagueType league);

    // get preferred chassis_type
		TeamChassisType GetPreferredChassisType(LeagueType league, IEventInfo event_info);

		// get Tracks Sorted by PreferredChassisType.
		List<ITrackInfo> GetTracksByPreferredChassisType(LeagueType league, TeamChassisType chassis_type);

		// Warehouse.
    int GetBayCount(LeagueType league);
    int GetPlayerBayIndex(LeagueType league);
		FacilityDisplay GetFacility(LeagueType league);
		int GetFacilityUpgradeCost(LeagueType league);
		int GetInitialFacilityUgradeCost(LeagueType league); // 초기 비용
    /// <summary>
    /// An upgrade also names the chassis type to add to the bay.
    /// </summary>
    void UpgradeFacility(LeagueType league, int bay_idx, TeamChassisType chassis_to_add);

		// Departments.
    int GetDepartmentQualityMax(LeagueType league, int bay_idx, TeamDepartmentType department);
    DepartmentDisplay GetDepartment(LeagueType league, int bay_idx, TeamDepartmentType department_type);
    DepartmentDisplay[] GetAllDepartments(LeagueType league, int bay_idx);
    /// <summary>
    /// Levels are passed as a target level (upgrade_to_level, train_to_level) rather than a step
    /// count, both here and in the employee and pit crew training calls.
    /// </summary>
    void UpgradeDepartment(LeagueType league, int bay_idx, TeamDepartmentType department_type, int upgrade_to_level);
    /// <summary>
    /// Costs and quality caps also come as whole int tables per league.
    /// </summary>
    int[] GetUpgradeDepartmentCostTable(LeagueType league);
    int[] GetDepartmentQualityMaxTable(LeagueType league);

		// Work shop.
		BayWorkPlanDisplay GetCurrentBayWorkPlan(LeagueType league, int bay_idx);
    /// <summary>
    /// An employee is assigned to a chassis type and a department within a bay, and is unassigned
    /// by employee id alone.
    /// </summary>
    void AssignEmployee(LeagueType league, int bay_idx, TeamChassisType chassis_type, TeamDepartmentType department, EmployeeId employee_id);
    void UnassignEmployee(LeagueType league, int bay_idx, EmployeeId employee_id);
    /// <summary>
    /// WorkCanBeStarted, HasUndoneWork and HasDoneSomeWork let callers check a bay's work state
    /// around DoBayWork.
    /// </summary>
    void DoBayWork(LeagueType league, int bay_idx);
    bool WorkCanBeStarted(LeagueType league, int bay_idx);
		bool HasUndoneWork(LeagueType league, int bay_idx);
		bool HasDoneSomeWork(LeagueType league, int bay_idx);

		// Employee.
    int GetEmployeeCountMax(LeagueType league, int bay_idx);
    EmployeeDisplay[] GetAllEmployees(LeagueType league, int bay_idx);
    AssignableEmployee[] GetAssignableEmployees(LeagueType league, int bay_idx, TeamDepartmentType department_type);
    HireableEmployee[] GetAllEmployeesToHire(LeagueType league, int bay_idx);
    HireableEmployee[] GetInitialEmployeesToHire(LeagueType league); // disregard bay index
    void HireEmployee(LeagueType league, int bay_idx, EmployeeId employee_id);
    void TrainEmployee(LeagueType league, int bay_idx, EmployeeId employee_id, TeamDepartmentType department_type, int train_to_level);
    int GetEmployeeTrainingCost(LeagueType league, int bay_idx, EmployeeId employee_id, TeamDepartmentType department_type, int train_to_level);

		// Pitcrew.
		PitCrewDisplay GetPitCrew(LeagueType league, int bay_idx);
    void TrainPitCrew(LeagueType league, int bay_idx, PitCrewSkillType skill_type, int train_to_level);
    int GetPitCrewTrainingCost(LeagueType league, int bay_idx, PitCrewSkillType skill_type, int train_to_level);
		/// <summary>
		/// Takes the speed and accuracy levels directly rather than a bay index.
		/// </summary>
		PitCrewHelper.TimeRange GetPitCrew4TireTimeRange(LeagueType league, int speed_level, int accuracy_level);

    // Sponsors.
    List<SponsorStatusDisplay> GetAllSponsors(LeagueType league);
    List<SponsorDisplay> GetAvailableSponsors(LeagueType league);
		SponsorStatusDisplay GetSponsor(LeagueType league);

		List<TweetDisplayInfo> GetTweets();
		List<TweetDisplayInfo> GetMentorMessages();
		List<CareerNewsDisplayInfo> GetCareerNews();
		List<TweetDisplayInfo> GetAgentMessages();

		/// <summary>
		/// Tweets are addressed by an int id here, while NotifyTweetViewed takes the whole display
		/// info.
		/// </summary>
		bool CheckForVideo(int tweet_id);
		void NotifyTweetViewed(TweetDisplayInfo tweet);
		void NotifyNewsViewed(CareerNewsDisplayInfo news_message);
		IPersona GetTweetDisplayOverridePersona(int tweet_id);
		/// <summary>
		/// The LeagueBundle holds a PostSeasonStatus per league, and SetPostSeasonStatusPlan takes
		/// a matching bundle of bools.
		/// </summary>
		LeagueBundle<PostSeasonStatus> GetAllPostSeasonStatus();
		PostSeasonStatus GetCurrentPostSeasonPlannedStatus();

		PostSeasonStatus GetPostSeasonStatus(LeagueType league);
		void SetPostSeasonStatusPlan(LeagueBundle<bool> plan);
		void AcceptPaintJob(LeagueType league);
		void NotifyPostSeasonWorkDone(LeagueType league);
		void NotifyPostSeasonTrainingDone(LeagueType league);

		// FTUE
		bool AreSeriesAvailableToRace();

		IEnumerator UpdatePlayerCarNumForSeries();
		bool ShouldShowTutorial(TutorialType tutorial_type);
		void NotifyTutorialShown(TutorialType tutorial_type);

		// save data.
    object GetSaveData();
    bool NotifyLoad(object data);
	}

	/// <summary>
	/// Stores preferred driver info keyed by league and player index.
	/// </summary>
	public interface IPreferredDriverSaveData
	{
		PreferredDriverInfo Get(LeagueType lt, int player_idx);
		void Set(LeagueType lt, int player_idx, PreferredDriverInfo di);
	}

	/// <summary>
	/// Fan count with add-only updates and its own save and load pair.
	/// </summary>
	public interface IFansTracker
	{
    int GetFanCount();
    void AddFans(int amt);

    // save data.
    object GetSaveData();
    bool NotifyLoad(object data);
	}
#endregion // end career

#region Error States

	/// <summary>
	/// Implementers must also supply Equals(INetError) from IEquatable; the two bool queries tell
	/// the UI whether to return to the main menu or to retry logging in.
	/// </summary>
	public interface INetError : IEquatable<INetError>
	{
		NetErrorType Type();
		string Message();

		bool UserShouldGetBouncedToMainMenu();
		bool UserShouldTryLoggingInAgain();
	}
#endregion // Error States

	public interface IRaceResultsSupplier
	{
		ISPParticipantRaceResults[] GenerateRaceResults(ISeasonProgress season_progress, List<CarEntry> car_entries);
	}

	/// <summary>
	/// Paged lobby listing: IncrementPage, DecrementPage and GetPage move through the pages,
	/// HasMorePages checks for more, and the Refresh enumerators reload the list, the filtered one
	/// applying the given predicate to each lobby.
	/// </summary>
	public interface INetGameBrowser
	{
		IList<INetLobby> GetList();
		INetLobby GetProLobby();
		void IncrementPage();
		void DecrementPage();
		int GetPage();
		bool HasMorePages();

		IEnumerator RefreshList( bool is_kiosk_mode );
		IEnumerator RefreshFilteredList(Predicate<INetLobby> l, bool is_kiosk_mode );
	}

	/// <summary>
	/// A read-only description of one network lobby, covering the host, race rules, session state,
	/// player counts and platform ids.
	/// </summary>
	public interface INetLobby
	{
		DORNEMEX.NG.NetGameId id { get; }

    // merely debug information
    string debug_name { get; }

    string masterName { get; }
    bool masterIsVerified { get; }
    LeagueType league { get; }
    string drivingBackwardsRule { get; }
    TrackSettingsConfig.RaceLengthType raceLength { get; }
    TrackSettingsConfig.WearFactorType wearFactor{ get; }
    PhysType.DraftInfluenceFactor draftInfluence{ get; }
    TrackSettingsConfig.FlagSettingsType flagSetting{ get; }
    int numLaps { get; }
    PhysType.StageConfiguration stageCfg { get; }
    EventId eventId { get; }
    EventSetId eventSetId { get; }
    string lobbyTimeoutString { get; }
    string friendlyStatus { get; }
    DORNEMEX.NG.NetGameSessionState status{ get; }
    DORNEMEX.NG.NetGameSessionType sessionType{ get; }
    int curPlayers { get; }
    int maxPlayers { get; }
    bool sessionIsPrivate { get; }
    bool forceSimPhysics { get; }
    bool allowCustomSetups { get; }
    TrackSettingsConfig.DamageSettings damageMode { get; }
    string platformSessionId { get; }
    string platformCorrelationId { get; }
    bool enableChat { get; }
    bool enableAI { get; }
    string roundId { get; }
    TournamentClass tournamentClass{ get; }
    string friendlyTrackName { get; }
    GameYearManager.GameYear gameYear { get; }
    string purpose { get; }
    int liveDataInterval { get; }
    bool isProMode { get; }
    int minimumUsersForScoring { get; }
	}

	/// <summary>
	/// The network model: Browser and Connection hand out the lobby list and the current session,
	/// and the error methods below work as a pending-error queue.
	/// </summary>
	public interface INetGameModel
	{
		IEnumerator Init();
		void Dispose();
		IEnumerator TestAuthentication();

		INetGameBrowser Browser();
		INetGameConnection Connection();

		/// <summary>
		/// A generic enumerator's Current is typed, here as INetLobby, and likewise as the web
		/// response types in the queries below.
		/// </summary>
		IEnumerator<INetLobby> GetAnyLobbyInfo(
			DORNEMEX.NG.NetGameId id);
		IEnumerator JoinLobby(DORNEMEX.NG.NetGameId id,
			bool enable_chat);
		IEnumerator CreateAndJoinLobby(NGMSessionCreateParams p);

		// Save out info about this game
		bool CacheRaceInfo();
		// Clear previously cached info about a game
		void ClearRaceInfoCache();
		// The currently cached race info
		INetLobby GetCachedGameInfo();

		List<CarEntry> GetCarList();
		int GetCarsCount();
		IPersonaList GetPersonaList();

		// this is totally clear. nothing outstanding.
		void Disconnect(DisconnectReason r);
		// graceful disconnect.
		IEnumerator GracefullyDisconnect(DisconnectReason r);
		// there's an unconsumed and pending error.
		bool HasError();
		// the error. don't pop it off.
		INetError PeekError();
		// pop the error off.
		void ConsumeError();
		// Acknowledge that an error has been shown to the user (and that it is ok to get back to menu)
		void NotifyErrorDialogHasBeenShown();

		// super dangerous consume the invitation. this is actually on NetGameServices.
		IEnumerator ConsumeInvitation( string invitation_id );

		IEnumerator<WebAPI.Responses.StatsResponse> GetStats();

		IEnumerator<WebAPI.Responses.LeaderboardQueryResponse> LeaderboardQuery(
			string lb_name, LeaderboardHelper.Kind kind, int start_at, int count);

		/// <summary>
		/// Returns nothing, unlike the enumerator-based queries above, so callers get no result
		/// back from the submission.
		/// </summary>
		void SubmitLeaderboardData( TrackId track_id,
		                           LeagueType league,
		                           LeaderboardHelper.DrivingAidsMode driving_aids,
		                           float best_laptime, bool is_win );

		/// <summary>
		/// Custom car appearances are loaded per league and released with
		/// UnloadCustomCarAppearances, and GetCarAppearance looks one up by id.
		/// </summary>
		IEnumerator LoadCustomCarAppearances(LeagueType league);

		ICarAppearance GetCarAppearance(CarAppearanceId id);

		void UnloadCustomCarAppearances();


		/// <summary>
		/// String here is the same type as string.
		/// </summary>
		String GetTournamentIdForLeague(LeagueType league);
		String[] GetAllTournamentIds();

		IEnumerator<WebAPI.Responses.TRNEventInfoResponse> GetTournamentEventInfo(string tournament_id);
		IEnumerator<WebAPI.Responses.TRNHistory> GetTournamentHistory(string tournament_id);

		bool IsWebServiceRunning();
		bool DoesPlatformSupportChat();
	}

	public interface INetGameConnection
	{
		IList<INetUser> GetUsers();
		int GetUsersCount();
		INetLobby GetInfo();

		IEnumerator ProduceFriendInviteDialog();
		IEnumerator InviteABunchOfPeople(string[] platformUserIds);

		/// <summary>
		/// Maps a car index to a multiplayer index, the same kind of index each INetUser exposes as
		/// mpIdx.
		/// </summary>
		int GetMPIdxForCar(int car_idx);
		int GetLat2Way();

		void ConfigureSession(NGMSessionConfigureParams eid);
		void KickUser(INetUser u);

		LobbyTimerPermission GetLobbyTimerPermission();
		void PauseLobbyTimer();
		void UnpauseLobbyTimer();

		void SubmitLapTime(float laptime, int clean_driver_rating);
		void SubmitRaceTime(float race_time, int laps_down, int finish_place);
		IEnumerator SetRollingPoints(int points);

		IEnumerator AffirmKioskParticipation(string round_id);

		void NotifyEnteredLobby();

		bool CanSpectate();
		void NotifyIntentToSpectate();

		bool IsTimeToGoToTrack();

		void NotifyLoadingIsComplete(float ghostcar_time);

		/// <summary>
		/// Returned as uint, so the wait can never be negative.
		/// </summary>
		uint GetMillisecondsUntilRaceStart();

		void NotifyRaceStart();

		void StartFeedingLiveData();

		void NotifySYFStart();
		uint GetMillisecondsUntilSYF();
		void NotifySYFComplete();

		void NotifyLocalUsersStartedRace();
		void NotifyLocalUsersFinishedRace();

		bool IsTimeToReturnToLobbyAfterRace();

		void NotifyReturningToLobby();

		IPersona GetAIPersona(int i);
	}

	public interface INetUser
	{
		bool valid { get; }
		bool isLocalUser{ get; }
		bool isMasterUser { get; }
		bool isVerifiedUser { get; }

		PersonaId basePersonaId { get; }
		ParticipantId participantId { get; }
		string name { get; }
		string bestLapTimeString { get; }

		string platformUserId { get; }

		int mpIdx { get; }

		string jingleId { get; }
		int rollingPoints { get; }
		DORNEMEX.NG.TournamentBadge badge { get; }
	}

	/// this is the container where everything is stored.
	public interface IGameState
	{
		/// <summary>
		/// The policy is a struct, so the caller gets a copy, and changing that copy leaves the
		/// game state's policy unchanged.
		/// </summary>
		GameStatePolicy GetGameStatePolicy();
		ISelectedDrivers GetSelectedDrivers();
		ISelectedEventMemory GetSelectedEventMemory();
		IScenarioManager GetScenarioManager();
		ISeasonProgress GetSeasonProgress();
		IStandingsResultsHandler GetStandingsResultsHandler();
		ISeasonProgressViewModel GetSeasonProgressViewModel();
		ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModel();

		ICareerProgress GetCareerProgress();
		PhysType.DraftBuddyConfiguration GetDraftBuddyConfiguration(PersonaId persona_id);
		IParticipantAngerCoordinator GetParticipantAngerCoordinator();
		IHistoricSeasons GetHistoricSeasons();
		IFansTracker GetFans();
		IUpgradeCollection GetUpgrades();
		ISpeedRatingRetriever GetSpeedRatingRetriever();
		GarageSetupWarehouse GetGarageSetupWarehouse();
		IStageResultHandler GetStageResultHandler();

		INetGameModel GetNetGameModel();

		IGameDataProvider GetGameDataProvider();

		TrackSettings.Data GetTrackSettingsData();
		ISettingsOverrider GetSettingsOverrider();

		IChampionship GetChampionship();
		IQuickRace GetQuickRace();
		IRollingSeasonTracker GetRollingSeasonTracker();

		List<CarEntry> MakeCarList();
		void OnLeagueChanged();
		string GetAnalyticsName();
	}

	// Settings that depend on the GameState
	public struct GameStatePolicy
	{
		/// <summary>
		/// In a default GameStatePolicy every bool is false, so each mode has to switch on every
		/// behaviour it wants.
		/// </summary>
		public bool shouldAdjustSpeedRatingBasedOnUpgrades;

		public bool canRecordFirstTrackRating;

		//
		// Play the intro movie at the start of every race.
		//
		public bool shouldPlayRaceIntroMovie;

		//
		// Save the results of the race to the game state.
		//
		public bool shouldSaveRaceResults;

		//
		// Use the default loading screen (without a carousel.)
		//
		public bool shouldUseDefaultLoadingScreen;

		//
		// Allow stage qualifying.
		//
		public bool shouldAllowStageQualifying;

		//
		// Play the intro before races.
		//
		public bool shouldPlayRaceIntro;

		public bool allowRaceStories;

		public bool shouldPlayRaceNarrationIntro;

		public bool useCustomNamePlate;

		/// <summary>
		/// When left unset, this holds the zero value of its enum.
		/// </summary>
		public Settings.PQRSetting pqrSetting;
	}
}
