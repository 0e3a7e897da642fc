/*
 * Exposes career state to callers as a thin layer over the internal managers. Relationship queries
 * go to m_relation_manager, and league-scoped ones first fetch that league's season progress from
 * m_career_series_managers. Chassis, department, employee and pit-crew calls resolve the
 * per-league TeamFacility from m_current_team_facility_bundle; paid actions read the cost from the
 * facility, charge m_career_player_state, then apply the change. When the player is in the hot
 * seat for a league, chassis and work queries use the hot seat instead of the facility. Activate
 * must be iterated as a coroutine before these members are used, and Deactivate clears the fields
 * they dereference.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using PhysTypeAIIncidentType = PhysType.AIIncidentType;
using PhysTypePersonaType = PhysType.PersonaType;

using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.Game;
namespace DORNEMEX
{
    namespace GameState
    {

        public partial class CareerProgress : ICareerProgress, IStandingsResultsHandler, IParticipantAngerCoordinator
        {

            #region ICareerProgress

            /// <summary>
            /// Turns the recent pleasant-incident packets into display rows. The status comes only
            /// from the sign of the current relationship score: 30 gives FRIEND, -5 gives RIVAL and
            /// 0 gives NEUTRAL. The level is always ConvertScoreToLevel of that same score. Rows
            /// follow packet order, and the loop does not merge repeats, so a persona with two
            /// packets produces two rows.
            /// </summary>
            List<ResponseDisplay> ICareerProgress.GetRecentPleasantList()
            {
                List<IncidentPacket> list = m_relation_manager.GetRecentPleasantList();
                List<ResponseDisplay> displayList = new List<ResponseDisplay>();
                for (int i = 0; i < list.Count; i++)
                {
                    ResponseDisplay display = new ResponseDisplay ();
                    display.personaId = list[i].personaId;
                    int score = m_relation_manager.GetRelationshipScore(list[i].personaId);
                    if (score > 0)
                    {
                        display.relationshipStatus = ResponseDisplay.Status.FRIEND;
                    }
                    else if (score < 0)
                    {
                        display.relationshipStatus = ResponseDisplay.Status.RIVAL;
                    }
                    else
                    {
                        display.relationshipStatus = ResponseDisplay.Status.NEUTRAL;
                    }
                    display.level = m_relation_manager.ConvertScoreToLevel(score);
                    displayList.Add(display);
                }
                return displayList;
            }

            /// <summary>
            /// Every row is marked FRIEND because the relation manager's recent-friends list
            /// decides membership, and the score is not re-checked here. The score is still read so
            /// that the displayed level reflects the current relationship.
            /// </summary>
            List<ResponseDisplay> ICareerProgress.GetRecentFriendsList()
            {
                List<PersonaId> friends = m_relation_manager.GetRecentFriendsList();
                List<ResponseDisplay> displayList = new List<ResponseDisplay>();
                for (int i = 0; i < friends.Count; i++)
                {
                    ResponseDisplay display = new ResponseDisplay ();
                    display.personaId = friends[i];
                    int score = m_relation_manager.GetRelationshipScore(friends[i]);
                    display.relationshipStatus = ResponseDisplay.Status.FRIEND;
                    display.level = m_relation_manager.ConvertScoreToLevel(score);
                    displayList.Add(display);
                }
                return displayList;
            }

            /// <summary>
            /// Mirror of GetRecentFriendsList. Every row is forced to RIVAL, and the level comes
            /// from the persona's current score.
            /// </summary>
            List<ResponseDisplay> ICareerProgress.GetRecentRivalsList()
            {
                List<PersonaId> rivals = m_relation_manager.GetRecentRivalsList();
                List<ResponseDisplay> displayList = new List<ResponseDisplay>();
                for (int i = 0; i < rivals.Count; i++)
                {
                    ResponseDisplay display = new ResponseDisplay ();
                    display.personaId = rivals[i];
                    int score = m_relation_manager.GetRelationshipScore(rivals[i]);
                    display.relationshipStatus = ResponseDisplay.Status.RIVAL;
                    display.level = m_relation_manager.ConvertScoreToLevel(score);
                    displayList.Add(display);
                }

                return displayList;
            }

            /// <summary>
            /// Membership checks and incident queries pass straight through to the relation manager
            /// with no validation or league scoping.
            /// </summary>
            bool ICareerProgress.IsRival(PersonaId driver)
            {
                return m_relation_manager.IsPersonaRival(driver);
            }

            bool ICareerProgress.IsFriend(PersonaId driver)
            {
                return m_relation_manager.IsPersonaFriend(driver);
            }
            
            int ICareerProgress.GetRecentIncidentCount ()
            {
                return m_relation_manager.GetRecentIncidentCount();
            }

            bool ICareerProgress.HadRecentIncidentofSeverity(PhysTypeAIIncidentType severity)
            {
                return m_relation_manager.HadRecentIncidentOfSeverity(severity);
            }

            /// <summary>
            /// Each counting query below first calls init_validation, which always receives the
            /// "Rivals" label, including in the friend queries. League-scoped forms pass that
            /// league's season progress to the relation manager. The InAnyLeague and AllLeagues
            /// forms take no progress.
            /// </summary>
            int ICareerProgress.GetRivalCountByAngerLevel(int anger_level, LeagueType league_type)
            {
                init_validation("Rivals");
                // GetByLeague(league_type) must yield a series manager. Calling this after
                // Deactivate, once m_career_series_managers is null, throws.
                ISeasonProgress progress = m_career_series_managers.GetByLeague(league_type).GetSeasonProgress();
                return m_relation_manager.GetRivalsByAngerLevel(anger_level, progress).Count;
            }

            int ICareerProgress.GetRivalCountByAngerLevelInAnyLeague(int anger_level)
            {
                init_validation("Rivals");
                return m_relation_manager.GetRivalsByAngerLevelInAnyLeague(anger_level).Count;
            }

            int ICareerProgress.GetRivalCountAtAngerLevel(int anger_level, LeagueType league_type)
            {
                init_validation("Rivals");
                ISeasonProgress progress = m_career_series_managers.GetByLeague(league_type).GetSeasonProgress();
                return m_relation_manager.GetRivalsAtAngerLevel(anger_level, progress).Count;
            }

            /// <summary>
            /// The same shape as the rival counts, with friend levels. In the tweet-sender logic
            /// below, the At form is used for an exact level (0) and the By form for "better"
            /// friends from level 1 up.
            /// </summary>
            int ICareerProgress.GetFriendCountByFriendLevel(int friend_level, LeagueType league_type)
            {
                init_validation("Rivals");
                ISeasonProgress progress = m_career_series_managers.GetByLeague(league_type).GetSeasonProgress();
                return m_relation_manager.GetFriendsByFriendLevel(friend_level, progress).Count;
            }

            int ICareerProgress.GetFriendCountByFriendLevelInAnyLeague(int friend_level)
            {
                init_validation("Rivals");
                return m_relation_manager.GetFriendsByFriendLevelInAnyLeague(friend_level).Count;
            }

            int ICareerProgress.GetFriendCountAtFriendLevel(int friend_level, LeagueType league_type)
            {
                init_validation("Rivals");
                ISeasonProgress progress = m_career_series_managers.GetByLeague(league_type).GetSeasonProgress();
                return m_relation_manager.GetFriendsAtFriendLevel(friend_level, progress).Count;
            }

            /// <summary>
            /// on_rival_side chooses which side of the relationship scale the level is counted on.
            /// The count spans all leagues, so no season progress is needed.
            /// </summary>
            int ICareerProgress.GetRelationshipCountAcrossAllLeaguesAtLevel(bool on_rival_side, int level)
            {
                init_validation("Rivals");
                return m_relation_manager.GetDriverCountAtLevelInAllLeagues(on_rival_side, level);
            }

            /// <summary>
            /// Chooses who should send a generic tweet. A sender who is neutral or better is kept
            /// as is. Otherwise a replacement is drawn from known drivers in the given series,
            /// avoiding anyone in exclusion_list where possible. If no candidate exists, the
            /// original sender is returned.
            /// </summary>
            PersonaId ICareerProgress.ValidateGenericTweetSender(PersonaId sender, LeagueType series, List<PersonaId> exclusion_list)
            {
                init_validation("Rivals");

                if (m_relation_manager.IsPersonaNeutralOrBetter(sender))
                {
                    return sender;
                }

                ISeasonProgress progress = m_career_series_managers.GetByLeague(series).GetSeasonProgress();

                //
                // We've got someone else who's not nice!  Look for someone else we know to send it.
                // Neutral friends first
                //
                List<RelationshipPacket> relationship_list = m_relation_manager.GetFriendsAtFriendLevel(0, progress);
                //
                // Add the better friends next
                //
                relationship_list.AddRange(m_relation_manager.GetFriendsByFriendLevel(1, progress));

                // Rivals are only considered when no friends were found. Anger levels 1 to 4 are
                // added in turn, and the loop stops at the first level that adds anyone. For
                // example, if level 1 returns two rivals, levels 2 to 4 are never queried.
                for (int i = 1; i < 5 && (relationship_list == null || relationship_list.Count <= 0); ++i)
                {
                    // scoops up both rivals and enemies
                    relationship_list.AddRange(m_relation_manager.GetRivalsAtAngerLevel(i, progress));
                }

                //
                // but if we still don't have anyone, leave the original one alone
                //
                if (relationship_list == null || relationship_list.Count <= 0)
                {
                    // The original sender is kept, even though it is not neutral or better,
                    // because no alternative is known.
                    return sender;
                }

                //
                // We have at least 1, so pick a new one
                //
                var new_sender_index = UnityEngine.Random.Range(0, relationship_list.Count);

                //
                // Now make sure the person we selected wasn't on the exclusion list, if so search for a new one
                //
                int loop_count = 0;
                // The random start index is in 0..Count-1, since the integer Random.Range excludes
                // its maximum. The probe moves forward one slot at a time past excluded personas,
                // capped at Count steps. If every candidate is excluded, the cap brings the index
                // back to the start, and that persona is returned.
                while (exclusion_list != null && exclusion_list.Contains(relationship_list [new_sender_index].personaId)
                       && loop_count < relationship_list.Count)
                {
                    // Wraps to the front. With Count 3, index 2 moves to 0.
                    new_sender_index = new_sender_index + 1 >= relationship_list.Count ? 0 : new_sender_index + 1;
                    ++loop_count;
                }


                // A null exclusion_list skips the probe, so the random pick is returned directly.
                return relationship_list [new_sender_index].personaId;

            }

            PhysTypeAIIncidentType ICareerProgress.GetInteractionWith(PersonaId racer)
            {
                return m_relation_manager.GetInteractionWith(racer);
            }

            /// <summary>
            /// A fixed +25 step. One improvement followed by one minor worsening (-20) nets +5.
            /// </summary>
            void ICareerProgress.ImproveRelationship(PersonaId racer)
            {

                m_relation_manager.AdjustScore(racer, 25);
            }




            /// <summary>
            /// A minor incident costs 20 points and any other incident costs 40. Two minor
            /// incidents therefore equal one major one.
            /// </summary>
            void ICareerProgress.WorsenRelationship(PersonaId racer, bool isMinor)
            {

                if (isMinor)
                {

                    m_relation_manager.AdjustScore(racer, -20);
                } else
                {

                    m_relation_manager.AdjustScore(racer, -40);
                }
            }


            ICareerPlayerState ICareerProgress.GetCareerPlayerState()
            {
                return m_career_player_state;
            }

            /// <summary>
            /// The same hot-seat test appears inline in several chassis and work methods below. A
            /// league counts only if the player is in a hot-seat league and it is this league.
            /// </summary>
            bool is_player_hot_seat_in_league(ICareerPlayerState cps, LeagueType league)
            {
                return cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == league;
            }

            /// <summary>
            /// Nothing in the body runs until the caller starts iterating the returned enumerator.
            /// The final step hands control to prepare_season, asking it to load from save and to
            /// create the team manager and hot-seat scheduler.
            /// </summary>
            IEnumerator ICareerProgress.Activate(IGameDataProvider game_data_provider, LeagueType start_league)
            {
                PrepareSeasonParams prepare_season_params = new PrepareSeasonParams();
                prepare_season_params.gameDataProvider = game_data_provider;
                prepare_season_params.shouldLoadFromSave = true;
                prepare_season_params.shouldCreateTeamManagerAndHotSeatScheduler = true;
                prepare_season_params.nextSeasonVehicle = new LeagueBundle<CarAppearanceId>();
                prepare_season_params.startLeague = start_league;

                // The new TeamDataLibrary is not stored here. Deactivate later tears it down
                // through BaseSingleton<TeamDataLibrary>.Instance, so Activate and Deactivate must
                // stay paired.
                new TeamDataLibrary (game_data_provider.customTeamLogoList);


                // These per-career bundles are rebuilt before prepare_season runs, so a new
                // activation starts from empty values.
                m_has_seen_series_intro = new LeagueBundle<bool>();

                m_historic_seasons = new HistoricSeasonBundle ();
                m_post_season_league_status = new LeagueBundle<PostSeasonStatus>();

                yield return prepare_season(prepare_season_params);
            }

            void ICareerProgress.Deactivate()
            {
                // Runs before any field is cleared, so it sees the full live state.
                var params_to_save = get_career_progress_state();

                // View models are disconnected while the managers still exist, before the
                // references below are nulled.
                disconnect_view_models();

                m_career_series_managers = null;

                m_team_manager = null;
                m_hot_seat_scheduler = null;

                m_relation_manager = null;

                reset_offer_displays();
                reset_result_displays();

                // The player state is replaced with a fresh instance rather than nulled. The
                // current week index -1 marks that no week is selected.
                m_career_player_state = new CareerPlayerState();

                m_season_weeks = null;
                m_current_week_idx = -1;

                m_incentive_factory = null;

                m_upgrades = null;

                m_historic_seasons = null;

                m_sim_result_display = null;
                m_race_result_display = null;
                m_hot_seat_result_display = null;
                m_incentive_result_display = null;
                m_special_invite_display = null;

                m_offer = null;
                m_hot_seat_offer_display = null;
                m_incentive_offer_display = null;

                m_upgrades = null;

                m_incidents_this_race = null;

                m_current_team_facility_bundle = null;
                m_paused_team_facilities = null;

                // CleanUp is called while the reference is still held, and the field is cleared
                // afterwards.
                m_sponsor_manager.CleanUp();
                m_sponsor_manager = null;
                m_tweet_manager = null;

                m_team_pick_scheduler = null;

                m_has_new_team_pick = null;

                m_post_season_league_status = null;

                m_has_seen_series_intro = null;

                m_tutorial_manager = null;

                // After this point, most ICareerProgress members dereference fields nulled above
                // and will throw until Activate runs again.
                BaseSingleton<TeamDataLibrary>.Instance.Destroy();
            }

            //
            // Is this CareerProgress activated?
            //
            bool ICareerProgress.IsActivated()
            {
                return is_activated();
            }

            /// <summary>
            /// An empty coroutine that finishes on its first MoveNext.
            /// </summary>
            IEnumerator ICareerProgress.SkipToPostSeason()
            {
                yield break;
            }

            void ICareerProgress.FakeRace()
            {

                fake_race();
            }

            /// <summary>
            /// Career totals add the per-league helper for exactly these four leagues, and any
            /// other league is not counted. For example, wins of 3 Cup, 1 Xfinity, 0 Truck and 2
            /// Dirt give 6. The other CalcTotal methods follow the same pattern.
            /// </summary>
            int ICareerProgress.CalcTotalWins()
            {

                return calc_wins_in_league(LeagueType.CUP) + calc_wins_in_league(LeagueType.XFINITY) + calc_wins_in_league(LeagueType.TRUCK) + calc_wins_in_league(LeagueType.DIRT);
            }

            int ICareerProgress.CalcTotalChampionshipWins()
            {

                return calc_championship_wins_in_league(LeagueType.CUP) + calc_championship_wins_in_league(LeagueType.XFINITY) + calc_championship_wins_in_league(LeagueType.TRUCK) + calc_championship_wins_in_league(LeagueType.DIRT);
            }

            int ICareerProgress.CalcTotalTop5s()
            {

                return calc_top5s_in_league(LeagueType.CUP) + calc_top5s_in_league(LeagueType.XFINITY) + calc_top5s_in_league(LeagueType.TRUCK) + calc_top5s_in_league(LeagueType.DIRT);
            }

            int ICareerProgress.CalcTotalTop10s()
            {

                return calc_top10s_in_league(LeagueType.CUP) + calc_top10s_in_league(LeagueType.XFINITY) + calc_top10s_in_league(LeagueType.TRUCK) + calc_top10s_in_league(LeagueType.DIRT);
            }

            int ICareerProgress.CalcTotalTop20s()
            {

                return calc_top20s_in_league(LeagueType.CUP) + calc_top20s_in_league(LeagueType.XFINITY) + calc_top20s_in_league(LeagueType.TRUCK) + calc_top20s_in_league(LeagueType.DIRT);
            }

            int ICareerProgress.CalcTotalPoleQualifies()
            {

                return calc_pole_qualifies_in_league(LeagueType.CUP) + calc_pole_qualifies_in_league(LeagueType.XFINITY) + calc_pole_qualifies_in_league(LeagueType.TRUCK) + calc_pole_qualifies_in_league(LeagueType.DIRT);
            }

            int ICareerProgress.CalcTotalLapsCompleted()
            {

                return calc_laps_completed_in_league(LeagueType.CUP) + calc_laps_completed_in_league(LeagueType.XFINITY) + calc_laps_completed_in_league(LeagueType.TRUCK) + calc_laps_completed_in_league(LeagueType.DIRT);
            }

            int ICareerProgress.CalcTotalLapsLed()
            {

                return calc_laps_led_in_league(LeagueType.CUP) + calc_laps_led_in_league(LeagueType.XFINITY) + calc_laps_led_in_league(LeagueType.TRUCK) + calc_laps_led_in_league(LeagueType.DIRT);
            }

            int ICareerProgress.CalcTotalRaces()
            {

                return calc_races_in_league(LeagueType.CUP) + calc_races_in_league(LeagueType.XFINITY) + calc_races_in_league(LeagueType.TRUCK) + calc_races_in_league(LeagueType.DIRT);
            }

            /// <summary>
            /// The per-league forms expose the same helpers that the totals sum, so a league value
            /// here is one term of the matching total.
            /// </summary>
            int ICareerProgress.CalcTotalWinsInLeague(LeagueType league)
            {
                return calc_wins_in_league(league);
            }

            int ICareerProgress.CalcTotalChampionshipWinsInLeague(LeagueType league)
            {

                return calc_championship_wins_in_league(league);
            }

            int ICareerProgress.CalcTotalTop5sInLeague(LeagueType league)
            {

                return calc_top5s_in_league(league);
            }

            int ICareerProgress.CalcTotalTop10sInLeague(LeagueType league)
            {

                return calc_top10s_in_league(league);
            }

            int ICareerProgress.CalcTotalTop20sInLeague(LeagueType league)
            {

                return calc_top20s_in_league(league);
            }

            int ICareerProgress.CalcTotalPoleQualifiesInLeague(LeagueType league)
            {

                return calc_pole_qualifies_in_league(league);
            }

            int ICareerProgress.CalcTotalLapsCompletedInLeague(LeagueType league)
            {

                return calc_laps_completed_in_league(league);
            }

            int ICareerProgress.CalcTotalLapsLedInLeague(LeagueType league)
            {

                return calc_laps_led_in_league(league);
            }

            int ICareerProgress.CalcTotalRacesInLeague(LeagueType league)
            {

                return calc_races_in_league(league);
            }


            // Set the chassis from the league and bay index
            void ICareerProgress.SetRaceChassis(LeagueType league, int bay_idx, TeamChassisType chassis_type)
            {
                // Forwards all three values unchanged.
                set_race_chassis(league, bay_idx, chassis_type);
            }

            /// <summary>
            /// Chassis state for the race is brought up to date through update_upgrades.
            /// </summary>
            void ICareerProgress.UpdateChassisForRace()
            {
                update_upgrades();
            }

            /// <summary>
            /// Reuses get_race_chassis_type, the same value GetRaceChassis reports. The choice does
            /// not depend on the league or bay passed in, which only say where the chassis is set.
            /// </summary>
            void ICareerProgress.AutoPickRaceChassis(LeagueType league, int bay_idx)
            {
                // This changes the raceable chassis to the most preferred
                set_race_chassis(league, bay_idx, get_race_chassis_type());
            }


            TeamChassisType ICareerProgress.GetRaceChassis()
            {
                return get_race_chassis_type();
            }




            /// <summary>
            /// In the player's hot-seat league the chassis come from the hot seat and bay_idx is
            /// ignored. Otherwise they come from the given bay of the league's facility. This
            /// version does not check the hot seat for null before reading allChassis.
            /// </summary>
            ChassisDisplay[] ICareerProgress.GetAllChassis(LeagueType league, int bay_idx)
            {
                ICareerPlayerStateController cps_ctrl = m_career_player_state;
                ICareerPlayerState cps = m_career_player_state;
                TeamChassis[] all_chassis;
                if (cps.PlayerIsInHotSeatLeague() && league == cps.GetHotSeatLeague())
                {
                    IHotSeat hs = cps_ctrl.GetHotSeat();
                    all_chassis = hs.allChassis;
                }
                else
                {
                    TeamFacility tf = m_current_team_facility_bundle.GetByLeague(league);
                    all_chassis = tf.GetAllChassis(bay_idx);
                }

                ChassisDisplay[] chassis_displays = new ChassisDisplay[all_chassis.Length];
                for (int i = 0; i < all_chassis.Length; ++i)
                {
                    chassis_displays [i] = new ChassisDisplay(all_chassis [i]);
                }

                return chassis_displays;
            }



            /// <summary>
            /// Like GetAllChassis, but each display also carries a copy adjusted for the event's
            /// track. event_id must match an entry in that league's season event list, because the
            /// Find result is dereferenced directly.
            /// </summary>
            ChassisDisplay[] ICareerProgress.GetAllTrackAdjustedChassis(LeagueType league, int bay_idx, EventId event_id)
            {
                ISeasonProgress progress = m_career_series_managers.GetByLeague(league).GetSeasonProgress();
                ISeasonInfo info = progress.GetSeasonInfo();
                IEventInfo event_info = info.seasonEventList.Find((e) =>
                {
                    return e.eventInfo.id == event_id;
                }
                ).eventInfo;

                ICareerPlayerState cps = m_career_player_state;
                ICareerPlayerStateController cps_ctrl = m_career_player_state;
                bool cps_player_is_hot_seat_in_league = cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == league;
                IHotSeat hs = cps_ctrl.GetHotSeat();
                TeamFacility tf = m_current_team_facility_bundle.GetByLeague(league);
                // A hot-seat league with no hot seat object yields an empty array. The facility is
                // fetched in both cases but used only outside the hot seat.
                TeamChassis[] all_chassis = cps_player_is_hot_seat_in_league
                                            ? (hs != null ? hs.allChassis : new TeamChassis[0])
                                            : tf.GetAllChassis(bay_idx);

                ChassisDisplay[] chassis_displays = new ChassisDisplay[all_chassis.Length];
                for (int i = 0; i < all_chassis.Length; ++i)
                {
                    var chassis = all_chassis[i];
                    // The unadjusted chassis is kept alongside the adjusted one, so the display
                    // can show both.
                    var track_adjusted_chassis = TeamFacility.AdjustChassisByTrack(all_chassis[i], event_info, league);
                    chassis_displays[i] = new ChassisDisplay(chassis, track_adjusted_chassis);
                }

                return chassis_displays;
            }



            int ICareerProgress.GetChassisCountMax()
            {
                // A fixed cap that is the same for every league and bay.
                return 6;
            }

            int ICareerProgress.GetChassisCount(LeagueType league, int bay_idx)
            {
                return m_current_team_facility_bundle.GetByLeague(league).GetChassisCount(bay_idx);
            }

            ChassisDisplay[] ICareerProgress.GetAllPurchaseableChassis(LeagueType league, int bay_idx)
            {
                // Lists the chassis that the given bay can still buy, each wrapped one-to-one in a
                // display.
                TeamChassis[] purchasable_chassis = m_current_team_facility_bundle.GetByLeague(league).GetAllPurchasableChassis(bay_idx);
                ChassisDisplay[] display_chassis = new ChassisDisplay[purchasable_chassis.Length];
                for (int i = 0; i < purchasable_chassis.Length; ++i)
                {
                    display_chassis [i] = new ChassisDisplay(purchasable_chassis [i]);
                }

                return display_chassis;
            }

            ChassisDisplay[] ICareerProgress.GetAllInitialPurchaseableChassis(LeagueType league)
            {
                TeamChassisType[] preferred_chassis_types = TeamDataLibrary.GetStaticDataByLeague(league).leagueChassisTypes;
                ChassisDisplay[] chassis_displays = new ChassisDisplay[preferred_chassis_types.Length];
                // One display per chassis type the league's static data lists, built without any
                // facility. It can therefore be used before the player owns one.
                for (int i = 0; i < preferred_chassis_types.Length; ++i)
                {
                    // The stats are inaccurate but will be ultimately recreated by the UI
                    chassis_displays[i] = new ChassisDisplay(new TeamChassis(70, 70, 70, preferred_chassis_types[i]));
                }

                return chassis_displays;
            }

            TeamChassisType ICareerProgress.GetPreferredChassisType(LeagueType league, IEventInfo event_info)
            {
                return TeamFacility.GetPreferredChassisType(league, event_info);
            }

            /// <summary>
            /// Returns each distinct track whose event in the season prefers chassis_type, in order
            /// of first appearance. A track hosting two qualifying events is listed once, and
            /// Contains uses ITrackInfo equality to detect it.
            /// </summary>
            List<ITrackInfo> ICareerProgress.GetTracksByPreferredChassisType(LeagueType league, TeamChassisType chassis_type)
            {
                ISeasonProgress progress = m_career_series_managers.GetByLeague(league).GetSeasonProgress();
                ISeasonInfo info = progress.GetSeasonInfo();

                // Get a list of tracks that have the given chassis as the preferred chassis
                var list_of_tracks = new List<ITrackInfo>();
                for (int i = 0; i < info.seasonEventList.Count; ++i)
                {
                    IEventInfo event_info = info.seasonEventList[i].eventInfo;
                    if (TeamFacility.IsChassisPreferredByTrack(league, event_info, chassis_type))
                    {
                        if (!list_of_tracks.Contains(event_info.track))
                        {
                            list_of_tracks.Add(event_info.track);
                        }
                    }
                }

                return list_of_tracks;
            }




            /// <summary>
            /// Bay, facility and cost getters read the league's current facility directly. They
            /// return live values, except GetFacility, which wraps it in a new display.
            /// </summary>
            int ICareerProgress.GetBayCount(LeagueType league)
            {
                return m_current_team_facility_bundle.GetByLeague(league).GetBayCount();
            }

            int ICareerProgress.GetPlayerBayIndex(LeagueType league)
            {
                return m_current_team_facility_bundle.GetByLeague(league).GetPlayerBayIdx();
            }

            FacilityDisplay ICareerProgress.GetFacility(LeagueType league)
            {
                return new FacilityDisplay(m_current_team_facility_bundle.GetByLeague(league));
            }

            int ICareerProgress.GetFacilityUpgradeCost(LeagueType league)
            {

                return m_current_team_facility_bundle.GetByLeague(league).GetFacilityUpgradeCost();
            }

            /// <summary>
            /// The cost is read before the upgrade is applied, so the charge is whatever
            /// GetFacilityUpgradeCost reports for the facility as it stands. Unlike TrainPitCrew,
            /// no balance check is made and RemoveMoney always receives the full cost.
            /// </summary>
            void ICareerProgress.UpgradeFacility(LeagueType league, int bay_idx, TeamChassisType chassis_to_add)
            {
                // consume funds and upgrade facility
                ICareerPlayerState cps = m_career_player_state;
                ICareerPlayerStateController cps_ctrl = m_career_player_state;
                TeamFacility tf = m_current_team_facility_bundle.GetByLeague(league);
                int facility_upgrade_cost = tf.GetFacilityUpgradeCost();
                cps_ctrl.RemoveMoney(facility_upgrade_cost);

                // Upgrade team facility
                tf.UpgradeFacility(bay_idx, chassis_to_add);
            }

            /// <summary>
            /// Static, so it works for a league where the player has no facility yet.
            /// </summary>
            int ICareerProgress.GetInitialFacilityUgradeCost(LeagueType league)
            {
                return TeamFacility.GetInitialFacilityUpgradeCost(league);
            }

            /// <summary>
            /// Reads the quality cap of one department in one bay.
            /// </summary>
            int ICareerProgress.GetDepartmentQualityMax(LeagueType league, int bay_idx, TeamDepartmentType department_type)
            {

                TeamDepartment dept = m_current_team_facility_bundle.GetByLeague(league).GetDepartment(bay_idx, department_type);
                return dept.chassisQualityMax;
            }

            DepartmentDisplay ICareerProgress.GetDepartment(LeagueType league, int bay_idx, TeamDepartmentType department_type)
            {
                TeamDepartment d = m_current_team_facility_bundle.GetByLeague(league).GetDepartment(bay_idx, department_type);
                return new DepartmentDisplay(d);
            }

            DepartmentDisplay[] ICareerProgress.GetAllDepartments(LeagueType league, int bay_idx)
            {
                TeamDepartment[] ds = m_current_team_facility_bundle.GetByLeague(league).GetDepartments(bay_idx);

                DepartmentDisplay[] return_array = new DepartmentDisplay[ds.Length];

                for (int i = 0; i < ds.Length; ++i)
                    return_array [i] = new DepartmentDisplay(ds [i]);

                return return_array;
            }

            /// <summary>
            /// The same charge-then-apply order as UpgradeFacility. The cost is for moving this
            /// department to upgrade_to_level, priced before the change and with no balance check.
            /// </summary>
            void ICareerProgress.UpgradeDepartment(LeagueType league, int bay_idx, TeamDepartmentType department_type, int upgrade_to_level)
            {
                // consume funds and upgrade facility
                ICareerPlayerState cps = m_career_player_state;
                ICareerPlayerStateController cps_ctrl = m_career_player_state;
                TeamFacility tf = m_current_team_facility_bundle.GetByLeague(league);
                int dept_upgrade_cost = tf.GetCostToUpgradeDepartment(bay_idx, department_type, upgrade_to_level);

                cps_ctrl.RemoveMoney(dept_upgrade_cost);

                // Upgrade Department
                tf.UpgradeDepartment(bay_idx, department_type, upgrade_to_level);
            }

            /// <summary>
            /// The cost and quality-max tables come from the league's facility.
            /// </summary>
            int[] ICareerProgress.GetUpgradeDepartmentCostTable(LeagueType league)
            {
                return m_current_team_facility_bundle.GetByLeague(league).GetUpgradeDepartmentCostTable();
            }

            int[] ICareerProgress.GetDepartmentQualityMaxTable(LeagueType league)
            {
                return m_current_team_facility_bundle.GetByLeague(league).GetDepartmentLevelChassisMaxTable();
            }

            /// <summary>
            /// Returns null when the player is not in the league, so callers must handle a missing
            /// plan.
            /// </summary>
            BayWorkPlanDisplay ICareerProgress.GetCurrentBayWorkPlan(LeagueType league, int bay_idx)
            {
                ICareerPlayerState cps = m_career_player_state;
                return cps.PlayerIsInLeague(league) ? m_current_team_facility_bundle.GetByLeague(league).CreateBayWorkPlanDisplay(bay_idx) : null;
            }

            /// <summary>
            /// Assignment, unassignment and doing work change the facility's bay state without any
            /// money changing hands.
            /// </summary>
            void ICareerProgress.AssignEmployee(LeagueType league, int bay_idx, TeamChassisType chassis_type,
                                                TeamDepartmentType department, EmployeeId employee_id)
            {
                m_current_team_facility_bundle.GetByLeague(league).AssignEmployee(bay_idx, chassis_type, department, employee_id);
            }

            void ICareerProgress.UnassignEmployee(LeagueType league, int bay_idx, EmployeeId employee_id)
            {
                m_current_team_facility_bundle.GetByLeague(league).UnassignEmployee(bay_idx, employee_id);
            }

            void ICareerProgress.DoBayWork(LeagueType league, int bay_idx)
            {
                m_current_team_facility_bundle.GetByLeague(league).DoWork(bay_idx);
            }

            /// <summary>
            /// Work can start only outside the hot seat and when at least one work plan is assigned
            /// but not yet done. For example, plans marked (assigned, done) and (assigned, not
            /// done) give true. A bay with no plans gives false.
            /// </summary>
            bool ICareerProgress.WorkCanBeStarted(LeagueType league, int bay_idx)
            {
                ICareerPlayerState cps = m_career_player_state;
                bool cps_player_is_hot_seat_in_league = cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == league;
                if (cps_player_is_hot_seat_in_league)
                {
                    return false;
                }
                TeamFacility tf = m_current_team_facility_bundle.GetByLeague(league);
                WorkPlanNode[] wpns = tf.GetWorkPlans(bay_idx);
                for (int i = 0; i < wpns.Length; ++i)
                {
                    if (wpns[i].isAssigned && !wpns[i].workDone)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Outside the hot seat this is true if any employee in the bay has not completed work.
            /// An empty bay gives false, and a hot-seat league always gives false.
            /// </summary>
            bool ICareerProgress.HasUndoneWork(LeagueType league, int bay_idx)
            {
                ICareerPlayerState cps = m_career_player_state;
                bool cps_player_is_hot_seat_in_league = cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == league;
                if (cps_player_is_hot_seat_in_league)
                {
                    return false;
                }
                TeamFacility tf = m_current_team_facility_bundle.GetByLeague(league);
                TeamEmployee[] employees = tf.GetAllEmployees(bay_idx);
                for (int i = 0; i < employees.Length; ++i)
                {
                    if (!tf.HasEmployeeCompletedWork(bay_idx, employees[i].id))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// The hot-seat result is the reverse of HasUndoneWork: it is treated as work done and
            /// gives true. Otherwise this is true once any employee has completed work, and an
            /// empty bay gives false.
            /// </summary>
            bool ICareerProgress.HasDoneSomeWork(LeagueType league, int bay_idx)
            {
                ICareerPlayerState cps = m_career_player_state;
                bool cps_player_is_hot_seat_in_league = cps.PlayerIsInHotSeatLeague() && cps.GetHotSeatLeague() == league;
                if (cps_player_is_hot_seat_in_league)
                {
                    return true;
                }
                TeamFacility tf = m_current_team_facility_bundle.GetByLeague(league);
                TeamEmployee[] employees = tf.GetAllEmployees(bay_idx);
                for (int i = 0; i < employees.Length; ++i)
                {
                    if (tf.HasEmployeeCompletedWork(bay_idx, employees[i].id))
                    {
                        return true;
                    }
                }

                return false;
            }


            /// <summary>
            /// Returns the facility's employee cap for the bay.
            /// </summary>
            int ICareerProgress.GetEmployeeCountMax(LeagueType league, int bay_idx)
            {
                return m_current_team_facility_bundle.GetByLeague(league).GetEmployeeCountCap(bay_idx);
            }

            /// <summary>
            /// One display per employee in the bay, each marked with whether that employee's work
            /// is complete.
            /// </summary>
            EmployeeDisplay[] ICareerProgress.GetAllEmployees(LeagueType league, int bay_idx)
            {
                TeamFacility tf = m_current_team_facility_bundle.GetByLeague(league);
                TeamEmployee[] employees = tf.GetAllEmployees(bay_idx);
                EmployeeDisplay[] r = new EmployeeDisplay[employees.Length];
                for (int i = 0; i < employees.Length; ++i)
                {
                    r [i] = new EmployeeDisplay(employees [i]);
                    r [i].workComplete = tf.HasEmployeeCompletedWork(bay_idx, employees [i].id);
                }

                return r;
            }

            /// <summary>
            /// Builds one entry per work plan that is not yet done, pairing the plan's chassis and
            /// department with the employee on that plan. An employee who appears on several plans
            /// therefore appears several times. The result is ordered for the given department.
            /// </summary>
            AssignableEmployee[] ICareerProgress.GetAssignableEmployees(LeagueType league, int bay_idx, TeamDepartmentType department_type)
            {
                TeamFacility tf = m_current_team_facility_bundle.GetByLeague(league);
                TeamEmployee[] employees = tf.GetAllEmployees(bay_idx);
                WorkPlanNode[] work_plans = tf.GetWorkPlans(bay_idx);
                List<AssignableEmployee> assignable_employees = new List<AssignableEmployee>();

                // Look through unstarted work plans and report their current or tentatively assigned employee
                for (int i = 0; i < work_plans.Length; ++i)
                {
                    WorkPlanNode wpn = work_plans[i];
                    if (wpn.workDone)
                    {
                        continue;
                    }

                    AssignableEmployee assignable_employee = new AssignableEmployee();
                    assignable_employee.isAssigned = wpn.isAssigned;
                    assignable_employee.chassis = wpn.chassisType;
                    assignable_employee.department = wpn.departmentType;
                    TeamEmployee te = TeamFacility.FindEmployee(employees, wpn.employeeId);
                    assignable_employee.employee = new EmployeeDisplay(te);
                    assignable_employees.Add(assignable_employee);
                }

                // Unassigned entries sort before assigned ones. Within each group, entries sort by
                // the chosen department's skill, highest first, and ties fall back to the name.
                assignable_employees.Sort(delegate(AssignableEmployee a, AssignableEmployee b)
                {
                    if (a.isAssigned == b.isAssigned)
                    {
                        switch (department_type)
                        {
                            case TeamDepartmentType.TDT_AERODYNAMICS:
                                if (a.employee.aerodynamicsSkill != b.employee.aerodynamicsSkill)
                                {
                                    // Returns b minus a, so higher skill comes first. With a at 7
                                    // and b at 4 the result is -3, which places a ahead of b.
                                    return b.employee.aerodynamicsSkill - a.employee.aerodynamicsSkill;
                                }

                                break;

                            case TeamDepartmentType.TDT_ENGINE:
                                if (a.employee.engineSkill != b.employee.engineSkill)
                                {
                                    return b.employee.engineSkill - a.employee.engineSkill;
                                }

                                break;

                            case TeamDepartmentType.TDT_SUSPENSION:
                                if (a.employee.suspensionSkill != b.employee.suspensionSkill)
                                {
                                    return b.employee.suspensionSkill - a.employee.suspensionSkill;
                                }

                                break;
                        }

                        // Reached for skill ties and for department types without a case above.
                        // Comparing b to a orders names in descending order.
                        return b.employee.name.CompareTo(a.employee.name);
                    }
                    else if (a.isAssigned && !b.isAssigned)
                    {
                        // An assigned entry sorts after an unassigned one.
                        return 1;
                    }
                    else if (!a.isAssigned && b.isAssigned)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                });

                return assignable_employees.ToArray();
            }

            /// <summary>
            /// Candidates to hire come from the bay's facility. The initial list is static and
            /// needs no facility.
            /// </summary>
            HireableEmployee[] ICareerProgress.GetAllEmployeesToHire(LeagueType league, int bay_idx)
            {
                return m_current_team_facility_bundle.GetByLeague(league).GetEmployeesToHire(bay_idx);
            }

            HireableEmployee[] ICareerProgress.GetInitialEmployeesToHire(LeagueType league)
            {
                return TeamFacility.GetInitialEmployeesToHire(league);
            }

            /// <summary>
            /// The hire cost is priced for this employee and bay before the hire takes effect, then
            /// charged in full with no balance check.
            /// </summary>
            void ICareerProgress.HireEmployee(LeagueType league, int bay_idx, EmployeeId employee_id)
            {
                TeamFacility tf = m_current_team_facility_bundle.GetByLeague(league);
                int hire_cost = tf.CalcEmployeeHireCost(bay_idx, employee_id);
                // spendy spendy
                ICareerPlayerState cps = m_career_player_state;
                ICareerPlayerStateController cps_ctrl = m_career_player_state;
                cps_ctrl.RemoveMoney(hire_cost);

                // Actual hire.
                tf.HireEmployee(bay_idx, employee_id);
            }

            /// <summary>
            /// Follows the same order: price the training to train_to_skill_level, charge it
            /// without checking the balance, then train.
            /// </summary>
            void ICareerProgress.TrainEmployee(LeagueType league, int bay_idx, EmployeeId employee_id,
                                               TeamDepartmentType department_type, int train_to_skill_level)
            {
                TeamFacility tf = m_current_team_facility_bundle.GetByLeague(league);
                int train_cost = tf.CalcCostToTrainSkill(bay_idx, employee_id, department_type, train_to_skill_level);

                // spendy spendy
                ICareerPlayerState cps = m_career_player_state;
                ICareerPlayerStateController cps_ctrl = m_career_player_state;
                cps_ctrl.RemoveMoney(train_cost);

                // do da training
                tf.TrainEmployee(bay_idx, employee_id, department_type, train_to_skill_level);
            }

            /// <summary>
            /// Uses the same calculation that TrainEmployee charges, so a quoted price matches the
            /// later charge when the arguments are the same.
            /// </summary>
            int ICareerProgress.GetEmployeeTrainingCost(LeagueType league, int bay_idx, EmployeeId employee_id,
                                                        TeamDepartmentType department_type, int train_to_level)
            {

                TeamFacility tf = m_current_team_facility_bundle.GetByLeague(league);
                return tf.CalcCostToTrainSkill(bay_idx, employee_id, department_type, train_to_level);
            }

            /// <summary>
            /// Wraps the bay's pit crew in a display.
            /// </summary>
            PitCrewDisplay ICareerProgress.GetPitCrew(LeagueType league, int bay_idx)
            {
                TeamPitCrew tpc = m_current_team_facility_bundle.GetByLeague(league).GetPitCrew(bay_idx);
                return new PitCrewDisplay(tpc);
            }

            /// <summary>
            /// Prices raising one pit-crew skill to train_to_level in the given bay.
            /// </summary>
            int ICareerProgress.GetPitCrewTrainingCost(LeagueType league, int bay_idx, PitCrewSkillType skill_type, int train_to_level)
            {
                return m_current_team_facility_bundle.GetByLeague(league).CalcCostToTrainPitCrew(bay_idx, skill_type, train_to_level);
            }

            /// <summary>
            /// This is the only paid action here that checks the balance first. If the money is
            /// short, nothing happens and no error is raised. For example, with 500 money and a
            /// cost of 600, both the charge and the training are skipped.
            /// </summary>
            void ICareerProgress.TrainPitCrew(LeagueType league, int bay_idx, PitCrewSkillType skill_type, int train_to_level)
            {
                TeamFacility tf = m_current_team_facility_bundle.GetByLeague(league);
                int cost = tf.CalcCostToTrainPitCrew(bay_idx, skill_type, train_to_level);

                // spendy spendy
                ICareerPlayerState cps = m_career_player_state;
                ICareerPlayerStateController cps_ctrl = m_career_player_state;
                // The balance is read through the read-only interface and charged through the
                // controller interface, both backed by the same player-state object.
                if (cost <= cps.GetMoney())
                {
                    // They have enough money
                    cps_ctrl.RemoveMoney(cost);
                    // do da training
                    tf.TrainPitCrew(bay_idx, skill_type, train_to_level);
                }
            }

            /// <summary>
            /// Estimates the four-tire stop time from speed and accuracy levels passed in, rather
            /// than from the stored crew, so arbitrary levels can be previewed. The league is
            /// passed to both helpers. The bay is not involved.
            /// </summary>
            PitCrewHelper.TimeRange ICareerProgress.GetPitCrew4TireTimeRange(LeagueType league, int speed_level, int accuracy_level)
            {
                // The speed equivalent is shifted by 1, and the 1 * factor leaves the helper's
                // value unchanged. A helper result of 0.2 gives 1.2.
                float pit_crew_speed_equivalent = 1 + 1 * calc_pit_crew_speed_equivalent(league, speed_level, accuracy_level);
                // A floor of 0.11 applies. A helper result of -0.95 would give 0.05, which is
                // raised to 0.11.
                pit_crew_speed_equivalent = DORNEMEXMath.Max(pit_crew_speed_equivalent, 0.11f);
                float pit_crew_stat_equivalent = calc_pit_crew_stat_equivalent(league, accuracy_level);
                return PitCrewHelper.GetApproximateFourTireTimeRange(
                        pit_crew_speed_equivalent,
                        pit_crew_stat_equivalent);
            }

            #endregion
        }
    }
}
