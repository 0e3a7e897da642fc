using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using DORNEMEX.Globals;
using DORNEMEX.Types;

using RaceCameras;

namespace Overlay
{
	/// <summary>
	/// Tracks one VisualXtionInfo per IVisual and ticks all of them from Update; callers poll
	/// IsCompletelyVis and IsAnythingTransitioningOff to wait on queued visibility commands.
	/// </summary>
	public class VisualManager : IVisualManager
	{
		// VisualXtionInfo: maintains state about visual transitions.
		class VisualXtionInfo
		{
			public const Vis DefaultVisibilityState = Vis.Off ;

			private IVisual m_vis ;
			
			private IEnumerator m_xtion ;

			// the actual state.
			private Vis m_state ;
			private TransitionType m_tt ;

			// the desired state.
			private Vis m_desired_state ;
			private TransitionType m_desired_tt ;
			

			public VisualXtionInfo( IVisual visual )
			{
				m_vis = visual ;
						
				m_xtion = null ;
				
				m_state = DefaultVisibilityState ;
				m_tt = TransitionType.Instant ;
				
				m_desired_state = m_state ;
				m_desired_tt = m_tt ;
			}
			
			public void Update()
			{
				// scan state to look for changes, enforce transitions to start iff the target state changes (from false to true)
				// ... otherwise, let the transition tick over until it's done.

				// for now, ignore TransitionType when comparing (invalidates transition) -- but only if this
				// visual has not changed to the Vis.Off state.

				bool target_changed = false ;
				// A change of TransitionType alone restarts the transition only when the new type
				// is Instant; an Animated request with an unchanged state is recorded but lets the
				// running transition keep ticking.
				if ( m_state != m_desired_state || (m_desired_tt != m_tt))
				{
					// Restarting on Instant lets a snap-to-state interrupt an in-flight animation,
					// such as forcing an animated fade-out to finish at once.
					target_changed = (m_state != m_desired_state) || (m_desired_tt == TransitionType.Instant) ;
					
					m_state = m_desired_state ;
					m_tt = m_desired_tt ;
				}
				
				if (target_changed)
				{
					// re-do the visual and reset the transition state
					m_xtion = new DORNEMEX.Utility.Coroutines.NestedCoroutineIterator( m_vis.StartTransition( m_state, m_tt ) ) ;
				}
				else if (m_xtion != null)
				{
					// When MoveNext returns false the coroutine is finished; clearing m_xtion
					// marks the visual as settled in m_state.
					if (! m_xtion.MoveNext() )
					{
						m_xtion = null ;
					}
				}
			}
			
			/// <summary>
			/// Only records the request; nothing changes on screen until the next Update compares
			/// desired and actual state.
			/// </summary>
			public void SetVisibility( Vis v, TransitionType tt )
			{
				m_desired_state = v ;
				m_desired_tt = tt ;
			}
			
			public bool IsActivelyTransitioningOff()
			{
				// True from the tick an Off transition is created until the tick its coroutine
				// finishes, including the first tick before it has been advanced.
				return (m_state == Vis.Off && m_xtion != null) ;
			}
			
			public bool IsCompletelyVis( Vis v )
			{
				// Both conditions are needed: a visual already in state v but still animating does
				// not count as completely in v.
				return ( v == m_state && m_xtion == null ) ;
			}
		};

		Dictionary<IVisual, VisualXtionInfo> m_dict ;

		bool m_is_anything_transitioning_off ;

		public VisualManager()
		{
			m_dict = new Dictionary<IVisual, VisualXtionInfo>() ;
		}

		VisualXtionInfo get_xi( IVisual v )
		{
			VisualXtionInfo xi ;
			// Any visual asked about or set is registered on first use and never removed, so it is
			// ticked by every later Update.
			if ( !m_dict.TryGetValue( v, out xi ) )
			{
				xi  = new VisualXtionInfo( v ) ;
				m_dict.Add( v, xi ) ;
			}
			
			return xi ;
		}

		void set_visibility( IVisual v, Vis vis, TransitionType tt ) 
		{
			if ( tt == TransitionType.Animated )
			{
				if ( vis == Vis.Off )
				{
					// Set at once so a caller asking IsAnythingTransitioningOff right after an
					// animated hide sees true before the next Update; Update then recomputes the
					// flag from the actual transitions.
					m_is_anything_transitioning_off = true ;
				}
			}

			get_xi( v ).SetVisibility( vis, tt ) ;
		}

		bool is_completely_vis( IVisual v, Vis vis )
		{
			return get_xi( v ).IsCompletelyVis( vis ) ;
		}

		// IVisualManager implementation:
		void IVisualManager.SetVisibility( IVisual ve, Vis v, TransitionType tt ) 
		{
			set_visibility( ve, v, tt ) ;
		}

