/*
 * Reports platform achievements after a race and pushes lifetime stats to the platform.
 * CheckForGenericAwards runs the race-count checks, then the win-count checks, then the stats
 * update. Every award passes through NotifyAwardCompleted, which drops it when
 * ApplicationState.ShouldReturnToScreen is true or the game is a trial. The checks read player 0's
 * records from GameState. An award whose condition still holds is notified again after each race
 * that passes its gate.
 */
namespace DORNEMEX
{
	public static class AwardManager
	{
        /// <summary>
        /// This is the index of the local player in the per-player track records and totals.
        /// </summary>
        const int PLAYER_IDX = 0;

        public static void NotifyAwardCompleted(AwardType award)
        {
			// do not fire awards in trial mode
			bool should_return = ApplicationState.ShouldReturnToScreen();
			bool is_trial = GameTrial.IsTrial();
		
			// Both flags must be false for the award to reach the platform achievements object;
			// otherwise it is silently dropped.
			if(!should_return && !is_trial)
			{
                IPlatAchievements stats = PlatformProxy.platformUserFeatures.GetAchievements();
                stats.NotifyAchievementCompleted(award);
			}
		}

		/// <summary>
		/// Each check returns early on its own if its count did not rise, but the stats update
		/// always runs.
		/// </summary>
		public static void CheckForGenericAwards(DORNEMEX.Game.PlayerRaceResult raceReturn)
        {
			check_for_race_count_awards(raceReturn);
            check_for_win_count_awards(raceReturn);

			update_game_stats();
        }

		static void check_for_race_count_awards(DORNEMEX.Game.PlayerRaceResult raceReturn)
        {
            // Only a result that added to the race count is checked; with no increase, no race
            // award fires.
            if (raceReturn.GetRacesIncrease() < 1)
            {
                return;
            }

            // check for 'race all tracks'
            bool completed_all_tracks = true;
            // This is the union of every league's track list, so a track that several leagues
            // share is judged once.
            var all_tracks = get_all_tracks();
            foreach (var track in all_tracks)
            {
                bool race_track = false;
                // A track counts as raced if any league's record shows at least one race there,
                // which is why one hit is enough to stop.
                for (int i = 0; i < (int)LeagueType.NUM; ++i)
                {
                    race_track |= GameState.GSProxy.playerState.GetTrackRecord((LeagueType)i, track.id, PLAYER_IDX).races > 0;
                    if (race_track)
                    { // only need to find one league that has raced at this track
                        break;
                    }
                }
                // A single unraced track rules out RACE_ALL_TRACKS, so the scan stops there.
                if (!race_track)
                {
                    completed_all_tracks = false;
                    break;
                }
            }
            if (completed_all_tracks)
            {
                NotifyAwardCompleted(AwardType.RACE_ALL_TRACKS);
            }

            // complete full race
            var track_sett = GameState.GSProxy.gameState.GetTrackSettingsData();
            if (track_sett != null)
            {
                // COMPLETE_FULL_RACE needs the race length set to 100 percent; with no track
                // settings data, it is skipped.
                if (track_sett.raceLength == TrackSettingsConfig.RaceLengthType.PERCENT_100 && raceReturn.GetRacesIncrease() > 0)
                {
                    NotifyAwardCompleted(AwardType.COMPLETE_FULL_RACE);
                }
            }
        }

