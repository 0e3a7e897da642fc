using System;
using System.Collections.Generic;
using UnityEngine;
using CalmeNo;
using DORNEMEX.Input;
using DORNEMEX.Types;
using DORNEMEX.GameState;

/// <summary>
/// Single controller per scene, reached through the static global set by the constructor and
/// cleared by Destroy.
/// </summary>
public class DORNEMEXReplayController
{
	public DORNEMEXReplayController()
	{
		g_global=this;
		m_elements=new List<IReplayableElement>(MAX_ELEMENTS);
		m_mode=Mode.StartNewRecording;
		m_playback_mode=PlaybackMode.Interactive;
		// -1 means no tick has been watched yet, so the first playback tick always counts as new.
		m_replay_furthest_watched_tick=-1;
		m_skids_allowed=true;

		//	Temp defaults for these events
		PlaybackRestartedListener+=()=>{};
		ShuttleListener+=(float f)=>{};
		StatusListener+=(Mode x)=>{};
	}

	static bool are_blimpcam_controls_enabled()
	{
		//	If any of these are bypassed then the controls should account for it
		return DORNEMEXGameMaster.GetGlobal().GetCameraProperties(0).ShouldEnableBlimpControls();
	}

	/// <summary>
	/// Analog shuttle for interactive playback; blimp camera controls take the stick instead when
	/// enabled.
	/// </summary>
	void update_replay_shuttle(DORNEMEXPauseController pc)
	{
		if(are_blimpcam_controls_enabled())
		{
			return;
		}

		var playcon=DORNEMEX.InputSys.Global().GetPlayerControls(0);
		IGameControllerState gcs=playcon.GetGameControllerState();
		float f=gcs.GetAnalog(DORNEMEX.Input.GameAnalogControlType.REPLAY_SHUTTLE);
		// Input inside the deadzone maps to zero and the rest is rescaled to 0..1 with the sign
		// kept, e.g. f=-0.625 gives -0.5.
		float shuttle_amount=DORNEMEXMath.SignOf(f)*DORNEMEXMath.Map(SHUTTLE_ANALOG_DEADZONE,1.0f,0.0f,1.0f,DORNEMEXMath.Abs(f));
		const float cRecordingDuration=1.0f/60.0f;
		// Tiny values are treated as no input so the replay is not paused by stick noise.
		if(DORNEMEXMath.Abs(shuttle_amount)>0.001f)
		{
			pc.Pause();
			const float c_shuttle_factor=10;
			// Squaring gives fine control near the centre; full deflection moves 10/60 s, about
			// 0.167 s, per fixed tick.
			float shuttle_time_amount=cRecordingDuration*c_shuttle_factor*DORNEMEXMath.Square(shuttle_amount)*DORNEMEXMath.SignOf(shuttle_amount);
			PhysDLL.PhysReplayShuttle(shuttle_time_amount);
			ShuttleListener(shuttle_time_amount);
		}
	}

	/// <summary>
	/// Resetting the furthest tick lets skids be drawn again on the rewatch.
	/// </summary>
	void skip_replay_to_beginning()
	{
		PhysDLL.PhysReplayRewind();
		m_replay_furthest_watched_tick=-1;
		m_skids_allowed=true;
	}

	static void update_highlight_mode_controls(IPlayerControls playcon)
	{
		bool ff=playcon.ButtonHit(GameDigitalControlType.REPLAY_FF);
		bool rew=playcon.ButtonHit(GameDigitalControlType.REPLAY_REW);
		if(ff || rew)
		{
			DORNEMEXGameMaster.GetGlobal().GetReplayHighlightsController().SkipToClip(ff ? 1 : -1);
		}
	}