		void IVisualManager.SetVisibility( IEnumerator<IVisual> ve, Vis v, TransitionType tt ) 
		{
			while ( ve.MoveNext() )
			{
				set_visibility( ve.Current, v, tt ) ;
			}
		}

		/// <summary>
		/// Returns true for an empty sequence. Stops at the first visual not in the state, so later
		/// visuals are not registered by this call.
		/// </summary>
		bool IVisualManager.IsCompletelyVis( IEnumerator<IVisual> v, Vis vis )
		{
			while ( v.MoveNext() )
			{
				if ( !is_completely_vis( v.Current, vis ) )
					return false ;
			}
			
			return true ;
		}

		// called by the quark.
		public void Update()
		{
			// scan these states to exec, jump to terminal state if completed.
			bool is_anything_transitioning_off_act = false ;
			
			foreach ( VisualXtionInfo xi in m_dict.Values )
			{
				xi.Update() ;
				
				if ( xi.IsActivelyTransitioningOff() )
				{
					is_anything_transitioning_off_act = true ;
				}
			}
				
			// Overwrites any flag set by set_visibility since the last tick with what the
			// transitions really show.
			m_is_anything_transitioning_off = is_anything_transitioning_off_act ;
		}

		// used to wait on queued up commands.
		bool IVisualManager.IsAnythingTransitioningOff()
		{ 
			return m_is_anything_transitioning_off ;
		}
			
	} ;

	/// <summary>
	/// Polls every controller each Tick and feeds the matching menu Messages to the current
	/// overlay, which returns the overlay to use next.
	/// </summary>
	class OverlayRunner
	{
		class InputMap
		{
			public Func<DORNEMEX.Input.IPlayerControls, bool> test_func;
			public Message key ;

			public InputMap( Func<DORNEMEX.Input.IPlayerControls, bool> f, Message k )
			{
				test_func = f ;
				key = k ;
			}
		};

		List<InputMap> m_input ;

		IOverlay m_cur ;

		int m_num_controllers ;

		public OverlayRunner( int num_players )
		{
			// At least one controller is always polled, even when num_players is zero or negative.
			m_num_controllers = DORNEMEXMath.iMax( 1, num_players );
			m_cur = null ;

			// Order matters: get_msg_for_player returns the first matching entry, so earlier
			// entries take priority when several buttons are hit in the same frame.
			m_input = new List<InputMap>(32) ;
			m_input.Add( make_button_map( Message.PrimarySelect, DORNEMEX.Input.GameDigitalControlType.UI_ACCEPT ) ) ;
			m_input.Add( make_button_map( Message.SecondarySelect, DORNEMEX.Input.GameDigitalControlType.UI_ALT_1 ) ) ;
			m_input.Add( make_button_map( Message.TertiarySelect, DORNEMEX.Input.GameDigitalControlType.UI_ALT_2 ) ) ;
			m_input.Add( make_button_map( Message.Cancel, DORNEMEX.Input.GameDigitalControlType.UI_CANCEL ) ) ;
			m_input.Add( make_button_map( Message.Start, DORNEMEX.Input.GameDigitalControlType.PAUSE ) ) ;
			m_input.Add( make_button_map( Message.Back, DORNEMEX.Input.GameDigitalControlType.UI_SELECT ) ) ;
			m_input.Add( make_button_map( Message.LeftShoulder, DORNEMEX.Input.GameDigitalControlType.UI_PREV_PAGE ) ) ;
			m_input.Add( make_button_map( Message.RightShoulder, DORNEMEX.Input.GameDigitalControlType.UI_NEXT_PAGE ) ) ;
			
			m_input.Add( make_button_map( Message.Up, DORNEMEX.Input.GameDigitalControlType.UI_DIGITAL_UP ) ) ;
			m_input.Add( make_button_map( Message.Down, DORNEMEX.Input.GameDigitalControlType.UI_DIGITAL_DOWN) ) ;
			m_input.Add( make_button_map( Message.Left, DORNEMEX.Input.GameDigitalControlType.UI_DIGITAL_LEFT ) ) ;
			m_input.Add( make_button_map( Message.Right, DORNEMEX.Input.GameDigitalControlType.UI_DIGITAL_RIGHT ) ) ;

			m_input.Add( make_button_map( Message.AnalogUp, DORNEMEX.Input.GameDigitalControlType.UI_ANALOG_UP ) ) ;
			m_input.Add( make_button_map( Message.AnalogDown, DORNEMEX.Input.GameDigitalControlType.UI_ANALOG_DOWN ) ) ;
			m_input.Add( make_button_map( Message.AnalogLeft, DORNEMEX.Input.GameDigitalControlType.UI_ANALOG_LEFT ) ) ;
			m_input.Add( make_button_map( Message.AnalogRight, DORNEMEX.Input.GameDigitalControlType.UI_ANALOG_RIGHT ) ) ;
			m_input.Add( make_button_map( Message.RaceInfo, DORNEMEX.Input.GameDigitalControlType.RACE_INFO ) ) ;
			m_input.Add( make_button_map( Message.CarInfo, DORNEMEX.Input.GameDigitalControlType.CAR_INFO ) ) ;
			m_input.Add( make_button_map( Message.ChangeView, DORNEMEX.Input.GameDigitalControlType.CHANGE_VIEW ) ) ;
			m_input.Add( make_button_map( Message.ToggleMirror, DORNEMEX.Input.GameDigitalControlType.TOGGLE_MIRROR ) ) ;
			m_input.Add( make_button_map( Message.ReplayChangeView, DORNEMEX.Input.GameDigitalControlType.REPLAY_CHANGE_VIEW ) );
			m_input.Add( make_button_map( Message.ReplayToggleUI, DORNEMEX.Input.GameDigitalControlType.REPLAY_TOGGLE_OVERLAYS ) );
			m_input.Add( make_button_map( Message.ReplayToggleMusic, DORNEMEX.Input.GameDigitalControlType.REPLAY_TOGGLE_MUSIC ) );
		}

