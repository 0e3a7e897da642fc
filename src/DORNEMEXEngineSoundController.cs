/*
 * Drives one car's 3D engine, exhaust and two chase sound events from the physics car packet. Init
 * stores the car slot; the relayer's late-start callback then checks that sound is enabled,
 * decides AI or player (split screen counts every car as AI), creates the events and, for player
 * cars only, the cockpit filter and wall snapshots, and registers for pause. Each UpdateState call
 * writes RPM, load, speed, failure and wall distances into the shared Params table and pushes to
 * each event only the parameters allowed for it. Separately, cb_update chooses play, pause or stop
 * from the pause, active, mute and stall flags. Both paths do nothing until late start has set
 * m_is_enabled.
 */
using System;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;
using DORNEMEX.TrackSupport;
using DORNEMEX.GameState;

/// <summary>
/// Handles the 3D engine sounds of a single car.  The sound parameters are applied to
/// the engine, exhaust and chase sounds.
/// </summary>
public class DORNEMEXEngineSoundController : MonoBehaviour, IPauseListener
{
	/// <summary>
	/// Range of both wall raycasts and the distance reported when no wall is hit, so the wall
	/// parameters run from 0 up to 15.
	/// </summary>
	private const float MAX_WALL_DISTANCE = 15f;

	// always update, or skip every other call to UpdateState?
	private bool m_interlace_skip;

	// mutes the engines of all cars
	private static bool m_mute_all_engines;

	// our car slot index to cross reference with various State objects
	private int m_car_idx;

	// various states
	private bool m_is_paused;
	/// <summary>
	/// Set once in cb_late_start from the sound setting; when false, UpdateState, cb_update, pause
	/// notifications and most of OnDestroy do nothing.
	/// </summary>
	private bool m_is_enabled;
	/// <summary>
	/// Follows OnEnable/OnDisable; an inactive component pauses its events rather than stopping
	/// them.
	/// </summary>
	private bool m_is_active;

	// muted by the externally set bool from car yaw/pit camera
	private bool m_is_muted;

	// is AI car
	private bool m_is_ai;
	
	// cache the stall status of the car
	private bool m_is_stalled;
	
	// cache the attached rigidbody
	private Rigidbody m_rbody;

	// open cockpit filters for players
	private DORNEMEXAudioEvent m_cockpit_filter;

	// player sounds for wall reflectance
	private DORNEMEXAudioEvent m_left_wall_snapshot;
	private DORNEMEXAudioEvent m_right_wall_snapshot;

	// player sounds for wall reverb (this is separate to allow separate volume control)
	private DORNEMEXAudioEvent m_wall_reverb_snapshot;

	// sound event parameters, for the class organisation see below Params and Events
	private readonly Params m_params = new Params();
	/// <summary>
	/// One slot per EventType; a slot stays null when the audio system returns no event, and every
	/// loop skips null slots.
	/// </summary>
	private readonly Events m_events = new Events();

	// wall sounds tracking
	private const string WALL_LAYER = "Wall";
	/// <summary>
	/// Holds the single bit of the wall layer, set in cb_late_start and used by both raycasts.
	/// </summary>
	private int m_wall_layer_mask;
	/// <summary>
	/// Starts true, so the filter is only touched on a change: a first frame outside the cockpit
	/// calls Stop, while a first frame inside calls nothing.
	/// </summary>
	private bool m_is_in_cockpit = true;

	// Noise setup for practice
	private RPMNoise m_noise;
	
	/// <summary>
	/// Static, so it affects every controller; it feeds should_pause_playback, so muted engines are
	/// paused, not stopped.
	/// </summary>
	public static void MuteAllEngines(bool mute)
	{
		m_mute_all_engines = mute;
	}
	
	/// <summary>
	/// Per-car counterpart of MuteAllEngines with the same pause effect.
	/// </summary>
	public void Mute(bool mute)
	{
		m_is_muted = mute;
	}
	
