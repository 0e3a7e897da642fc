/*
 * Stand-in for the game's native race simulation "phys" (imported by src/PhysDLL.cs).
 *
 * No physics is simulated. The library keeps the race state the setters give (options, stage
 * configuration, cars, race mode, pause, raceday) and answers the getters from it. Each physics
 * tick (PhysTaskPXSectionA_EndTick) advances the race clock by a fixed step; in a contest the AI
 * cars run laps at constant lap times: the lap of the AI strength the game gives (the options' and
 * PhysTaskReloadAISkill's custom strength, from the track's reference lap), each car of the field a
 * little slower than the one before it in the car list, so they keep their order. A player's car runs
 * at a pace its player's pedals give (the host's input control provider): the throttle brings it up
 * to its full pace, the reference lap's for every player, the brake and no throttle bring it down to
 * a stop. A race's cars start from their grid slots, one behind the other.
 * Qualifying: once the qualify sequence has started, a player's qualifying time is its fastest lap
 * completed in qualifying, an AI car's its lap time, kept when its run ends (a later AI strength
 * changes its laps, not its qualifying time); the cars are placed by time (from 1), a car
 * without one behind them, and the race starts in that order unless the options say the car list's.
 * A car's qualifying run is QUALIFY_LAPS laps (the session's laps in the deity message, untimed):
 * at its last it is in, its finish going to the record provider with its qualifying place.
 * Stages: a stage ends when the leader completes its end lap; each car finishes it, with its time,
 * as it completes its lap (a lapped car a lap down), placed among them in that order.
 * Cautions (the rules with yellow flags): a car stopped on track under green brings out a yellow,
 * as does the end of a stage once every running car has finished it (in a race with stages,
 * whatever the rules);
 * the field follows the pace car at caution pace, the pits are open, and the caution can be skipped
 * once every player is ready (or after a while). At the skip the cars that pit (a player who asked
 * for it, an AI car with a lap or more on its tires) stand in their stall while the field rolls on,
 * and the field goes green again after the restart countdown.
 * Lap and finish events go to the host's record provider, setups are read from the host's car
 * data provider, and each created car gets its rigid body from the host's PhysX provider (all
 * handed over by CPhysInitializer through the PhysHost* exports); a player car's packet carries
 * its player's steering and throttle from the host's input control provider, and a player's pit
 * stop lasts as long as the tasks the host's pit tasks provider holds for that player (told, with each
 * setup a player's car is given, of the tasks it starts from).
 *
 * The structs below mirror the sequential layouts declared in src/PhysType.cs.
 */
#include <stdint.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

#define MAX_CARS 64
#define MAX_VIEWPORTS 4
#define MAX_STAGES 3
#define MAX_DAMAGE 10

#define TICK_DT 0.02f
#define BASE_LAP_TIME 30.0f
#define LAP_TIME_STEP 0.25f     /* the AI field's cars apart, in car list order */
/* The AI strength (the custom strength, on the track rating scale 85..105): an AI car of strength
   RATING_REF runs the track's reference lap, each point below it RATING_STEP of that lap slower. */
#define RATING_REF 100
#define RATING_STEP 0.005f
#define GRID_SPACING 0.1f       /* a race's grid slots apart, in seconds at the reference lap's pace */
#define ROLLING_START_TIME 2.0f
/* A player's pedals: pace gained per second at full throttle, lost at full brake and without throttle. */
#define PLAYER_ACCEL 1.0f
#define PLAYER_BRAKE 1.0f
#define PLAYER_COAST 0.25f
#define TOP_SPEED 80.0f          /* m/s at full pace, for the car packet */
#define STOPPED_CAUTION_TIME 5.0f
#define CAUTION_PACE 0.5f
#define CAUTION_SKIP_TIME 20.0f  /* the caution may be skipped after this long whoever is ready */
#define TIRE_CHANGE_TIME 1.0f    /* a stop: seconds per tire changed */
#define FUEL_CAN_TIME 2.0f       /* and per can of fuel */
#define AI_STOP_TIME 6.0f        /* an AI car's stop: four tires and a can */
#define GALLON_LITRES 3.79f      /* a setup's fuel level is in gallons, the car's fuel in litres */
#define FUEL_FLOW 0.05f          /* litres a second at full pace, for the estimate per lap */
#define RESTART_TIME 10.0f       /* from the skip to the green, longer than any stop */
#define QUALIFY_LAPS 2           /* a qualifying run: the faster of two laps counts */

/* PhysType enums */
enum { RM_INVALID = -1, RM_PRACTICE = 0, RM_QUALIFY, RM_RACE, VRM_BURNOUT_MODE,
       VRM_PLAYER_ENTERING_ACTIVE_EVENT, VRM_RACE_LONG_INTRO,
       VRM_RESTARTING_INTERACTIVE_PRACTICE_MODE, VRM_RESTARTING_INTERACTIVE_RACE_MODE,
       VRM_SLEEPY_PRACTICE };
enum { RF_INVALID = -1, RF_PRACTICE = 0, RF_GREEN, RF_YELLOW_ROLLING_START, RF_YELLOW_MAYHEM,
       RF_YELLOW_STAGE, RF_YELLOW_END_OF_RACE };
enum { StageInactive, StageGreen, StageYellow, StageComplete };
enum { PLAYER_CAR, AI_CAR, NET_CAR, GHOST_CAR, PACE_CAR };
enum { QMS_Uninitialized, QMS_InProgress, QMS_Complete };
enum { QMA_IS_COMPLETE = 0 };
enum { PRT_COMPLETE, PRT_ONLY_PROVIDERS, PRT_CONTINUE };
enum { DRIVERSTATUS_IS_PLAYER = 1 };
enum { MRP_OK, MRP_BAD_FORMAT, MRP_RELIABLE_PROTOCOL_FAILURE, MRP_TOTAL_DLL_FAILURE };
enum { RULES_FLAGS_NONE, RULES_FLAGS_BLACK_ONLY, RULES_FLAGS_ALL, RULES_FLAGS_ALL_STRICT_YELLOWS, RULES_FLAGS_ALL_MANUAL };
enum { YF_UNSTATED, YF_PITTING, YF_NOT_PITTING, YF_READY_TO_SKIP, YF_NOT_READY_TO_SKIP };
enum { YFA_INVALID, YFA_DID_NOT_PIT, YFA_PITTED };
enum { PSS_INACTIVE, PSS_PIT_TASKS };
enum { GA_STEER = 0, GA_THROTTLE = 3, GA_BRAKE = 4 };

typedef int BOOL32;
typedef struct { float x, y, z; } Point3D;
typedef struct { float x, y, z, w; } Quat;
typedef struct { Point3D pos; Quat q; } LFrame;

typedef struct {
	int race_laps, rules, qualify_type, damage_mode, breakdown_mode, field_type,
	    ghost_type, ai_strength, ai_custom_strength, ai_pack_spread, ai_tire_wear,
	    ai_fuel_consumption, player_tire_wear, player_tire_wear_grip_falloff,
	    draft_influence_factor;
	float physics_wear_factor;
	int flags;
	BOOL32 start_race_in_carlist_order, mandatory_pitting, is_mp_trn;
} GameOptions;

typedef struct { int stage_cnt; int end_lap[MAX_STAGES]; } StageConfiguration;
typedef struct { StageConfiguration cfg; int cur_stage; int state; } StageStatus;