		static Func<DORNEMEX.Input.IPlayerControls, bool> is_button_hit( DORNEMEX.Input.GameDigitalControlType c )
		{
			// Captures c per call, so each map tests its own control type.
			return (DORNEMEX.Input.IPlayerControls pc) => { return pc.ButtonHit( c ) ; } ;
		}
		static InputMap make_button_map( Message k,  DORNEMEX.Input.GameDigitalControlType jb )
		{
			return new InputMap( is_button_hit( jb ), k ) ;
		}

		Message get_msg_for_player( int player_idx )
		{
			DORNEMEX.Input.IPlayerControls player_controls = DORNEMEX.InputSys.Global().GetPlayerControls( player_idx ) ;

			for ( int i = 0; i < m_input.Count; ++i )
			{
				var key_map = m_input[i] ;
				
				if ( key_map.test_func( player_controls ) )
				{
					return key_map.key ;
				}
			}

			return Message.None ;
		}

		public void SetOverlay( IOverlay o )
		{
			m_cur = o ;
		}
		
		public void Tick()
		{
			if ( m_cur == null )
				return ;
			
			bool something_actually_happened = false ;
			
			// Every pressed button of every polled player is delivered in one Tick, each to the
			// overlay returned by the previous Update.
			for ( int player_idx = 0; player_idx < m_num_controllers; ++player_idx )
			{
				DORNEMEX.Input.IPlayerControls player_controls = DORNEMEX.InputSys.Global().GetPlayerControls( player_idx ) ;

				for ( int i = 0; i < m_input.Count; ++i )
				{
					var key_map = m_input[i] ;

					if ( key_map.test_func( player_controls ) )
					{
						OverlayMessage m = OverlayMessage.MakeControlMessage( key_map.key, player_idx ) ;

						// The overlay may replace itself; if Update returns null the next call in
						// this loop would fail.
						m_cur = m_cur.Update( m ) ;
				
						something_actually_happened = true ;

						// Stops scanning this player's buttons when the message is not a control
						// message; other players are still polled.
						if ( !m.IsControlMessage() )
							break;
					}
				}
			}

			// Overlays always get one Update per Tick; the None message drives idle logic when no
			// button was hit.
			if ( !something_actually_happened )
			{
				m_cur = m_cur.Update( OverlayMessage.None ) ;
			}
		}
	};


	public class OverlayHelper
	{
		public static Action LeaveContestHandler ;
		
		public static bool IsSplitscreen() 
		{
			return (CarList.GetGlobal().CountPlayers() > 1) ;
		}

		public static void EnterSplitscreenMode()
		{
			// The camera mode is only switched when more than one player is in the car list;
			// single-player sessions are left untouched.
			if ( !IsSplitscreen() )
				return ;
			
			var race_camera_host = RaceCameraPackage.Instance ;
			race_camera_host.SetMode( VIEW_MODE.SPLIT );
		}

		public static void LeaveSplitscreenMode()
		{
			if ( !IsSplitscreen() ) 
				return ;
			
			var race_camera_host = RaceCameraPackage.Instance ;
			race_camera_host.SetMode( VIEW_MODE.SINGLE );
		}

		public static bool IsMultiplayer()
		{
			return DORNEMEXOptionsHub.IsMultiplayer();
		}

