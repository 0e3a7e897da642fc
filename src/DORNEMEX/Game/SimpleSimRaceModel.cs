/*
 * Simulates a race weekend without driving it: the constructor sorts the entrants by AI skill
 * rank, then runs a qualifying session, the stage sessions when stages are enabled, and a final,
 * storing a per-car record of each session. One list of participant indices is shared by all
 * sessions, so the finishing order of one session becomes the starting order of the next. Each
 * session reshuffles that list in skill tiers and places the player in a window chosen by chassis
 * rating. After construction the interface methods only read the stored records, indexed by each
 * car's slot in the sorted entry list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using DORNEMEX;
using DORNEMEX.GameState;
using NMGIEngineCore;

namespace DORNEMEX.Game
{
    public class SimpleSimRaceModel : ISimRaceModel, IRaceRecordSupplier, ICarPassportListSupplier
    {
        /// <summary>
        /// One record per car entry, in the order of the sorted entry list; the int car taken by
        /// the supplier methods is an index into this list.
        /// </summary>
        private List<ParticipantRaceResult> m_participant_race_results;
        private IEventInfo m_event_info;

        /// <summary>
        /// Index of the player's record in the list above, or -1 when no entry carries the player's
        /// participant id.
        /// </summary>
        private int m_player_idx;

        /// <summary>
        /// Runs the whole simulation before returning; car_entries is sorted in place, so the
        /// caller's list order changes too.
        /// </summary>
        public SimpleSimRaceModel(ISeasonProgress season_progress, List<CarEntry> car_entries, float chassis_rating = 100.0f)
        {
            do_race(season_progress, car_entries, chassis_rating);
        }

        enum SessionType
        {
            ST_RACE_FINAL,
            ST_RACE_STAGE,
            ST_QUALIFY
        }
        
        /// <summary>
        /// Outcome of one car in one session; startPos and endPos are zero-based slots, so 0 is
        /// first.
        /// </summary>
        class ParticipantSessionEntry
        {
            public int startPos;
            public int endPos;
            public List<IncidentPacket> incidents;
            public float fastestLap;
            public float totalRaceTime;
            public int lapsLed;
            public int lapsCompleted;
            public int lapsDown;
            public int speedRating;
        }

        /// <summary>
        /// Bundles a car with its qualifying, stage and final entries; stage entries are kept in
        /// the order the stages ran.
        /// </summary>
        class ParticipantRaceResult
        {
            public CarEntry carEntry;
            public ParticipantSessionEntry qualifyEntry;
            public List<ParticipantSessionEntry> raceStageEntries;
            public ParticipantSessionEntry raceFinalEntry;

            public ParticipantRaceResult(CarEntry car_entry)
            {
                carEntry = car_entry;
                raceStageEntries = new List<ParticipantSessionEntry>();
            }
            /// <summary>
            /// stage_idx is read only for stage sessions and must be a valid index there, or the
            /// list indexer throws; any unhandled type falls through to the final entry.
            /// </summary>
            public ParticipantSessionEntry GetEntryForSessionType(SessionType type, int stage_idx = -1)
            {
                switch(type)
                {
                    case SessionType.ST_QUALIFY:
                        return qualifyEntry;
                    case SessionType.ST_RACE_STAGE:
                        return raceStageEntries[stage_idx];
                    case SessionType.ST_RACE_FINAL:
                        return raceFinalEntry;
                    default:
                        return raceFinalEntry;
                }
            }
            /// <summary>
            /// A stage_idx equal to the current count appends a new stage entry, which is how
            /// do_session adds each stage; a smaller index replaces an existing one.
            /// </summary>
            public void SetEntryForSessionType(ParticipantSessionEntry entry, SessionType type, int stage_idx = -1)
            {
                switch(type)
                {
                    case SessionType.ST_QUALIFY:
                        qualifyEntry = entry;
                        break;
                    case SessionType.ST_RACE_STAGE:
                        if(stage_idx == raceStageEntries.Count)
                        {
                            raceStageEntries.Add(entry);
                        }
                        else
                        {
                            raceStageEntries[stage_idx] = entry;
                        }
                        break;
                    case SessionType.ST_RACE_FINAL:
                        raceFinalEntry = entry;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Fixes the event info and participant order, then runs qualifying, the stage sessions and
        /// the final in that order, each reusing the positions list left by the one before.
        /// </summary>
        void do_race(ISeasonProgress season_progress, List<CarEntry> car_entries, float chassis_rating)
        {
            {
                // Kept in a field because the lap helpers and GetRaceResultsHandler read it after
                // this method returns.
                m_event_info = season_progress.GetSeasonInfo().seasonEventList[season_progress.GetCurrentEventIdx()].eventInfo;
                TrackData.DriverRankingCategory driver_ranking_set = m_event_info.track.driverRankingCategory;

                //we need to sort entries by aiSkill, more skilled drivers first
                car_entries.Sort(delegate (CarEntry a, CarEntry b) {                    
                    // Null entries compare as equal to anything; List.Sort is not stable, so
                    // entries of equal rank may also change order.
                    if (a == null || b == null)
                    {
                        return 0;
                    }
                    int a_rank = a.persona.aiSkill.GetRank(driver_ranking_set);
                    int b_rank = b.persona.aiSkill.GetRank(driver_ranking_set);

                    // Ascending by rank value, so a car of rank 1 sorts before a car of rank 5.
                    return a_rank - b_rank;
                });

                //track qualifying positions
                //initially we will use the quaifying order as the finishing order for qualifying,
                //and the results of qualifying will scramble the starting order for the first race run                
                List<int> positions = new List<int>();

                //track which entry idx was the player
                ParticipantId player_participant_id = season_progress.GetPlayerParticipantId();
                m_player_idx = -1;

                //initialize the starting point for each session
                m_participant_race_results = new List<ParticipantRaceResult>();
                // positions starts as the identity order 0..n-1, so qualifying starts in skill
                // order.
                for(int i = 0; i < car_entries.Count; i++)
                {
                    positions.Add(i);

                    // If several entries matched, the last would win; with no match m_player_idx
                    // stays -1 and the player-only steps in do_session are skipped.
                    if (car_entries[i].passport.participant_id == player_participant_id)
                    {
                        m_player_idx = i; //track where the player was put in the list initially
                    }

                    m_participant_race_results.Add(new ParticipantRaceResult(car_entries[i]));
                }

                do_session(
                    SessionType.ST_QUALIFY, season_progress, m_participant_race_results, positions, m_player_idx, chassis_rating
                );

                //run pre-stages if stages are enabled
                TrackSettings.Data track_settings = GSProxy.gameState.GetTrackSettingsData();
                // Stage sessions run only when the track settings enable them; otherwise the final
                // follows qualifying directly.
                if(track_settings.enableStages == TrackSettingsConfig.EnableStagesType.ENABLED)
                {
                    int  season_event_idx    = season_progress.GetCurrentEventIdx();
                    SeasonEvent season_event = season_progress.GetSeasonInfo().seasonEventList[season_event_idx];
                    // The final counts as the last stage, so 3 or 4 stages mean 2 or 3 stage
                    // sessions before it.
                    int  num_stages          = has_four_stages(season_event.eventInfo) ? 4 : 3;
                    for(int i = 0; i < num_stages - 1; i++)
                    {
                        do_session(
                            SessionType.ST_RACE_STAGE,
                            season_progress,
                            m_participant_race_results,
                            positions,
                            m_player_idx,
                            chassis_rating
                        );
                    }
                }

                //run final race last
                do_session(
                    SessionType.ST_RACE_FINAL, season_progress, m_participant_race_results, positions, m_player_idx, chassis_rating
                );
            }
        }

        /// <summary>
        /// Runs one session on the shared positions list: records each car's start slot, reshuffles
        /// the list, then writes end slots and lap figures from the new order. The list is left in
        /// finishing order for the next session.
        /// </summary>
        void do_session(
            SessionType session_type,
            ISeasonProgress season_progress,
            List<ParticipantRaceResult> results,
            List<int> positions,
            int player_idx,
            float chassis_rating
        )
        {
            //make sure positions are updated on the race results that we are calculating
            int stage_idx = -1;
            // Stage sessions append at the current stage count, read here from the first record,
            // so every record must hold the same number of stage entries.
            if(session_type == SessionType.ST_RACE_STAGE && results[0].raceStageEntries != null)
            {
                stage_idx = results[0].raceStageEntries.Count;
            }

            for(int i = 0; i < positions.Count; i++)
            {
                ParticipantSessionEntry entry = new ParticipantSessionEntry();
                // startPos is the slot the car holds before this session's shuffle, that is, where
                // it finished the previous session.
                entry.startPos = i;
                int participant_entry_idx = positions[i];
                results[participant_entry_idx].SetEntryForSessionType(entry, session_type, stage_idx);
            }

            //prepare weighted ranges so that players of lower chassis ratings have generally lowered outcomes
            int zero_bottom = Mathf.RoundToInt(0.44f * results.Count);
            int zero_top    = Mathf.RoundToInt(0.66f * results.Count);

            if(chassis_rating <= 85.0f)
            {
                zero_bottom = Mathf.RoundToInt(0.88f * results.Count);
                zero_top    = results.Count;
            }
            else if(chassis_rating <= 95.0f)
            {
                zero_bottom = Mathf.RoundToInt(0.66f * results.Count);
                zero_top    = Mathf.RoundToInt(0.88f * results.Count);
            }

            // Tier limits for the shuffle; with 40 cars they are 8 and 20.
            int random_bottom = Mathf.RoundToInt(results.Count * 0.2f);
            int random_top    = Mathf.RoundToInt(results.Count * 0.5f);

            //shuffle these positions around so that people who are higher ranked are more likely
            //to rank higher in the results than people who are lower ranked
            for(int i = 0; i < positions.Count; i++)
            {
                // Each slot swaps with a random slot from itself to the end of its tier: below
                // random_bottom, below random_top, or the rest of the field. With 40 cars slot 3
                // swaps within 3..7 and slot 12 within 12..19.
                int swap_range_top = positions.Count;
                int swap_range_bottom = i;
                if(i < random_bottom)
                {
                    swap_range_top = random_bottom;
                }
                else if(i < random_top)
                {
                    swap_range_top = random_top;
                }

                // When the loop reaches the player's slot the tier range is replaced by the
                // chassis window, which can move the player up or down; a player moved to a later
                // slot is swapped again when the loop reaches it.
                if(positions[i] == player_idx)
                {
                    swap_range_bottom = zero_bottom;
                    swap_range_top = zero_top;
                }

                int swap_entry_id = positions[i];
                // With int arguments this returns a value from the lower bound up to but not
                // including the upper one; equal bounds return that bound.
                int random_position_idx = UnityEngine.Random.Range(swap_range_bottom, swap_range_top);
                positions[i] = positions[random_position_idx];
                positions[random_position_idx] = swap_entry_id;
            }

            // -1 when there is no player; both forced swaps below check player_idx first, so that
            // value is never used as an index.
            int player_position = positions.FindIndex(delegate(int car) { return car == player_idx; });

            //optionally favor player by making them win this race
            if(player_idx >= 0 && this.should_player_finish_first())
            {
                int winner_idx = positions[0];
                positions[0] = positions[player_position];
                positions[player_position] = winner_idx;
            }

            //optionally make the player end up in last place
            if(player_idx >= 0 && this.should_player_finish_last())
            {
                int last_place_idx = positions.Count - 1;
                int last_place = positions[last_place_idx];
                positions[last_place_idx] = positions[player_position];
                positions[player_position] = last_place;
            }

            //calculate laps completed overall
            int laps_total = 1;
            if(session_type == SessionType.ST_RACE_STAGE)
            {
                laps_total = this.get_stage_laps();
            }
            if(session_type == SessionType.ST_RACE_FINAL)
            {
                laps_total = this.get_final_race_laps();
            }

            //do incidents
            FakeIncidentCreator incident_creator = new FakeIncidentCreator();

            //only the player gets incidents, and only in the final race
            for(int i = 0; i < positions.Count; i++)
            {
                //set results for this position
                int participant_entry_idx = positions[i];
                ParticipantSessionEntry entry = results[participant_entry_idx].GetEntryForSessionType(session_type, stage_idx);
                // endPos is the car's slot in the reshuffled list, zero-based, and GetPlaceByCar
                // and GetResults report it unchanged.
                entry.endPos = i;
                // Timings are fixed for every car, 999 per lap and 999 * 500 = 499500 in total, so
                // only endPos orders the field.
                entry.fastestLap = 999;
                entry.totalRaceTime = 999 * 500;
                // Every other entry gets a new empty list, so incidents is never null once a
                // session has run, which GetIncidentsWithPersona relies on.
                entry.incidents = positions[i] == player_idx && session_type == SessionType.ST_RACE_FINAL ? incident_creator.CreateIncidents(season_progress) : new List<IncidentPacket>();
                entry.lapsCompleted = laps_total;
                // The session winner is credited with every lap, so on a 33-lap stage the winner
                // leads 33 and every other car 0.
                entry.lapsLed = i == 0 ? laps_total : 0;
                entry.lapsDown = 0;
                entry.speedRating = 85;
            }
        }

        /// <summary>
        /// Gives 4 when stage 3 ends after stage 2 and at a positive lap, otherwise 3. This count
        /// sets how many stage sessions run, while get_num_stages sets how the laps are split.
        /// </summary>
        bool has_four_stages(IEventInfo e)
        {
            return e.stage2EndLap < e.stage3EndLap && e.stage3EndLap > 0;
        }

        bool should_sort_by_track_skill(SessionType type)
        {
            return type == SessionType.ST_QUALIFY;
        }

        /// <summary>
        /// Fixed at false, so do_session never forces the player into last place.
        /// </summary>
        bool should_player_finish_last()
        {
            return false;
        }

        bool should_player_finish_first()
        {
            return false;
        }

        /// <summary>
        /// The event's laps scaled by the race-length setting and rounded up, then split over
        /// get_num_stages and rounded down. Example: 200 laps at a setting of 50 give 100; with
        /// stage 1 and 2 end laps set that is 3 stages, so 33 each. Returns 0 when stages are
        /// disabled.
        /// </summary>
        int get_stage_laps()
        {
            TrackSettings.Data track_settings = GSProxy.gameState.GetTrackSettingsData();
            if (track_settings.enableStages == TrackSettingsConfig.EnableStagesType.DISABLED)
            {
                return 0;
            }

            // The integer value of the raceLength setting is read as a percentage.
            float race_percent = ((int)track_settings.raceLength) * 0.01f;
            int total_laps = Mathf.CeilToInt(race_percent * m_event_info.laps);
            int           num_stages  = get_num_stages();
            int           computed_laps = Mathf.FloorToInt((float)total_laps / (float)num_stages);
            return computed_laps;
        }

        /// <summary>
        /// The final takes what the stages leave: in the example above 100 - 33 * 2 = 34 laps. With
        /// stages disabled it gets the full scaled count.
        /// </summary>
        int get_final_race_laps()
        {
            TrackSettings.Data track_settings = GSProxy.gameState.GetTrackSettingsData();
            float race_percent = ((int)track_settings.raceLength) * 0.01f;
            int total_laps = Mathf.CeilToInt(race_percent * m_event_info.laps);
            if (track_settings.enableStages == TrackSettingsConfig.EnableStagesType.DISABLED)
            {
                return total_laps;
            }
            else
            {
                int num_stages = get_num_stages() - 1;
                int computed_laps = total_laps - (get_stage_laps() * num_stages);
                return computed_laps;
            }
        }

        /// <summary>
        /// One plus one for each stage end lap above zero, so the final counts as a stage; with no
        /// end laps set it returns 1.
        /// </summary>
        int get_num_stages()
        {
            int     stage_count = 1;
            if(m_event_info.stage1EndLap > 0)
            {
                stage_count++;
            }

            if(m_event_info.stage2EndLap > 0)
            {
                stage_count++;
            }

            if(m_event_info.stage3EndLap > 0)
            {
                stage_count++;
            }

            return stage_count;
        }

        /// <summary>
        /// Sums laps led over the final and every stage entry; the final entry exists for every
        /// record once the constructor has run.
        /// </summary>
        int get_laps_led_by_car(int car)
        {
            ParticipantRaceResult result = m_participant_race_results[car];
            int total_laps_led = result.raceFinalEntry.lapsLed;
            for(int i = 0; i < result.raceStageEntries.Count; i++)
            {
                total_laps_led += result.raceStageEntries[i].lapsLed;
            }

            return total_laps_led;
        }

        CarPassport ICarPassportListSupplier.GetPassport(int car)
        {
            return m_participant_race_results[car].carEntry.passport;
        }

        int ICarPassportListSupplier.GetRacingCarCount()
        {
            return m_participant_race_results.Count;
        }

        int IRaceRecordSupplier.GetLapsLedByCar(int car)
        {
            return get_laps_led_by_car(car);
        }

        /// <summary>
        /// Largest laps-led total over all cars, or 0 when there are none.
        /// </summary>
        int IRaceRecordSupplier.GetMostLedLaps()
        {
            int most_laps_led = 0;
            for(int i = 0; i < m_participant_race_results.Count; i++)
            {
                int laps_led = get_laps_led_by_car(i);
                if(most_laps_led < laps_led) most_laps_led = laps_led;
            }

            return most_laps_led;
        }

        /// <summary>
        /// Zero-based, so the winner reports 0.
        /// </summary>
        int IRaceRecordSupplier.GetPlaceByCar(int car)
        {
            return m_participant_race_results[car].raceFinalEntry.endPos;
        }

        int IRaceRecordSupplier.GetLapsAccruedByCar(int car)
        {
            ParticipantRaceResult result = m_participant_race_results[car];
            int laps_completed = result.raceFinalEntry.lapsCompleted;
            for(int i = 0; i < result.raceStageEntries.Count; i++)
            {
                laps_completed += result.raceStageEntries[i].lapsCompleted;
            }
            return laps_completed;
        }

        int IRaceRecordSupplier.GetLapsDownByCar(int car)
        {
            ParticipantRaceResult result = m_participant_race_results[car];
            int laps_down = result.raceFinalEntry.lapsDown;
            for(int i = 0; i < result.raceStageEntries.Count; i++)
            {
                laps_down += result.raceStageEntries[i].lapsDown;
            }
            return laps_down;
        }

        /// <summary>
        /// With two stage sessions and a final each car totals 3 * 499500 = 1498500, since
        /// do_session writes the same time for all.
        /// </summary>
        float IRaceRecordSupplier.GetRaceTimeByCar(int car)
        {
            ParticipantRaceResult result = m_participant_race_results[car];
            float total_race_time = result.raceFinalEntry.totalRaceTime;
            for(int i = 0; i < result.raceStageEntries.Count; i++)
            {
                total_race_time += result.raceStageEntries[i].totalRaceTime;
            }
            return total_race_time;
        }

        /// <summary>
        /// Returns the first record whose final endPos equals place, or -1 if none; place is
        /// zero-based as in GetPlaceByCar.
        /// </summary>
        int IRaceRecordSupplier.GetCarByPlace(int place)
        {
            return m_participant_race_results.FindIndex(delegate(ParticipantRaceResult r) { return r.raceFinalEntry.endPos == place; });
        }

        /// <summary>
        /// Builds one result per record in the internal car order, folding stage entries into the
        /// final's: stage points by stage finishing slot via StagePointsHelper, a stage win for
        /// each stage finished in slot 0, laps led summed, the lowest fastest lap and highest speed
        /// rating kept. Finishing and qualifying positions are passed zero-based.
        /// </summary>
        ISPParticipantRaceResults[] ISimRaceModel.GetResults()
        {
            //we need to combine stage and final session entries into the proper formats
            List<ISPParticipantRaceResults> results = new List<ISPParticipantRaceResults>();

            for(int i = 0; i < m_participant_race_results.Count; i++)
            {
                ParticipantRaceResult result = m_participant_race_results[i];
                ParticipantId participant_id = result.carEntry.passport.participant_id;
                PersonaId persona_id = result.carEntry.passport.persona_id;

                int stage_points = 0;
                int stage_wins = 0;
                int laps_led = result.raceFinalEntry.lapsLed;
                float fastest_lap = result.raceFinalEntry.fastestLap;
                int speed_rating = result.raceFinalEntry.speedRating;

                for(int stage_idx = 0; stage_idx < result.raceStageEntries.Count; stage_idx++)
                {
                    stage_points += StagePointsHelper.GetPointsForPlace(result.raceStageEntries[stage_idx].endPos);
                    if(result.raceStageEntries[stage_idx].endPos == 0)
                    {
                        stage_wins++;
                    }
                    laps_led += result.raceStageEntries[stage_idx].lapsLed;
                    if(fastest_lap > result.raceStageEntries[stage_idx].fastestLap)
                    {
                        fastest_lap = result.raceStageEntries[stage_idx].fastestLap;
                    }
                    if(speed_rating < result.raceStageEntries[stage_idx].speedRating)
                    {
                        speed_rating = result.raceStageEntries[stage_idx].speedRating;
                    }
                }

                results.Add(new GameState.SeasonProgress.SPParticipantRaceResults(
                    participant_id,
                    persona_id,
                    stage_points,
                    stage_wins,
                    laps_led,
                    0,
                    result.raceFinalEntry.endPos,
                    result.qualifyEntry.endPos,
                    fastest_lap,
                    speed_rating
                ));
            }

            return results.ToArray();
        }

        /// <summary>
        /// Merges the matching persona's incidents, stages first and then the final, keeping one
        /// packet per incident personaId; a later packet replaces the stored one only when its
        /// incidentType value is larger, so a tie keeps the earlier packet.
        /// </summary>
        List<IncidentPacket> ISimRaceModel.GetIncidentsWithPersona(PersonaId persona_id)
        {
            ParticipantRaceResult result = m_participant_race_results.Find(delegate(ParticipantRaceResult r) { return r.carEntry.persona.id == persona_id; });
            List<IncidentPacket> incidents = new List<IncidentPacket>();

            //accumulate incidents per person for stage events
            for(int stage_idx = 0; stage_idx < result.raceStageEntries.Count; stage_idx++)
            {
                for(int i = 0; i < result.raceStageEntries[stage_idx].incidents.Count; i++)
                {
                    int insert_idx = incidents.FindIndex(delegate(IncidentPacket x) { return x.personaId == result.raceStageEntries[stage_idx].incidents[i].personaId; });
                    if(insert_idx < 0)
                    {
                        incidents.Add(result.raceStageEntries[stage_idx].incidents[i]);
                    }
                    else
                    {
                        if(incidents[insert_idx].incidentType < result.raceStageEntries[stage_idx].incidents[i].incidentType)
                        {
                            incidents[insert_idx] = result.raceStageEntries[stage_idx].incidents[i];
                        }
                    }
                }
            }

            //accumulate incidents per person for final events
            for(int i = 0; i < result.raceFinalEntry.incidents.Count; i++)
            {
                int insert_idx = incidents.FindIndex(x => x.personaId == result.raceFinalEntry.incidents[i].personaId);
                if(insert_idx < 0)
                {
                    incidents.Add(result.raceFinalEntry.incidents[i]);
                }
                else
                {
                    if(incidents[insert_idx].incidentType < result.raceFinalEntry.incidents[i].incidentType)
                    {
                        incidents[insert_idx] = result.raceFinalEntry.incidents[i];
                    }
                }
            }

            return incidents;
        }

        /// <summary>
        /// Creates a new handler on each call, from the event's track, the player's track record
        /// for the current league and the player's car index, which is -1 if the player was not in
        /// the field.
        /// </summary>
        RaceResultsHandler ISimRaceModel.GetRaceResultsHandler()
        {
            TrackId track_id = m_event_info.track.id;
            LeagueType league_type = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            TrackRecord track_record = GSProxy.playerState.GetTrackRecord(league_type, track_id, 0);

            RaceResultsHandler r = new RaceResultsHandler(track_id, m_event_info.id, track_record);

            //pack player race
            PlayerRaceResult.PRInput       input = new PlayerRaceResult.PRInput();
            input.car                            = m_player_idx;
            input.track_rating                   = track_record.rating;
            input.track_length                   = m_event_info.track.trackLength;

            NHostData.DamageReport         report;
            report = new NHostData.DamageReport();
            // Damage is rolled again on every call: aero 0.5-1.0, chassis 0.3-0.7, engine and
            // radiator 0.1-0.6, bounds inclusive for the float Random.Range.
            report.damage_aero = UnityEngine.Random.Range(.5f, 1.0f);
            report.damage_chassis = UnityEngine.Random.Range(.3f, 0.7f);
            report.damage_engine = UnityEngine.Random.Range(.1f, 0.6f);
            report.damage_radiator = UnityEngine.Random.Range(.1f, 0.6f);

            // This model is passed as two of the arguments, so the handler can read the race
            // through the supplier methods above.
            r.NotifyRaceFinished(this, this, input, report);

            return r;
        }
    }
}
