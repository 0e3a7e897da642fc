/*
 * Keeps per-viewport race camera state and bridges it between the physics library and Unity
 * cameras. Camera type and focus-car requests are recorded in each Viewport and sent through
 * PhysDLL. The physics side reports what it actually uses in each LPhysicsPacket, and Update
 * copies that into current_focus_car, camera_properties and the Unity camera transform, firing
 * callbacks on changes. Legal camera lists are fixed in the constructor from the player count and
 * build flags, and the initial choice and every cycle are filtered through them. Forcing saves the
 * prior camera so that unforcing can restore it or the player's saved preference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;
using PhysType;
using DORNEMEX.Types;
using RaceCameras;



public class ViewportManager
{
	/// <summary>
	/// The requested_* values are what was last sent to the physics library, current_focus_car and
	/// camera_properties are what the latest packet reported, and the remaining fields remember
	/// cameras to return to after forcing.
	/// </summary>
	class Viewport
	{
		public int requested_focus_car;	
		public CameraTypeEnum requested_camera_type;	
		public CamTypeProperties camera_properties;		// what the PhysX side has sent	
		public int current_focus_car;
		public PhysType.LCarStats focus_car_lstats;
		public CameraTypeEnum user_preferred_racing_camera_type;
		public CameraTypeEnum previous_camtype_before_forcing;
		public bool is_camera_forced;
		public ChaseCamOrbiter orbiter;
	}
	List<CameraTypeEnum> m_legal_cameras;
	List<CameraTypeEnum> m_legal_replay_cameras;
	DORNEMEXBlimpCamera m_blimp_cam;
	JumpToCarKeyHandler m_jumpkey;
	bool m_is_spectator_mode;
	
	Viewport[] m_viewports;

	public ViewportManager(int player_car_count, bool is_spectator_mode, Func<int,int> get_default_focus_car)
	{
		m_blimp_cam = new DORNEMEXBlimpCamera();
		m_jumpkey = new JumpToCarKeyHandler();
		m_is_spectator_mode = is_spectator_mode;
		init_camera_lists(player_car_count);
		// At least one viewport exists even with zero player cars, which gives spectator mode its
		// single view.
		m_viewports = new Viewport[DORNEMEXMath.iMax(1, player_car_count)];
		for (int i = 0; i < m_viewports.Length; i++)
		{
			Viewport v = new Viewport();
            CameraTypeEnum cte = get_initial_camera_type_for_viewport(i, is_spectator_mode);
			v.requested_focus_car = get_default_focus_car(i);
			v.current_focus_car = v.requested_focus_car;

			// An illegal saved or default camera falls back to the first legal entry, which is
			// always CAMERA_NEAR_CHASE because init_camera_lists never removes it.
			v.requested_camera_type = enforce_legal_camera(cte, false);			

			// Update compares incoming packet flags against this and calls on_camtype_change when
			// they differ.
			v.camera_properties = new CamTypeProperties(0);
			v.user_preferred_racing_camera_type = v.requested_camera_type;
			v.previous_camtype_before_forcing = v.requested_camera_type;
			v.is_camera_forced = false;
			v.focus_car_lstats = new PhysType.LCarStats();
			v.orbiter = new ChaseCamOrbiter();
			m_viewports[i] = v;
		}
	}
	/// <summary>
	/// Only records the request; next_camera cycles from requested_camera_type even before the
	/// physics side confirms it.
	/// </summary>
	void set_camera_type(int viewport, CameraTypeEnum t)
	{
		m_viewports[viewport].requested_camera_type = t;
		PhysDLL.CameraSetType(t, viewport);
	}
	void set_focus_car(int viewport, int car)
	{
		m_viewports[viewport].requested_focus_car = car;
		PhysDLL.CameraSetFocusCar(car, viewport);
	}
	/// <summary>
	/// Picks the next car either by index or by race place. Index mode wraps modulo the racing car
	/// count: with 8 cars, car 0 and dir -1 gives car 7. Place mode shifts the 1-based place the
	/// same way, so place 1 with dir -1 gives place 8. It then searches for the car holding that
	/// place and leaves focus unchanged if none does. Both branches need at least one racing car,
	/// since they take a modulo by the count.
	/// </summary>
	void advance_focus_car(int viewport, int dir)
	{
		int ncars = CarList.GetGlobal().GetRacingCarCount();
		int cur_place = DORNEMEXPhysXProvider.GetGlobal().GetCarPlace(m_viewports[viewport].current_focus_car);
		if (m_is_spectator_mode || cur_place <= 0 || cur_place > ncars)
		{
			// regular spectator mode, or a car that isn't currently racing
			int next_car = (m_viewports[viewport].current_focus_car + dir + ncars) % ncars;
			set_focus_car(viewport, next_car);
		}
		else
		{
			// Racing cars
			// place is 1-based, but let's move it to 0-based, advance, and convert back to 1-based
			int next_place = 1 + ((cur_place + dir + ncars - 1) % ncars);
			for (int i = 0; i < ncars; i ++)
			{
				if (DORNEMEXPhysXProvider.GetGlobal().GetCarPlace(i) == next_place)
				{
					set_focus_car(viewport, i);
					break;
				}
			}
		}
	}
    void reset_temporal_image_effects(int viewport)
    {
        MonoLazySingleton<AtTrackEffects>.Instance.ResetTemporalEffects(viewport);
    }
	/// <summary>
	/// Only these five car-bound types are ever captured as the player's saved preference by
	/// set_camera.
	/// </summary>
	public static bool is_legal_player_preferred_camera(PhysType.CameraTypeEnum cam_type)
	{
		//
		// Rear chase, wing, roof, and all other non-car-bound or aerial cameras are outlawed right now.  
		//
		switch(cam_type)
		{
			default:  return false;
			
			case PhysType.CameraTypeEnum.CAMERA_IN_CAR:
			case PhysType.CameraTypeEnum.CAMERA_BUMPER:
			case PhysType.CameraTypeEnum.CAMERA_HOOD:
			case PhysType.CameraTypeEnum.CAMERA_NEAR_CHASE:
			case PhysType.CameraTypeEnum.CAMERA_ALT_CHASE:
			 return true;
		}
	}
	/// <summary>
	/// Checked in priority order: LAN kiosk client, spectator mode, consistent-start policy, then
	/// the camera saved for this player index. The caller still passes the result through
	/// enforce_legal_camera.
	/// </summary>
	static CameraTypeEnum get_initial_camera_type_for_viewport(int vpidx, bool is_spectator_mode)
	{
        if ( PlatformProxy.platformFeatures.GetCommandLineParams().IsLANKioskClient() )
			return PhysType.CameraTypeEnum.CAMERA_NEAR_CHASE;
		if (is_spectator_mode)
			return PhysType.CameraTypeEnum.CAMERA_TV;
        if (Policy.ForceConsistentStart())
            return PhysType.CameraTypeEnum.CAMERA_NEAR_CHASE;
		return GSProxy.playerState.GetCameraForPlayer(vpidx);
	}
	List<CameraTypeEnum> get_legal_cameras(bool is_replay)
	{	
		return is_replay ? m_legal_replay_cameras : m_legal_cameras;
	}
	/// <summary>
	/// Returns e unchanged when it is in the mode's list, otherwise the list's first entry.
	/// </summary>
	CameraTypeEnum enforce_legal_camera(CameraTypeEnum e, bool is_replay)
	{		
		List<CameraTypeEnum> list = get_legal_cameras(is_replay);				

		int idx = list.FindIndex(
			(CameraTypeEnum t) => { return t == e; }
			);

		if (idx == -1)
		{			
			e = list[0];
		}
		return e;
	}
	/// <summary>
	/// Saves the new camera as the player's preference only outside spectator mode and replay, and
	/// only for a legal preferred type. For the blimp camera, Init runs before the type is sent to
	/// the physics library.
	/// </summary>
	void set_camera(int viewport, CameraTypeEnum new_cam_type, bool is_replay)
	{
		bool should_capture_player_preference =   
			!m_is_spectator_mode && 
			!is_replay && 
			is_legal_player_preferred_camera(new_cam_type);					
		if (should_capture_player_preference)
		{
			m_viewports[viewport].user_preferred_racing_camera_type = new_cam_type;
			GSProxy.playerState.SetCameraForPlayer(viewport, new_cam_type);			
		}
		if (new_cam_type == PhysType.CameraTypeEnum.CAMERA_BLIMP)
		{
			m_blimp_cam.Init();
		}
		set_camera_type(viewport, new_cam_type);
	}
	/// <summary>
	/// Cycles from the requested camera by dir and wraps at both ends: with three legal cameras,
	/// index 2 plus 1 wraps to 0 and index 0 minus 1 wraps to 2. A current camera outside the list
	/// restarts at index 0. Steps larger than one are not taken modulo the count; anything past an
	/// end lands on the opposite end.
	/// </summary>
	void next_camera(int viewport, int dir)
	{
		bool is_replay = DORNEMEXReplayController.GetGlobal().IsPlaybackMode();
		List<CameraTypeEnum> list = get_legal_cameras(is_replay);				
		int idx = list.FindIndex(
			(CameraTypeEnum t) => { return t == m_viewports[viewport].requested_camera_type; }
			);
        if (idx != -1)
        {
            idx += dir;
            if (idx < 0)
                idx = list.Count - 1;
            if (idx >= list.Count)
                idx = 0;
        }
        else
        {
            idx = 0;
        }
		set_camera(viewport, list[idx], is_replay);		
	}
	/// <summary>
	/// The order here sets both the cycling order and list[0], the fallback used by
	/// enforce_legal_camera and next_camera.
	/// </summary>
	static List<CameraTypeEnum> make_list_containing_all_cameras()
	{			
		List<CameraTypeEnum> list = new List<CameraTypeEnum>();
		list.Clear();
		list.Add(PhysType.CameraTypeEnum.CAMERA_NEAR_CHASE);
		list.Add(PhysType.CameraTypeEnum.CAMERA_IN_CAR);
		list.Add(PhysType.CameraTypeEnum.CAMERA_HOOD);
		list.Add(PhysType.CameraTypeEnum.CAMERA_BUMPER);
		list.Add(PhysType.CameraTypeEnum.CAMERA_REAR_CHASE);
		list.Add(PhysType.CameraTypeEnum.CAMERA_OVERHEAD);
		list.Add(PhysType.CameraTypeEnum.CAMERA_TV);
		list.Add(PhysType.CameraTypeEnum.CAMERA_BLIMP);

		return list;
	}
	/// <summary>
	/// Zero player cars means spectator, and more than one means multiplayer. Without the debug,
	/// kiosk-observer or marketing flags, one player gets NEAR_CHASE, IN_CAR, HOOD and BUMPER.
	/// Multiplayer gets NEAR_CHASE and HOOD, and spectators get NEAR_CHASE, HOOD, REAR_CHASE,
	/// OVERHEAD and TV. Those flags restore the spectator cameras and BLIMP, but not IN_CAR or
	/// BUMPER in multiplayer. Replay allows every camera except BLIMP unless the flags are set.
	/// </summary>
	void init_camera_lists(int player_car_count)
	{			
        bool is_multiplayer = player_car_count > 1;
		bool is_spectator = player_car_count == 0;
		bool show_all_cams = Policy.IsDebugBuild() || PlatformProxy.platformFeatures.GetCommandLineParams().IsLANKioskLobbyObserver() || Policy.IsMarketingBuild();
		bool show_champ_cams = show_all_cams;
		bool show_non_champ_cams = !is_multiplayer && !is_spectator;
		bool show_spec_cams = is_spectator || show_all_cams;

		m_legal_cameras = make_list_containing_all_cameras();

		if (!show_non_champ_cams)
		{
			m_legal_cameras.Remove(CameraTypeEnum.CAMERA_IN_CAR);
			m_legal_cameras.Remove(CameraTypeEnum.CAMERA_BUMPER);
		}
		if (!show_spec_cams)
		{
			m_legal_cameras.Remove(CameraTypeEnum.CAMERA_REAR_CHASE);
			m_legal_cameras.Remove(CameraTypeEnum.CAMERA_OVERHEAD);
			m_legal_cameras.Remove(CameraTypeEnum.CAMERA_TV);
		}
		if (!show_champ_cams)
		{
			m_legal_cameras.Remove(CameraTypeEnum.CAMERA_BLIMP);
		}
		
		m_legal_replay_cameras = make_list_containing_all_cameras();
		if (!show_champ_cams)
			m_legal_replay_cameras.Remove(CameraTypeEnum.CAMERA_BLIMP);

	}
	/// <summary>
	/// Acts on viewport 0 only. If the jump handler does not consume the key, a digit key switches
	/// to the blimp camera at that index, and the key-code switch below still runs. Every call
	/// passes is_replay true, so these choices never overwrite the saved player preference. Keys
	/// come from Unity's Event.current, so this must run while a GUI event is being processed.
	/// </summary>
	void handle_kiosk_observer_keys()
	{						
		bool is_jump_key = m_jumpkey.NotifyKeyEvent(this);						
		if (!is_jump_key)
		{
			int digit = JumpToCarKeyHandler.GetDigitKey();						
			if (digit >= 0)
			{
				set_camera(0, PhysType.CameraTypeEnum.CAMERA_BLIMP, true);	 // forcing a transition to blimp camera
				PhysDLL.CameraSetBlimpCameraIndex(digit, 0);				
			}
		}		
		switch(Event.current.keyCode)
		{
		// Right bracket moves to the previous place or index, left bracket to the next.
		case KeyCode.RightBracket: advance_focus_car(0, -1); break;				
		case KeyCode.LeftBracket: advance_focus_car(0, 1); break;
		case KeyCode.Q: set_camera(0, CameraTypeEnum.CAMERA_TV, true); break;
		case KeyCode.W: set_camera(0, CameraTypeEnum.CAMERA_AERIAL, true); break;
		case KeyCode.E: set_camera(0, CameraTypeEnum.CAMERA_OVERHEAD, true); break;
		case KeyCode.R: set_camera(0, CameraTypeEnum.CAMERA_REAR_CHASE, true); break;
		case KeyCode.T: set_camera(0, CameraTypeEnum.CAMERA_NEAR_CHASE, true); break;
		case KeyCode.Y: set_camera(0, CameraTypeEnum.CAMERA_HOOD, true); break;				
		case KeyCode.F12: PhysDLL.CameraToggleBlimpCameraRelativeToCar(0); break;
		}
	}

	//
	// PUBLIC INTERFACE
	//	
	public void NotifyKeyEvent(int viewport_idx, int default_focus_car)
	{
		bool deluxe = PlatformProxy.platformFeatures.GetCommandLineParams().ShouldEnableDeluxeSpectatorControls();
		if (deluxe)		// must query platform when we get here, it's too early before for anything (obviously)
		{
            handle_kiosk_observer_keys();
		}
	}			
	/// <summary>
	/// Walks each viewport in the packet, which must not list more viewports than were created. Car
	/// stats, change callbacks and blimp movement run for every viewport, before the override and
	/// missing-camera checks skip the transform copy. The focus callback receives the car first and
	/// the viewport second.
	/// </summary>
	public void Update(PhysType.LPhysicsPacket p, Action<int, CamTypeProperties> on_camtype_change, Action<int, int> on_focuscar_change)
	{
		RaceCameraPackage rcp = MonoSingleton<RaceCameraPackage>.Instance;
		for (int i = 0; i < p.viewport.Length; i++)
		{
			PhysType.LViewportInfo vp = p.viewport[i];
			Viewport v = m_viewports[i];
			PhysDLL.LMPhysicsGetCarStats(v.focus_car_lstats, vp.focus_car);						
			if (v.camera_properties.IsEqual(vp.camera_flags) == false)
			{
				v.camera_properties.Set(vp.camera_flags);
				on_camtype_change(i, v.camera_properties);
                reset_temporal_image_effects(i);
            }
			if (vp.focus_car != v.current_focus_car)
			{
				v.current_focus_car = vp.focus_car;
				on_focuscar_change(v.current_focus_car, i);
			}
			if (v.camera_properties.ShouldEnableBlimpControls())
			{
				m_blimp_cam.MoveBlimpCamera();
			}
						
			if (rcp.IsUsingOverride(i))
				continue;
			Camera c = rcp.GetCamera(i);
			if (c == null)
				continue;
			Transform t = c.transform;
			PhysType.LCamera lc = vp.camera;
			// The packet's field of view is in radians; in the editor, an OverrideFOV above 10
			// degrees replaces it.
			c.fieldOfView = DORNEMEXMath.RadToDegree(lc.fov);
            if (Policy.IsEditor())
    			if (DORNEMEXProviderManager.GetGlobal().OverrideFOV > 10.0f)
	    			c.fieldOfView = DORNEMEXProviderManager.GetGlobal().OverrideFOV;		                
			t.position = lc.pos.Convert();	

			Quaternion q = Quaternion.identity;
			q.SetLookRotation(lc.forward.Convert(), lc.up.Convert());
			t.rotation = q;

			// Each race camera is expected to carry a Rigidbody; its velocity mirrors the physics
			// camera's, and its spin is zeroed.
			Rigidbody rb = c.GetComponent<Rigidbody>();
			rb.velocity = lc.v.Convert();
			rb.angularVelocity = Vector3.zero;
			
			// An orbiter edge resets temporal image effects in the same way a camera-type change
			// does.
			if (v.orbiter.Update(t, v.current_focus_car, v.focus_car_lstats, v.camera_properties) == ChaseCamOrbiter.UpdateResult.EdgeDetected)			
                reset_temporal_image_effects(i);
            if (v.camera_properties.UseCameraSlammerEffect())
				rcp.ApplySlamEffectToTransform(i);

		}
	}
	/// <summary>
	/// True when the current mode, replay or live, offers more than one legal camera.
	/// </summary>
	public bool CanCycleView()
	{
		bool is_replay =  DORNEMEXReplayController.GetGlobal().IsPlaybackMode();
		return get_legal_cameras(is_replay).Count > 1;
	}
	public void SetFocusCar(int viewport, int car_idx) { set_focus_car(viewport, car_idx); }
	public void AdvanceCameraType(int viewport, int delta) { next_camera(viewport, delta); }
	/// <summary>
	/// Clears the forced state. ReturnToPlayerCamera restores the saved preference only outside
	/// replay playback, ReturnToPreviousCamera restores the stashed camera, and any other type
	/// leaves the forced camera in place. Both go through set_camera_type, so no preference is
	/// recaptured.
	/// </summary>
	public void UnforceCamera(int viewport, DORNEMEXGameMaster.UnforceType t)
	{
		Viewport v = m_viewports[viewport];
		v.is_camera_forced = false;
		if (t == DORNEMEXGameMaster.UnforceType.ReturnToPlayerCamera && !DORNEMEXReplayController.GetGlobal().IsPlaybackMode())
		{
			set_camera_type(viewport, v.user_preferred_racing_camera_type);		// in replay we always want to leave the camera view									
		}
		if (t == DORNEMEXGameMaster.UnforceType.ReturnToPreviousCamera)
			set_camera_type(viewport, v.previous_camtype_before_forcing);
	}
	/// <summary>
	/// CAMERA_OVERRIDE is never stashed, so forcing while the override camera is active keeps the
	/// earlier stash.
	/// </summary>
	public void ForceCamera(int viewport, CameraTypeEnum c)
	{
		Viewport v = m_viewports[viewport];
		v.is_camera_forced = true;
		//
		// stash the camera we had right before the original forcing.  That's our real-real previous camera, 
		// not some subsequently forced camera
		//
		if (v.requested_camera_type != CameraTypeEnum.CAMERA_OVERRIDE)
			v.previous_camtype_before_forcing = v.requested_camera_type;
		set_camera_type(viewport, c);
	}
	public void UnforceAllCameras(DORNEMEXGameMaster.UnforceType t) 
	{ 
		for (int i = 0; i < m_viewports.Length; i ++)
		{
			UnforceCamera(i, t);
		}
	}
	public void ForceAllCameras(CameraTypeEnum c) 
	{ 
		for (int i = 0; i < m_viewports.Length; i ++)
		{
			ForceCamera(i, c);
		}
	}
	public int GetCurrentViewportCount()
	{
		VIEW_MODE mode = MonoSingleton<RaceCameraPackage>.Instance.GetMode();						
		// In single view mode only viewport 0 counts, even when more were created.
		return mode == VIEW_MODE.SINGLE ? 1 : m_viewports.Length;
	}
	/// <summary>
	/// Checks the focus cars reported by the physics side across every created viewport, including
	/// ones hidden in single view mode.
	/// </summary>
	public bool IsFocusCar(int car_idx)
	{		
		for (int i = 0; i < m_viewports.Length; i ++)
		{
			if (m_viewports[i].current_focus_car == car_idx)
				return true;
		}
		return false;
	}
	public LCarStats GetFocusCarStats(int viewport)
	{
		return m_viewports[viewport].focus_car_lstats;
	}
	public int GetFocusCar(int viewport)
	{
		return m_viewports[viewport].current_focus_car;
	}
	public void AdvanceFocusCar(int viewport, int delta)
	{
		advance_focus_car(viewport, delta);
	}
	public CamTypeProperties GetCameraProperties(int viewport)
	{
		return m_viewports[viewport].camera_properties;
	}
	public int GetMaxViewports()
	{
		return m_viewports.Length;
	}
	public PhysType.CameraTypeEnum GetUserPreferredCameraType(int viewport) 
	{ 
		return m_viewports[viewport].user_preferred_racing_camera_type; 
	}
}