typedef struct {
	int size, _offset, cartype, phobtype, flags;
	float mass, mx, my, mz;
	int body_style, car_number, extra, carname;
} CarPhobConstructionData;

typedef struct { Point3D pos, forward, up, v; float fov; } LCamera;
typedef struct { int focus_car; uint32_t camera_flags; int ahead_car0; LCamera camera; } LViewportInfo;
typedef struct { int tick; float approximate_time_to_green; float time_to_syf; } LGameInfo;
typedef struct { LGameInfo gameinfo; LViewportInfo viewport[MAX_VIEWPORTS]; } LPhysicsPacket;

typedef struct {
	LFrame f;
	float speed, wheel_slip, wheel_speed_diff, wheel_vert_pressure, brake_pressure, skid_amount,
	      lat_terrain_speed;
	int wheel_flags, surface;
} LWheelPacket;

typedef struct {
	LFrame rigidbody_f;
	Point3D velocity;
	float speed, alpha, steering, throttle, engine_load, ui_damage_redline_adjusted_rpm,
	      draft_gauge, draft_ahead_pct, transwhine_load, transwhine_in_RPM, transwhine_out_RPM,
	      longitude;
	int gear, lap, cur_lap, place, status_flags;
	LWheelPacket wheel[4];
} LCarPacket;

typedef struct {
	int place, cur_lap;
	float fastest_lap, last_laptime, elapsed_lap_time, time_from_leader;
	int driver_status;
	BOOL32 has_finished_stage; float questionable_stage_finish_time; BOOL32 is_pit_open;
} LCarStats;

typedef struct {
	float fuel, est_fuel_per_lap, oil_temp;
	float damage_amount[MAX_DAMAGE];
	struct { float wear, inner_temp, middle_temp, outer_temp; } tire_status[4];
} LCarComponentStatus;

typedef struct { int status; float total_pit_time, elapsed_time; } LCarPitStopStatus;
typedef struct { int cnt; int car_by_place[MAX_CARS]; } LPlaceList;
typedef struct { int car_idx, place; float time_from_focus_car; } LAheadBehindElement;
typedef struct { LAheadBehindElement elem[4]; } LAheadBehindList;
typedef struct { int car, starting_place, current_place; } LRaceSummaryCar;
typedef struct {
	int fastest_lap_car; float fastest_lap_time; int most_laps_led_car, most_laps_led;
	LRaceSummaryCar most_improved, unluckiest;
} LRaceSummary;
typedef struct { int race_flag, num_laps; float time_remaining, hard_time_remaining; BOOL32 is_restart_gwc; } LDeityMessage;
typedef struct { int place; float lap_time; int round; BOOL32 is_valid; } DetailedQualifyResult;
typedef struct {
	int state, current_round, round_cnt; BOOL32 is_time_limited; int place_required_to_advance;
	float time_required_to_advance;
} QualifyStatus;
typedef struct {
	int car, place, laps_down, place_change_during_this_yellow; BOOL32 intends_to_pit;
	int action_summary;
} YFLeaderboardElement;
typedef struct { int cnt; YFLeaderboardElement e[MAX_CARS]; } YFLeaderboard;
typedef struct { float estimated_repair_time; int laps_remaining; float fuel_laps_remaining; float tire_wear[4]; } YFCarStatus;
typedef struct { int buddies[4]; } DraftBuddyInfo;
typedef struct { int active_camera_index; } TVCamInfo;
typedef struct { int sync_id; double global_time; } SyncPointPair;

/* NHostData.GarageSetup: 8 axle floats, 4 x 5 wheel floats, then the rest. */
typedef struct {
	float front[4], rear[4];
	float wheel[4][5];
	float wheel_lock, brake_bias, gearbox[7], rear_end_ratio, wedge, left_weight, nose_weight,
	      fuel_level, trim, trackbar_l, trackbar_r, tilt, reserved0, reserved1, qualify_time;
} GarageSetup;

/* Host callbacks (CPhysInitializer). The record provider's finish place counts from 1. */
typedef void (*record_reset_f)(void);
typedef void (*record_new_lap_f)(int car, int lap, float time, int pos);
typedef void (*record_race_over_f)(int car, int laps_down, int laps_led, float racetime, int place);
typedef void (*cardata_get_setup_f)(GarageSetup *dst, int car);
typedef float (*track_info_real_f)(const char *table, const char *key, float dflt);
typedef void (*px_create_car_f)(LFrame *f, float mass, Point3D *inertia, Point3D *model_offset, void *user);
typedef void (*px_create_ghost_car_f)(LFrame *f, Point3D *model_offset);
/* NHostData.PitTasks: what the crew does at a player's stop. */
enum { PIT_TIRES_NONE, PIT_TIRES_FOUR, PIT_TIRES_TWO_LEFT, PIT_TIRES_TWO_RIGHT };
typedef struct {
	int tires, fuel, damage;
	float wedge, tape, pressure_lf, pressure_rf, pressure_lr, pressure_rr, debug_force_pit_task_duration;
} PitTasks;
typedef void (*pit_tasks_get_f)(PitTasks *dst, int player);
typedef void (*pit_tasks_init_f)(const PitTasks *p, int player);

static record_reset_f g_rec_reset;
static record_new_lap_f g_rec_new_lap;
static record_race_over_f g_rec_race_over;
static cardata_get_setup_f g_get_setup;
static track_info_real_f g_track_info_real;
static px_create_car_f g_px_create_car;
static px_create_ghost_car_f g_px_create_ghost_car;
/* The local players' driving controls (GameAnalogControlType: STEER 0, THROTTLE 3, BRAKE 4). */
typedef float (*input_analog_f)(int player, int control);
static input_analog_f g_input_analog;
static pit_tasks_get_f g_pit_tasks_get;
static pit_tasks_init_f g_pit_tasks_init;

typedef struct {
	CarPhobConstructionData d;
	int racing;          /* takes part in the contest (not pace or ghost car) */
	float lap_time;      /* lap time at full pace */
	int slot;            /* its place on the grid at the start of the contest, from 0 */
	float qualify_lap;   /* its qualifying time: a player's fastest lap in qualifying, an AI car's lap time
	                        kept when its run ends (0: none yet) */
	int no_qualify_time; /* its qualifying time is disallowed */
	float progress;      /* laps run in the current contest, fractional */
	float pedal_pace;    /* a player's car: the pace (0..1 of full) its pedals have given it */
	float rate;          /* laps per second in the current tick */
	float stopped_for;   /* seconds standing on track under green */
	int will_pit, ready_to_skip, yf_action, yf_place;
	float pit_left, pit_time; /* seconds left in the pit stall, of a stop that long */
	int laps_at_stop;    /* laps done at its last stop (its tires' age) */
	int laps_done;
	int laps_led;
	float lap_start, last_lap, fastest_lap;
	int stage_lap;       /* the current stage: the lap on which it finished it (0: not yet), */
	float stage_time;    /* at that time */
	int finished, finish_place;
	float race_time;
	GarageSetup setup;
	int has_setup;
	int camera_type;
} Car;

