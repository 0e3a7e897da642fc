/*
 * Holds physics tuning values as public fields, plus preset methods that each overwrite a fixed
 * group of those fields. MakeDefault builds a fully filled baseline. Track code such as Miami's
 * TweakPhysics then calls presets and assigns single fields on top, so later steps win over
 * earlier ones for any field both touch. Private helpers fan one value out to several fields, such
 * as all four grips or both compounds on a side, and apply the competition-mode scaling to
 * tire-wear grip and drag.
 */
namespace GarneVio
{
    public class Physics {

		public bool first_qualify_lapcross_is_ignored;
		public string engine_name;
		public string lite_engine_name;
		public string body_name;
		public float arcade_brake_oversteer;
		public float arcade_drag;
		public float arcade_grip;
		public float arcade_grip_min;
		public float arcade_off_sludge;
		public float arcade_off_throttle;
		public float arcade_on_throttle;
		public float arcade_oversteer_bias;
		public float arcade_power;
		public float arcade_sludge;
		public float arcade_total_yaw_force;
		public float arcade_antiwall_effect_f;
		public float arcade_antiwall_slowdown_f;
		public float arcade_brake_help_f;
		public float arcade_line_help_f;
		public float compound_lf;
		public float compound_lr;
		public float compound_rf;
		public float compound_rr;
		public float grass_drag_factor;
		public float grass_grip_factor;
		public float grass_fluct_factor;
		public float grip_factor;
		public float grip_lf;
		public float grip_lr;
		public float grip_rf;
		public float grip_rr;
		public float heat_lf;
		public float heat_rf;
		public float heat_lr;
		public float heat_rr;
		public float lcamber;
		public float magic_grip_height;
		public float rcamber;
		public float sim_lite_fuel_factor;
		public float sim_lite_grip;
		public float sim_lite_lateral_grip;
		public float sim_lite_power_factor;
		public float spotter_num_turns;
		public float spotter_time_to_beat;
		public float stiff_lf;
		public float stiff_lr;
		public float stiff_rf;
		public float stiff_rr;
		public float tire_stagger;
		public float wear_factor;
		public int unified_track_type;
		public float min_draft_lon_speed_mph;
		public float max_draft_lon_speed_mph;
		public float min_draft_lon_carlen;
		public float max_draft_lon_carlen;
		public float draft_influence;
		public float min_draft_width_carwid;
		public float max_draft_width_carwid;
		public float intermediate_yaw_control;
		public float intermediate_yaw_control_min;
		public float normal_tire_pressure_l;
		public float normal_tire_pressure_r;
		public bool lite_hangout_effect_enabled;
		public float lite_hangout_enable_t;
		public float lite_hangout_disable_t;
		public float static_camber_grip_falloff_start;
		public float static_camber_grip_falloff_stop;
		public float static_camber_grip_falloff_f;
		public float blackbox_recorded_laps_per_fuel;
		public float blackbox_recorded_laps_per_set_of_tires;
		public float blackbox_desired_laps_per_fuel;
		public float blackbox_desired_laps_per_set_of_tires;
		public float min_wear_grip;
		public float tirewear_average_blend_f;
		public float max_tirewear_drag;
		public int tirewear_curve;

		/// <summary>
		/// Both factors are applied in set_player_grip_falloff: 0.55 and 0.04 become 0.4675 and
		/// 0.034.
		/// </summary>
		private const float COMPETITION_MODE_MIN_GRIP_DEGRADATION = 0.85f;
		private const float COMPETITION_MODE_MAX_DRAG_DEGRADATION = 0.85f;

		// Sets both left-side tire compounds at once.
		public float compound_l {
			// There is no getter, so read compound_lf and compound_lr directly.
			set {
				compound_lf = value;
				compound_lr = value;
			}
		}

		// Sets both right-side tire compounds at once.
		public float compound_r {
			set {
				compound_rf = value;
				compound_rr = value;
			}
		}

		/// <summary>
		/// The flat and banked dirt presets differ only in arcade_off_throttle, 1.25 versus 1.24.
		/// </summary>
		public void SetAidsAndCompounds_Dirt_Flat() {
			set_dirt_oval_aids(1.25f);
		}

