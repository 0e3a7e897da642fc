/*
 * Turns Animator states into coroutines run by DORNEMEXAnimationSystem. MaybePlayAnimation plays a
 * state only when the component's object is active in the hierarchy, has an Animator, and layer 0
 * holds the state; otherwise its coroutine ends at once. ParallelTransition starts one such
 * coroutine per component alongside a caller-supplied coroutine through ParallelCoroutine.
 * CascadeTransition instead chains the qualifying animators into one sequence with a wait after
 * each, run beside the caller's work.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Utility;
using UnityEngine;


namespace DORNEMEX.UI.MachUI
{

	/** Helpers for playing animator states through the animation system */
	public class AnimationHelper
	{
		
		#region Animation Helper Constants
		
		/// <summary>
		/// State names are hashed and looked up on layer 0; AMachScreen plays the four screen
		/// transition states.
		/// </summary>
		public const string	SCREEN_TRANSITION_ON = "ScreenTransitionOn";
		public const string	SCREEN_TRANSITION_OFF = "ScreenTransitionOff";

		public const string SCREEN_TRANSITION_ON_ALT = "ScreenTransitionOnAlt";
		public const string SCREEN_TRANSITION_OFF_ALT = "ScreenTransitionOffAlt";
		public const string VISUAL_TRANSITION_ON = "VisualTransitionOn";
		public const string	VISUAL_TRANSITION_OFF = "VisualTransitionOff";
		
		public const string VISUAL_ON_SELECT = "VisualOnSelected";
		public const string VISUAL_ON_DESELECT = "VisualOnDeselected";
		public const string VISUAL_ON_INTERACT = "VisualOnInteract";

		#endregion //Animation Helper Constants
		
		/** Play a batch of animations and run a transition controller work simultaneously */
		public static IEnumerator ParallelTransition<T>( DORNEMEXAnimationSystem anim_system, List<T> components, System.Func<IEnumerator> controller_transition_work, string animation_state ) where T : Component
		{
			// A component without the state still adds a coroutine that ends at once, so it only
			// adds an empty entry to the batch.
			List<IEnumerator> anims = FindAnimations<T>( anim_system, components, animation_state );
			
			anims.Add( controller_transition_work() );
			
			yield return ParallelCoroutine.StartCoroutine( anims );
		}
		
		/** Find all of the animation coroutines for a batch of components that have the given animation state */
		public static List<IEnumerator> FindAnimations<T>( DORNEMEXAnimationSystem anim_system, List<T> components, string animation_state ) where T : Component
		{
			List<IEnumerator> anims = new List<IEnumerator>();
			// One entry per component, whether or not it will play, so the list length equals
			// components.Count.
			for ( int i=0; i<components.Count; ++i )
			{
				anims.Add( MaybePlayAnimation( anim_system, components[i], animation_state ) );
			}
			return anims;
		}
		
		/** Play a batch of animations with a given delay between start times and run a transition controller work simultaneously */
		public static IEnumerator CascadeTransition<T>( DORNEMEXAnimationSystem anim_system, List<T> components, System.Func<IEnumerator> controller_transition_work, string anim_state, float delay ) where T : Component
		{
			// Unlike MaybePlayAnimation, this does not check activeInHierarchy. A wait of delay
			// follows every animator block, including the last, so three qualifying components
			// give three animator blocks and three waits.
			List<IAnimatableSequenceBlock> anim_seq = new List<IAnimatableSequenceBlock>();
			foreach ( T t in components )
			{
				Animator animator = t.GetComponent<Animator>();
				if ( animator != null && has_animation( animator, anim_state ) )
				{
					DORNEMEXAnimator dornemex_anim = new DORNEMEXAnimator( animator, anim_state, false );
					anim_seq.Add( new DORNEMEXAnimSequenceAnimator( dornemex_anim, false ) );
					anim_seq.Add( new DORNEMEXAnimSequenceWait( delay ) );
				}
			}

			List<IEnumerator> anims = new List<IEnumerator>();
			if ( anim_seq != null)
			{
				// The sequence is added even when no component qualified.
				anims.Add( do_cascade( anim_system, new DORNEMEXAnimSequence( anim_seq, false ) ) );
			}
			
			// The caller's work joins the same parallel batch, so it starts together with the
			// cascade.
			anims.Add( controller_transition_work() );
			yield return ParallelCoroutine.StartCoroutine( anims );
		}
		
		private static IEnumerator do_cascade( DORNEMEXAnimationSystem anim_system, DORNEMEXAnimSequence anim_seq )
		{
			yield return anim_system.PlayTransition( anim_seq, false );
		}
		
		private static IEnumerator play_animation( DORNEMEXAnimationSystem anim_system, Animator animator, string anim_state )
		{
			DORNEMEXAnimator dornemex_anim = new DORNEMEXAnimator( animator, anim_state, false );
			yield return anim_system.PlayTransition( dornemex_anim, false );
		}
		
		/// <summary>
		/// Only layer 0 is searched, so a state that exists only on another layer counts as
		/// missing.
		/// </summary>
		private static bool has_animation( Animator animator, string anim_state )
		{
			int state_hash = Animator.StringToHash( anim_state );
			return animator.HasState( 0, state_hash );
		}
		
		/** Play a transition on a component that has the given animation state as long as it is active and has the state.  Otherwise, no transition occurs */
		public static IEnumerator MaybePlayAnimation( DORNEMEXAnimationSystem anim_system, Component c, string anim_state )
		{
			if ( c.gameObject.activeInHierarchy )
			{
				Animator animator = c.GetComponent<Animator>();
				if ( animator != null && has_animation( animator, anim_state ) )
				{
					yield return play_animation( anim_system, animator, anim_state );
				}
			}
			yield break;
		}
		
		/// <summary>
		/// Prefers anim_state and falls back to alt_anim_state. AMachScreen passes the ALT state
		/// first and the plain state second, so a screen without an ALT state plays the plain one,
		/// and one with neither plays nothing.
		/// </summary>
		public static IEnumerator MaybePlayAnimation( DORNEMEXAnimationSystem anim_system, Component c, string anim_state, string alt_anim_state )
		{
			if ( c.gameObject.activeInHierarchy )
			{
				Animator animator = c.GetComponent<Animator>();
				if ( animator != null )
				{
					if ( has_animation( animator, anim_state ) )
					{
						yield return play_animation( anim_system, animator, anim_state  );
					}
					else if ( has_animation( animator, alt_anim_state ) )
					{
						yield return play_animation( anim_system, animator, alt_anim_state );
					}
				}
			}
			
			yield break;
		}
	}
}
