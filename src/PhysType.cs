/*
 * Enums and sequential records that the PhysDLL signatures take or fill. The option enums make up
 * GameOptions, queries return the L-prefixed packet and status records, and Limits supplies the
 * fixed array lengths. Every enum here crosses the boundary as its 4-byte underlying int, so the
 * order of enum values matters as much as the order of fields. Several enums carry alias names
 * that share a value with another member.
 */
using DORNEMEX;
using CalmeNo;
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Types shared with the native simulation "phys" (PhysDLL). Structs are plain sequential records
/// that cross the native boundary by value or by reference; the packet types PhysDLL fills through
/// [Out] are classes. Array sizes are fixed (ByValArray) so the layout is the one native code sees.
/// </summary>
namespace PhysType
{
	/// <summary>
	/// These constants feed SizeConst on the ByValArray fields. Changing one changes the marshalled
	/// layout of those records, and the new size must match the native array size.
	/// </summary>
	public static class Limits
	{
		public const int MAX_CARS = 64;
		public const int MAX_VIEWPORTS = 4;
		public const int MAX_STAGES = 3;
		public const int MAX_DAMAGE = 10;
		public const int MAX_DRAFT_BUDDIES = 4;
	}

	/// <summary>
	/// Implicit values count on from RM_PRACTICE: RM_QUALIFY is 1, RM_RACE is 2, VRM_BURNOUT_MODE
	/// is 3 and VRM_SLEEPY_PRACTICE is 8. PRM_RACE is an alias that also equals 2.
	/// </summary>
	public enum RaceMode
	{
		RM_INVALID = -1,
		RM_PRACTICE = 0,
		RM_QUALIFY,
		RM_RACE,
		VRM_BURNOUT_MODE,
		VRM_PLAYER_ENTERING_ACTIVE_EVENT,
		VRM_RACE_LONG_INTRO,
		VRM_RESTARTING_INTERACTIVE_PRACTICE_MODE,
		VRM_RESTARTING_INTERACTIVE_RACE_MODE,
		VRM_SLEEPY_PRACTICE,
		PRM_RACE = RM_RACE,
	}

	/// <summary>
	/// GREEN equals RF_GREEN (1) and PRACTICE equals RF_PRACTICE (0). Because two names share each
	/// value, a switch cannot list both, and ToString may print either name.
	/// </summary>
	public enum RaceFlag
	{
		RF_INVALID = -1,
		RF_PRACTICE = 0,
		RF_GREEN,
		RF_YELLOW_ROLLING_START,
		RF_YELLOW_MAYHEM,
		RF_YELLOW_STAGE,
		RF_YELLOW_END_OF_RACE,
		GREEN = RF_GREEN,
		PRACTICE = RF_PRACTICE,
	}

	/// <summary>
	/// Values run from StageInactive at 0 to StageComplete at 3.
	/// </summary>
	public enum StageState { StageInactive, StageGreen, StageYellow, StageComplete }

	public enum CameraTypeEnum
	{
		CAMERA_TV, CAMERA_AERIAL, CAMERA_OVERHEAD, CAMERA_REAR_CHASE, CAMERA_NEAR_CHASE, CAMERA_CHASE,
		CAMERA_ALT_CHASE, CAMERA_BLIMP, CAMERA_BUMPER, CAMERA_HOOD, CAMERA_IN_CAR, CAMERA_PIT,
		CAMERA_PITBOX, CAMERA_FINISHLINE, CAMERA_OVERRIDE,
	}

	/// <summary>Bits for PhysDLL.CameraConfigureTV.</summary>
	public static class TVCamFlags
	{
		/// <summary>
		/// The values are powers of two so they combine with |; for example, ClassicOnly |
		/// SwitchCamera is 5, and a bit is tested with (flags &amp; SwitchCamera) != 0.
		/// </summary>
		public const uint ClassicOnly = 1;
		public const uint PreserveCurrentOrigin = 2;
		public const uint SwitchCamera = 4;
	}