		public void SetAidsAndCompounds_Dirt_Banked() {
			set_dirt_oval_aids(1.24f);
		}

		/// <summary>
		/// Unlike the paved presets, this leaves grip_* and stiff_* untouched. It also gives the
		/// right tires a higher compound than the left, 1.265 against 1.023.
		/// </summary>
		private void set_dirt_oval_aids(float off_throttle) {
			arcade_grip = 0.4f;
			arcade_grip_min = 0.4f;
			arcade_total_yaw_force = 0.05f;
			arcade_off_throttle = off_throttle;
			arcade_brake_oversteer = 1f;
			arcade_sludge = 0.2f;
			arcade_off_sludge = 0.2f;
			arcade_drag = 0f;
			arcade_antiwall_effect_f = 1f;
			arcade_antiwall_slowdown_f = 1.9f;
			arcade_brake_help_f = 1.9f;
			arcade_line_help_f = 0f;
			intermediate_yaw_control = 1f;
			intermediate_yaw_control_min = 1f;
			set_unused_arcade_aids_to_zero();
			compound_l = 1.023f;
			compound_r = 1.265f;
		}

		/// <summary>
		/// Like the dirt oval helper but with yaw force 0.07, off-throttle 1.1875 and equal 1.1
		/// compounds. It does not write the two arcade_antiwall fields, so those keep their earlier
		/// values.
		/// </summary>
		public void SetAidsAndCompounds_Dirt_Road() {
			arcade_grip = 0.4f;
			arcade_grip_min = 0.4f;
			arcade_total_yaw_force = 0.07f;
			arcade_off_throttle = 1.1875f;
			arcade_brake_oversteer = 1f;
			arcade_sludge = 0.2f;
			arcade_off_sludge = 0.2f;
			arcade_drag = 0f;
			arcade_brake_help_f = 1.9f;
			arcade_line_help_f = 0f;
			intermediate_yaw_control = 1f;
			intermediate_yaw_control_min = 1f;
			set_unused_arcade_aids_to_zero();
			compound_l = 1.1f;
			compound_r = 1.1f;
		}

		/// <summary>
		/// Among the presets here, only the dirt ones call this. After MakeDefault, this drops
		/// arcade_oversteer_bias from 0.3 to 0, while the speedway and paved presets leave it at
		/// 0.3.
		/// </summary>
		private void set_unused_arcade_aids_to_zero() {
			arcade_on_throttle = 0f;
			arcade_oversteer_bias = 0f;
		}

		public void SetCamberPenalty_ShortTrack_Flat() {
			set_camber_penalty(0.98f, 7f, 8f);
		}

		public void SetCamberPenalty_ShortTrack_Banked() {
			set_camber_penalty(0.95f, 6f, 8f);
		}

		public void SetCamberPenalty_Speedway_Flat() {
			set_camber_penalty(0.98f, 5f, 8f);
		}

		public void SetCamberPenalty_Speedway_Banked() {
			set_camber_penalty(0.92f, 5f, 8f);
		}

		public void SetCamberPenalty_RoadCourse() {
			set_camber_penalty(0.99f, 4f, 8f);
		}

		public void SetCamberPenalty_SuperSpeedway() {
			set_camber_penalty(0.99f, 4f, 8f);
		}

		/// <summary>
		/// The arguments are the falloff factor, start and stop, in that order. Every public preset
		/// uses a stop of 8, and RoadCourse and SuperSpeedway pass identical values (0.99, 4, 8).
		/// MakeDefault uses (1, 5, 7).
		/// </summary>
		private void set_camber_penalty(float gf, float gf_start, float gf_stop) {
			static_camber_grip_falloff_f = gf;
			static_camber_grip_falloff_start = gf_start;
			static_camber_grip_falloff_stop = gf_stop;
		}

		/// <summary>
		/// The six curve presets store codes 0 through 5. MakeDefault writes 1 directly, the same
		/// code SetTireWearCurve_Cubic sets.
		/// </summary>
		public void SetTireWearCurve_Flat() {
			tirewear_curve = 0;
		}