static struct {
	GameOptions opts;
	StageConfiguration stages;
	int cur_stage, stage_state;
	Car car[MAX_CARS];
	int car_cnt;
	int begun, started, paused, raceday;
	int mode;
	int tick;
	float clock;         /* seconds of contest time */
	float green_time;    /* contest time at which the field goes green */
	int flag;
	int leader_finished, finish_cnt, race_over;
	float base_lap_time; /* the track's reference lap */
	int caution, skipped;
	float caution_time, restart_time;
	int qm_state;
	int goal_place;
	int viewport_focus[MAX_VIEWPORTS];
	int viewport_camera[MAX_VIEWPORTS];
} S;

/* The replay: the ticks run in the current contest (its recording) and playback's tick. */
static struct { int recorded, tick, playing; } R;

static int is_contest(void) {
	return S.mode == RM_PRACTICE || S.mode == RM_QUALIFY || S.mode == RM_RACE;
}

static int racing_count(void) {
	int n = 0;
	for (int i = 0; i < S.car_cnt; ++i) n += S.car[i].racing;
	return n;
}

/* Cars ordered by distance run (a finished car by its laps; finished cars among themselves by
   finish place, cars that have finished the stage by its lap and time); at the same distance a
   finished car is ahead, other ties keep the start's grid order. */
static int place_list(int *dst) {
	int n = 0;
	for (int i = 0; i < S.car_cnt; ++i)
		if (S.car[i].racing) dst[n++] = i;
	for (int i = 1; i < n; ++i) {
		int c = dst[i], j = i - 1;
		while (j >= 0) {
			const Car *a = &S.car[dst[j]], *b = &S.car[c];
			int b_ahead;
			if (a->finished && b->finished) b_ahead = b->finish_place < a->finish_place;
			else if (a->stage_lap && b->stage_lap)
				b_ahead = b->stage_lap != a->stage_lap ? b->stage_lap > a->stage_lap : b->stage_time < a->stage_time;
			else if (b->progress != a->progress) b_ahead = b->progress > a->progress;
			else b_ahead = b->finished != a->finished ? b->finished : b->slot < a->slot;
			if (!b_ahead) break;
			dst[j + 1] = dst[j];
			--j;
		}
		dst[j + 1] = c;
	}
	return n;
}

static int place_of(int car) {
	int pl[MAX_CARS];
	int n = place_list(pl);
	for (int i = 0; i < n; ++i)
		if (pl[i] == car) return i;
	return n;
}

static int player_of(const Car *c);

/* A car's setup from the host; a player's pit tasks start from it (no fuel, tires or repair; its
   grille tape, wedge and tire pressures as they are). */
static void fetch_setup(int car) {
	if (g_get_setup && car < S.car_cnt && S.car[car].racing) {
		Car *c = &S.car[car];
		g_get_setup(&c->setup, car);
		c->has_setup = 1;
		if (g_pit_tasks_init && c->d.cartype == PLAYER_CAR) {
			PitTasks t;
			memset(&t, 0, sizeof t);
			t.tape = c->setup.front[3];
			t.wedge = c->setup.wedge;
			t.pressure_lf = c->setup.wheel[0][4];
			t.pressure_rf = c->setup.wheel[1][4];
			t.pressure_lr = c->setup.wheel[2][4];
			t.pressure_rr = c->setup.wheel[3][4];
			g_pit_tasks_init(&t, player_of(c));
		}
	}
}

/* A car's qualifying time (0: none): a player's fastest lap in qualifying, an AI car's its lap time
   (the one kept when its run ended). */
static float qualify_time(const Car *c) {
	if (!c->racing || c->no_qualify_time) return 0;
	return c->d.cartype == PLAYER_CAR || c->qualify_lap > 0 ? c->qualify_lap : c->lap_time;
}

/* Cars ordered by qualifying time, those without one behind them; ties keep car list order. */
static int qualify_list(int *dst) {
	int n = 0;
	for (int i = 0; i < S.car_cnt; ++i)
		if (S.car[i].racing) dst[n++] = i;
	for (int i = 1; i < n; ++i) {
		int c = dst[i], j = i - 1;
		float tc = qualify_time(&S.car[c]);
		while (j >= 0) {
			float tj = qualify_time(&S.car[dst[j]]);
			if (!(tc > 0 && (tj <= 0 || tc < tj))) break;
			dst[j + 1] = dst[j];
			--j;
		}
		dst[j + 1] = c;
	}
	return n;
}

/* The lap an AI car of that strength runs at this track. */
static float ai_lap_time(int strength) {
	return S.base_lap_time * (1 + RATING_STEP * (RATING_REF - strength));
}

/* Full-pace lap times: a player's car runs the track's reference lap, the AI cars the lap of the AI
   strength the game gave, each car of the AI field LAP_TIME_STEP behind the one before it. */
static void set_lap_times(void) {
	int k = 0;
	for (int i = 0; i < S.car_cnt; ++i) {
		Car *c = &S.car[i];
		if (c->racing)
			c->lap_time = c->d.cartype == PLAYER_CAR ? S.base_lap_time : ai_lap_time(S.opts.ai_custom_strength) + LAP_TIME_STEP * k++;
	}
}

/* A car's place in qualifying order, from 1 (0: not in it). */
static int qualify_place(int car) {
	int ql[MAX_CARS], k = 0, n = qualify_list(ql);
	while (k < n && ql[k] != car) ++k;
	return k < n ? k + 1 : 0;
}

/* The grid: a race after qualifying starts in qualifying order (unless the options ask for the car
   list's), every other contest in car list order; in a race each car starts its slot's distance
   behind the line. */
static void reset_contest(void) {
	int grid = 0;
	int ql[MAX_CARS];
	S.clock = 0;
	S.green_time = (S.mode == RM_RACE) ? ROLLING_START_TIME : 0;
	S.flag = (S.mode == RM_RACE) ? RF_YELLOW_ROLLING_START : (is_contest() ? RF_GREEN : RF_PRACTICE);
	S.leader_finished = S.finish_cnt = S.race_over = 0;
	S.cur_stage = 0;
	S.stage_state = (S.mode == RM_RACE && S.stages.stage_cnt > 0) ? StageGreen : StageInactive;
	for (int i = 0; i < S.car_cnt; ++i) {
		Car *c = &S.car[i];
		c->progress = 0;
		c->laps_done = c->laps_led = 0;
		c->lap_start = c->last_lap = c->fastest_lap = c->stage_time = 0;
		c->stage_lap = 0;
		c->finished = 0;
		c->finish_place = -1;
		c->race_time = 0;
		c->pedal_pace = c->rate = c->stopped_for = c->pit_left = c->pit_time = 0;
		c->will_pit = c->ready_to_skip = c->yf_action = c->laps_at_stop = 0;
		if (c->racing) c->slot = grid++;
	}
	set_lap_times();
	if (S.mode == RM_RACE && S.qm_state != QMS_Uninitialized && !S.opts.start_race_in_carlist_order) {
		int n = qualify_list(ql);
		for (int k = 0; k < n; ++k) S.car[ql[k]].slot = k;
	}
	if (S.mode == RM_RACE)
		for (int i = 0; i < S.car_cnt; ++i) S.car[i].progress = -GRID_SPACING * S.car[i].slot / S.base_lap_time;
	S.caution = S.skipped = 0;
	S.caution_time = S.restart_time = 0;
}

static int player_of(const Car *c) { return (c->d.flags & 4) ? (c->d.flags & 3) : 0; }

static int is_player(const Car *c) { return c->d.cartype == PLAYER_CAR; }

static float input(const Car *c, int control) { return g_input_analog ? g_input_analog(player_of(c), control) : 0; }

