/*
 * Runs a two-step chooser: the player picks a series (league) and then, unless the series is Dirt,
 * a car make. Each step is shown through its own ScrollingTripleVList. Init builds both selection
 * lists and must precede Show, which resets to series selection and plays the reveal. The Accept
 * and Back coroutines advance or rewind a small state machine, playing Animator transitions
 * between steps, while SelectUp and SelectDown route input only to the current step's list.
 * DonePicking reports the end, and the chosen league and make are read from the large pickers'
 * payloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;
using DORNEMEX.Types;

using DORNEMEX.CarManager;

using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	/// <summary>
	/// This is the scrolling series-make picker.
	/// </summary>
	public class SeriesMakePicker : MonoBehaviour
	{	private enum SMPState
		{	SERIES_SELECT,
			MAKE_SELECT,
			/// <summary>
			/// Reached by Back during series selection, Accept on a Dirt series, or Accept during
			/// make selection; Resume moves back out of it.
			/// </summary>
			DONE,
		}

		#region Editor Set fields
		/// <summary>
		/// The large pickers hold the selection that counts: their payloads are what
		/// GetSelectedLeague and GetSelectedMake return, and they answer whether the next move
		/// wraps.
		/// </summary>
		[ SerializeField ]	BasicScrollingPickerVerticalMenuController	m_large_series_picker_controller = null;
		[ SerializeField ]	BasicScrollingPickerVerticalMenuController	m_large_make_picker_controller = null;

		/// <summary>
		/// Each object's world y is set to the offset passed to Show.
		/// </summary>
		[ SerializeField ]	GameObject[]	m_things_that_slide_to_selected_item = null;

		[ SerializeField ]	Image[]	m_things_that_need_background_texture = null;

		[ SerializeField ]	Animator	m_anim = null;

		/// <summary>
		/// Each list is given its selections in Init before Show sets its starting index.
		/// </summary>
		[ SerializeField ]	ScrollingTripleVList	m_series_lists = null;
		[ SerializeField ]	ScrollingTripleVList	m_makes_lists = null;
		/// <summary>
		/// One make per sprite; sprite index i is cast to CarModel, so entry i stands for CarModel
		/// value i.
		/// </summary>
		[ SerializeField ]	Sprite[]	make_logos = null;
    
		#endregion
		
		#region Our fields
		SMPState	m_state;

		List<MachBasicMenuDataElement>	m_our_series_selections	= new List<MachBasicMenuDataElement>();
		List<MachBasicMenuDataElement>	m_our_make_selections	= new List<MachBasicMenuDataElement>();

		/// <summary>
		/// Offset from Show, reused when Accept reshows the makes list.
		/// </summary>
		float	m_initial_offset;

		/// <summary>
		/// Series to start on: the last league for which CurrentLeagueMatches returns true, or 0 if
		/// none does.
		/// </summary>
		int start_selected_series;
		
		#endregion

		#region Animation!
		private const bool NOT_SKIPPABLE = false;
		private const bool NOT_LOOPING = false;
		private const string ANIM_STATE_REVEAL_SERIES = "SeriesMakePicker_Show";
		private const string ANIM_STATE_HIDE_SERIES = "SeriesMakePicker_Hide";
		private const string ANIM_STATE_REVEAL_MAKES = "SeriesMakePicker_ShowMake";
		private const string ANIM_STATE_HIDE_MAKES = "SeriesMakePicker_HideMake";
		
		private DORNEMEXAnimationSystem m_anim_system = null;
		#endregion Animation!
		
		
		public void Init( DORNEMEXAnimationSystem anim_system )
		{
			m_anim_system = anim_system;
				
			m_our_series_selections.Clear();

			start_selected_series = 0;
			// initial series info set up.
			for ( int i = 0, max = 4; i < max; ++i )
			{
				// Only the LeagueType values 0 to 3 are offered.
				LeagueType	league_id = (LeagueType) i;

				ILeagueInfo info = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo( league_id );
				if(InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.CurrentLeagueMatches(league_id))
				{
					// Later matches overwrite earlier ones, so the highest matching index wins.
					start_selected_series = i;
				}

				// The selectable ID is the index as a string; GetSelectedPayload parses it back to
				// index this list.
				MachBasicMenuDataElement	elmnt = new MachBasicMenuDataElement( i.ToString(),	//selectable_value =
																				info.logo );	//displayed_sprite =
				elmnt.SetPayload<LeagueType>( league_id );

				m_our_series_selections.Add( elmnt );
			}

			m_our_make_selections.Clear();

			for ( int i = 0, e = make_logos.Length; i < e; ++i )
			{
				CarModel	mdl = (CarModel) i;
				MachBasicMenuDataElement	elmnt = new MachBasicMenuDataElement( i.ToString(),
																				make_logos[ i ] );
				elmnt.SetPayload<CarModel>( mdl );

				m_our_make_selections.Add( elmnt );
			}

			// Both triple lists are filled here, before Show chooses their starting indexes.
			m_series_lists.Init( m_anim_system,	m_our_series_selections );	//step 1 (series list)
			m_makes_lists.Init( m_anim_system,	m_our_make_selections );	//step 2 (makes list)

			for ( int i = 0; i < m_things_that_need_background_texture.Length; ++i )
			{
				m_things_that_need_background_texture[ i ].sprite = MachStyleSupplier.verticalListWrapperSelectedBg;
			}
		}

		/// <summary>
		/// Uses transform.position, so offset_y is a world-space y, not an anchored one.
		/// </summary>
		private	void	init_lists( float offset_y,	DORNEMEXAnimationSystem	anim_system )
		{
			// things that slide to selected item.
			for ( int i = 0; i < m_things_that_slide_to_selected_item.Length; ++i )
			{
				Vector3	tpos = m_things_that_slide_to_selected_item[ i ].transform.position;
				tpos.y = offset_y;
				m_things_that_slide_to_selected_item[ i ].transform.position = tpos;
			}
		}
		
		#region These coroutines:	COR	Show(),	HideSeries(),	AcceptButtonPressed(),	BackButtonPressed()
		/// <summary>
		/// Resets to series selection on every call, so a second Show starts over from the series
		/// step.
		/// </summary>
		public	IEnumerator	Show( float offset_y,	int	car_model_idx )
		{
			m_state = SMPState.SERIES_SELECT;
			init_lists( offset_y,	m_anim_system );

			// Stored for AcceptButtonPressed, which reshows the makes list at the same offset.
			m_initial_offset = offset_y;
			m_series_lists.Show( offset_y, start_selected_series );	//first time init
			m_makes_lists.Show( offset_y, car_model_idx );	//first time init

			DORNEMEXAudio.PlayUISound( UISound.Action );
			DORNEMEXAudio.PlayUISound( UISound.PopupPresent );

			DORNEMEXAnimator	anim = new DORNEMEXAnimator( m_anim,
				ANIM_STATE_REVEAL_SERIES,
				NOT_LOOPING );
			yield return m_anim_system.PlayTransition( anim, NOT_SKIPPABLE );
		}
		/// <summary>
		/// Plays the hide sound and animation only; the state is left as it was.
		/// </summary>
		public	IEnumerator	HideSeries()
		{
			DORNEMEXAudio.PlayUISound( UISound.PopupUnpresent );
			DORNEMEXAnimator	anim = new DORNEMEXAnimator( m_anim,
				ANIM_STATE_HIDE_SERIES,
				NOT_LOOPING );
			yield return m_anim_system.PlayTransition( anim, NOT_SKIPPABLE );
		}

		public	IEnumerator	AcceptButtonPressed()
		{
			if ( m_state == SMPState.SERIES_SELECT )
			{
				DORNEMEXAudio.PlayUISound( UISound.Action );

				// A Dirt series skips make selection and finishes at once.
				if ( m_large_series_picker_controller.GetSelectedPayload<LeagueType>() == LeagueType.DIRT )
				{
					DORNEMEXAudio.PlayUISound( UISound.Action );
					m_state = SMPState.DONE;
				}
				else
				{
					// Before the reveal, the makes list is reinitialized to the model from the
					// player's paint kit for the chosen series, replacing the index Show gave it.
					m_makes_lists.Show( m_initial_offset,
						(int)GSProxy.playerState.GetPaintKitDefinition(
							m_large_series_picker_controller.GetSelectedPayload<LeagueType>() ).model );	//first time init

					DORNEMEXAudio.PlayUISound( UISound.PopupPresent );
					
					DORNEMEXAnimator	anim = new DORNEMEXAnimator( m_anim,
							ANIM_STATE_REVEAL_MAKES,
							NOT_LOOPING );
					yield return m_anim_system.PlayTransition( anim, NOT_SKIPPABLE );
	
					// The state moves to make selection only after the reveal transition has been
					// yielded, so until then SelectUp and SelectDown still go to the series list.
					m_state = SMPState.MAKE_SELECT;
				}
			}
			else if ( m_state == SMPState.MAKE_SELECT )
			{
				DORNEMEXAudio.PlayUISound( UISound.Action );

				m_state = SMPState.DONE;
			}

			// Every path ends with one more yielded null, including DONE, where nothing else
			// happens.
			yield return null;
		}
		public	IEnumerator	BackButtonPressed()
		{
			if ( m_state == SMPState.SERIES_SELECT )
			{
				DORNEMEXAudio.PlayUISound( UISound.Back );
				// Back from series selection also ends picking with DONE, the same state Accept
				// reaches.
				m_state = SMPState.DONE;
			}
			else if ( m_state == SMPState.MAKE_SELECT )
			{
				DORNEMEXAudio.PlayUISound( UISound.Back );

				DORNEMEXAudio.PlayUISound( UISound.PopupUnpresent );

				DORNEMEXAnimator	anim = new DORNEMEXAnimator( m_anim,
						ANIM_STATE_HIDE_MAKES,
						NOT_LOOPING );
				yield return m_anim_system.PlayTransition( anim, NOT_SKIPPABLE );

				// After the makes hide, input returns to the series list, whose selection is left
				// as it was.
				m_state = SMPState.SERIES_SELECT;
			}

			yield return null;
		}
		#endregion

		private void stop_if_playing_anim( DORNEMEXAnimSequence	anim )
		{
			if ( m_anim_system.IsDecorationPlaying( anim ) )
			{
				m_anim_system.StopDecoration( anim );
			}
		}
		
		
		/// <summary>
		/// Routes input to the list for the current step and ignores it in DONE. The large picker
		/// is asked whether this move wraps, so the triple list can choose the full-list scroll
		/// over a single step.
		/// </summary>
		public	void	SelectUp()
		{
			if ( m_state == SMPState.SERIES_SELECT )
			{
				bool	i_wrap = m_large_series_picker_controller.WillWrapOnUpAtThisValue();

				m_series_lists.SelectUp( i_wrap );
			}
			else if ( m_state == SMPState.MAKE_SELECT )
			{
				bool	i_wrap = m_large_make_picker_controller.WillWrapOnUpAtThisValue();

				m_makes_lists.SelectUp( i_wrap );
			}
		}
		/// <summary>
		/// Same routing as SelectUp, using the down-wrap test.
		/// </summary>
		public	void	SelectDown()
		{
			if ( m_state == SMPState.SERIES_SELECT )
			{
				bool	i_wrap = m_large_series_picker_controller.WillWrapOnDownAtThisValue();
				
				m_series_lists.SelectDown( i_wrap );
			}
			else if ( m_state == SMPState.MAKE_SELECT )
			{
				bool	i_wrap = m_large_make_picker_controller.WillWrapOnDownAtThisValue();

				m_makes_lists.SelectDown( i_wrap );
			}
		}

		public	string	GetSelected()
		{
			return m_large_series_picker_controller.GetCurrentSelectedID();
		}

		public MachBasicMenuDataElement GetSelectedPayload()
		{
			// The ID is the index set in Init, so it parses back to a position in
			// m_our_series_selections; int.Parse throws if the ID is not numeric.
			int	idx = int.Parse( GetSelected() );
			return m_our_series_selections[ idx ];
		}
	
		public	bool	DonePicking()
		{
			return ( m_state == SMPState.DONE );
		}

		/// <summary>
		/// Leaves DONE for the step the selection implies: Dirt skipped make selection, so it
		/// returns to series selection, and any other series returns to make selection. No
		/// animation is played.
		/// </summary>
		public void Resume()
		{
			if ( m_large_series_picker_controller.GetSelectedPayload<LeagueType>() == LeagueType.DIRT )
				m_state = SMPState.SERIES_SELECT;
			else
				m_state = SMPState.MAKE_SELECT;
		}
		public	LeagueType	GetSelectedLeague()
		{
			return m_large_series_picker_controller.GetSelectedPayload<LeagueType>();
		}
		public	CarModel	GetSelectedMake()
		{
			return m_large_make_picker_controller.GetSelectedPayload<CarModel>();
		}
	}
}