		public static bool SkipPointlessQualifyStages()
		{
			// Advances past qualifying stages that have no player, marking each complete. Returns
			// true if qualifying finished while skipping, false once a stage with a player is
			// reached; may loop several stages in one call.
			while ( !PhysDLL.QMIsAnyPlayerParticipatingInCurrentStage() )
			{
				PhysDLL.QMNotifyQualifyStageIsComplete( false ) ;
				PhysType.QMAdvanceResult r = PhysDLL.QMAdvance() ;

				// bail.
				if ( r == PhysType.QMAdvanceResult.IS_COMPLETE )
				{
					return true ;
				}
			}

			return false ;
		}

		/// <summary>
		/// Builds the lose-progress confirm overlay. The presenter mode is set and the warning
		/// sound played at build time, not when the dialog appears. Only focus_player's input is
		/// acted on.
		/// </summary>
		public static IOverlay MakeLoseprogressDialogWithIdle( IVisualLibrary vl, IOverlay cancel_to, IOverlay affirm_to, 
			DORNEMEXCautionConfirmPresenter.Mode mode, UpdateFunc idle_f, int focus_player )
		{
			string layout = "LoseProgressConfirmWindow" ;

			// Used to set the next text inside the prompt
			var loseprogress_presenter = GetComponentFromVisualPackage<DORNEMEXCautionConfirmPresenter>( vl[layout] );
			loseprogress_presenter.SetMode( mode );
			
			OverlayHelper.PlaySound( UISound.Warning );
			
			// Confirm lose progress dialog
			return new GenericOverlay( vl[layout], (OverlayMessage m) =>
			{
				m = OverlayMessage.FilterForPlayer( m, focus_player );
				
				if ( m.msg == Message.PrimarySelect )
				{
					OverlayHelper.PlaySound( UISound.Action );
					
					// Practice payout is cancelled only when career progress exists and the mode
					// is TrackSim or RestartEvent.
					if ( mode == DORNEMEXCautionConfirmPresenter.Mode.TrackSim || 
						mode == DORNEMEXCautionConfirmPresenter.Mode.RestartEvent )
					{
						ICareerStatus cs = DORNEMEXGameMaster.GetGlobal().GetCareerStatus() ;
                        
						if ( cs.HasCareerProgress() )
						{
							// this lets the career know we're about to mess up our practice stat build up.
							cs.CancelPracticePayout();
						}
					}
					
					if ( mode == DORNEMEXCautionConfirmPresenter.Mode.QualifySimResults ||
						mode == DORNEMEXCautionConfirmPresenter.Mode.QualifyDNFResults )
					{
						// In QualifySim mode, we've created the notion that qualification can continue
						// qualification much the same as in Play mode. Calling NotifyContestOver() right here
						// will allow all the cleanup/game state code to run that runs when NotifyContestOver is
						// called from PhysicsCommandMachine::SetupUserCommandControl() where this function is normally called.
						DORNEMEXGameMaster.GetGlobal().NotifyContestOver( false ) ; 
					}
					
					return affirm_to ;
				}
				else if ( cancel_to != null && m.msg == Message.Cancel )
				{
					OverlayHelper.PlaySound( UISound.Back );
					return cancel_to ;
				}
				else if ( idle_f != null && m.msg == Message.None )
				{
					return idle_f( m ) ;
				}

				// Returning null keeps this dialog as the current overlay.
				return null ;
			} ) ;
		}

		public static IOverlay MakeLoseprogressDialog( IVisualLibrary vl, IOverlay cancel_to, IOverlay affirm_to, 
			DORNEMEXCautionConfirmPresenter.Mode mode, int focus_player ) 
		{
			return MakeLoseprogressDialogWithIdle( vl, cancel_to, affirm_to, mode, null, focus_player ) ;
		}
		
		public static IOverlay MakeLeaveTrackDialog( IVisualLibrary vl, IOverlay cancel_to, IOverlay affirm_to, 
			Action affirm_extra_actions, int focus_player )
		{
			String layout = "LeaveTrackConfirm";

			// Used to set the text inside the prompt
			GetComponentFromVisualPackage<DORNEMEXCautionConfirmPresenter>( vl[layout] ).SetMode( DORNEMEXCautionConfirmPresenter.Mode.LeaveTrack );

			// Declared before the lambda so the fade can go from this same overlay; it is assigned
			// before any message can reach the lambda.
			IOverlay this_ov = null ;
			
			this_ov = new GenericOverlay( vl[layout], (OverlayMessage m) =>
				{
					m = OverlayMessage.FilterForPlayer( m, focus_player );
					if  ( m.msg == Message.PrimarySelect )
					{
						OverlayHelper.PlaySound( UISound.Action );

						// Extra actions run before the fade starts, while this dialog is still
						// shown.
						if ( affirm_extra_actions != null )  
							affirm_extra_actions() ;

						return new FadeTransitionOverlay( this_ov, null, affirm_to, vl["fade"] ) ;
					}
					else if ( m.msg == Message.Cancel )
					{
						OverlayHelper.PlaySound( UISound.Back );
						return cancel_to ;
					}
				
					return null ;
				} ) ;

			return this_ov ;
		}