		public void SetTireWearCurve_Cubic() {
			tirewear_curve = 1;
		}

		public void SetTireWearCurve_Linear() {
			tirewear_curve = 2;
		}

		public void SetTireWearCurve_InvertSmoothCurve() {
			tirewear_curve = 3;
		}

		public void SetTireWearCurve_InvertSmallDrop() {
			tirewear_curve = 4;
		}

		public void SetTireWearCurve_InvertLargeDrop() {
			tirewear_curve = 5;
		}

		/// <summary>
		/// The grip presets pick 0.55 or 0.65 for min_wear_grip and 0, 0.04 or 0.08 for drag. The
		/// dirt preset uses 1 and 0, which competition mode turns into 0.85 and 0.
		/// </summary>
		public void SetPlayerGripFalloff_StdGrip_StdDrag() {
			set_player_grip_falloff(0.55f, 0.04f);
		}

		public void SetPlayerGripFalloff_StdGrip_MaxDrag() {
			set_player_grip_falloff(0.55f, 0.08f);
		}

		public void SetPlayerGripFalloff_MaxGrip_StdDrag() {
			set_player_grip_falloff(0.65f, 0.04f);
		}

		public void SetPlayerGripFalloff_MaxGrip_MaxDrag() {
			set_player_grip_falloff(0.65f, 0.08f);
		}

		public void SetPlayerGripFalloff_StdGrip_NoDrag() {
			set_player_grip_falloff(0.55f, 0f);
		}

		public void SetPlayerGripFalloff_Dirt() {
			set_player_grip_falloff(1f, 0f);
		}

		// Competition mode makes worn tires lose more grip.
		private void set_player_grip_falloff(float min_grip, float max_drag) {
			// Assigning before scaling means repeated calls never compound the 0.85 factor. The
			// mode is read once here, so switching it later does not change values already stored.
			min_wear_grip = min_grip;
			max_tirewear_drag = max_drag;
			if (DORNEMEX.CompetitionMode.IsCompetitionModeEnabled()) {
				min_wear_grip *= COMPETITION_MODE_MIN_GRIP_DEGRADATION;
				max_tirewear_drag *= COMPETITION_MODE_MAX_DRAG_DEGRADATION;
			}
		}

		public void SetStagger_Dirt() {
			tire_stagger = 1f;
		}

		/// <summary>
		/// Zero stagger and an equal -1.5 camber on both sides replace MakeDefault's stagger of 1
		/// and camber of 1.8 / -1.8. SetRearCamberAndStagger_RoadCourse writes the same three
		/// values.
		/// </summary>
		public void SetRearCamberAndStagger_Dirt_RoadCourse() {
			tire_stagger = 0f;
			lcamber = -1.5f;
			rcamber = -1.5f;
		}

		/// <summary>
		/// This is a tenth of MakeDefault's wear_factor of 1.
		/// </summary>
		public void SetDirtSeriesNeverPit_Wear() {
			wear_factor = 0.1f;
		}

		/// <summary>
		/// Also sets grip to 1.47 and stiffness to 1.2 on all four corners, so any per-corner grip
		/// or stiffness override has to come after this call. arcade_drag here is 20.
		/// </summary>
		public void SetAidsAndCompounds_Speedway() {
			arcade_grip = 0.2f;
			arcade_grip_min = 0f;
			arcade_total_yaw_force = 0.8f;
			arcade_off_throttle = 0.5f;
			arcade_brake_oversteer = 0.5f;
			arcade_sludge = 1f;
			arcade_off_sludge = 1f;
			arcade_drag = 20f;
			arcade_antiwall_effect_f = 1f;
			arcade_antiwall_slowdown_f = 7.5f;
			arcade_brake_help_f = 1f;
			arcade_line_help_f = 1f;
			intermediate_yaw_control = 0f;
			intermediate_yaw_control_min = 0f;
			compound_l = 0.76f;
			compound_r = 0.76f;
			set_grip_and_stiffness(1.47f, 1.2f);
		}