	/// <summary>
	/// These one-line enums take implicit values 0, 1, 2 and so on in the order written, so
	/// inserting or reordering a member shifts the ints that native code receives.
	/// </summary>
	public enum CarType { PLAYER_CAR, AI_CAR, NET_CAR, GHOST_CAR, PACE_CAR }
	public enum FieldType { FIELD_PLAYER, FIELD_NETWORK, FI_SCENARIO }
	public enum QualifyType { QT_DISABLED, QT_CLASSIC_2002_STYLE, QT_NEW_STYLE }
	public enum QMState { Uninitialized, InProgress, Complete }
	public enum QMAdvanceResult { IS_COMPLETE, NEXT_ROUND, NEXT_CAR }
	public enum Rules { FLAGS_NONE, FLAGS_BLACK_ONLY, FLAGS_ALL, FLAGS_ALL_STRICT_YELLOWS, FLAGS_ALL_MANUAL }
	/// <summary>
	/// DM_OFF is a second name for DMG_OFF, value 0.
	/// </summary>
	public enum DamageMode { DMG_OFF, DMG_NORMAL, DMG_FULL, DM_OFF = DMG_OFF }
	public enum BreakdownMode { BKDN_OFF, BKDN_ON }
	public enum GhostCarType { GC_NONE, GC_BEST_LAP, GC_RECORD }
	public enum AIStrength { AI_EASY, AI_MEDIUM, AI_HARD, AI_CUSTOM }
	public enum AIStability { Low, Normal, High }
	public enum AIRecovery { Low, Normal, High }
	public enum AIStartingGridSpread { Low, Normal, High }
	public enum AIMechanicalFailures { None, Low, Normal, High }
	public enum AIHighLinePreference { HLP_NEVER, HLP_SOMETIMES, HLP_NORMAL, HLP_OFTEN }
	public enum AIPackSpread { AIPS_TIGHT, AIPS_NORMAL, AIPS_LOOSE }
	public enum AIFuelConsumption { AFC_LOW, AFC_NORMAL, AFC_HIGH }
	public enum AITireWear { ATW_LOW, ATW_NORMAL, ATW_HIGH }
	public enum PlayerTireWear { PTW_SLOWER, PTW_NORMAL, PTW_FASTER }
	public enum PlayerTireWearGripFalloff { PTG_LESS, PTG_NORMAL, PTG_MORE }
	public enum DraftInfluenceFactor { DIF_LOWEST, DIF_LOW, DIF_NORMAL, DIF_HIGH }
	public enum PlayerCollisionRecoveryAid { PCRA_NORMAL, PCRA_MORE }
	public enum ABSBraking { AB_OFF, AB_LOW, AB_HIGH }
	public enum AIIncidentType { None, PleasantInteraction, Mild, Moderate, Severe }
	/// <summary>
	/// PIT is a second name for Pitted, value 2.
	/// </summary>
	public enum YellowFlagCarActionSummary { Invalid, DidNotPit, Pitted, FreePass, WaveAround, PIT = Pitted }
	public enum YFPitIntent { UNSTATED, PITTING, NOT_PITTING, READY_TO_SKIP, NOT_READY_TO_SKIP }
	public enum MultiReceivePacketResult { OK, BAD_FORMAT, RELIABLE_PROTOCOL_FAILURE, TOTAL_DLL_FAILURE }
	public enum PhysicsRestartType { COMPLETE, ONLY_PROVIDERS, PHYSRESTART_CONTINUE }
	public enum PitStopStatus { Inactive, PitTasks, DamageRepair, Penalty }
	public enum PitStopType { Normal, DamageRepair, Penalty }
	public enum PersonaType { AI, PLAYER, NETWORK }
	public enum WheelType { WHEEL_LF, WHEEL_RF, WHEEL_LR, WHEEL_RR }
	public enum PartID { ENGINE, TIRE_LF, TIRE_RF, TIRE_LR, TIRE_RR, BULGE_LF, BULGE_RF, BULGE_LR, BULGE_RR }
	public enum LDamageType
	{
		CHASSIS, ENGINE, WHEEL0, WHEEL1, WHEEL2, WHEEL3,
		AERO_POINT_FRONT, AERO_POINT_REAR, AERO_SKIRT_LEFT, AERO_SKIRT_RIGHT,
	}
	/// <summary>
	/// ST_INVALID is the only negative value. The terrain values run from TERRAIN_ASPHALT at 0 to
	/// TERRAIN_TRACK_DIRT at 5.
	/// </summary>
	public enum SurfaceType
	{
		ST_INVALID = -1,
		TERRAIN_ASPHALT = 0, TERRAIN_APRON, TERRAIN_PENALTY_GRASS, TERRAIN_PENALTY_BERM, TERRAIN_PENALTY_SAND,
		TERRAIN_TRACK_DIRT,
	}
	/// <summary>
	/// These flags combine: a value with both IN_LANE and IN_STALL set is 8 | 16 = 24. Test a bit
	/// with HasFlag or &amp;, because comparing with == against a single flag fails once another
	/// bit is set.
	/// </summary>
	[System.Flags]
	public enum DriverStatus
	{
		DRIVERSTATUS_NONE = 0,
		DRIVERSTATUS_IS_PLAYER = 1,
		DRIVERSTATUS_PIT_SOON = 2,
		DRIVERSTATUS_PIT_DESIRE = 4,
		DRIVERSTATUS_IN_LANE = 8,
		DRIVERSTATUS_IN_STALL = 16,
		DRIVERSTATUS_PLAYER_STRANDED = 32,
	}
	/// <summary>
	/// The bit values combine with |, so setting both options gives 3.
	/// </summary>
	[System.Flags]
	public enum GameOption
	{
		GO_NONE = 0,
		GO_AI_INTENTION_OVERTAKING = 1,
		GO_DISABLE_PLAYER_AND_AMBIENT_SPEED_MEMORY_EFFECT = 2,
	}
	[System.Flags]
	public enum VRDriverFlags { DK_NONE = 0, DK_TRAINING_LINE = 1 }