/* The car's pace, a fraction of its full pace: a player's from its pedals, the AI's full; none in
   the pit stall, at most the caution pace under yellow. */
static float pace(const Car *c) {
	float p = is_player(c) ? c->pedal_pace : 1;
	if (c->pit_left > 0) return 0;
	return S.caution && p > CAUTION_PACE ? CAUTION_PACE : p;
}

/* A player's pedals: the throttle brings the car up to pace, the brake and no throttle bring it
   down to a stop. */
static void drive(Car *c, float dt) {
	float throttle = input(c, GA_THROTTLE), brake = input(c, GA_BRAKE);
	float p = c->pedal_pace + (throttle * PLAYER_ACCEL - brake * PLAYER_BRAKE - (throttle > 0 ? 0 : PLAYER_COAST)) * dt;
	c->pedal_pace = p < 0 ? 0 : p > 1 ? 1 : p;
}

static int yellows_on(void) {
	return S.opts.rules == RULES_FLAGS_ALL || S.opts.rules == RULES_FLAGS_ALL_STRICT_YELLOWS || S.opts.rules == RULES_FLAGS_ALL_MANUAL;
}

/* A caution comes out under that flag: no one has asked to pit or is ready to skip yet, and the
   places at its start are kept for the caution's leaderboard. */
static void start_caution(int flag) {
	S.caution = 1;
	S.skipped = 0;
	S.caution_time = 0;
	S.flag = flag;
	int pl[MAX_CARS];
	int n = place_list(pl);
	for (int k = 0; k < n; ++k) {
		Car *e = &S.car[pl[k]];
		e->stopped_for = 0;
		e->will_pit = e->ready_to_skip = 0;
		e->yf_action = YFA_INVALID;
		e->yf_place = k;
	}
}

static void car_completes_lap(int i, float t) {
	Car *c = &S.car[i];
	int lap = ++c->laps_done;
	float lt = t - c->lap_start;
	c->last_lap = lt;
	if (c->fastest_lap <= 0 || lt < c->fastest_lap) c->fastest_lap = lt;
	c->lap_start = t;

	/* The first car to complete a lap led it. */
	int first = 1;
	for (int j = 0; j < S.car_cnt; ++j)
		if (j != i && S.car[j].racing && S.car[j].laps_done >= lap) first = 0;
	if (first) c->laps_led++;

	if (g_rec_new_lap) g_rec_new_lap(i, lap, lt, place_of(i));

	if (S.mode == RM_QUALIFY && is_player(c) && (c->qualify_lap <= 0 || lt < c->qualify_lap)) c->qualify_lap = lt;
	if (S.mode == RM_QUALIFY && lap >= QUALIFY_LAPS) {
		c->finished = 1;
		if (!is_player(c)) c->qualify_lap = c->lap_time;
		if (g_rec_race_over) g_rec_race_over(i, 0, c->laps_led, t, qualify_place(i));
	}
	if (S.mode != RM_RACE) return;

	if (S.leader_finished || lap >= S.opts.race_laps) {
		S.leader_finished = 1;
		/* A lapped car takes the flag behind every car that has run further. */
		c->progress = (float)lap;
		c->finish_place = place_of(i);
		c->finished = 1;
		S.finish_cnt++;
		c->race_time = t;
		if (g_rec_race_over)
			g_rec_race_over(i, S.opts.race_laps - lap, c->laps_led, c->race_time, c->finish_place + 1);
		if (S.finish_cnt == racing_count()) {
			S.race_over = 1;
			if (S.stage_state != StageInactive) S.stage_state = StageComplete;
		}
		return;
	}

	/* Stage ends when the leader completes its end lap (or a later one, the stage before having
	   waited past it for a stopped car); each car finishes it as it completes its lap
	   (a lapped car a lap down), and with the last one in, the stage's caution. */
	if (first && S.stage_state == StageGreen && S.cur_stage < S.stages.stage_cnt
	    && lap >= S.stages.end_lap[S.cur_stage] && lap < S.opts.race_laps)
		S.stage_state = StageYellow;
	if (S.stage_state == StageYellow && !c->stage_lap) {
		int in = 1;
		c->stage_lap = lap;
		c->stage_time = t;
		for (int j = 0; j < S.car_cnt; ++j)
			if (S.car[j].racing && !S.car[j].finished && !S.car[j].stage_lap) in = 0;
		if (in) start_caution(RF_YELLOW_STAGE);
	}
}

/* Cars cross the line in time order: each running car from its progress at time t0 at its own
   rate, up to t_end (every crossing it would make when t_end < 0). */
static void run_crossings(float t0, float t_end) {
	while (!S.race_over) {
		int next = -1;
		float next_t = 0;
		for (int i = 0; i < S.car_cnt; ++i) {
			Car *c = &S.car[i];
			if (!c->racing || c->finished || c->rate <= 0) continue;
			float cross = t0 + (c->laps_done + 1 - c->progress) / c->rate;
			if ((t_end < 0 || cross <= t_end) && (next < 0 || cross < next_t)) { next = i; next_t = cross; }
		}
		if (next < 0) break;
		car_completes_lap(next, next_t);
	}
}

/* A car stopped on track under green brings out a caution; a caution (a stage's too) ends with the
   green after its skip's restart countdown, a stage's with the next stage. */
static void update_caution(float dt) {
	if (S.mode != RM_RACE) return;
	if (S.caution) {
		S.caution_time += dt;
		if (S.skipped && S.clock >= S.restart_time) {
			S.caution = S.skipped = 0;
			if (S.flag == RF_YELLOW_STAGE) {
				S.cur_stage++;
				S.stage_state = StageGreen;
				for (int i = 0; i < S.car_cnt; ++i) S.car[i].stage_lap = 0, S.car[i].stage_time = 0;
			}
			if (!S.leader_finished) S.flag = RF_GREEN;
		}
		return;
	}
	if (!yellows_on() || S.flag != RF_GREEN || S.leader_finished) return;
	for (int i = 0; i < S.car_cnt; ++i) {
		Car *c = &S.car[i];
		if (!c->racing || c->finished || c->pit_left > 0 || pace(c) > 0) { c->stopped_for = 0; continue; }
		c->stopped_for += dt;
		if (c->stopped_for < STOPPED_CAUTION_TIME) continue;
		start_caution(RF_YELLOW_MAYHEM);
		return;
	}
}

/* Sleepy practice (the race day's practice session, before its first lap): the player's car is
   asleep until its player presses the throttle, which starts practice, a new contest's records. */
static void wake_from_sleepy_practice(void) {
	if (!S.started || S.paused || S.raceday || S.mode != VRM_SLEEPY_PRACTICE) return;
	for (int i = 0; i < S.car_cnt; ++i) {
		if (!S.car[i].racing || !is_player(&S.car[i]) || input(&S.car[i], GA_THROTTLE) <= 0) continue;
		S.mode = RM_PRACTICE;
		if (g_rec_reset) g_rec_reset();
		R.recorded = 0;
		for (int j = 0; j < S.car_cnt; ++j)
			if (is_player(&S.car[j])) fetch_setup(j);
		reset_contest();
		return;
	}
}