	// This is called once to set up this controller
	public void Init(int car_idx)
	{
		m_car_idx = car_idx;
		// Because UpdateState flips the flag before testing it, an even slot runs on its first
		// call and an odd slot skips it, so AI cars split into two groups that update on alternate
		// calls.
		m_interlace_skip = car_idx % 2 == 0;
	}

	// This is normally called every frame to update engine sounds
	public void UpdateState(bool is_focus, bool is_in_car, bool is_stalled, bool in_cockpit, PhysType.LCarPacket cp)
	{
		if (!m_is_enabled)
			return;

		// Flipped on every call, but only AI cars act on it; player cars update on every call.
		m_interlace_skip = !m_interlace_skip;
		if (m_interlace_skip && m_is_ai)
			return;

		m_is_stalled = is_stalled;
		
		// Starts from the packet's redline-adjusted RPM; practice noise may be added before it is
		// stored.
		float rpm = cp.ui_damage_redline_adjusted_rpm;
		if (DORNEMEXGameMaster.GetGlobal().GetRaceFlag() == PhysType.RaceFlag.PRACTICE)
		{
			float time_to_green = DORNEMEXGameMaster.GetGlobal().GetApproxTimeToGreen();
			// Noise only applies while the green flag is more than 0.01 s away. With 0.5 s left
			// the multiplier is 0.5; at 3 s left it is clamped to 1.
			if (time_to_green > 0.01f)
			{
				// Here we clamp the time left to the limited range of 1.0f
				float noise = m_noise.GetNoise(DORNEMEXMath.Min(time_to_green, 1.0f));
				rpm += noise;
			}
		}
		
		// RPM is written on every update; ApplyParams later decides which events receive it.
		m_params[EventParam.RPM].value = rpm;

		// use throttle as engine load in neutral
		if (cp.gear == 0)
			m_params[EventParam.ENGINE_LOAD].value = 1.0f * cp.throttle;
		else
			m_params[EventParam.ENGINE_LOAD].value = m_is_ai ? cp.throttle : cp.engine_load;
		
		// Packet speed goes through the audio system's KPH conversion before it is stored.
		m_params[EventParam.VEHICLE_SPEED].value = DORNEMEX.AudioSystem.DORNEMEXRaceDayAudio.KPH(cp.speed);
		// Zero for AI cars; player cars read the physics component status.
		m_params[EventParam.FAILURE].value = get_engine_failure_value();

		// figure out how close the walls are		
		get_wall_distance(is_focus, out m_params[EventParam.DISTANCE_WALL_LEFT].value, out m_params[EventParam.DISTANCE_WALL_RIGHT].value);
		
		// The snapshots exist only for player cars. Play is called on every update, then the new
		// distance is set and flushed.
		if (m_left_wall_snapshot != null)
		{
			Params.EventData data = m_params[EventParam.DISTANCE_WALL_LEFT];
			m_left_wall_snapshot.Play();
			m_left_wall_snapshot.SetParameter(data.name, data.value);
			m_left_wall_snapshot.FlushParameters();
		}

		if (m_right_wall_snapshot != null)
		{
			Params.EventData data = m_params[EventParam.DISTANCE_WALL_RIGHT];
			m_right_wall_snapshot.Play();
			m_right_wall_snapshot.SetParameter(data.name, data.value);
			m_right_wall_snapshot.FlushParameters();
		}

		if (m_wall_reverb_snapshot != null)
		{
			// Settings are read again on every update, so a change to the wall reverb volume
			// applies on the next frame.
			Settings.Data set = GSProxy.playerState.GetSettingsData();
			m_wall_reverb_snapshot.Play();
			m_wall_reverb_snapshot.SetParameter("volume_reverb_wall", set.sfx_wallReverb);
			m_wall_reverb_snapshot.FlushParameters();
		}
		
		// check to see if we pit or exit the pit stall
		if (m_cockpit_filter != null)
		{
			PhysType.RaceMode mode = PhysDLL.GetRaceMode();
			PhysType.LCarStats stats = new PhysType.LCarStats();
			// A fresh stats object is filled from the physics DLL for this car slot on every
			// update.
			PhysDLL.LMPhysicsGetCarStats(stats, m_car_idx);
			OverlayFactory.PittingState is_pitting = OverlayFactory.GetPittingState(mode, stats, m_car_idx);
			if (is_pitting == OverlayFactory.PittingState.InPitStall ||
				is_pitting == OverlayFactory.PittingState.EnteringPitStall)
			{
                // A car entering or sitting in its pit stall counts as outside the cockpit, so the
                // filter is stopped while it is there.
                in_cockpit = false;
			}

            // Play and Stop are only issued when the cockpit state changes, never on every frame.
            if (in_cockpit != m_is_in_cockpit)
            {
                if (in_cockpit)
                    m_cockpit_filter.Play();
                else
                    m_cockpit_filter.Stop();
                m_is_in_cockpit = in_cockpit;
            }
        }

        // Must run after every parameter above has been written for this frame.
        update_sounds();
	}
	