		// Used in the Garage UI via 'Setup' button
		public static IOverlay MakeDrivingAidsOverlay( IVisualLibrary vl, IOverlay cancel_to, int focus_player )
		{
			// Handles the header and settings list inside the H_DrivingAids_Group game object
			var msg_handler = GetComponentFromVisualPackage<VSDrivingAids>( vl["DrivingAids"] ) ;
			
			// Driving Aids dialog
			return new GenericOverlay( vl["DrivingAids"], (OverlayMessage in_om ) =>
				{
					// Cancel is accepted from any player, since this handler does not filter by
					// focus_player; every other message is passed on to the driving aids list.
					if ( in_om.msg == Message.Cancel )
					{
						return cancel_to ;
					}
				
					msg_handler.NotifyOverlayMessage( in_om ) ;
					return null ;
				} ) ;
		}

		/// <summary>
		/// Never finishes: after leaving, it yields forever so the fade holds rather than moving on
		/// to the target overlay.
		/// </summary>
		static IEnumerator leave_contest_action() 
		{
			LeaveContest() ;

			// post process.
			while ( true )
				yield return null ;
		}

		// leaves the contest to guarantee that paused objects, like antigravity and decals, are given the go-ahead
		// to be un-paused before we bail.
		public static IOverlay MakeLeaveContestFadeout( IVisualLibrary vl, IOverlay from )
		{
			// from is used as both source and target because the leave handler takes over; the
			// endless action means the fade never returns to it.
			return new FadeTransitionOverlay( from, leave_contest_action(), from, vl["fade"] ) ;
		}

		public static IOverlay MakeGarageSetupConfirmDialog( IVisualLibrary vl, IOverlay next_screen, 
			bool should_apply_setup, int focus_player )
		{
			string layout = "GarageSetupConfirm" ;
			
			var garage = GetComponentFromVisualPackage<VSGarage>( vl["Garage"] ) ;
			
			// Garage setup confirm dialog
			return new GenericOverlay( vl[layout], (OverlayMessage in_om) =>
			{
				in_om = OverlayMessage.FilterForPlayer( in_om, focus_player );
				IOverlay result = null ;
				
				if ( in_om.msg == Message.PrimarySelect )
				{
					// Save Garage Setup
					garage.SaveGarageSetup();
					
					OverlayHelper.PlaySound( UISound.Action ) ;
					
					result = next_screen ;
				}
				
				// Cancel skips saving but still goes to next_screen, so the setup may still be
				// applied to physics below.
				if ( in_om.msg == Message.Cancel )
				{
					OverlayHelper.PlaySound( UISound.Back );
					result = next_screen;
				}
				
				// Applies to physics after both confirm and cancel when should_apply_setup is set.
				if ( result != null && should_apply_setup )
				{
					garage.ApplyGarageSetupToPhysics() ; 
				}
				
				return result;
			} ) ;
		}


		public static void ReloadAiSkill( int rating )
		{
			DORNEMEXGameMaster.GetGlobal().ReloadAiSkill( rating ) ;
		}

		public static bool IsChaseMode()
		{
			return DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().HasSeasonStandings()
				&& DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().IsPlayerInChase() ;
		}

		static IEnumerator reset_practice_times_cort( IVisualLibrary vl )
		{
			// ugly, but this is how the existing code worked, so it's what we'll do
			// first clear practice times, then if the player has new practice times to flush to the persistent data,
			// we'll cache 'em up and do so in TellPracticePostraceToCache. These functions are explicit and trigger retrieving different
			// pointers so we need to use 'em in the different parts of the flow.
			TellPracticePostraceToClearLaptimes( vl ) ;
			yield break ;
		}

