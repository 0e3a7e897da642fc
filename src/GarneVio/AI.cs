/*
 * Holds the tuning values for the racing AI as plain public fields and builds them up in layers.
 * MakeDefault returns an instance with every field set to a baseline value. The SetAI_ methods and
 * the other instance methods then overwrite only the fields they name, so when two of them touch
 * the same field, the one called last wins. GetBumpForceFactorRange is static and reads no
 * instance; it maps a track type to a min/max pair. No method here checks the values it writes or
 * reads them back.
 */
using DORNEMEX;

namespace GarneVio
{
    public class AI
    {
        /// <summary>
        /// Pair of bounds returned by GetBumpForceFactorRange. As a struct it is copied on return,
        /// and its parameterless form has min and max both 0.
        /// </summary>
        public struct BumpForceFactorRange
        {
            /// <summary>
            /// Assigns both bounds as given; nothing orders them or checks that min does not exceed
            /// max.
            /// </summary>
            public BumpForceFactorRange(float min, float max)
            {
                this.min = min;
                this.max = max;
            }

            public float min;
            public float max;
        };

        /// <summary>
        /// Starts true in MakeDefault; in this class only SetDirtSeriesNeverPit_Fuel turns it off.
        /// </summary>
        public bool can_pit;
        public bool enable_pitstall_departure_jets;
        public bool enable_threewide_nothrottle;
        public float bump_aftershock;
        public float bump_force;
        public float bump_aftershock_spin_f;
        /// <summary>
        /// Declared as a float, but every setter here assigns a whole number: 10 by default, 2 from
        /// the speedway, short track and road course presets, and 3 from
        /// SetAI_AllowThreeWide_Speedway.
        /// </summary>
        public float checks;
        public float cl_forcible_min_dist;
        public float cl_desired_dist;
        public float cl_max_point_dist;
        public float contact_extra_left_lanes;
        public float crash_aftershock;
        public float crash_force;
        public float curvature_min_skill_f;
        public float curvature_skill_f;
        public float fastlane_caution;
        public float fastlane_factor;
        public float force_lane1_entry;
        public float force_lane1_exit;
        public float laps_per_tank;
        public float fuel_per_lap;
        public float hog_f;
        public float hog_yellow_factor;
        public float hog_dnf_factor;
        public bool leftman_never_forces;
        public float leftwall;
        public float magic_grip;
        public float max_lookahead;
        public float max_speedfactor_blendpits;
        public float max_speedfactor_when_checking;
        public float merge_dt;
        public float merge_t;
        public float min_lookahead;
        public float min_lookahead_m;
        public float moveout_factor;
        public float moveout_timer_f;
        public float nearcar_speedf_at_min_curvature;
        public float ontrack_pitting_lat_offset;
        public float passout_greenflag_fadein_duration;
        public float pass_hys_max;
        public float pass_hys_min;
        public float pointless_pass_dist;
        public float pit_min_lookahead;
        public float pit_offset1;
        public float pit_offset2;
        public float pit_over;
        public float pit_side;
        public float pit_side_2;
        public float pit_speed;
        public float pit_turnin;
        public float pitentry_max_speed_mph;
        public float pitexit_max_speed_mph;
        public float pitfork_edge_time;
        public float pitfork_max_time;
        public float pitlane_cnt1;
        public float pitlane_cnt2;
        public float postpits_dontmind_t;
        public float prohibit_lane0_lon;
        public float push_lat_sens;
        public float push_sensitivity;
        public float pushout_factor;
        public float rightwall;
        public float tirewear_25_lap;
        public float tirewear_25_speed;
        public float tire_wear_speed_factor;
        public float wall_approach_lat_grip_f;
        public float yellow_moveout_f;
        public float ym_restart_intercar;
        public float ym_restart_offset;
        public float zone_margin_factor;

        public bool highline_enabled;
        public bool highline_decide_on_back_straight;
        public float highline_inhibited_after_greenflag_t;
        public float highline_skill_f;
        public float highline_wall_margin;

        public float pit_lane1_max_nlon;
        public float pit_lane2_max_nlon;
        public float pit_lane3_max_nlon;
        public float pit_lane_width_f;
        public float pit_lane_entry_lat;
        public float pit_lane_exit_lat;


        public bool enable_draftbuddy;
        public bool only_bump_buddies;
        public float draftbuddy_max_bump_speed_mph;

        public float pit_skill_variance;

