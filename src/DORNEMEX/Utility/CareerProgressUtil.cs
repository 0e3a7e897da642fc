using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using DORNEMEX.CarManager;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.Utility;


namespace DORNEMEX.Utility
{
	/// <summary>
	/// A collection of purely static Career Progress utility functions.
	/// If your method has to do a lot with CareerProgress or GameState it should go here.
	///
	/// If your method has to do with the Events namespace it shouldn't go here.
	///
	/// NOTE that this is not a dumping ground.
	/// Only put things in this file that need access to classes in the GameState namespace,
	/// and certainly should not be in an existing implementation of a GameState-space class.
	/// </summary>
	public static class CareerProgressUtil
	{
		/// <summary>
		/// Wait for the coroutine with GameObject.StartCoroutine, not with return DORNEMEX.CareerProgressUtil.UpdatePaintJob(),
		/// so the caller can be inactive during the call.
		///
		/// Updates the paint job of the player's car.
		/// If the paint job is for a different car than was already there, the car is replaced.
		/// After completion, the paint job will be shown even if the car is under the ground selling tires.
		/// </summary>
		/// <param name="league">The player's current league.</param>
		/// <param name="show_car">If true, use the player's paint job. If false, use the default career appearance.</param>
		static public IEnumerator UpdatePaintJob(LeagueType league, bool show_car)
		{
			ICareerProgress cp = get_career_progress();
			// Falls back to CAREER_ID when the career is inactive, no appearance is set, or
			// show_car is false.
			CarAppearanceId car_appearance_id = cp.IsActivated() ? cp.GetPlayerCarAppearance(league) : null;
			if (car_appearance_id == null || !show_car)
				car_appearance_id = CarAppearanceId.CAREER_ID;

			// An appearance already loaded for a different league is unloaded and loaded again.
			// One already loaded for this league is left alone, with no fade or camera change.
			bool should_unload_car_appearance = CarAppearanceManager.IsCarAppearanceLoaded(car_appearance_id)
				&& CarAppearanceManager.GetCarAppearance(car_appearance_id).league != league;

			bool should_load_car_appearance = !CarAppearanceManager.IsCarAppearanceLoaded(car_appearance_id) || should_unload_car_appearance;
			if (should_load_car_appearance)
			{
				// The camera fades and the car goes underground for the whole load; both are
				// undone only after SetCarAppearance completes.
				UICar.FadeCareerCarCamera(true);
				UICar.PutCarUnderground();

				if (should_unload_car_appearance)
					CarAppearanceManager.UnloadCarAppearance(car_appearance_id);
			
				yield return CarAppearanceManager.LoadCarAppearance(car_appearance_id, false);
				yield return UICar.SetCarAppearance(car_appearance_id);
				UICar.PutCarAboveground();
				UICar.FadeCareerCarCamera(false);
			}
		}

		public static void LogReportPostSeasonStatusPlan(LeagueBundle<bool> bundle)
		{
		}
		
		public static void LogReportPostSeasonStatus(LeagueBundle<PostSeasonStatus> pss_bundle)
		{
			if (null == pss_bundle || null == pss_bundle.cup)
				return;
		}

		/// <summary>
		/// True when the persona that owns this appearance has more than one appearance.
		/// </summary>
		public static bool CarAppearanceHasMultiplePaintJobs( CarAppearanceId car_appearance_id )
		{
			PersonaId persona_id = CarAppearanceManager.GetPersonaForCarAppearance( car_appearance_id );

			var caids = CarAppearanceManager.GetCarAppearancesForPersona ( persona_id );

			return caids.Count > 1;
		}

		public static string GetCarModelDisplayName( CarManager.CarModel car_model )
		{
			return CarManagerHelper.GetCarModelDisplayName ( car_model );
		}