static void advance(float dt) {
	wake_from_sleepy_practice();
	if (!S.started || S.paused || S.raceday || !is_contest() || S.race_over) return;
	S.clock += dt;
	for (int i = 0; i < S.car_cnt; ++i)
		if (S.car[i].racing && is_player(&S.car[i])) drive(&S.car[i], dt);
	if (S.clock < S.green_time) return;
	if (S.flag == RF_YELLOW_ROLLING_START) S.flag = RF_GREEN;
	update_caution(dt);
	float t = S.clock - S.green_time, t0 = t - dt > 0 ? t - dt : 0;
	for (int i = 0; i < S.car_cnt; ++i) {
		Car *c = &S.car[i];
		c->rate = c->racing && !c->finished ? pace(c) / c->lap_time : 0;
	}
	run_crossings(t0, t);
	for (int i = 0; i < S.car_cnt; ++i) {
		Car *c = &S.car[i];
		if (c->racing && !c->finished) c->progress += c->rate * (t - t0);
		if (c->pit_left > 0) c->pit_left -= dt;
	}
}

/* Host registration (called by CPhysInitializer). */
EXPORT void PhysHostSetRecordProvider(record_reset_f reset, record_new_lap_f new_lap, record_race_over_f race_over) {
	g_rec_reset = reset; g_rec_new_lap = new_lap; g_rec_race_over = race_over;
}
EXPORT void PhysHostSetCarDataProvider(cardata_get_setup_f get_setup) { g_get_setup = get_setup; }
EXPORT void PhysHostSetValueFileService(track_info_real_f f) { g_track_info_real = f; }
EXPORT void PhysHostSetPhysXProvider(px_create_car_f create_car, px_create_ghost_car_f create_ghost_car) {
	g_px_create_car = create_car; g_px_create_ghost_car = create_ghost_car;
}
EXPORT void PhysHostSetInputControlProvider(input_analog_f f) { g_input_analog = f; }
EXPORT void PhysHostSetPitTasksProvider(pit_tasks_init_f init, pit_tasks_get_f get) { g_pit_tasks_init = init; g_pit_tasks_get = get; }

/* Race state. */
EXPORT int GetRaceMode(void) { return S.begun ? S.mode : RM_INVALID; }
EXPORT void PhysicsCreate(void *phob, void *offset) {}
EXPORT void PhysicsMemInit(void *p, intptr_t size) {}
EXPORT void PhysicsMemDestroy(void) {}
EXPORT int ShimReset(void) { memset(&S, 0, sizeof S); return 0; }
EXPORT void ShimUnloadDLL(void) {}
EXPORT BOOL32 PhysicsIsDLLFailed(void) { return 0; }
EXPORT BOOL32 _PhysicsIsPaused(void) { return S.paused; }
EXPORT void PhysTaskSetUnityEnabled(void) {}

/* The options come by value, as PhysDLL declares them (a struct, not a class). */
EXPORT void PhysicsBegin(GameOptions opts, const char *track, const char *rules, int seed) {
	StageConfiguration st = S.stages;
	memset(&S, 0, sizeof S);
	S.stages = st;
	S.opts = opts;
	S.begun = 1;
	S.mode = RM_PRACTICE;
	S.flag = RF_PRACTICE;
	S.goal_place = 0;
}

EXPORT void PhysicsCreateCar(const CarPhobConstructionData *d) {
	if (!S.begun || S.car_cnt >= MAX_CARS) return;
	Car *c = &S.car[S.car_cnt++];
	memset(c, 0, sizeof *c);
	c->d = *d;
	c->racing = d->cartype == PLAYER_CAR || d->cartype == AI_CAR || d->cartype == NET_CAR;
	c->camera_type = 0;
	/* The host builds the car's body: cars stand in a line down the z axis, in creation order. */
	LFrame f;
	Point3D none = { 0, 0, 0 };
	memset(&f, 0, sizeof f);
	f.pos.z = -8.0f * (S.car_cnt - 1);
	f.q.w = 1;
	if (d->cartype == GHOST_CAR) {
		if (g_px_create_ghost_car) g_px_create_ghost_car(&f, &none);
	} else if (g_px_create_car) {
		g_px_create_car(&f, d->mass, &none, &none, c);
	}
}

EXPORT void PhysicsStart(void) {
	if (!S.begun) return;
	S.started = 1;
	/* The track's reference lap (medium AI skill table), when the track data gives one. */
	S.base_lap_time = BASE_LAP_TIME;
	if (g_track_info_real) {
		float t = g_track_info_real("AIMediumSimCup", "speedrating_laptime_override", BASE_LAP_TIME);
		if (t > 0) S.base_lap_time = t;
	}
	/* Each viewport follows its player's car (created with flags 4 | player index), else the car of its index. */
	for (int v = 0; v < MAX_VIEWPORTS; ++v) {
		S.viewport_focus[v] = v < S.car_cnt ? v : 0;
		for (int i = 0; i < S.car_cnt; ++i)
			if (S.car[i].d.cartype == PLAYER_CAR && (S.car[i].d.flags & 4) && (S.car[i].d.flags & 3) == v) { S.viewport_focus[v] = i; break; }
	}
	for (int i = 0; i < S.car_cnt; ++i) fetch_setup(i);
	reset_contest();
}

EXPORT void PhysicsUpdatePlayerSetups(void) {
	for (int i = 0; i < S.car_cnt; ++i)
		if (S.car[i].d.cartype == PLAYER_CAR) fetch_setup(i);
}

EXPORT void PhysicsRestartNewRaceMode(int mode, int restart_type) {
	if (!S.begun) return;
	S.mode = mode;
	/* A new contest starts its records afresh; the race day's idle modes keep the last contest's
	   (its results stay readable after the race). */
	if (restart_type != PRT_CONTINUE && is_contest() && g_rec_reset) g_rec_reset();
	if (restart_type != PRT_CONTINUE && is_contest()) R.recorded = 0;
	/* A contest's player cars take the setups the host has now (a garage change between sessions). */
	if (is_contest()) PhysicsUpdatePlayerSetups();
	reset_contest();
}

/* Not the game's: the setup a car was last given, for a test to read back. */
EXPORT void PhysTestGetCarSetup(GarageSetup *dst, int car) {
	if (car >= 0 && car < S.car_cnt) *dst = S.car[car].setup;
}

EXPORT void PhysicsPause(void) { S.paused = 1; }
EXPORT void PhysicsUnpause(void) { S.paused = 0; }
EXPORT void PhysicsSetRaceday(BOOL32 on) { S.raceday = on != 0; }
/* The contest is declared over: once the leader has the flag, the cars still running take it as
   each completes its lap at its own pace, in the order they cross the line. */
EXPORT void PhysicsPostRace(void) {
	if (S.mode != RM_RACE || !S.leader_finished) return;
	run_crossings(S.clock - S.green_time, -1);
}
EXPORT void PhysicsStop(void) { S.started = 0; }
EXPORT void PhysicsEnd(void) { S.begun = 0; S.car_cnt = 0; }
EXPORT void PhysicsAbortRace(void) { S.race_over = 1; }

/* The leader takes the checkered flag now; every car finishes in its current place. */
EXPORT void PhysicsForceRaceOver(void) {
	if (S.mode != RM_RACE || S.race_over) return;
	int pl[MAX_CARS];
	int n = place_list(pl);
	float t = S.clock - S.green_time;
	S.leader_finished = 1;
	for (int k = 0; k < n; ++k) {
		Car *c = &S.car[pl[k]];
		if (c->finished) continue;
		c->finished = 1;
		c->finish_place = k;
		S.finish_cnt++;
		c->race_time = t;
		if (g_rec_race_over)
			g_rec_race_over(pl[k], S.car[pl[0]].laps_done - c->laps_done, c->laps_led, t, c->finish_place + 1);
	}
	S.race_over = 1;
}