        /// <summary>
        /// Every listed track type gets a min of 0.2. Only SUPERSPEEDWAY lowers max to 0.8, and the
        /// rest use 1.2, so SPEEDWAY, for example, returns (0.2, 1.2).
        /// </summary>
        public static BumpForceFactorRange GetBumpForceFactorRange(DORNEMEX.TrackData.TrackType t)
        {
            switch (t)
            {
                case DORNEMEX.TrackData.TrackType.ROAD: return new BumpForceFactorRange(0.2f, 1.2f);
                case DORNEMEX.TrackData.TrackType.SUPERSPEEDWAY: return new BumpForceFactorRange(0.2f, 0.8f);
                case DORNEMEX.TrackData.TrackType.SPEEDWAY: return new BumpForceFactorRange(0.2f, 1.2f);
                case DORNEMEX.TrackData.TrackType.SHORT: return new BumpForceFactorRange(0.2f, 1.2f);
                case DORNEMEX.TrackData.TrackType.DIRT_SHORT: return new BumpForceFactorRange(0.2f, 1.2f);
                case DORNEMEX.TrackData.TrackType.DIRT_LONG: return new BumpForceFactorRange(0.2f, 1.2f);
                case DORNEMEX.TrackData.TrackType.DIRT_ROAD: return new BumpForceFactorRange(0.2f, 1.2f);
            }
            // Reached for any value the switch does not match. The default struct has min 0 and
            // max 0, so the range collapses to the single point zero.
            return new BumpForceFactorRange();
        }

        /// <summary>
        /// Dirt preset covering nine fields. Compared with MakeDefault it raises bump_force from
        /// 1000 to 1250 and lowers pit_speed from 150 to 30. It leaves checks, moveout_factor and
        /// pushout_factor at whatever an earlier call set.
        /// </summary>
        public void SetAI_SharedParams_Dirt_AllTypes()
        {
            passout_greenflag_fadein_duration = 3f;
            merge_t = 5f;
            merge_dt = 0.1f;
            ym_restart_intercar = 10f;
            ym_restart_offset = 1f;
            pass_hys_min = 1f;
            pass_hys_max = 3f;
            bump_force = 1250f;
            pit_speed = 30f;
        }

        /// <summary>
        /// Replaces the default fuel_per_lap of -1 with a positive value and sets can_pit to false;
        /// laps_per_tank is left as it was.
        /// </summary>
        public void SetDirtSeriesNeverPit_Fuel()
        {
            fuel_per_lap = 0.07333334f;
            can_pit = false;
        }

        /// <summary>
        /// Overlaps SetAI_SharedParams_Speedway on checks. If the shared speedway preset runs after
        /// this method, checks drops from 3 back to 2 while enable_threewide_nothrottle stays
        /// false, so calling this method after the shared preset keeps both changes.
        /// </summary>
        public void SetAI_AllowThreeWide_Speedway()
        {
            checks = 3;
            enable_threewide_nothrottle = false;
        }

        /// <summary>
        /// Speedway preset that matches SetAI_SharedParams_ShortTrack on every field except three:
        /// passout_greenflag_fadein_duration is 10 instead of 3, ym_restart_intercar is 8 instead
        /// of 6, and postpits_dontmind_t is 30 instead of 15.
        /// </summary>
        public void SetAI_SharedParams_Speedway()
        {
            passout_greenflag_fadein_duration = 10f;
            checks = 2f;
            merge_t = 5f;
            merge_dt = 0.1f;
            moveout_factor = 0.2f;
            pushout_factor = 0.625f;
            ym_restart_intercar = 8f;
            ym_restart_offset = 2f;
            pass_hys_min = 0.2f;
            pass_hys_max = 0.3f;
            postpits_dontmind_t = 30f;
        }

        public void SetAI_SharedParams_ShortTrack()
        {
            passout_greenflag_fadein_duration = 3f;
            checks = 2f;
            merge_t = 5f;
            merge_dt = 0.1f;
            moveout_factor = 0.2f;
            pushout_factor = 0.625f;
            ym_restart_intercar = 6f;
            ym_restart_offset = 2f;
            pass_hys_min = 0.2f;
            pass_hys_max = 0.3f;
            postpits_dontmind_t = 15f;
        }

        /// <summary>
        /// Unlike the other track presets it does not set checks, moveout_factor or pushout_factor.
        /// It uses the longest merge_t (30) and merge_dt (0.5), turns enable_draftbuddy on, and
        /// zeroes pit_skill_variance, whose default is 0.02.
        /// </summary>
        public void SetAI_SharedParams_SuperSpeedway()
        {
            passout_greenflag_fadein_duration = 10f;
            merge_t = 30f;
            merge_dt = 0.5f;
            ym_restart_intercar = 4f;
            ym_restart_offset = 2f;
            pass_hys_min = 2f;
            pass_hys_max = 4f;

            enable_draftbuddy = true;
            postpits_dontmind_t = 10f;
            enable_threewide_nothrottle = false;

            pit_skill_variance = 0.0f;
        }

        /// <summary>
        /// Uses the widest pass hysteresis of the presets, 3 to 5. It leaves moveout_factor and
        /// pushout_factor at their earlier values.
        /// </summary>
        public void SetAI_SharedParams_RoadCourse()
        {
            passout_greenflag_fadein_duration = 10f;
            checks = 2f;
            merge_t = 5f;
            merge_dt = 0.1f;
            ym_restart_intercar = 7f;
            ym_restart_offset = 1f;
            pass_hys_min = 3f;
            pass_hys_max = 5f;
            postpits_dontmind_t = 14f;
        }