	// MonoBehaviour interface
	private void Awake()
	{
		// Subscribing in Awake makes sure the callbacks are attached before the relayer raises
		// late start.
		DORNEMEXRaceMessageRelayer relayer = DORNEMEXRaceMessageRelayer.Instance;
		relayer.e_OnLateStart += cb_late_start;
		relayer.e_OnUpdate += cb_update;
		// Built per instance, so each car gets its own random noise band and offset.
		m_noise = new RPMNoise();
	}
	
	private void OnDestroy()
	{
		// Unsubscribes without checking m_is_enabled, because Awake subscribed without checking it
		// either.
		if (DORNEMEXRaceMessageRelayer.IsInstantiated)
		{
			DORNEMEXRaceMessageRelayer relayer = DORNEMEXRaceMessageRelayer.Instance;
			relayer.e_OnLateStart -= cb_late_start;
			relayer.e_OnUpdate -= cb_update;
		}

		// Pause registration and sound creation only happened when enabled, so there is nothing
		// else to release.
		if (!m_is_enabled)
			return;

		DORNEMEXPauseController pc = DORNEMEXPauseController.TryGlobal();
		if (pc != null)
			pc.Unregister(this);

		m_events.DestroyEvents();

		// Each snapshot is stopped, destroyed and cleared, so later code sees null.
		safe_destroy_inst(m_cockpit_filter);
		m_cockpit_filter = null;
		safe_destroy_inst(m_wall_reverb_snapshot);
		m_wall_reverb_snapshot = null;
		safe_destroy_inst(m_left_wall_snapshot);
		m_left_wall_snapshot = null;
		safe_destroy_inst(m_right_wall_snapshot);
		m_right_wall_snapshot = null;

		m_noise = null;
	}

	private void OnEnable()
	{
		m_is_active = true;
	}
	
	private void OnDisable()
	{
		m_is_active = false;
	}
	
	// IPauseListener interface
	void IPauseListener.NotifyPauseStatus(bool paused)
	{
		if (!m_is_enabled)
			return;
		m_is_paused = paused;	
	}
	
	// static helpers
	private static bool league_uses_open_cockpit_filter(LeagueType lg)
	{
		// Only the DIRT league selects the open-cockpit variant of the cockpit snapshot.
		switch (lg)
		{
		case LeagueType.DIRT:
			return true;

		default:
			return false;
		}
	}
	