	void update_replay_controls()
	{
		var pc=DORNEMEXPauseController.GetGlobal();
		var playcon=DORNEMEX.InputSys.Global().GetPlayerControls(0);

		if(!are_blimpcam_controls_enabled())
		{
			switch(m_playback_mode)
			{
			case PlaybackMode.Interactive:
				if(playcon.ButtonHit(DORNEMEX.Input.GameDigitalControlType.REPLAY_FF))
				{
					PhysDLL.PhysReplayFastForward();
					pc.Pause();
				}
				else if(playcon.ButtonHit(DORNEMEX.Input.GameDigitalControlType.REPLAY_REW))
				{
					skip_replay_to_beginning();
					PlaybackRestartedListener();
				}
				break;

			case PlaybackMode.HighlightMode:
				update_highlight_mode_controls(playcon);
				break;

			default:
				break;
			}
		}

		if(playcon.ButtonHit(DORNEMEX.Input.GameDigitalControlType.REPLAY_PAUSE))
		{
			//	can't pause at the end
			if(!PhysDLL.PhysReplayIsAtEnd())
			{
				pc.TogglePaused();
			}
		}
	}

	/// <summary>
	/// Burnout and sleepy practice keep the existing replay data; every other mode starts a new
	/// recording.
	/// </summary>
	void notify_restart_new_race_mode(PhysType.RaceMode rm)
	{
		bool is_burnout=(rm == PhysType.RaceMode.VRM_BURNOUT_MODE || rm == PhysType.RaceMode.VRM_SLEEPY_PRACTICE);
		m_mode=is_burnout ? Mode.RetainExistingData : Mode.StartNewRecording;

		StatusListener(m_mode);
	}

	/// <summary>
	/// Background playback loops: at the end it rewinds and resumes, otherwise it makes sure the
	/// replay is not left paused.
	/// </summary>
	void ensure_replay_keeps_running(DORNEMEXPauseController pc)
	{
		//	We need to restart the replay from the beginning, if it is finished.
		if(PhysDLL.PhysReplayIsAtEnd())
		{
			skip_replay_to_beginning();
			PhysDLL.PhysReplayResume();
		}
		else if(pc.IsPaused())
		{
			pc.Unpause();
		}
	}

	//	public
	public void NotifyAwake()
	{
		DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent+=notify_restart_new_race_mode;
	}

	public void Destroy()
	{
		g_global=null;
	}

	public static DORNEMEXReplayController TryGlobal()
	{
		return g_global;
	}

	public static DORNEMEXReplayController GetGlobal()
	{
		DORNEMEXDebug.Assert(g_global!=null);
		return g_global;
	}

	public void Register(IReplayableElement e)
	{
		m_elements.Add(e);
	}

	public void StartPlaybackMode(PlaybackMode playback_mode)
	{
		var pc=DORNEMEXPauseController.GetGlobal();

		// Asserts only; in a release build a second call still restarts playback.
		DORNEMEXDebug.Assert(!IsPlaybackMode());		//	1. Not while playing already  2. Should not perform this action twice
		DORNEMEXDebug.Assert(!DORNEMEXOptionsHub.IsMultiplayer());	//	no replays for multiplayer, because it isn't deterministic yet
												//	(almost certainly during playback you can't use remote data)
		pc.Pause();

		m_playback_mode=playback_mode;
		m_mode=Mode.Playback;
		StatusListener(m_mode);

		PhysDLL.PhysReplayPlayBegin();
		PhysDLL.PhysReplayRewind();
		PhysDLL.PhysReplayResume();
		m_replay_furthest_watched_tick=-1;
		m_skids_allowed=true;

		pc.Unpause();
	}

	public bool IsPlaybackMode()
	{
		return m_mode==Mode.Playback;
	}

	//	This was created to fix some artifacts of replay where you can get
	//	skid marks do be saved from the player
	//	when they haven't actually been performed.
	public bool SkidsAllowed()
	{
		return m_skids_allowed;
	}

	public void SetPlaybackMode(PlaybackMode m)
	{
		m_playback_mode=m;
	}