EXPORT void StageConfigure(const StageConfiguration *cfg) { S.stages = *cfg; }
EXPORT void StageGetStatus(StageStatus *st) {
	st->cfg = S.stages;
	st->cur_stage = S.cur_stage;
	st->state = S.stage_state;
}

/* Ticks. */
EXPORT void LMPhysicsUpdate(void) {}
EXPORT void PhysTaskPXSectionA_BeginTick(void) {}
EXPORT int PhysTaskPXSectionA_EndTick(void) {
	if (S.started && !S.paused) {
		S.tick++;
		advance(TICK_DT);
		if (is_contest()) R.recorded++;
	}
	return R.recorded;
}
EXPORT void PhysTaskPXSectionB(void) {}
EXPORT void PhysTaskReloadAISkill(int strength, int custom) {
	S.opts.ai_strength = strength;
	S.opts.ai_custom_strength = custom;
	if (S.started) set_lap_times();
}
EXPORT void PhysPXNotifyContact(void *user, Point3D *impulse, Point3D *pos, int surf, void *other) {}
EXPORT void PhysPXNotifyTrigger(void *user, int surf) {}
EXPORT void PhysPXUpdatePXObject(void *user, LFrame *f, Point3D *v, Point3D *av) {}
EXPORT void PhysTaskNotifyCollisionCallbacksAreComplete(void) {}
EXPORT void PhysTaskNotifyPhysicsUpdateIsComplete(void) {}

/* Packets. */
EXPORT void LMPhysicsGetPacket(LPhysicsPacket *p, int num_viewports) {
	memset(p, 0, sizeof *p);
	p->gameinfo.tick = S.tick;
	p->gameinfo.approximate_time_to_green = S.clock < S.green_time ? S.green_time - S.clock
		: S.skipped && S.clock < S.restart_time ? S.restart_time - S.clock : 0;
	/* the caution is skipped anyway after a while */
	p->gameinfo.time_to_syf = S.caution && !S.skipped ? CAUTION_SKIP_TIME - S.caution_time : 0;
	int pl[MAX_CARS];
	int n = place_list(pl);
	for (int v = 0; v < MAX_VIEWPORTS; ++v) {
		int focus = S.viewport_focus[v];
		p->viewport[v].focus_car = focus;
		p->viewport[v].camera.fov = 60;
		int pos = place_of(focus);
		p->viewport[v].ahead_car0 = pos > 0 && pos < n ? pl[pos - 1] : -1;
	}
}

EXPORT void LMPhysicsGetCarPacket(LCarPacket *p, int car) {
	memset(p, 0, sizeof *p);
	p->rigidbody_f.q.w = 1;
	if (car < 0 || car >= S.car_cnt) return;
	const Car *c = &S.car[car];
	p->lap = c->laps_done;
	p->cur_lap = c->laps_done + 1;
	p->place = c->racing ? place_of(car) + 1 : -1; /* places count from 1 */
	if (c->racing && !c->finished) p->speed = pace(c) * TOP_SPEED;
	if (is_player(c)) {
		p->steering = input(c, GA_STEER);
		p->throttle = input(c, GA_THROTTLE);
	}
	for (int w = 0; w < 4; ++w) p->wheel[w].f.q.w = 1;
}

EXPORT void LMPhysicsGetPlaceList(LPlaceList *dst) {
	memset(dst, 0, sizeof *dst);
	dst->cnt = place_list(dst->car_by_place);
}

EXPORT void LMPhysicsGetCarStats(LCarStats *st, int car) {
	memset(st, 0, sizeof *st);
	if (car < 0 || car >= S.car_cnt) return;
	const Car *c = &S.car[car];
	int pl[MAX_CARS];
	int n = place_list(pl);
	st->place = place_of(car) + 1;
	st->cur_lap = c->laps_done + 1;
	st->fastest_lap = c->fastest_lap;
	st->last_laptime = c->last_lap;
	float t = S.clock - S.green_time;
	st->elapsed_lap_time = (c->finished || t < 0) ? 0 : t - c->lap_start;
	/* a car that finished the stage laps behind its leader: those laps, negative */
	if (n > 0 && c->racing)
		st->time_from_leader = c->stage_lap && S.car[pl[0]].stage_lap > c->stage_lap ? c->stage_lap - S.car[pl[0]].stage_lap
			: (S.car[pl[0]].progress - c->progress) * c->lap_time;
	st->driver_status = c->d.cartype == PLAYER_CAR ? DRIVERSTATUS_IS_PLAYER : 0;
	st->has_finished_stage = S.stage_state == StageYellow && c->stage_lap;
	st->questionable_stage_finish_time = c->stage_time;
	st->is_pit_open = S.caution && !S.skipped;
}

/* A car in its stall is doing its pit tasks (tires and fuel) for the stop's length. */
EXPORT void LMPhysicsGetPitStopStatus(LCarPitStopStatus *st, int car) {
	memset(st, 0, sizeof *st);
	if (car < 0 || car >= S.car_cnt || S.car[car].pit_left <= 0) return;
	st->status = PSS_PIT_TASKS;
	st->total_pit_time = S.car[car].pit_time;
	st->elapsed_time = S.car[car].pit_time - S.car[car].pit_left;
}

EXPORT void LMPhysicsGetRaceSummary(LRaceSummary *s) {
	memset(s, 0, sizeof *s);
	s->fastest_lap_car = s->most_laps_led_car = s->most_improved.car = s->unluckiest.car = -1;
	for (int i = 0; i < S.car_cnt; ++i) {
		const Car *c = &S.car[i];
		if (!c->racing) continue;
		if (c->fastest_lap > 0 && (s->fastest_lap_car < 0 || c->fastest_lap < s->fastest_lap_time)) {
			s->fastest_lap_car = i; s->fastest_lap_time = c->fastest_lap;
		}
		if (c->laps_led > s->most_laps_led) { s->most_laps_led_car = i; s->most_laps_led = c->laps_led; }
	}
}

EXPORT void DeityGetMessage(LDeityMessage *m) {
	m->race_flag = S.begun ? S.flag : RF_INVALID;
	m->num_laps = S.mode == RM_RACE ? S.opts.race_laps : S.mode == RM_QUALIFY ? QUALIFY_LAPS : 0;
	m->time_remaining = 0;
	m->hard_time_remaining = 0;
	m->is_restart_gwc = 0; /* no overtime restarts without a race simulation */
}

/* No multi-car crashes: the mayhem report has nothing to say. */
EXPORT void DeityGetYellowFlagMayhemReport(void *r) {}

/* The viewport's focus car among the two cars ahead of it and the one behind, in running order;
   places count from 1, the gaps are seconds at the focus car's pace. */