		public static Sprite GetCarModelLogo( CarManager.CarModel car_model )
		{
			// Models other than these three have no logo and return null.
			switch(car_model)
			{
			case CarManager.CarModel.CHEVY:
				return MachStyleSupplier.manufacturerLogoChevy;
			case CarManager.CarModel.TOYOTA:
				return MachStyleSupplier.manufacturerLogoToyota;
			case CarManager.CarModel.FORD:
				return MachStyleSupplier.manufacturerLogoFord;
			default:
				return null;
			}
		}

		/// <summary>
		/// Sum of the team price, the initial facility upgrade and the hire cost of the first
		/// initial employee only. For example, 1000 + 200 + 50 = 1250. An empty employee list
		/// throws on index 0.
		/// </summary>
		public static int CalculateNewTeamCost ( LeagueType series )
		{
			ICareerProgress temp_cp = get_career_progress();
			int cost = temp_cp.GetPlayerOwnedTeamCost(series);

			cost += temp_cp.GetInitialFacilityUgradeCost(series);

			cost += temp_cp.GetInitialEmployeesToHire(series)[0].hireCost;

			return cost;
		}

		public static bool AllTeamsViewIsAvailable(LeagueType desired_series)
		{
			ICareerProgress cp = get_career_progress();
			ICareerPlayerState temp_cps = cp.GetCareerPlayerState();
			List<TeamStatusDisplay> temp_list;

			// In the player's hot-seat league only available teams count; in any other league all
			// team statuses do.
			if (temp_cps.PlayerIsInHotSeatLeague() && temp_cps.GetHotSeatLeague() == desired_series)
				temp_list = cp.GetAvailableTeams(desired_series);
			else
				temp_list = cp.GetAllTeamStatuses(desired_series);

			return temp_list.Count > 0;
		}
		
		public static LeagueType GetNextValidRelationshipSeries(LeagueType start_series)
		{
			return get_next_valid_relationship_series(start_series, 0); // 0 is the first iteration of this method
		}
		
		/// <summary>
		/// Returns the next relationship series considering alignment with the rival of the series.
		/// </summary>
		/// <param name="series">Series to validate</param>
		/// <param name="iteration_count">Iteration count (should be most 1 or 2)</param>
		/// <returns>The validated LeagueType</returns>
		private static LeagueType get_next_valid_relationship_series(LeagueType series, int iteration_count)
		{
			// Series are walked in the cycle CUP→DIRT→TRUCK→XFINITY→CUP. With four leagues, the
			// start series itself is checked last, on iteration 3. Iteration 4 returns MAX.
			if (iteration_count >= (int)LeagueType.MAX)
				return LeagueType.MAX; // every series has been checked

			switch (series)
			{
				case LeagueType.CUP:
					return validate_relationship_series(LeagueType.DIRT, iteration_count);
				case LeagueType.XFINITY:
					return validate_relationship_series(LeagueType.CUP, iteration_count);
				case LeagueType.TRUCK:
					return validate_relationship_series(LeagueType.XFINITY, iteration_count);
				case LeagueType.DIRT:
					return validate_relationship_series(LeagueType.TRUCK, iteration_count);
				default:
					return LeagueType.MAX; // invalid
			}
		}

		/// <summary>
		/// Validates the series to make sure that it is a valid series to use while scheduling relationship activities</summary>
		/// <param name="series">Series to validate</param>
		/// <returns>The validated LeagueType</returns>
		public static LeagueType ValidateRelationshipSeries(LeagueType series)
		{
			// Unlike GetNextValidRelationshipSeries, the given series is checked first before
			// moving on.
			return validate_relationship_series(series, 0);
		}