		/// <summary>
		/// Compared with the speedway preset, this has lower off-throttle and brake oversteer (0.2)
		/// and zero sludge, drag, antiwall slowdown and brake help. Grip and stiffness are 1.3 and
		/// 1.13.
		/// </summary>
		public void SetAidsAndCompounds_Superspeedway() {
			arcade_grip = 0.2f;
			arcade_grip_min = 0f;
			arcade_total_yaw_force = 0.8f;
			arcade_off_throttle = 0.2f;
			arcade_brake_oversteer = 0.2f;
			arcade_sludge = 0f;
			arcade_off_sludge = 0f;
			arcade_drag = 0f;
			arcade_antiwall_effect_f = 1f;
			arcade_antiwall_slowdown_f = 0f;
			arcade_brake_help_f = 0f;
			arcade_line_help_f = 1f;
			intermediate_yaw_control = 0f;
			intermediate_yaw_control_min = 0f;
			compound_l = 0.76f;
			compound_r = 0.76f;
			set_grip_and_stiffness(1.3f, 1.13f);
		}

		public void SetRearCamberAndStagger_RoadCourse() {
			tire_stagger = 0f;
			lcamber = -1.5f;
			rcamber = -1.5f;
		}

		public void SetAidsAndCompounds_RoadCourse() {
			set_paved_aids(0.3f);
		}

		public void SetAidsAndCompounds_ShortTrack() {
			set_paved_aids(0.2f);
		}

		/// <summary>
		/// RoadCourse passes 0.3 and ShortTrack 0.2 as arcade_grip_min, and everything else matches
		/// between them. That includes the same 1.47 / 1.2 grip and stiffness as the speedway
		/// preset, and neither writes the arcade_antiwall fields.
		/// </summary>
		private void set_paved_aids(float grip_min) {
			arcade_grip = 0.4f;
			arcade_grip_min = grip_min;
			arcade_total_yaw_force = 0.8f;
			arcade_off_throttle = 1f;
			arcade_brake_oversteer = 0.8f;
			arcade_sludge = 5f;
			arcade_off_sludge = 5f;
			arcade_drag = 30f;
			arcade_brake_help_f = 1f;
			arcade_line_help_f = 1f;
			intermediate_yaw_control = 0f;
			intermediate_yaw_control_min = 0f;
			compound_l = 0.76f;
			compound_r = 0.76f;
			set_grip_and_stiffness(1.47f, 1.2f);
		}

		/// <summary>
		/// One grip value and one stiffness value go to all four corners, so any corner-specific
		/// value set earlier is lost.
		/// </summary>
		private void set_grip_and_stiffness(float grip, float stiff) {
			grip_lf = grip;
			grip_lr = grip;
			grip_rf = grip;
			grip_rr = grip;
			stiff_lf = stiff;
			stiff_lr = stiff;
			stiff_rr = stiff;
			stiff_rf = stiff;
		}

		/// <summary>
		/// Sets body_name but no draft fields. The speedway restrictor does the reverse: it sets
		/// draft fields and leaves body_name as it was, which is Chassis after MakeDefault.
		/// </summary>
		public void SetRestrictorPackage_Superspeedway() {
			engine_name = "EngineSuperspeedway";
			lite_engine_name = "EngineSuperspeedway";
			body_name = "BodySuperspeedway";
		}

		public void SetRestrictorPackage_Speedway_WithDucts() {
			set_speedway_restrictor();
		}

		public void SetRestrictorPackage_Speedway_NoDucts() {
			set_speedway_restrictor();
		}

		/// <summary>
		/// Both speedway restrictor presets call this. It shortens max_draft_lon_carlen from the
		/// default 18.85 to 12 and moves the draft width band from 0.763–0.992 to 1–1.2. The
		/// minimum length and the speed bounds keep their earlier values.
		/// </summary>
		private void set_speedway_restrictor() {
			max_draft_lon_carlen = 12f;
			min_draft_width_carwid = 1f;
			max_draft_width_carwid = 1.2f;
			engine_name = "EngineSpeedwayRestrictor";
			lite_engine_name = "LiteEngineSpeedwayRestrictor";
		}