EXPORT void LMPhysicsGetAheadBehindList(LAheadBehindList *dst, int viewport) {
	int pl[MAX_CARS];
	int n = place_list(pl);
	int focus = S.viewport_focus[viewport < 0 || viewport >= MAX_VIEWPORTS ? 0 : viewport];
	int pos = place_of(focus);
	int offs[4] = { -2, -1, 0, 1 };
	memset(dst, 0, sizeof *dst);
	for (int k = 0; k < 4; ++k) {
		int p = pos + offs[k];
		LAheadBehindElement *e = &dst->elem[k];
		if (p < 0 || p >= n) { e->car_idx = -1; e->place = -1; continue; }
		e->car_idx = pl[p];
		e->place = p + 1;
		e->time_from_focus_car = (S.car[focus].progress - S.car[pl[p]].progress) * S.car[focus].lap_time * (offs[k] < 0 ? -1 : 1);
	}
}

/* Fuel is the setup's fuel level (nothing burns it: no physics); a lap at full pace would take its
   lap time's worth of fuel flow. */
EXPORT void LMPhysicsGetCarComponentStatus(LCarComponentStatus *st, int car) {
	memset(st, 0, sizeof *st);
	if (car < 0 || car >= S.car_cnt) return;
	const Car *c = &S.car[car];
	if (c->has_setup) st->fuel = c->setup.fuel_level * GALLON_LITRES;
	st->est_fuel_per_lap = FUEL_FLOW * c->lap_time;
	for (int w = 0; w < 4; ++w) st->tire_status[w].wear = 1.0f;
}

/* Cameras. */
EXPORT void CameraConfigureTV(uint32_t flags) {}
EXPORT void CameraGetTVCamInfo(TVCamInfo *dst, int vid) { dst->active_camera_index = -1; }
EXPORT void CameraSetType(int camera, int vid) { if (vid >= 0 && vid < MAX_VIEWPORTS) S.viewport_camera[vid] = camera; }
EXPORT void CameraSetFocusCar(int car, int vid) { if (vid >= 0 && vid < MAX_VIEWPORTS) S.viewport_focus[vid] = car; }
EXPORT void CameraMoveBlimpCamera(Point3D *v, Point3D *av, float dfov, int vid) {}
EXPORT void CameraSetBlimpCameraIndex(int idx, int vid) {}
EXPORT void CameraToggleBlimpCameraRelativeToCar(int vid) {}
EXPORT void CameraSetPitboxCameraFrame(void *f, float fov, int vid) {}

/* Qualifying: one round; a player's time is its fastest lap in qualifying (none until it completes
   one), the AI's their lap times; places by time count from 1 (pole is 1), a car without a time
   behind the field. */
EXPORT void QMStartQualifySequence(void) {
	S.qm_state = QMS_InProgress;
	for (int i = 0; i < S.car_cnt; ++i) S.car[i].qualify_lap = 0;
}
/* Qualifying over: the runs still going end, each AI car keeping its lap time. */
static void complete_qualifying(void) {
	for (int i = 0; i < S.car_cnt && S.qm_state == QMS_InProgress; ++i)
		if (!is_player(&S.car[i]) && S.car[i].qualify_lap <= 0) S.car[i].qualify_lap = S.car[i].lap_time;
	S.qm_state = QMS_Complete;
}
EXPORT void QMNotifyQualifyStageIsComplete(BOOL32 abandoned) { if (!abandoned) complete_qualifying(); }
EXPORT int QMAdvance(void) { complete_qualifying(); return QMA_IS_COMPLETE; }
EXPORT BOOL32 QMIsAnyPlayerParticipatingInCurrentStage(void) { return S.qm_state == QMS_InProgress; }
EXPORT void QMGetQualifyResult(DetailedQualifyResult *r, int car) {
	memset(r, 0, sizeof *r);
	r->place = qualify_place(car);
	r->round = 0;
	r->is_valid = S.qm_state != QMS_Uninitialized && r->place > 0 && qualify_time(&S.car[car]) > 0;
	r->lap_time = r->is_valid ? qualify_time(&S.car[car]) : 0;
}
EXPORT void QMGetQualifyStatus(QualifyStatus *s) {
	memset(s, 0, sizeof *s);
	s->state = S.qm_state;
	s->round_cnt = 1;
	s->place_required_to_advance = S.goal_place;
}
/* The goal place counts from 0 (pole); its time is the qualifying time of the car there. */
EXPORT void QMSetGoalPlace(int place) { S.goal_place = place; }
EXPORT float QMGetGoalTime(void) {
	int ql[MAX_CARS];
	int n = qualify_list(ql);
	return S.goal_place >= 0 && S.goal_place < n ? qualify_time(&S.car[ql[S.goal_place]]) : 0;
}
EXPORT void QMDisallowQualifyTime(int car) { if (car >= 0 && car < S.car_cnt) S.car[car].no_qualify_time = 1; }

/* Yellow flags: a caution (a stopped car's or a stage's) may be skipped once every player is ready,
   or after a while. */
static Car *player_car(int player) {
	for (int i = 0; i < S.car_cnt; ++i)
		if (is_player(&S.car[i]) && player_of(&S.car[i]) == player) return &S.car[i];
	return NULL;
}

EXPORT BOOL32 DeityCanSkipYellowFlag(void) {
	if (!S.caution || S.skipped) return 0;
	if (S.caution_time >= CAUTION_SKIP_TIME) return 1;
	for (int i = 0; i < S.car_cnt; ++i)
		if (S.car[i].racing && !S.car[i].finished && is_player(&S.car[i]) && !S.car[i].ready_to_skip) return 0;
	return 1;
}
/* A player's stop: its tires and fuel cans (PitFuel: none, splash, half, one, one and a half, two). */
static float player_stop_time(const Car *c) {
	static const float cans[] = { 0, 0.25f, 0.5f, 1, 1.5f, 2 };
	PitTasks t;
	memset(&t, 0, sizeof t);
	if (g_pit_tasks_get) g_pit_tasks_get(&t, player_of(c));
	if (t.debug_force_pit_task_duration > 0) return t.debug_force_pit_task_duration;
	int tires = t.tires == PIT_TIRES_FOUR ? 4 : t.tires == PIT_TIRES_NONE ? 0 : 2;
	return tires * TIRE_CHANGE_TIME + (t.fuel >= 0 && t.fuel < 6 ? cans[t.fuel] : 0) * FUEL_CAN_TIME;
}

/* The skip: the cars that pit go to their stall (a player who asked for it, an AI car with a lap or
   more on its tires), and the restart countdown begins. */