		/// <summary>
		/// Returns the validated series.  Should perform the following checks.
		/// <para>1. If player is in the league than the series is valid</para>
		/// <para>2. If the series contains a rival than it is valid</para>
		/// <para>3. If no rivals exist, we should use a league the player is a part of for the relationship activity</para>
		/// </summary>
		/// <param name="series">Series to validate</param>
		/// <param name="iteration_count">Iteration count (should be most 1 or 2)</param>
		/// <returns>The validated LeagueType</returns>
		private static LeagueType validate_relationship_series(LeagueType series, int iteration_count)
		{
			ICareerProgress cp = get_career_progress();

			ICareerPlayerState temp_cps = cp.GetCareerPlayerState();
			// FIRST: if the player is in the series, it is valid
			if (temp_cps.GetJoinedTeamByLeague(series) != null)
				return series;

			// THEN: the series is valid if any non-player participant has a relation with the player
			List<ISPParticipantSeasonInfo> participants = new List<ISPParticipantSeasonInfo>(cp.GetSeasonProgressByLeague(series).GetAllParticipantSeasonInfo());
			for (int i = 0; i < participants.Count; ++i)
			{
				PersonaId pId = participants[i].personaId;
				// The player's own persona is skipped. Any non-zero score, positive or negative,
				// makes the series valid.
				if (PersonaId.IsPlayerPersonaId(pId) == false) // not player
				{
					RelationDisplay ri = cp.GetCurrentRelation(pId);
					if (ri.score != 0)
						return series;
				}
			}

			return get_next_valid_relationship_series(series, iteration_count + 1);
		}
		
		// Checks to see if there is any work that is undone in the given WorkPlanDisplay array.
		public static bool UndoneWorkExists(List<ChassisWorkPlanDisplay> work_plans)
		{
			for (int i = 0; i < work_plans.Count; ++i)
			{
				EmployeeDisplay ed = work_plans[i].aerodynamicsWorker;
				if (ed != null && !ed.workComplete)
					return true;

				ed = work_plans[i].engineWorker;
				
				if (ed != null && !ed.workComplete)
					return true;
					
				ed = work_plans[i].suspensionWorker;
				
				if (ed != null && !ed.workComplete)
					return true;
			}
			return false;
		}
		public static bool UndoneWorkExists(ChassisWorkPlanDisplay[] work_plan_array)
		{
			return UndoneWorkExists( new List<ChassisWorkPlanDisplay>(work_plan_array) );
		}
		
		/// <summary>
		/// Returns the next valid Player Owned LeagueType or invalid LeagueType if it doesn't exist.
		/// Search order: CUP then DIRT then TRUCK then Xfinity</summary>
		/// <param name="start_series">Starting series, if valid, it will be returned</param>
		/// <returns>The validated LeagueType</returns>
		public static LeagueType GetNextValidOwnerSeries(LeagueType start_series)
		{
			
			// CHOOSING how I want to get the next series to guarantee no backtracking
			LeagueType series = get_next_valid_series(start_series, false, 0); // not including hotSeat and 0 is the first iteration
			// get_next_valid_series without the hot seat returns only leagues with a joined team,
			// so GetJoinedTeamByLeague is non-null inside the loop. The loop exits on reaching
			// start_series or MAX, or returns MAX on coming back to the first series found, and
			// each step restarts the iteration count at 0.
			LeagueType first_series = series;
			while (series != start_series && series != LeagueType.MAX)
			{
				if (get_career_player_progress().GetJoinedTeamByLeague(series).isPlayerOwned)
					return series;
				else
					series = get_next_valid_series(series, false, 0);
				if (series == first_series)
					return LeagueType.MAX;
			}
			// if series isn't found... return series which equals start_series
			return series;
		}

		/// <summary>
		/// Returns the validated series, which will be determined by the Player's Team.
		/// <para> </para>
		/// NOTE: if the player doesn't have a team in any League, A presumption is made that it's for an event. 
		/// So, the next valid LeagueType Will become NONE
		/// <para>Search order: NONE then CUP then DIRT then </para>TRUCK then Xfinity NONE</summary>
		/// <param name="series">Series to start with (Validation is done from here)</param>
		/// <param name="includeHotSeat">If true, the Hot Seat will be the first validation (if player is in hot seat)</param>
		/// <returns>The validated LeagueType</returns>
		public static LeagueType GetNextValidSeries(LeagueType series, bool includeHotSeat = false)
		{
			return get_next_valid_series(series, includeHotSeat, 0);
		}