	// Class internal callbacks
	private void cb_late_start()
	{
		// Enablement is decided once here; changing the setting later does not start or stop this
		// controller.
		m_is_enabled = DORNEMEXProviderManager.GetGlobal().IsSoundEnabled();
		if (!m_is_enabled)
			return;

		m_wall_layer_mask = 1 << LayerMask.NameToLayer(WALL_LAYER);
		
		// In split screen every car is treated as AI: no snapshots, only RPM and load reach the
		// events, and updates run on alternate calls.
		if (Overlay.OverlayHelper.IsSplitscreen())
			m_is_ai = true;
		else
			m_is_ai = !DORNEMEXGameMaster.GetGlobal().IsPlayerCar(m_car_idx);

		// need this for velocity components
		m_rbody = GetComponent<Rigidbody>();
		
		// Create sounds
		LeagueType lg = DORNEMEXOptionsHub.GetGlobal().GetLeague();
		if (!m_is_ai)
		{
			bool open_cockpit = league_uses_open_cockpit_filter(lg);
			// The open-cockpit choice decides which cockpit snapshot variant the audio system
			// builds.
			m_cockpit_filter = DORNEMEXAudio.raceDayAudio.CreateCockpitSnapshot(open_cockpit);	// Create the snapshot for the local player's engine sound sources
			m_left_wall_snapshot = DORNEMEXAudio.raceDayAudio.CreateLeftWallSnapshot();
			m_right_wall_snapshot = DORNEMEXAudio.raceDayAudio.CreateRightWallSnapshot();
			m_wall_reverb_snapshot = DORNEMEXAudio.raceDayAudio.CreateWallReverbSnapshot();
		}

		// Events are attached to locator objects found in the car's children, and the rigidbody is
		// passed along with them.
		m_events.CreateEvents(GetComponentInChildren<DORNEMEXCarAudioLocator>(), m_rbody, m_is_ai);
		// Registered last; OnDestroy unregisters only when m_is_enabled is true, which matches
		// this path.
		DORNEMEXPauseController.GetGlobal().Register(this);
	}

	private void cb_update()
	{
		if (!m_is_enabled)
			return;
		// Pausing wins over stalling; a running engine gets Play on every update, and a stalled
		// one is stopped.
		if (should_pause_playback())
			m_events.PauseEvents();
		else if (!m_is_stalled)
			m_events.PlayEvents();
		else
			m_events.StopEvents();
	}

	/// <summary>
	/// Tolerates null, because AI cars never create the snapshots.
	/// </summary>
	private static void safe_destroy_inst(DORNEMEXAudioEvent e)
	{
		if (e != null)
		{
			e.Stop();
			e.DestroyInstance();
		}
	}

	private static bool track_uses_wall_reverb(ITrackInfo t)
	{
		PlatformType platType = PlatformProxy.platformFeatures.GetPlatformType();
		// PC and enhanced platforms use wall reverb on every track; other platforms skip dirt
		// tracks.
		bool master = platType.isPC || platType.isEnhanced;
		return master || !TrackDataUtil.IsTrackTypeDirt(t.trackType);
	}
	
	// platform specific 
	private static bool platform_uses_left_wall_reverb(PlatformType p)
	{
		// Every case returns true, so the left ray is cast on every platform.
		switch (p.platform)
		{
		case PlatformType.Platform.XBOXONE:
			return true;

		default:
			return true;
		}
	}

	private void get_wall_distance(bool is_focus, out float left, out float right)
	{
		// Defaults apply to cars that are not in focus and to tracks without wall reverb, so those
		// cars never raycast.
		left = right = MAX_WALL_DISTANCE;
		bool use_wall_reverb = track_uses_wall_reverb(DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track);
		if (is_focus && use_wall_reverb)
		{
			RaycastHit hit;
			// Casts from the car origin along its local right axis, limited to 15 units and to the
			// wall layer only.
			if (Physics.Raycast(transform.position, transform.right, out hit, MAX_WALL_DISTANCE, m_wall_layer_mask))
				right = hit.distance;
			var plat = PlatformProxy.platformFeatures.GetPlatformType();
			if (platform_uses_left_wall_reverb(plat))
			{
				if (Physics.Raycast(transform.position, -transform.right, out hit, MAX_WALL_DISTANCE, m_wall_layer_mask))
					left = hit.distance;
			}
		}
	}
	
	private float get_engine_failure_value()
	{
		// AI cars report no engine failure, and is_ai_param does not pass FAILURE on to them
		// anyway.
		if (m_is_ai)
			return 0.0f;
		PhysType.LCarComponentStatus p;
		PhysDLL.LMPhysicsGetCarComponentStatus(out p, m_car_idx);
		return p.damage_amount[1];
	}
	