		// often, we're restarting the same race mode. If there's no new race mode (MO which we use here temp with a defined int to represent this):
		// 1) don't send a new race mode command, as this would have created a accidental clear on annothinger.
		// 2) don't cache any new laptimes, as we haven't done any new things here.
		public static IEnumerator RestartNewRaceModeAction( PhysType.RaceMode rm, RestartType frt, 
			TimeOfDayToggle.EventTimeSlot time_slot )
		{
			// OLD COMMENT:
			// Set this for each and every restart, because qualifying and races restart from different qualify and race starts, 
			// we still need to count these as new replays. We've run through enough cases to know that this matches with when
			// team principal's discussion begin at each of these starts.

			// Am even more comfortable with this being here now that I see this notification being closer to where it technically should go, 
			// after physicsRestart
			
			DORNEMEXGameMaster.GetGlobal().NotifyAboutToRestartRaceMode();
			
			// RM_INVALID means the race mode is not changing: no race mode command is sent and no
			// physics restart or time of day reload happens, but the camera and raceday updates
			// below still run.
			if ( rm != PhysType.RaceMode.RM_INVALID )
			{
				if ( frt == RestartType.EntireWeekend )
				{
					// reset stories when the entire session (practice, quali, race) is being restarted
					if ( BaseSingleton<RaceStoryManager>.isInstantiated )
					{
						BaseSingleton<RaceStoryManager>.Instance.Reset() ;
					}
				}
	
				// Only a full weekend restart reloads AI skill and drops the last submitted
				// standings result.
				if (frt == RestartType.EntireWeekend)
				{
					// Change the AI skill based on the current track rating instead of the default 
					ReloadAiSkill( DORNEMEXOptionsHub.GetGlobal().GetTrackRatingController().GetEffectiveRating() );
					
					// erase the current standings results since the setup changes
					var ss = GSProxy.gameState.GetStandingsResultsHandler();
					if ( ss != null )
					{
						// This would definately be safer if it occurred in StandingsResultsHandler
						ss.RemoveLastSubmittedRaceResults( DORNEMEXOptionsHub.GetGlobal().GetEventInfo() ) ;
					}
				}
				
				TimeOfDayToggle tod = TimeOfDayToggle.GetGlobal() ;
				if ( tod != null )
				{
					// Preloading is spread over frames, one step per yield, before Initialize is
					// called.
					if ( tod.InitRequiresPreload( time_slot ) )
					{
						var _preload = tod.Preload( time_slot ) ;
						while( _preload.MoveNext() )
						{
							yield return null ;
						}
					}
					
					tod.Initialize( time_slot) ;
				}
				
				// EntireWeekend gets a COMPLETE physics restart; NormalEvent and ToRaceday only
				// restart providers.
				PhysType.PhysicsRestartType restart_type = ( frt == RestartType.EntireWeekend ? PhysType.PhysicsRestartType.COMPLETE : PhysType.PhysicsRestartType.ONLY_PROVIDERS )  ;

				// we have to Unpause prior to the restart due to a known bug: unpausing apparently doesn't
				// clear the paused states for simp things; we found that it miss clearing the paused state on APEs 
				// when we rejoined the contest after having left (even via the walk away cam).
				DORNEMEXPauseController.GetGlobal().Unpause() ;
				
				PhysDLL.PhysicsRestartNewRaceMode( rm, restart_type ) ;
				
				// About to restart (must be after the physicsRestartNewRaceMode because car positions may not be set correctly still)
				DORNEMEXGameMaster.GetGlobal().NotifyNewRaceMode( rm );
			}

			// Both ToRaceday and EntireWeekend count as raceday, so they leave split screen and
			// force the pit box camera.
			bool is_raceday = ( frt != RestartType.NormalEvent ) ;
			if (is_raceday)
			{
				// On entrance to raceday, don't let the player be in a split camera
				LeaveSplitscreenMode();
				DORNEMEXGameMaster.GetGlobal().ForceAllCameras( PhysType.CameraTypeEnum.CAMERA_PITBOX ) ;
			}
			else
			{
				DORNEMEXGameMaster.GetGlobal().UnforceAllCameras( DORNEMEXGameMaster.UnforceType.ReturnToPlayerCamera );
			}
			
			// This SHOULD be safe to do now because TransitionRaceFlow() in C++ runs inside of the PhysicsRestartNewRaceMode() call above.
			PhysDLL.PhysicsSetRaceday( is_raceday );
		}

		// Happens after a race to prepare the transition scene before showing the PostRace or PostQualify overlays. 
		public static IEnumerator SetupVictorySequenceAndRestartNewRaceMode( IVisualLibrary vl, PhysType.RaceMode rm, RestartType rt, 
			TimeOfDayToggle.EventTimeSlot time_slot )
		{
			// We need to request the appropriate race type to be visible on the transition overlay.
			
			var o_sub = RestartNewRaceModeAction( rm, rt, time_slot ) ;
			// The restart runs to completion before the trophy is set up.
			while ( o_sub.MoveNext() )
				yield return null ;
			
			// For trophy ceremony, do extra setup before displaying PostRace overlay
			// Get the VSTrophy component (on the TransitionOverlay postrace) and find the team appropriate for the 
			// final winner and setup the car and trophy for the current team
			// a naming prefix like 'frontend' is bad because the trophy sequence really is a mix of cutscene 
			// and frontend that must work together.
			var trophy = GetComponentFromVisualPackage<VSTrophy>( vl["RacePostRace_TrophyTransitionOn"] ) ; 
			
			var o_trophy = trophy.SetUpVictorySequence() ;
			while ( o_trophy.MoveNext() ) 
				yield return null ;
		}