		private static LeagueType get_next_valid_series(LeagueType series, bool includeHotSeat, int iteration_count)
		{
			if (iteration_count >= (int)LeagueType.MAX)
				return LeagueType.MAX; // every series has been checked

			// Same cycle as the relationship search: CUP→DIRT→TRUCK→XFINITY. After four failed
			// checks, MAX is returned.
			switch (series)
			{
				case LeagueType.CUP:
					return validate_series(LeagueType.DIRT, includeHotSeat, iteration_count);
				case LeagueType.XFINITY:
					return validate_series(LeagueType.CUP, includeHotSeat, iteration_count);
				case LeagueType.TRUCK:
					return validate_series(LeagueType.XFINITY, includeHotSeat, iteration_count);
				case LeagueType.DIRT:
					return validate_series(LeagueType.TRUCK, includeHotSeat, iteration_count);
				default:
					return LeagueType.MAX; // invalid
			}
		}

		/// <summary>
		/// Validates the series and returns the same series unless the player's team isn't in the series.
		/// <para>NOTE: if the player doesn't have a team in any League, then this is a Career Player Profile activity and NONE is valid
		/// If NONE is not desired then use GetNextValidOwnerSeries()</para></summary>
		/// <param name="series">Series to validate</param>
		/// <param name="includeHotSeat">If true, the Hot Seat will be the first validation (if player is in hot seat)</param>
		/// <returns>The validated LeagueType</returns>
		public static LeagueType ValidateSeries(LeagueType series, bool includeHotSeat = false)
		{
			return validate_series(series, includeHotSeat, 0);
		}

		private static LeagueType validate_series(LeagueType series, bool includeHotSeat, int iteration_count)
		{
			ICareerPlayerState temp_cps = get_career_progress().GetCareerPlayerState();
			bool is_player_series = temp_cps.GetJoinedTeamByLeague(series) != null;

			// The hot-seat league counts as the player's series only when includeHotSeat is set.
			if (includeHotSeat)
				is_player_series = is_player_series || (temp_cps.PlayerIsInHotSeatLeague() && temp_cps.GetHotSeatLeague() == series);

			if (is_player_series)
				return series;
			else
				return get_next_valid_series(series, includeHotSeat, iteration_count + 1);
		}

		public static bool IsInDefaultIntroSeason(LeagueType series)
		{
			ICareerProgress temp_cp = get_career_progress();
			ICareerPlayerState temp_cps = get_career_player_progress();
			// True only in DIRT outside the post season while the player holds the DIRT hot seat.
			return series == LeagueType.DIRT
			       && temp_cp.GetCurrentState() != CareerProgressState.POST_SEASON
			       && temp_cps.PlayerIsInHotSeatLeague()
			       && temp_cps.GetHotSeatLeague() == series;
		}

		public static int GetModifiedUnlockFinishPosition(int original_position, List<IPersona> team_members)
		{
			List<PersonaId> member_ids = new List<PersonaId>();
			foreach (IPersona p in team_members)
				member_ids.Add(p.id);
			
			return get_modified_unlock_finish_position(original_position, member_ids);
		}

		public static int GetModifiedUnlockFinishPosition(int original_position, List<Persona> team_members)
		{
			List<PersonaId> member_ids = new List<PersonaId>();
			foreach (Persona p in team_members)
				member_ids.Add(p.id);

			return get_modified_unlock_finish_position(original_position, member_ids);
		}