	private bool should_pause_playback()
	{
		// Any one of the four flags pauses every event of this car.
		return m_is_paused || !m_is_active || m_is_muted || m_mute_all_engines;
	}
	
	private void update_sounds()
	{
		m_events.ApplyParams(m_params, m_is_ai);
	}
	
	/// <summary>
	/// Values double as indexes into the Events array; MAX gives the array size.
	/// </summary>
	private enum EventType
	{
		ENGINE,			// engine sound
		EXHAUST,		// exhaust sound
		CHASE_TONE,
		CHASE_CRACKLE,

		MAX
	}

	/// <summary>
	/// Values double as indexes into the Params array; MAX gives the array size.
	/// </summary>
	private enum EventParam
	{
		RPM,
		ENGINE_LOAD,
		VEHICLE_SPEED,
		DISTANCE_WALL_LEFT,
		DISTANCE_WALL_RIGHT,
		FAILURE,
		MAX,
	}
	
	/// <summary>
	/// Builds a looping band of 100 Perlin samples, each mapped to ±500 RPM, plus a constant offset
	/// of ±500, so the total noise stays within ±1000 times the multiplier.
	/// </summary>
	private class RPMNoise
	{
		private const int POINTS = 100;
		private const float TIME_SCALE = 0.25f;
		private const float RPM_RANGE = 500;
		
		// The noise band in RPM, sampled over time.
		private float[] m_noise;
		
		// A constant RPM offset, different for each car.
		private float m_offset;
		
		public RPMNoise()
		{
			m_noise = new float[POINTS];
			
			// shuffle to a different band each reset.
			float baseNoise = UnityEngine.Random.value * 1234;
			for(int i = 0; i < POINTS; i++)
			{
				// A random base of up to 1234 shifts each car to a different stretch of Perlin
				// noise; i is mapped from 0..POINTS into 0..1.
				float noiseIndex = baseNoise + DORNEMEXMath.Map(0, POINTS, 0, 1, i);
				
				// Generate the Perlin noise band for this car.
				float noiseValue = Mathf.PerlinNoise(noiseIndex, 0);
				
				// Perlin output in 0..1 is mapped to -500..500 RPM.
				m_noise[i] = DORNEMEXMath.Map(0, 1, -RPM_RANGE, RPM_RANGE, noiseValue);
			}
			
			// pick the constant offset
			m_offset = Mathf.Lerp(-RPM_RANGE, RPM_RANGE, UnityEngine.Random.value);
		}
		
		public float GetNoise(float multiplier = 1.0f)
		{
			// Get the time then apply it to the noise band.
			float time = Time.time * TIME_SCALE % POINTS;
			float timeFloor = Mathf.Floor(time);
			// Time.time is never negative, so the cast truncates to the same index as the floor.
			int timeFloorInt = (int)time;
			
			// Get the entries to interpolate between, wrapping around the band
			float rpmA = m_noise[timeFloorInt];
			// Index 99 pairs with index 0, which closes the loop. At time 2.5 the pair is samples
			// 2 and 3, eased by SmoothStep at 0.5.
			float rpmB = m_noise[(timeFloorInt + 1) % POINTS];
			
			// apply and interpolate.
			return (multiplier * (Mathf.SmoothStep(rpmA, rpmB, time - timeFloor) + m_offset));
		}
	}

	// Support classes

	// An array of parameters to be applied to the sounds.
	private class Params
	{
		// We could just do this from the audioevent
		// if we had a "GetAllParameters" function and
		// the values were consistent for all sounds.
		
		public class EventData
		{
			/// <summary>
			/// Name of the parameter as it is sent to the sound events.
			/// </summary>
			public readonly string name;
			public float value;
			
			public EventData(string name, float value)
			{
				this.name = name;
				this.value = value;
			}
		}
		
		private readonly EventData[] m_data;
		