        /// <summary>
        /// Stores the ratio of the two times; for example, 57 and 60 give 0.95, which is also
        /// MakeDefault's value. A player_postwear_time of zero gives float infinity, or NaN if both
        /// are zero, instead of an exception, because float division does not throw.
        /// </summary>
        public void SetAI_TireLifeSpeedFalloff(float ghostcar_time, float player_postwear_time)
        {
            tire_wear_speed_factor = ghostcar_time / player_postwear_time;
        }

        /// <summary>
        /// Sets enable_draftbuddy together with only_bump_buddies and cuts
        /// draftbuddy_max_bump_speed_mph from the default 15 to 5. SetAI_SharedParams_SuperSpeedway
        /// also sets enable_draftbuddy to true, so the order of these two calls does not matter for
        /// that field.
        /// </summary>
        public void SetAI_EnableBumpBuddies()
        {
            enable_draftbuddy = true;
            only_bump_buddies = true;
            draftbuddy_max_bump_speed_mph = 5f;
        }

        /// <summary>
        /// Raises contact_extra_left_lanes from its default of 0 to 4; calling it again changes
        /// nothing further.
        /// </summary>
        public void AddExtraInfieldCrashAvoidanceLanes()
        {
            contact_extra_left_lanes = 4f;
        }

        /// <summary>
        /// Assigns every field declared in the class, which makes it the base the presets build on.
        /// An AI made with a plain new AI() has every number at 0 and every flag false, and a
        /// preset applied to it leaves all other fields that way. The integer literal 1 given to
        /// hog_yellow_factor converts implicitly to 1f.
        /// </summary>
        public static AI MakeDefault()
        {
            return new AI
            {
                can_pit = true
                ,enable_pitstall_departure_jets = false
                ,enable_threewide_nothrottle = true
                ,bump_aftershock = 2f
                ,bump_aftershock_spin_f = 2f
                ,bump_force = 1000f
                ,checks = 10f
                ,cl_forcible_min_dist = 3f
                ,cl_desired_dist = 3f
                ,cl_max_point_dist = 10f
                ,contact_extra_left_lanes = 0f
                ,crash_aftershock = 1f
                ,crash_force = 7000f
                ,curvature_min_skill_f = 1f
                ,curvature_skill_f = 1f
                ,fastlane_caution = 0.4f
                ,fastlane_factor = 1f
                ,force_lane1_entry = -50f
                ,force_lane1_exit = 10000000f
                ,fuel_per_lap = -1f
                ,hog_f = 1f
                ,hog_dnf_factor = 1f
                ,hog_yellow_factor = 1
                ,laps_per_tank = -1f
                ,leftman_never_forces = false
                ,leftwall = 0f
                ,magic_grip = 1f
                ,max_lookahead = 0.7f
                ,max_speedfactor_blendpits = 1.05f
                ,max_speedfactor_when_checking = 2f
                ,merge_dt = 0.1f
                ,merge_t = 3f
                ,min_lookahead = 0.3f
                ,min_lookahead_m = 2.5f
                ,moveout_factor = 1f
                ,moveout_timer_f = 1f
                ,nearcar_speedf_at_min_curvature = 0f
                ,ontrack_pitting_lat_offset = 0f
                ,passout_greenflag_fadein_duration = 20f
                ,pass_hys_max = 13f
                ,pass_hys_min = 5f
                ,pointless_pass_dist = 2f
                ,pit_min_lookahead = 2f
                ,pit_offset1 = 0f
                ,pit_offset2 = 0f
                ,pit_over = 1.52f
                ,pit_side = 1f
                ,pit_side_2 = 1f
                ,pit_speed = 150f
                ,pit_turnin = 5f
                ,pitentry_max_speed_mph = 1000f
                ,pitexit_max_speed_mph = 1000f
                ,pitfork_edge_time = 5f
                ,pitfork_max_time = 10f
                ,pitlane_cnt1 = 2f
                ,pitlane_cnt2 = 2f
                ,postpits_dontmind_t = 8f
                ,prohibit_lane0_lon = -50f
                ,push_lat_sens = 1.1f
                ,push_sensitivity = 1f
                ,pushout_factor = 1f
                ,rightwall = 0f
                ,tirewear_25_lap = 20f
                ,tirewear_25_speed = 1f
                ,tire_wear_speed_factor = 0.95f
                ,wall_approach_lat_grip_f = 1f
                ,yellow_moveout_f = 1f
                ,ym_restart_intercar = 2.9f
                ,ym_restart_offset = 2.6f
                ,zone_margin_factor = 1f
                ,pit_lane1_max_nlon = 1000000.0f
                ,pit_lane2_max_nlon = 0.0f
                ,pit_lane3_max_nlon = 0.0f
                ,pit_lane_width_f = 1.0f
                ,pit_lane_entry_lat = 0.0f
                ,pit_lane_exit_lat = 0.0f
                ,highline_enabled = false
                ,highline_decide_on_back_straight = false
                ,highline_inhibited_after_greenflag_t = 25f
                ,highline_skill_f = 1.02f
                ,highline_wall_margin = 1.2192f
                ,enable_draftbuddy = false
                ,only_bump_buddies = false
                ,draftbuddy_max_bump_speed_mph = 15f
                ,pit_skill_variance = 0.02f
            };
        }
    }
}