		/// <summary>
		/// Each rival adds 2 and each friend subtracts 2; a rival is never also counted as a
		/// friend. The result is clamped at 0. For example, 5 with 1 rival and 3 friends gives 1,
		/// and 2 with 2 friends gives 0.
		/// </summary>
		private static int get_modified_unlock_finish_position(int original_position, List<PersonaId> member_ids)
		{
			int rivals = 0;
			int friends = 0;
			ICareerProgress icp = get_career_progress();
			foreach (PersonaId pId in member_ids)
			{
				if (icp.IsRival(pId)) rivals++;
				else if (icp.IsFriend(pId)) friends++;
			}

			return DORNEMEXMath.iMax(original_position + (2 * rivals) - (2 * friends), 0);
		}

		// NOTE: Track Types, which are defined by Track DivType in Live Track Editor, don't always map to the Chassis Type
		// So, the TrackTypes in Live Track Editor take priority
		public static string GetTrackTypeName ( LeagueType league, IEventInfo eventInfo )
		{
			// The name comes from the preferred chassis for this league and event.
			ICareerProgress icp = get_career_progress();
			return get_chassis_name(icp.GetPreferredChassisType(league, eventInfo));
		}
		
		// NOTE: takes a chassis type and returns its corresponding name.
		// This is different from other GetTrackTypeName method which gets manipulated by track type names defined in Live Track Editor
		public static string GetChassisName( TeamChassisType chassisType)
		{
			return get_chassis_name(chassisType);
		}

		private static string get_chassis_name ( TeamChassisType chassisType )
		{
			switch (chassisType)
			{
			// Banked dirt and short track chassis share the name "Short Track", and dirt road
			// shares "Road Course". Unlisted types return an empty string.
			case TeamChassisType.TCT_DIRT_FLAT:
			case TeamChassisType.TCT_DIRT_FLAT_2:
				return "Long Track";
			case TeamChassisType.TCT_DIRT_BANKED:
			case TeamChassisType.TCT_DIRT_BANKED_2:
			case TeamChassisType.TCT_DIRT_BANKED_3:
				return "Short Track";
			case TeamChassisType.TCT_SHORT_TRACK:
			case TeamChassisType.TCT_SHORT_TRACK_2:
				return "Short Track";
			case TeamChassisType.TCT_SPEEDWAY:
			case TeamChassisType.TCT_SPEEDWAY_2:
				return "Speedway";
			case TeamChassisType.TCT_SUPER_SPEEDWAY:
				return "Super Speedway";
			case TeamChassisType.TCT_ROAD_COURSE:
			case TeamChassisType.TCT_DIRT_ROAD:
				return "Road Course";
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Used to determine if the player could enter the Paint Job Chooser from the GarageScene.
		/// Logic requires that there be more than 1 car appearance (paint job) associated with the character.
		/// </summary>
		/// <returns><c>true</c>, if multiple paintjobs are available, <c>false</c> otherwise.</returns>
		/// <param name="series">The LeagueType (ex. CUP, XFINITY, TRUCK, DIRT, etc...)</param>
		public static bool HasMultiplePaintjobs(LeagueType series)
		{
			ICareerProgress ipgs = get_career_progress();
			CarAppearanceId caId = ipgs.GetPlayerCarAppearance(series);
			// The default career appearance never opens the chooser, even if its persona has
			// several appearances.
			if (caId == null || caId == CarAppearanceId.CAREER_ID)
				return false;

			PersonaId pId = CarAppearanceManager.GetPersonaForCarAppearance(caId);
			List<CarAppearanceId> caids = CarAppearanceManager.GetCarAppearancesForPersona(pId);
			return caids.Count > 1;
		}

		private static DORNEMEX.GameState.ICareerProgress get_career_progress()
		{
			// Read from the game state on every call rather than cached.
			return DORNEMEX.GameState.GSProxy.gameState.GetCareerProgress();
		}

		private static DORNEMEX.GameState.ICareerPlayerState get_career_player_progress()
		{
			return get_career_progress().GetCareerPlayerState();
		}

		public static int maxRelationLevel
		{
			get { return 5; }
		}
	}
}
