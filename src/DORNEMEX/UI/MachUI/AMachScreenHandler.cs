/*
 * Runs one screen's life cycle against its IMachScreen: an enter sound and transition on, an
 * update loop that can be interrupted, cleanup of the UIScreenHistory selection state, an exit
 * sound and an optional "OnInteract" action, then transition off. Init must run before the other
 * interface calls, because m_screen stays null until then. The constructor captures the history
 * system's ignore-input setting and Update puts it back once the loop ends. The return value T,
 * set by subclasses through SetReturnValue or by interruption and fast-track exit through
 * GetExitValue, carries the exit action that picks the exit sound and the alternate transition
 * off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.AudioSystem;
using UnityEngine.SceneManagement;


namespace DORNEMEX.UI.MachUI
{
	
	/// <summary>
	/// Holds the HandlerAction a screen exited with; the base handler reads it to choose exit
	/// sounds, the popup-unpresent sound and the alternate transition off.
	/// </summary>
	public class HandlerReturn
	{
		private HandlerAction m_action_to_exit;
		
		public HandlerReturn( HandlerAction action_to_exit )
		{
			m_action_to_exit = action_to_exit;
		}
		
		public HandlerAction actionToExit { get { return m_action_to_exit; } }
	}
	/**
		This object knows how to enact screen behavior.  It does not know how to actually do transitions;
		it drives its IMachScreen for that.
		*/ 
	public abstract class AMachScreenHandler<T> : IMachScreenHandler where T : HandlerReturn
	{
		/// <summary>
		/// Set once by the constructor; it picks the enter sound, and HA_PRESENT_ALT selects the
		/// alternate transition on.
		/// </summary>
		protected readonly HandlerAction m_action_to_enter;
		
		// The value a screen returns when it is doing its own thing
		private T m_return_value = null;
		
		/// <summary>
		/// Becomes true only after TransitionOff has finished running the transition-off coroutine.
		/// </summary>
		private bool m_is_ready_for_destruction = false;
						
		/// <summary>
		/// Captured in the constructor before this handler changes the setting, and written back at
		/// the end of Update.
		/// </summary>
		private bool m_previous_ignore_screen_history_setting;

		/// <summary>
		/// Stored and returned through SetUnityScene and GetUnityScene; nothing else in this class
		/// reads it.
		/// </summary>
		private Scene m_scene;
		
		/** This is the thing we drive to make the screen appear in response to user actions.  It is Null while the screen is being constructed.
		 */
		protected IMachScreen m_screen;
		
		/// <summary>
		/// Also forms the first half of the id built by GetScreenId.
		/// </summary>
		protected readonly string m_screen_name;

		/// <summary>
		/// Replaced by every NotifyInput call and reset to a fresh state by ClearInput.
		/// </summary>
		protected MachUIInputState m_input_state;

		private const UISound ACCEPT = UISound.Action;
		private const UISound BACK = UISound.Back;
		private const UISound OPTION = UISound.AltAction;

		/// <summary>
		/// Advances mach_update one step per frame through NestedCoroutineIterator. The interrupt
		/// check runs after each step that still has work left, so a step always finishes before
		/// the loop can stop; on interrupt the exit value becomes the return value.
		/// </summary>
		private IEnumerator interruptible_mach_update()
		{
			// Our base handler manages an interruptible CRT
			NestedCoroutineIterator e = new NestedCoroutineIterator( mach_update() );
			
			// while ( there is more work to do in the children )
			while( e.Update() )
			{
				// While a memory card save is in progress the interrupt is held back, and the loop
				// keeps stepping until the save ends.
				bool is_saving = MemCardSystem.IsSaving();
				
				if( mach_is_interruptible() && !is_saving && ApplicationState.ShouldReturnToScreen() )
				{
					SetReturnValue( GetExitValue() );
					yield break;
				}
				
				yield return null;
			}
		}
		
		protected abstract IEnumerator mach_update();

		/// <summary>
		/// Used as the return value when the update is interrupted and on a fast-track exit.
		/// </summary>
		public abstract T GetExitValue();

		/// <summary>
		/// Only reported through ShouldBlockOnTransitionOff; the base class never changes it.
		/// </summary>
		protected bool m_should_block_on_transtion_off = true;

		/// <summary>
		/// Overwritten in Init with the inverse of the screen's popup flag, so this default only
		/// holds before Init.
		/// </summary>
		protected bool m_trans_off_waits_for_next_screen = true; 

		/* If true: the update can be interrupted when the application asks to return to a screen.
		 */
		protected bool m_interruptible = true;

		/// <summary>
		/// m_uses_screen_history_system is virtual and read here, so an override runs before the
		/// subclass constructor body and must not depend on fields that body sets. Either this
		/// handler is registered as the current screen for selection storage, or that storage is
		/// told to ignore input.
		/// </summary>
		protected AMachScreenHandler( string screen_name, HandlerAction action_to_enter )
		{
			m_screen_name = screen_name;
			m_action_to_enter = action_to_enter;

			/* We snap the current state of the selection storage ignore system so it can be restored when this handler finishes.
			 */
			m_previous_ignore_screen_history_setting = BaseSingleton<UIScreenHistory>.Instance.GetSelectionStorageIgnoreInput();
			if ( m_uses_screen_history_system )
			{
				BaseSingleton<UIScreenHistory>.Instance.SelectionStorageSetCurrentScreen( GetType(), this );
			}
			else
			{
				BaseSingleton<UIScreenHistory>.Instance.SelectionStorageIgnoreInput(true);
			}
		}

		private bool mach_is_interruptible()
		{
			return m_interruptible;
		}

		/// <summary>
		/// Accept actions map to ACCEPT, back actions to BACK, option actions to OPTION; any other
		/// action, including ones not listed, plays nothing. Reads m_screen, so it needs Init
		/// first.
		/// </summary>
		protected void play_sound( HandlerAction handler_action )
		{
			if ( !m_screen.IsSilent() )
			{
				switch( handler_action )
				{
				case HandlerAction.HA_ACCEPT:
					DORNEMEXAudio.PlayUISound( ACCEPT );
					break;
				case HandlerAction.HA_ACCEPT_NO_ANIM:
					DORNEMEXAudio.PlayUISound( ACCEPT );
					break;
				case HandlerAction.HA_BACK:
					DORNEMEXAudio.PlayUISound( BACK );
					break;
				case HandlerAction.HA_BACK_ALT:
					DORNEMEXAudio.PlayUISound( BACK );
					break;
				case HandlerAction.HA_OPTION:
					DORNEMEXAudio.PlayUISound( OPTION );
					break;
				case HandlerAction.HA_OPTION_WITH_ANIM:
					DORNEMEXAudio.PlayUISound( OPTION );
					break;
				case HandlerAction.HA_CONFIRM:
				case HandlerAction.HA_PRESENT:
				case HandlerAction.HA_PRESENT_ALT:
				case HandlerAction.HA_UNPRESENT:
				case HandlerAction.HA_EXIT:
				case HandlerAction.HA_ERROR:
				default:
					break;
				}
			}
		}
		
		/** Used by subclasses to mark that they yielded; returns the given coroutine so it can be yielded on.
		 */
		protected static IEnumerator update_yield( IEnumerator e, ref bool did_yield )
		{
			// Sets the caller's flag and hands back the same coroutine, so a subclass can write
			// yield return update_yield(x, ref flag) in one step.
			did_yield = true;
			return e;
		}

		/// <summary>
		/// Read in the constructor, in Update and through UsesScreenHistory.
		/// </summary>
		protected virtual bool m_uses_screen_history_system
		{
			get 
			{
				return true;
			}
		}

		/*************** IMachScreenHandler virtuals **************/
		
	    protected virtual void mach_init()
		{

		}

		/// <summary>
		/// Only an entry through HA_PRESENT_ALT picks the alternate transition on.
		/// </summary>
		private bool play_alternate_transition_on()
		{
			if ( m_action_to_enter == HandlerAction.HA_PRESENT_ALT )
			{
				return true;
			}
			return false;
		}

		protected virtual IEnumerator mach_transition_on()
		{
			yield return m_screen.DoAction( play_alternate_transition_on() ? "TransitionOnAlt" : "TransitionOn" );
		}
		
		private bool play_alternate_transition_off()
		{
			// Reads m_return_value, so a return value must be set before transition off runs.
			if ( m_return_value.actionToExit == HandlerAction.HA_BACK_ALT || m_return_value.actionToExit == HandlerAction.HA_OPTION_ALT )
			{
				return true;
			}
			return false;
		}


		protected virtual IEnumerator mach_transition_off()
		{
			yield return m_screen.DoAction( play_alternate_transition_off() ? "TransitionOffAlt" : "TransitionOff" );
		}

		/// <summary>
		/// Null means no override; the value is passed out unchanged through OverrideAsPopup.
		/// </summary>
		protected virtual bool? override_as_popup()
		{
			return null;
		}

		// Helpers for derived scripts
		protected void SetReturnValue(T val)
		{
			m_return_value = val;
		}

		protected void ClearInput()
		{
			m_input_state = new MachUIInputState();
		}
		
		public T GetReturnValue()
		{
			return m_return_value;
		}

		#region IMachScreenHandler
		
		void IMachScreenHandler.HandleFastTrackExit()
		{
			SetReturnValue( GetExitValue() );
		}
		
		string IMachScreenHandler.GetScreenId()
		{
			// With the default empty tab name, a screen named "Options" gets the id "Options.".
			return string.Format("{0}.{1}",m_screen_name,get_tab_name());
		}

		string IMachScreenHandler.GetScreenName()
		{
			return m_screen_name;
		}

		string IMachScreenHandler.GetTabName()
		{
			return get_tab_name();
		}
		
		protected virtual string get_tab_name()
		{
			return string.Empty;
		}
		
		bool IMachScreenHandler.TabShouldAllowQuit()
		{
			return should_allow_quit();
		}
		
		protected virtual bool should_allow_quit() { return true; }
		
		bool IMachScreenHandler.TabDoingNetworkCommunication()
		{
			return doing_network_communication();
		}

		protected virtual bool doing_network_communication() { return false; }

		bool IMachScreenHandler.TabHasNetworkCommunicationErrors()
		{
			return screen_has_network_communication_errors();
		}
		
		protected virtual bool screen_has_network_communication_errors() { return false; }
		
		void IMachScreenHandler.TabClearNetworkCommunicationErrors()
		{
			screen_clear_network_communication_errors();
		}
		
		protected virtual void screen_clear_network_communication_errors() {}
		
		bool IMachScreenHandler.UsesScreenHistory()
		{
			return m_uses_screen_history_system;
		}
		
		/// <summary>
		/// Order matters: the popup flag is read first, then the screen registers its transition
		/// actions in Init, and mach_init runs last, so a subclass can already use those actions
		/// there.
		/// </summary>
		void IMachScreenHandler.Init(IMachScreen screen)
		{
			m_screen = screen;

			// We initialize this property dynamically.
			m_trans_off_waits_for_next_screen = !screen.IsPopup();


			m_screen.Init();
		    
			mach_init();
		}

		bool IMachScreenHandler.ChangesWereMade()
		{
			return changes_were_made();
		}

		protected virtual bool changes_were_made()
		{
			return false;
		}
		
		bool IMachScreenHandler.SubscreenPopupIsUp()
		{
			return subscreen_popup_is_up();
		}
		
		protected virtual bool subscreen_popup_is_up() { return false; }

		bool IMachScreenHandler.HasChildScreens()
		{
			return has_child_screens();
		}
		
		protected virtual bool has_child_screens() { return false; }

		IEnumerator IMachScreenHandler.LoadChildScreens()
		{
			yield return load_child_screens();
		}
		
		protected virtual IEnumerator load_child_screens()
		{
			yield break;
		}

		void IMachScreenHandler.CreateTabs()
		{
			create_tabs();
		}

		protected virtual void create_tabs()
		{

		}
		
		void IMachScreenHandler.ChildScreenActivated()
		{
			child_screen_activated();
		}
		
		protected virtual void child_screen_activated()
		{
			
		}
		
		void IMachScreenHandler.ChildScreenDeactivated()
		{
			child_screen_deactivated();
		}
		
		protected virtual void child_screen_deactivated()
		{
			
		}

		IEnumerator IMachScreenHandler.SaveChanges(bool save)
		{
			yield return save_changes(save);
		}
		
		protected virtual IEnumerator save_changes(bool save)
		{
			yield break;
		}
		
		IEnumerator IMachScreenHandler.CancelChanges(bool save)
		{
			yield return cancel_changes(save);
		}

		protected virtual IEnumerator cancel_changes(bool save)
		{
			yield break;
		}

		IEnumerator IMachScreenHandler.TransitionOn()
		{
			if ( !m_screen.IsSilent() )
			{
				// play_sound itself skips silent screens; a popup that is not silent plays both
				// this sound and PopupPresent.
				play_sound( m_action_to_enter );
			}

			if ( m_screen.IsPopup() && !m_screen.IsSilent() )
			{
				DORNEMEXAudio.PlayUISound( UISound.PopupPresent );
			}

			yield return mach_transition_on();
		}

		/// <summary>
		/// After the update loop, a handler with child screens turns tab mode off before the check
		/// below, so it always takes the else branch. In tab mode, popups leave the selection
		/// storage untouched; otherwise any screen using history leaves it.
		/// </summary>
		IEnumerator IMachScreenHandler.Update()
		{
			yield return interruptible_mach_update();

			if ( has_child_screens() )
			{
				BaseSingleton<UIScreenHistory>.Instance.SetTabMode(false);
			}

			if (BaseSingleton<UIScreenHistory>.Instance.GetTabMode())
			{
				if ( m_uses_screen_history_system && !m_screen.IsPopup() )
				{
					BaseSingleton<UIScreenHistory>.Instance.SelectionStorageLeaveCurrentScreen();
				}
			}
			else if (m_uses_screen_history_system) 
			{ 
				BaseSingleton<UIScreenHistory>.Instance.SelectionStorageLeaveCurrentScreen();
			}

			// Restore the ignore setting captured in the constructor.
			BaseSingleton<UIScreenHistory>.Instance.SelectionStorageIgnoreInput(m_previous_ignore_screen_history_setting);
			
			// The return value may still be null if mach_update ended without setting one, so the
			// exit sound and "OnInteract" are then skipped.
			if ( m_return_value != null && !m_screen.IsSilent() ) 
			{
				play_sound( m_return_value.actionToExit );
			}

			if ( m_return_value != null && ( m_return_value.actionToExit == HandlerAction.HA_ACCEPT || m_return_value.actionToExit == HandlerAction.HA_OPTION_WITH_ANIM ) && m_screen.HasAction("OnInteract") )
			{
				yield return m_screen.DoAction("OnInteract");
			}

		}

		/// <summary>
		/// When the skip button is down and the screen did skip an animation, the input is cleared
		/// so the subclass never sees that press. The result is overwritten below, so this returns
		/// true in every case.
		/// </summary>
		bool IMachScreenHandler.NotifyInput(MachUIInputState input_state)
		{
			bool swallowed = false;
			
			m_input_state = input_state;
			
			if ( input_state.ANIMATION_SKIP_BTN && m_screen != null )
			{
				swallowed = m_screen.SkipAnimation();
				if ( swallowed )
				{
					ClearInput();
				}
			}
			
			swallowed = true;
			
			return swallowed;
		}
		
		IEnumerator IMachScreenHandler.TransitionOff()
		{
			// An exit through HA_CONFIRM skips the unpresent sound; m_return_value must be set
			// before this call.
			if ( m_screen.IsPopup() && !m_screen.IsSilent() && ( m_return_value.actionToExit != HandlerAction.HA_CONFIRM ) )
			{
				DORNEMEXAudio.PlayUISound( UISound.PopupUnpresent );
			}
			yield return mach_transition_off();
			m_is_ready_for_destruction = true;
		}

		bool IMachScreenHandler.IsReadyForDestruction()
		{
			return m_is_ready_for_destruction;
		}

		bool IMachScreenHandler.ShouldBlockOnTransitionOff()
		{
			return m_should_block_on_transtion_off;
		}

		bool IMachScreenHandler.TransOffWaitsForNextScreen()
		{
			return m_trans_off_waits_for_next_screen;
		}

		bool IMachScreenHandler.IsInterruptible()
		{
			return m_interruptible;
		}

		void IMachScreenHandler.SetInterruptible(bool interruptible)
		{
			m_interruptible = interruptible;
		}

		bool? IMachScreenHandler.OverrideAsPopup()
		{
			return override_as_popup();
		}

		IMachScreen IMachScreenHandler.GetScreen()
		{
			return m_screen;
		}

		Scene IMachScreenHandler.GetUnityScene()
		{
			return m_scene;
		}

		void IMachScreenHandler.SetUnityScene( Scene s )
		{
			m_scene = s;
		}
		#endregion IMachScreenHandler
	}

}