		static void check_for_win_count_awards(DORNEMEX.Game.PlayerRaceResult raceReturn)
		{
			if (raceReturn.GetWinsIncrease() < 1)
			{
				return;
			}

			// Each threshold is tested independently. For example, 30 total wins notifies
			// WIN_RACE, WIN_TEN_RACES and WIN_TWENTY_FIVE_RACES together.
			int cumulative_race_wins_across_leagues = GameState.GSProxy.playerState.GetPlayerTotalWinsAcrossLeagues(PLAYER_IDX);
			if (cumulative_race_wins_across_leagues >= 1)
			{
				NotifyAwardCompleted(AwardType.WIN_RACE);
			}
			if (cumulative_race_wins_across_leagues >= 10)
			{
				NotifyAwardCompleted(AwardType.WIN_TEN_RACES);
			}
			if (cumulative_race_wins_across_leagues >= 25)
			{
				NotifyAwardCompleted(AwardType.WIN_TWENTY_FIVE_RACES);
			}
			if (cumulative_race_wins_across_leagues >= 56)
			{
				NotifyAwardCompleted(AwardType.WIN_FIFTY_SIX_RACES);
			}
			if (cumulative_race_wins_across_leagues >= 77)
			{
				NotifyAwardCompleted(AwardType.WIN_SEVENTY_SEVEN_RACES);
			}
			if (cumulative_race_wins_across_leagues >= 94)
			{
				NotifyAwardCompleted(AwardType.WIN_NINETY_FOUR_RACES);
			}
			if (cumulative_race_wins_across_leagues >= 200)
			{
				NotifyAwardCompleted(AwardType.WIN_TWO_HUNDRED_RACES);
			}

			// NOTE: CHECK TRACK TYPES
			// calc total tracks

			int[] num_total_tracks_by_type = new int[5];
            // These are per-type counters indexed by the track type's integer value, with every
            // dirt variant folded into the DIRT slot.
            int[] num_wins_at_track_type = new int[5];
            // This uses the current game data provider's track list, unlike the all-tracks check
            // above, which unions every league's list.
            var track_list = GameState.GSProxy.gameState.GetGameDataProvider().trackList;
            for (int i = 0; i < track_list.Count; ++i)
            {
                var track = track_list[i];

                var track_idx = (int)track.trackType;
                if (TrackDataUtil.IsTrackTypeDirt(track.trackType))
                {
                    track_idx = (int)TrackData.TrackType.DIRT;
                }

                int num_wins = 0;
                for (int j = 0; j < (int)LeagueType.NUM; ++j)
                {
                    // Wins are summed over all leagues, so a win in any league marks the track as
                    // won.
                    num_wins += GameState.GSProxy.playerState.GetTrackRecord((LeagueType)j, track.id, PLAYER_IDX).wins;
                }

                if (num_wins > 0)
                {
                    num_wins_at_track_type[track_idx]++;
                }

                num_total_tracks_by_type[track_idx]++;
            }

            // A type earns its award only when every one of its tracks has a win. For example, 3
            // road tracks with wins at all 3 fires WIN_ALL_ROAD_TRACKS, while wins at only 2 do
            // not.
            for (int i = 0; i < 5; ++i)
            {
                // A type with zero tracks is skipped, so its award does not fire.
                if (num_total_tracks_by_type[i] > 0 && num_total_tracks_by_type[i] == num_wins_at_track_type[i])
                {
                    var track_type = (TrackData.TrackType)i;
                    // DIRT is matched by index before the switch because that slot also collects
                    // every track whose type is a dirt variant.
                    if (i == (int)TrackData.TrackType.DIRT)
                    {
                        NotifyAwardCompleted(AwardType.WIN_ALL_DIRT_TRACKS);
                    }
                    else
                    {
                        switch (track_type)
                        {
                            case TrackData.TrackType.SHORT:
                                NotifyAwardCompleted(AwardType.WIN_ALL_SHORT_TRACKS); break;
                            case TrackData.TrackType.SPEEDWAY:
                                NotifyAwardCompleted(AwardType.WIN_ALL_SPEEDWAY_TRACKS); break;
                            case TrackData.TrackType.SUPERSPEEDWAY:
                                NotifyAwardCompleted(AwardType.WIN_ALL_SUPERSPEEDWAY_TRACKS); break;
                            case TrackData.TrackType.ROAD:
                                NotifyAwardCompleted(AwardType.WIN_ALL_ROAD_TRACKS); break;
                            // A track type value without a case here earns no award.
                            default:
                                break;
                        }
                    }

                }

            }

            // win full race
            var track_sett = GameState.GSProxy.gameState.GetTrackSettingsData();
            if (track_sett != null)
            {
                // WIN_FULL_RACE uses the same 100 percent race length rule as COMPLETE_FULL_RACE.
                if (track_sett.raceLength == TrackSettingsConfig.RaceLengthType.PERCENT_100 && raceReturn.GetWinsIncrease() > 0)
                {
                    NotifyAwardCompleted(AwardType.WIN_FULL_RACE);
                }
            }
			
		}
		static void update_game_stats()
		{
			bool should_return = ApplicationState.ShouldReturnToScreen();
			// Stats are skipped under the same return-to-screen flag as awards, but unlike awards
			// they are still sent in trial mode.
			if(should_return)
			{
				return;
			}
			
			// These are lifetime race, win and mile totals that are not tied to a game year.
			var stats = GameState.GSProxy.playerState.GetGameYearAgnosticStats();	

            IPlatformStats s = PlatformProxy.platformUserFeatures.GetStats();
            s.UpdateStats(stats.races, stats.wins, stats.miles_raced);
		}

		static System.Collections.Generic.List<ITrackInfo> get_all_tracks()
		{
			System.Collections.Generic.List<ITrackInfo> list = new System.Collections.Generic.List<ITrackInfo>();
			for (int i = 0; i < (int)LeagueType.NUM; ++i)
			{
				LeagueType league = (LeagueType)i;
                TrackList track_list = Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(league).trackList;
                foreach (ITrackInfo track in track_list)
                {
                    // Contains relies on the tracks' equality, so a track in several leagues'
                    // lists is added once. The order follows league index, then list order.
                    if (!list.Contains(track))
                    {
                        list.Add(track);
                    }
                }
			}

			return list;
		}
	}
}