		public Params()
		{
			// The switch covers every value below MAX, so no entry is left with a null name.
			m_data = new EventData[(int)EventParam.MAX];
			for (EventParam i = EventParam.RPM; i < EventParam.MAX; i++)
			{
				string name = null;
				switch (i)
				{
				case EventParam.RPM:
					name = "RPM";
					break;
				case EventParam.ENGINE_LOAD:
					name = "engine_load";
					break;
				case EventParam.VEHICLE_SPEED:
					name = "vehicle_speed";
					break;
				case EventParam.DISTANCE_WALL_LEFT:
					name = "distance_wall_left";
					break;
				case EventParam.DISTANCE_WALL_RIGHT:
					name = "distance_wall_right";
					break;
				case EventParam.FAILURE:
					name = "failure_engine";
					break;
				}
				m_data[(int)i] = new EventData(name, 0);
			}
		}
		
		/// <summary>
		/// Returns the shared EventData object, so UpdateState writes straight into it, including
		/// through out on the value field.
		/// </summary>
		public EventData this[EventParam p]
		{
			get
			{
				int index = (int)p;
				return m_data[index];
			}
		}
	}

	// Holds all the sound events for this sound controller
	private class Events
	{
		/// <summary>
		/// Indexed by EventType; filled by CreateEvents and emptied only through DestroyEvents.
		/// </summary>
		private readonly DORNEMEXAudioEvent[] m_events;

		public Events()
		{
			m_events = new DORNEMEXAudioEvent[(int)EventType.MAX];
		}

		/// <summary>
		/// Each non-null event gets its allowed parameters and then a single FlushParameters call.
		/// </summary>
		public void ApplyParams(Params p, bool is_ai)
		{
			for (EventType e = EventType.ENGINE; e < EventType.MAX; e++)
			{
				int index = (int)e;
				DORNEMEXAudioEvent ae = m_events[index];
				if (ae == null)
					continue;
				for (EventParam i = EventParam.RPM; i < EventParam.MAX; i++)
				{
					if (should_apply_param(i, e, is_ai))
						ae.SetParameter(p[i].name, p[i].value);
				}
				ae.FlushParameters();
			}
		}
		
		public string GetEventInfo(EventType e)
		{
			DORNEMEXAudioEvent ae = m_events[(int)e];
			// Returns null when that event was never created.
			return ae == null ? null : ae.ToStringNoPath();
		}

		public void PlayEvents()
		{
			for_each_event((DORNEMEXAudioEvent e) => { e.Play(); });
		}

		public void StopEvents()
		{
			for_each_event((DORNEMEXAudioEvent e) => { e.Stop(); });
		}

		public void PauseEvents()
		{
			for_each_event((DORNEMEXAudioEvent e) => { e.Pause(true); });
		}

		/// <summary>
		/// Slots are filled in EventType order; a null result leaves that slot empty.
		/// </summary>
		public void CreateEvents(DORNEMEXCarAudioLocator locator, Rigidbody rb, bool is_ai)
		{
			for (int i = 0; i < (int)EventType.MAX; i++)
			{
				EventType et = (EventType)i;
				DORNEMEXAudioEvent e = create_audio_event(locator, rb, et, is_ai);
				m_events[i] = e;
			}
		}
		
		public void DestroyEvents()
		{
			// Stops each event before destroying it.
			for_each_event((DORNEMEXAudioEvent e) => { e.Stop(); e.DestroyInstance(); });
		}

		private void for_each_event(System.Action<DORNEMEXAudioEvent> f)
		{
			for (int i = 0; i < (int)EventType.MAX; i++)
			{
				DORNEMEXAudioEvent e = m_events[i];
				if (e != null)
					f(e);
			}
		}

		// static helpers