		/// <summary>
		/// The enum is stored as its integer value and GetTrackType casts it back. A value written
		/// straight into unified_track_type therefore round-trips even if no enum member matches
		/// it.
		/// </summary>
		public void SetTrackType(PhysDLLTrackType tt) {
			unified_track_type = (int)tt;
		}

		public PhysDLLTrackType GetTrackType() {
			return (PhysDLLTrackType)unified_track_type;
		}

		/// <summary>
		/// Checks the raw integer against 1, regardless of which enum member was passed to
		/// SetTrackType.
		/// </summary>
		public bool IsRoadCourse() {
			return unified_track_type == 1;
		}

		/// <summary>
		/// min_wear_grip and max_tirewear_drag are assigned directly rather than through
		/// set_player_grip_falloff, so the 0.6 and 0.05 here are not scaled by competition mode.
		/// </summary>
		public static Physics MakeDefault() {
			Physics p = new Physics();
			p.first_qualify_lapcross_is_ignored = false;
			p.engine_name = "Engine";
			p.lite_engine_name = "Engine";
			p.body_name = "Chassis";

			p.arcade_brake_oversteer = 1f;
			p.arcade_drag = 10f;
			p.arcade_grip = 1f;
			p.arcade_grip_min = 0f;
			p.arcade_off_sludge = 1f;
			p.arcade_off_throttle = 0.85f;
			p.arcade_on_throttle = 0f;
			p.arcade_oversteer_bias = 0.3f;
			p.arcade_power = 1f;
			p.arcade_sludge = 1f;
			p.arcade_total_yaw_force = 1f;
			p.arcade_antiwall_effect_f = 1f;
			p.arcade_antiwall_slowdown_f = 10f;
			p.arcade_brake_help_f = 1f;
			p.arcade_line_help_f = 1f;

			p.compound_l = 1f;
			p.compound_r = 1f;
			p.grass_drag_factor = 0.4f;
			p.grass_grip_factor = 0.75f;
			p.grass_fluct_factor = 3f;
			p.grip_factor = 1f;
			p.set_grip_and_stiffness(1f, 1f);
			p.heat_lf = 1f;
			p.heat_rf = 1f;
			p.heat_lr = 1f;
			p.heat_rr = 1f;
			p.lcamber = 1.8f;
			p.magic_grip_height = 0.5f;
			p.rcamber = -1.8f;

			p.sim_lite_fuel_factor = 1f;
			p.sim_lite_grip = 1f;
			p.sim_lite_lateral_grip = 1f;
			p.sim_lite_power_factor = 1f;
			p.spotter_num_turns = 4f;
			p.spotter_time_to_beat = 1000f;
			p.tire_stagger = 1f;
			p.wear_factor = 1f;
			p.SetTrackType(PhysDLLTrackType.TT_DEFAULT);

			p.min_draft_lon_speed_mph = 0f;
			p.max_draft_lon_speed_mph = 200f;
			p.min_draft_lon_carlen = 0f;
			p.max_draft_lon_carlen = 18.85f;
			p.draft_influence = 0.1575f;
			p.min_draft_width_carwid = 0.763f;
			p.max_draft_width_carwid = 0.992f;

			p.intermediate_yaw_control = 0f;
			p.intermediate_yaw_control_min = 0f;
			p.normal_tire_pressure_l = 25f;
			p.normal_tire_pressure_r = 25f;
			p.lite_hangout_effect_enabled = true;
			p.lite_hangout_enable_t = 0f;
			p.lite_hangout_disable_t = 0.7f;
			p.set_camber_penalty(1f, 5f, 7f);

			// These stay at -1 unless a track sets them. Miami's TweakPhysics writes all four only
			// for CUP, XFINITY and TRUCK.
			p.blackbox_recorded_laps_per_fuel = -1f;
			p.blackbox_desired_laps_per_fuel = -1f;
			p.blackbox_recorded_laps_per_set_of_tires = -1f;
			p.blackbox_desired_laps_per_set_of_tires = -1f;

			p.min_wear_grip = 0.6f;
			p.tirewear_average_blend_f = 0.8f;
			p.max_tirewear_drag = 0.05f;
			p.tirewear_curve = 1;
			return p;
		}
	}
}