		static IEnumerator wait_for_car_to_settle()
		{
			yield return new WaitForSeconds( 0.65f ) ;
		}

		/// <summary>
		/// Each action is yielded whole for the runner to execute in turn; null entries are
		/// skipped, so optional steps may be passed as null.
		/// </summary>
		static IEnumerator do_many_things( params IEnumerator[] acts )
		{
			foreach ( var a in acts )
			{
				if ( a != null )
					yield return a ;
			}
		}

		// used to restart an event, etc.
		public static IOverlay MakeFadeRestartOverlayWithCustomAction( IOverlayLibrary l, IVisualLibrary vl, 
			string from_overlay, string to_overlay, PhysType.RaceMode rm, TimeOfDayToggle.EventTimeSlot time_slot, 
			RestartType rt, IEnumerator act )
		{
			// Order: restart first, then the custom action, then, only for ToRaceday, a 0.65
			// second wait for the car to settle.
			var actions = new IEnumerator[] { RestartNewRaceModeAction( rm, rt, time_slot ), 
				act, 
				rt == RestartType.ToRaceday ? wait_for_car_to_settle() : null } ;

			var task = do_many_things( actions ) ;

			return new FadeTransitionOverlay( l[from_overlay], task, l[to_overlay], vl["fade"] ) ;
		}

		// used to restart an event, etc.
		public static IOverlay MakeFadeRestartOverlay( IOverlayLibrary l, IVisualLibrary vl, 
			string from_overlay, string to_overlay, PhysType.RaceMode rm, TimeOfDayToggle.EventTimeSlot time_slot, RestartType rt )
		{
			// Only a full weekend restart clears practice lap times.
			return MakeFadeRestartOverlayWithCustomAction( l, vl, from_overlay, to_overlay, rm, time_slot, rt,
				rt == RestartType.EntireWeekend ? reset_practice_times_cort( vl ) : null ) ;
		}
		
		public static string GetPlayerPostRaceOverlay( PhysType.RaceMode rm )
		{
			// Qualifying always uses the qualify subscreen; races use the post-race subscreen only
			// in split screen. Other cases take the name from OverlayPolicy.
			if ( rm == PhysType.RaceMode.RM_QUALIFY )
			{
				return "SubScreenPostQualify" ;				
			}
			else if ( rm == PhysType.RaceMode.RM_RACE
				&& IsSplitscreen() )
			{
				return "SubScreenPostRace" ;
			}

			return OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName( rm ) ;
		}
		
		/** 
		* Returns the overlay name for a cut scene.
		* Expects: CutSceneType constant.
		* Returned: String of the overlay name.
		*/
		public static string GetCutSceneOverlay( CutSceneOverlay.CutSceneType cs ) 
		{
			switch( cs ) 
			{ 
				case CutSceneOverlay.CutSceneType.LANDING:
				{
					return "LandingCutScene" ;
				}
				case CutSceneOverlay.CutSceneType.RACE_INTRO:
				{
					return "RaceIntroCutScene" ;
				}
				// Unknown cut scene types give an empty name.
				default:
					return string.Empty;
			}
		}

		// Convenience..mostly for childObjectToActivationTypeManager
		public static T[] GetAllComponentsFromVisualHierarchy<T>( IVisual v )
		{
			VisualComponent vc = v as VisualComponent ;
			if ( vc != null )
			{
				T[] c = vc.GetComponentsInChildren<T>( true ) ;
				return c ;
			}
			
			// Visuals that are not VisualComponents give an empty array, never null.
			return new T[0] ;
		}

		public static T GetComponentFromVisuals<T>( IEnumerator<IVisual> e ) where T : Component
		{
			// for each view in the layout list (of which we should only have 1 but just have not told this
			// part of the system so)
			while ( e.MoveNext() )
			{
				VisualComponent vc = e.Current as VisualComponent ;
				if ( vc == null )
					continue ;
				
				T t = vc.gameObject.GetComponent<T>() ;
				if ( t!= null )
				{
					// return the first one we found.
					return t ;
				}
			
			}
			
			// Returns null when no visual has the component; callers above use the result without
			// checking.
			return (T)((Component)null) ;
		}

		public static T GetComponentFromVisualPackage<T>( IVisualPackage l ) where T : Component
		{
			return GetComponentFromVisuals<T>( l.GetVisuals().GetEnumerator() ) ;
		}
		