	//-------------------------------------------------------------------------
	// Records passed by value or reference
	//-------------------------------------------------------------------------

	[StructLayout(LayoutKind.Sequential)]
	public struct LFrame
	{
		public Point3D pos;
		public Quat q;
	}

	/// <summary>
	/// GameOptions is passed by value to PhysicsBegin, so every field is copied to native code. The
	/// three bools at the end each take 4 bytes natively, because a bool field marshals as a Win32
	/// BOOL by default.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct GameOptions
	{
		public int race_laps;
		public Rules rules;
		public QualifyType qualify_type;
		public DamageMode damage_mode;
		public BreakdownMode breakdown_mode;
		public FieldType field_type;
		public GhostCarType ghost_type;
		public AIStrength ai_strength;
		public int ai_custom_strength;
		public AIPackSpread ai_pack_spread;
		public AITireWear ai_tire_wear;
		public AIFuelConsumption ai_fuel_consumption;
		public PlayerTireWear player_tire_wear;
		public PlayerTireWearGripFalloff player_tire_wear_grip_falloff;
		public DraftInfluenceFactor draft_influence_factor;
		public float physics_wear_factor;
		public int flags;
		public bool start_race_in_carlist_order;
		public bool mandatory_pitting;
		public bool is_mp_trn;
	}

	/// <summary>
	/// This is a class rather than a struct, handed to CarSetDrivingAids as a pointer. All seven
	/// fields are floats, so its native size is 7 × 4 = 28 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class InGameDrivingAidFactors
	{
		public float da_steering_help_f;
		public float da_stability_help_f;
		public float da_off_throttle_oversteer_f;
		public float da_brake_oversteer_f;
		public float da_driving_assist_f;
		public float da_wall_avoidance_f;
		public float bump_force_f;
	}