		private static DORNEMEXAudioEvent create_audio_event(DORNEMEXCarAudioLocator locator, Rigidbody rb, EventType et, bool is_ai)
		{
			DORNEMEXAudioEvent event_inst = null;
			switch (et)
			{
			case EventType.ENGINE:
				event_inst = DORNEMEXAudio.raceDayAudio.CreateEngineSound(is_ai);
				break;
			case EventType.EXHAUST:
				event_inst = DORNEMEXAudio.raceDayAudio.CreateExhaustSound(is_ai);
				break;
			case EventType.CHASE_TONE:
				event_inst = DORNEMEXAudio.raceDayAudio.CreateChaseTone(is_ai);
				break;
			case EventType.CHASE_CRACKLE:
				event_inst = DORNEMEXAudio.raceDayAudio.CreateChaseCrackle(is_ai);
				break;
			}
			
			// A missing event is returned as null without looking up a locator.
			if (event_inst == null)
				return null;

			DORNEMEXCarAudioLocator.ComponentType lt = get_locator_component_type(et);
			GameObject locator_obj = locator.GetLocator(lt);
            // Ties the event to the locator's transform and the car's rigidbody.
            event_inst.AttachToGameObject(locator_obj.transform, rb);
			return event_inst;
		}
		
		private static DORNEMEXCarAudioLocator.ComponentType get_locator_component_type(EventType et)
		{
			switch (et)
			{
			case EventType.ENGINE:
				return DORNEMEXCarAudioLocator.ComponentType.ENGINE;
			case EventType.EXHAUST:
				return DORNEMEXCarAudioLocator.ComponentType.EXHAUST;
			case EventType.CHASE_TONE:
				return DORNEMEXCarAudioLocator.ComponentType.CHASE_TONE;
			case EventType.CHASE_CRACKLE:
				// The crackle shares the chase-tone locator; there is no separate one for it.
				return DORNEMEXCarAudioLocator.ComponentType.CHASE_TONE;
			}
			
			// Reached only for a value outside the four sound types, such as MAX.
			System.Diagnostics.Debug.Assert(false, "Unreachable code");
			return DORNEMEXCarAudioLocator.ComponentType.ENGINE;
		}

		private static bool should_apply_param(EventParam p, EventType e, bool is_ai)
		{
			// AI events get only RPM and ENGINE_LOAD, whatever the event type.
			if (is_ai)
			{
				return is_ai_param(p);
			}
			else
			{
				return should_apply_param_to_player_event(e, p);
			}
		}
		
		private static bool is_ai_param(EventParam p)
		{
			switch (p)
			{
			default:
				return false;
			case EventParam.RPM:
			case EventParam.ENGINE_LOAD:
				return true;
			}
		}
		
		/// <summary>
		/// For player cars, ENGINE gets all six parameters, while EXHAUST and both chase events get
		/// every parameter except FAILURE.
		/// </summary>
		private static bool should_apply_param_to_player_event(EventType e, EventParam p)
		{
			switch (e)
			{
			case EventType.ENGINE:
				switch (p)
				{
				default:
					return false;
				case EventParam.RPM:
				case EventParam.ENGINE_LOAD:
				case EventParam.VEHICLE_SPEED:
				case EventParam.DISTANCE_WALL_LEFT:
				case EventParam.DISTANCE_WALL_RIGHT:
				case EventParam.FAILURE:
					return true;
				}

			case EventType.EXHAUST:
				switch (p)
				{
				default:
					return false;
				case EventParam.RPM:
				case EventParam.ENGINE_LOAD:
				case EventParam.VEHICLE_SPEED:
				case EventParam.DISTANCE_WALL_LEFT:
				case EventParam.DISTANCE_WALL_RIGHT:
					return true;
				}
			
			case EventType.CHASE_TONE:
			case EventType.CHASE_CRACKLE:
				switch (p)
				{
				default:
					return false;
				case EventParam.RPM:
				case EventParam.ENGINE_LOAD:
				case EventParam.VEHICLE_SPEED:
				case EventParam.DISTANCE_WALL_LEFT:
				case EventParam.DISTANCE_WALL_RIGHT:
					return true;
				}
			}
			System.Diagnostics.Debug.Assert(false, "Unreachable");
			return false;
		}
	};
}