		public static T GetComponentFromOverlay<T>( IOverlay l ) where T : Component
		{
			return GetComponentFromVisuals<T>( l.GetVisuals() ) ;
		}

		public static void TellPracticePostraceToClearLaptimes( IVisualLibrary vl )
		{
			var practice_times = GetComponentFromVisualPackage<VSPracticeTimes>( vl["PracticePostRace_InRaceday"] ) ;
			practice_times.ClearPracticeTimes() ;
			
			var qualify = GetComponentFromVisualPackage<VSRaceDayFlow>( vl["RacedayQualifyMenu"] ) ;
			qualify.ClearPracticeTimes() ;
		}

		public static void TellPracticePostraceToCacheLaptimes( IVisualLibrary vl )
		{
			var practice_times = GetComponentFromVisualPackage<VSPracticeTimes>( vl["PracticePostRace_InRaceday"] ) ;
			practice_times.StorePracticeTimes() ;
			
			var qualify = GetComponentFromVisualPackage<VSRaceDayFlow>( vl["RacedayQualifyMenu"] ) ;
			qualify.StorePracticeTimes() ;
		}
		
		public static void LeaveContest()
		{
			// Without a handler nothing happens, including the track leave and camera shutdown.
			if ( LeaveContestHandler != null )
			{
				DORNEMEXProviderManager.GetGlobal().LeaveTrack() ;
				ReplayCameraEffects.GetGlobal().Shutdown();
				LeaveContestHandler() ;
			}
		}

		public static void PlaySound( UISound s )
		{
			DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound( s ) ;
		}

		// finish line only
		public static void ForceToFinishEventCamera( int viewport_idx )
		{
			DORNEMEXGameMaster.GetGlobal().ForceCamera( viewport_idx, PhysType.CameraTypeEnum.CAMERA_FINISHLINE );
		}

		public static bool ShouldUseChallengeFlow()
		{
			return ( DORNEMEXOptionsHub.GetGlobal().GetScenario() != null ) ;
		}

		static bool is_race_intro_movie_enabled() 
		{
			return false ;
		}

		public static bool ShouldPlayRaceIntroMovie( PhysType.RaceMode rm )
		{
			// is_race_intro_movie_enabled always returns false, so this always returns false.
			if ( is_race_intro_movie_enabled() )
			{
				GameStatePolicy _gsp = GSProxy.gameState.GetGameStatePolicy() ;
				bool cup_only = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.CurrentLeagueMatches( DORNEMEX.LeagueType.CUP );

				return _gsp.shouldPlayRaceIntroMovie && cup_only && rm == PhysType.RaceMode.RM_RACE ;
			}

			return false ;
		}

		public static bool ShouldPlayRaceIntro()
		{
			GameStatePolicy _gsp = GSProxy.gameState.GetGameStatePolicy() ;
			bool appModeIsGameProject = AppManager.AppRunModeIsGameProject();

			return ( appModeIsGameProject && _gsp.shouldPlayRaceIntro ) ;
		}

		// Long Intro: Plays name of track
		public static bool ShouldDoLongIntro( PhysType.RaceMode rm )
		{
			return ShouldPlayRaceIntro() && ( rm == PhysType.RaceMode.RM_RACE ) ;
		}

		/// In career mode all tracks are narrated
		public static bool ShouldPlayCareerNarrationIntro()
		{
			GameStatePolicy _gsp = GSProxy.gameState.GetGameStatePolicy() ;
			bool appModeIsGameProject = AppManager.AppRunModeIsGameProject();

			return ( appModeIsGameProject && _gsp.shouldPlayRaceNarrationIntro 
				&& (DORNEMEXOptionsHub.GetGlobal().GetLeague() == LeagueType.CUP) ) ;
		}

		public static bool IsCarFinished( int car_idx )
		{
			return DORNEMEXProviderManager.GetGlobal().GetRecordProvider().IsCarFinished( car_idx ) ;
		}

		public static bool IsAnyCarFinished()
		{
			return DORNEMEXProviderManager.GetGlobal().GetRecordProvider().IsAnyCarFinished() ;
		}

		public static bool IsTrackProject()
		{
			return !AppManager.AppRunModeIsGameProject();
		}

		/// <summary>
		/// Players and viewports map one to one by index.
		/// </summary>
		public static int GetDefaultPlayerForViewport( int viewport_idx )
		{
			return viewport_idx ;
		}

		public static int GetDefaultViewportForPlayer( int player_idx )
		{
			return player_idx ;
		}
		
		public static GameObject FindOverlayObject()
		{
			// the prefab is named "OverlayCanvas"
			return GameObject.Find( "OverlayCanvas" );
		}

		public enum RestartType
		{
			NormalEvent,
			ToRaceday,
			EntireWeekend
		} ;
	} ;
}