EXPORT BOOL32 DeitySkipYellowFlag(BOOL32 requested) {
	if (requested && S.caution && !S.skipped) {
		for (int i = 0; i < S.car_cnt; ++i) {
			Car *c = &S.car[i];
			if (!c->racing || c->finished) continue;
			int pits = is_player(c) ? c->will_pit : c->laps_done - c->laps_at_stop >= 1;
			c->yf_action = pits ? YFA_PITTED : YFA_DID_NOT_PIT;
			if (!pits) continue;
			c->pit_left = c->pit_time = is_player(c) ? player_stop_time(c) : AI_STOP_TIME;
			c->laps_at_stop = c->laps_done;
		}
		S.skipped = 1;
		S.restart_time = S.clock + RESTART_TIME;
		return 1;
	}
	return 0;
}
EXPORT void YF_PlayerCarRequestPit(int player, int intent) {
	Car *c = player_car(player);
	if (!c) return;
	if (intent == YF_PITTING) c->will_pit = 1;
	else if (intent == YF_NOT_PITTING || intent == YF_UNSTATED) c->will_pit = 0;
	else c->ready_to_skip = intent == YF_READY_TO_SKIP;
}
EXPORT BOOL32 YF_PlayerCarWillPit(int player) {
	Car *c = player_car(player);
	return c && c->will_pit;
}
EXPORT void YFDebugTriggerYellowFlag(void) {}
EXPORT void YFGetLeaderboard(YFLeaderboard *l) {
	int pl[MAX_CARS];
	memset(l, 0, sizeof *l);
	l->cnt = place_list(pl);
	for (int i = 0; i < l->cnt; ++i) {
		const Car *c = &S.car[pl[i]];
		l->e[i].car = pl[i];
		l->e[i].place = i + 1; /* places count from 1 */
		/* whole laps behind the leader */
		l->e[i].laps_down = (int)(S.car[pl[0]].progress - c->progress);
		if (!S.caution) continue;
		/* places lost since the caution came out (a gain is negative) */
		l->e[i].place_change_during_this_yellow = i - c->yf_place;
		l->e[i].intends_to_pit = is_player(c) ? c->will_pit : !S.skipped && c->laps_done - c->laps_at_stop >= 1;
		l->e[i].action_summary = c->yf_action;
	}
}
EXPORT void YFGetCarStatus(YFCarStatus *s, int car) {
	memset(s, 0, sizeof *s);
	if (car >= 0 && car < S.car_cnt && S.mode == RM_RACE) s->laps_remaining = S.opts.race_laps - S.car[car].laps_done;
	/* the laps its fuel lasts, as the component status estimates them */
	if (car >= 0 && car < S.car_cnt && S.car[car].has_setup && S.car[car].lap_time > 0)
		s->fuel_laps_remaining = S.car[car].setup.fuel_level * GALLON_LITRES / (FUEL_FLOW * S.car[car].lap_time);
	for (int w = 0; w < 4; ++w) s->tire_wear[w] = 0;
}

/* AI. */
EXPORT void PlayerCarForceAI(BOOL32 b) {}
EXPORT void PlayerCarSetLitePhysics(BOOL32 b) {}
EXPORT void AIConfigureDraftBuddy(int car, float a, float b) {}
EXPORT void AIGetDiags(void *dst, int car) {}
/* The AI strength whose AI car runs that lap here (the inverse of ai_lap_time), to the nearest
   point; no lap (0 or less) is the least strength, 85. */
EXPORT int AIGetCustomSkillForLapTime(float laptime) {
	if (laptime <= 0) return 85;
	float r = RATING_REF - (laptime / S.base_lap_time - 1) / RATING_STEP;
	return (int)(r < 0 ? r - 0.5f : r + 0.5f);
}
EXPORT void AIGetDraftBuddies(DraftBuddyInfo *dst, int car) { for (int i = 0; i < 4; ++i) dst->buddies[i] = -1; }
EXPORT void AIAdjustSkillPosition(int car, int delta) {}
EXPORT void AIDebugCommand(int car, const char *cmd, int arg) {}
EXPORT void AISetHatingCar(int car, int hated) {}
EXPORT int AIIsAngryIncidentTriggered(int car) { return 0; }
EXPORT float AIGetPlayerTireWearPerLap(void) { return 0; }
EXPORT float AIGetPlayerFuelConsumptionPerLap(void) { return 0; }
EXPORT BOOL32 ILResGetCenterlinePoint(void *dst, int idx) { return 0; }
EXPORT int SpotterGrabNextPhrase(void) { return -1; }
EXPORT float SpotterGetCheerTimeRemaining(void) { return 0; }
EXPORT void CarDisableAntiTorque(void) {}
EXPORT void CarSetDrivingAids(const void *factors) {}

/* Replay: playback steps through the ticks recorded (nothing else is kept) while resumed and the
   physics runs, shuttled in seconds of 60 records each as the game counts them. */
EXPORT BOOL32 PhysReplayPlayBegin(void) { R.tick = 0; R.playing = 1; return R.recorded > 0; }
EXPORT void PhysReplayRewind(void) { R.tick = 0; }
EXPORT void PhysReplayFastForward(void) { R.tick = R.recorded; }
EXPORT void PhysReplayPause(void) { R.playing = 0; }
EXPORT void PhysReplayResume(void) { R.playing = 1; }
EXPORT BOOL32 PhysReplayIsAtEnd(void) { return R.tick >= R.recorded; }
EXPORT void PhysReplayShuttle(float dt) {
	R.tick += (int)(dt * 60.0f);
	R.tick = R.tick < 0 ? 0 : (R.tick > R.recorded ? R.recorded : R.tick);
}
EXPORT int PhysTaskPXUpdateReplay(void) {
	if (R.playing && !S.paused && R.tick < R.recorded) R.tick++;
	return R.tick;
}
EXPORT BOOL32 PhysReplayIsCompletelyHosed(void) { return 0; }

/* Utility. */
EXPORT void UtilDisableWindowsCrashDialog(void) {}
EXPORT void UtilStringCopy(char *dst, const char *src, intptr_t n) {
	if (n <= 0) return;
	strncpy(dst, src, (size_t)n - 1);
	dst[n - 1] = 0;
}
EXPORT const char *VersionGetString(void) { return "phys stand-in"; }
EXPORT int VersionGetNumber(void) { return 0; }

/* Multiplayer: no other peer sends packets here; a peer's car (a net car) runs as the AI's do, and
   the others count as connected while one is in the race (a spectator's racers). The one packet
   exchanged is the sync point's: a request ('R', id, lead in ms) goes out in the next outgoing packet,
   and the title server's answer ('P', id, its clock's time of the point as a double) fills the sync
   point pair. */
typedef struct { int32_t len; unsigned char data[1400]; } NetPacket;
static int s_sync_next_id, s_sync_req_id = -1, s_sync_req_ms;
EXPORT BOOL32 MultiIsEveryoneElseDisconnected(void) {
	for (int i = 0; i < S.car_cnt; i++) if (S.car[i].d.cartype == NET_CAR) return 0;
	return 1;
}
EXPORT BOOL32 MultiSendPacket(NetPacket *p) {
	if (s_sync_req_id < 0) return 0;
	p->data[0] = 'R';
	memcpy(p->data + 1, &s_sync_req_id, 4);
	memcpy(p->data + 5, &s_sync_req_ms, 4);
	p->len = 9;
	s_sync_req_id = -1;
	return 1;
}
EXPORT BOOL32 MultiIsResponsibleForLiveInfo(void) { return 0; }
EXPORT BOOL32 MultiGetLiveStatusPacket(void *p) { return 0; }
EXPORT int MultiReceivePacket(const NetPacket *p, SyncPointPair *sp) {
	if (p->len != 13 || p->data[0] != 'P') return MRP_BAD_FORMAT;
	memcpy(&sp->sync_id, p->data + 1, 4);
	memcpy(&sp->global_time, p->data + 5, 8);
	return MRP_OK;
}
EXPORT int MultiGetPhysicsTickError(void) { return 0; }
EXPORT void MultiNotifyDisconnection(void) {}
EXPORT void MultiNotifySyncPoint(int id) {}
EXPORT int MultiRequestNewSyncPoint(int msec) {
	s_sync_req_id = s_sync_next_id++;
	s_sync_req_ms = msec;
	return s_sync_req_id;
}

/* Scenarios. */
EXPORT void ScenarioSetConfig(void *cfg) {}
EXPORT void ScenarioSetCarConfig(int idx, void *cfg) {}
EXPORT void ScenarioAddEvent(void *evt) {}