	/// <summary>
	/// This class is handed to PhysicsCreateCar as a pointer. It holds thirteen 4-byte int and
	/// float fields, 52 bytes in total, in this exact order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class CarPhobConstructionData
	{
		public int size;
		public int _offset;
		public int cartype;
		public int phobtype;
		public int flags;
		public float mass;
		public float mx;
		public float my;
		public float mz;
		public int body_style;
		public int car_number;
		public int extra;
		public int carname;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct DraftBuddyConfiguration
	{
		public float vs_player_active_t;
		public float vs_player_inactive_t;
	}

	/// <summary>
	/// It is filled through an out parameter, so the marshaller allocates buddies with
	/// Limits.MAX_DRAFT_BUDDIES (4) entries on return.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DraftBuddyInfo
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = Limits.MAX_DRAFT_BUDDIES)]
		public int[] buddies;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct TVCamInfo
	{
		public int active_camera_index;
	}

	/// <summary>
	/// Natural alignment puts global_time at offset 8, after 4 bytes of padding behind sync_id, so
	/// the record is 16 bytes. MultiReceivePacket reads it and can rewrite it through ref.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct SyncPointPair
	{
		public int sync_id;
		public double global_time;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct VehicleChassis_TerrainStats
	{
		public float fuel_capacity;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct LCamera
	{
		public Point3D pos;
		public Point3D forward;
		public Point3D up;
		public Point3D v;
		public float fov;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct LViewportInfo
	{
		public int focus_car;
		public uint camera_flags;
		public int ahead_car0;
		public LCamera camera;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct LGameInfo
	{
		public int tick;
		public float approximate_time_to_green;
		public float time_to_syf;
	}

	/// <summary>
	/// The field initializer gives viewport the length that the ByValArray layout declares before
	/// LMPhysicsGetPacket fills the packet.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class LPhysicsPacket
	{
		public LGameInfo gameinfo;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = Limits.MAX_VIEWPORTS)]
		public LViewportInfo[] viewport = new LViewportInfo[Limits.MAX_VIEWPORTS];
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct LWheelPacket
	{
		public LFrame f;
		public float speed;
		public float wheel_slip;
		public float wheel_speed_diff;
		public float wheel_vert_pressure;
		public float brake_pressure;
		public float skid_amount;
		public float lat_terrain_speed;
		public int wheel_flags;
		public SurfaceType surface;
	}

	/// <summary>
	/// The four wheels are separate inline fields rather than an array, so each LWheelPacket sits
	/// at a fixed offset, in lf, rf, lr, rr order.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class LCarPacket
	{
		public LFrame rigidbody_f;
		public Point3D velocity;
		public float speed;
		public float alpha;
		public float steering;
		public float throttle;
		public float engine_load;
		public float ui_damage_redline_adjusted_rpm;
		public float draft_gauge;
		public float draft_ahead_pct;
		public float transwhine_load;
		public float transwhine_in_RPM;
		public float transwhine_out_RPM;
		public float longitude;
		public int gear;
		public int lap;
		public int cur_lap;
		public int place;
		public int status_flags;
		public LWheelPacket wheel_lf;
		public LWheelPacket wheel_rf;
		public LWheelPacket wheel_lr;
		public LWheelPacket wheel_rr;
	}

	/// <summary>
	/// has_finished_stage and is_pit_open each occupy 4 bytes natively, because bool fields marshal
	/// as Win32 BOOL by default.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class LCarStats
	{
		public int place;
		public int cur_lap;
		public float fastest_lap;
		public float last_laptime;
		public float elapsed_lap_time;
		public float time_from_leader;
		public DriverStatus driver_status;
		public bool has_finished_stage;
		public float questionable_stage_finish_time;
		public bool is_pit_open;
	}

	/// <summary>
	/// It is read through an out parameter, so the marshaller allocates damage_amount with
	/// Limits.MAX_DAMAGE (10) entries and tire_status with 4 entries.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct LCarComponentStatus
	{
		public float fuel;
		public float est_fuel_per_lap;
		public float oil_temp;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = Limits.MAX_DAMAGE)]
		public float[] damage_amount;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public LTireStatus[] tire_status;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct LTireStatus
	{
		public float wear; // multiplier: 1.0 when new, shrinking as the tire wears
		public float inner_temp;
		public float middle_temp;
		public float outer_temp;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct LCarPitStopStatus
	{
		public PitStopStatus status;
		public float total_pit_time;
		public float elapsed_time;
	}

	/// <summary>
	/// car_by_place always comes back with Limits.MAX_CARS (64) slots, and cnt is carried
	/// separately from the array length.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct LPlaceList
	{
		public int cnt;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = Limits.MAX_CARS)]
		public int[] car_by_place;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct LAheadBehindElement
	{
		public int car_idx;
		public int place;
		public float time_from_focus_car;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct LAheadBehindList
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public LAheadBehindElement[] elem;
	}

	/// <summary>
	/// most_improved and unluckiest are structs embedded inline, 12 bytes each, not pointers.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public class LRaceSummary
	{
		public int fastest_lap_car;
		public float fastest_lap_time;
		public int most_laps_led_car;
		public int most_laps_led;
		public LRaceSummaryCar most_improved;
		public LRaceSummaryCar unluckiest;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct LRaceSummaryCar
	{
		public int car;
		public int starting_place;
		public int current_place;
	}

	[StructLayout(LayoutKind.Sequential)]
	public class LDeityMessage
	{
		public RaceFlag race_flag;
		public int num_laps;
		public float time_remaining;
		public float hard_time_remaining;
		public bool is_restart_gwc; // the restart is a green-white-checkered attempt
	}

	[StructLayout(LayoutKind.Sequential)]
	public class DeityYellowFlagMayhemReport
	{
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct DetailedQualifyResult
	{
		public int place;
		public float lap_time;
		public int round;
		public bool is_valid;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct QualifyStatus
	{
		public QMState state;
		public int current_round;
		public int round_cnt;
		public bool is_time_limited;
		public int place_required_to_advance;
		public float time_required_to_advance;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct YFLeaderboardElement
	{
		public int car;
		public int place;
		public int laps_down;
		public int place_change_during_this_yellow;
		public bool intends_to_pit;
		public YellowFlagCarActionSummary action_summary;
	}

	/// <summary>
	/// Each element is six 4-byte fields (24 bytes), so e spans 64 × 24 = 1536 bytes and the whole
	/// record is 1540 bytes. cnt is carried separately from that fixed length.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct YFLeaderboard
	{
		public int cnt;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = Limits.MAX_CARS)]
		public YFLeaderboardElement[] e;
	}

	/// <summary>
	/// tire_wear is allocated with 4 entries by the marshaller when YFGetCarStatus fills this
	/// record through out.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct YFCarStatus
	{
		public float estimated_repair_time;
		public int laps_remaining;
		public float fuel_laps_remaining;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public float[] tire_wear;
	}
}