	//	We need this as a hack for the replay pan cams.
	//	Control the replay shuttle from an external source (eg, a replay cam that tracks the car along the track)
	public void HighlightModeShuttle(float amt)	//	in seconds
	{
		var pc=DORNEMEXPauseController.GetGlobal();

		pc.Pause();
		PhysDLL.PhysReplayShuttle(amt);
		ShuttleListener(amt);
		PhysDLL.PhysReplayResume();
		pc.Unpause();

		m_did_highlight_shuttle=true;
	}

	//	Querying m_mode || Updating C++ mode
	public void NotifyFixedUpdate(int tick)
	{
		// Both flags are per tick: the playback branch below may clear skids again, and a shuttle
		// later this tick sets the other.
		m_skids_allowed=true;
		m_did_highlight_shuttle=false;

		if(m_mode==Mode.RetainExistingData)
		{
			return;
		}
		else if(m_mode==Mode.StartNewRecording)
		{
			for(int i=0;i<m_elements.Count;i++)
			{
				m_elements[i].UpdateRecording(tick);
			}
			return;
		}

		//	Else we're starting a playback

		if(tick>m_replay_furthest_watched_tick)
		{
			m_replay_furthest_watched_tick=tick;
		}
		else
		{
			m_skids_allowed=false;
		}

		var pc=DORNEMEXPauseController.GetGlobal();
		switch(m_playback_mode)
		{
		case PlaybackMode.Interactive:
			update_replay_shuttle(pc);
			break;
		case PlaybackMode.Background:
			ensure_replay_keeps_running(pc);
			break;
		default:
			break;
		}

		for(int i=0;i<m_elements.Count;i++)
		{
			m_elements[i].UpdatePlayback(tick);
		}
	}

	//	This is called every frame the
	//	user is at the track and I use it to poll for playback / record controls.
	public void NotifyUpdate()
	{
		if(m_mode!=Mode.Playback) { return; }	//	only update the controls in playback mode!

		if(m_playback_mode!=PlaybackMode.Background)
		{
			update_replay_controls();
		}

		// Every mode other than Interactive restricts the TV camera to the classic set.
		bool half_res_mode=m_playback_mode!=PlaybackMode.Interactive;

		uint flags=0;
		if(half_res_mode)
		{
			flags|=PhysType.TVCamFlags.ClassicOnly;
		}
		if(m_switch_tv_cam)
		{
			flags|=PhysType.TVCamFlags.SwitchCamera;
		}
		if(m_inhibit_tv_camera_change)
		{
			flags|=PhysType.TVCamFlags.PreserveCurrentOrigin;
		}

		PhysDLL.CameraConfigureTV(flags);

		//	Flag reset
		m_switch_tv_cam=false;
		m_inhibit_tv_camera_change=false;
	}

	public event Action<Mode> StatusListener;
	public event Action<float> ShuttleListener;
	public event Action PlaybackRestartedListener;

	public void SwitchTVCamera()
	{
		m_switch_tv_cam=true;
	}

	public void InhibitTVCameraChange()
	{
		m_inhibit_tv_camera_change=true;
	}

	public bool DidHighlightShuttle()
	{
		return m_did_highlight_shuttle;
	}

	//	enums
	public enum Mode { Playback, StartNewRecording, RetainExistingData }

	public enum PlaybackMode { Interactive, Background, HighlightMode }

	//	data
	static DORNEMEXReplayController g_global;

	List<IReplayableElement> m_elements;
	Mode m_mode;

	bool m_enable_controls;

	PlaybackMode m_playback_mode;

	int m_replay_furthest_watched_tick;
	bool m_skids_allowed;
	bool m_switch_tv_cam;
	bool m_inhibit_tv_camera_change;
	bool m_did_highlight_shuttle;

	//	const
	const int MAX_ELEMENTS=256;
	const float SHUTTLE_ANALOG_DEADZONE=0.25f;
}
