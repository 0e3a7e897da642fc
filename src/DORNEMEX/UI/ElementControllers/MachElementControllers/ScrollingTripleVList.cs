/*
 * Drives three vertical scrolling pickers, one large and two small, that share one list of
 * selections and move in step. Init builds two scroll animations, measures one row's pitch, and
 * fills each attach point with one duplicated slot per selection. Show then initializes all three
 * pickers at a given index. SelectUp and SelectDown move every picker, but only when the large
 * picker's selected ID changes do they set a signed scroll distance and play an animation. That
 * animation's per-frame callback eases the listed RectTransforms from the distance back to zero.
 * Init must run before Show or any selection call.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using DORNEMEX.GameState;


using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
	public class ScrollingTripleVList :  MonoBehaviour
	{
		#region Editor Set fields
		/// <summary>
		/// The large picker is the reference: its selected ID decides whether a move animates, and
		/// its selectable count sizes the wrap-around scroll.
		/// </summary>
		[ SerializeField ]	BasicScrollingPickerVerticalMenuController	m_large_picker_controller = null;
		[ SerializeField ]	BasicScrollingPickerVerticalMenuController	m_small_above_picker_controller = null;
		[ SerializeField ]	BasicScrollingPickerVerticalMenuController	m_small_below_picker_controller = null;

		/// <summary>
		/// Templates cloned once per selection in Init; a template's RectTransform height plus its
		/// attach point's layout spacing gives the per-row scroll pitch.
		/// </summary>
		[ SerializeField ]	GameObject	m_large_slot_to_dupe = null;
		[ SerializeField ]	GameObject	m_small_slot_to_dupe = null;

		/// <summary>
		/// Init reads a VerticalLayoutGroup from the large and small-above attach points; the small
		/// pitch uses only the above point's spacing.
		/// </summary>
		[ SerializeField ]	GameObject	m_large_attach_point = null;
		[ SerializeField ]	GameObject	m_small_above_attach_point = null;
		[ SerializeField ]	GameObject	m_small_below_attach_point = null;

		/// <summary>
		/// Every RectTransform here has its anchored y overwritten by the scroll animation from the
		/// small distance; the large array uses the large distance.
		/// </summary>
		[ SerializeField ]	RectTransform[]	m_small_scroll_lists = null;
		[ SerializeField ]	RectTransform[]	m_large_scroll_lists = null;
		#endregion

		#region Our fields
		/// <summary>
		/// Signed distances the running animation starts from; they are set just before a sequence
		/// plays and read on every callback.
		/// </summary>
		float	small_scroll_amount;
		float	large_scroll_amount;
		/// <summary>
		/// One row's pitch, slot height plus layout spacing, fixed in Init.
		/// </summary>
		float	SMALL_LIST_SCROLL_AMT;
		float	BIG_LIST_SCROLL_AMT;
		#endregion
		
		#region Animation!
		/// <summary>
		/// Both sequences run for the same time, so a wrap-around scroll covers its longer distance
		/// at a higher speed.
		/// </summary>
		private const float ONE_ITEM_TIME_TO_SCROLL = 0.125f;
		private const float FULL_LIST_TIME_TO_SCROLL = 0.125f;
		
		private const bool NOT_SKIPPABLE = false;
		private const bool NOT_LOOPING = false;
		
		DORNEMEXAnimationSystem	m_anim_system = null;

		/// <summary>
		/// Both sequences call scroll_list_anim and read the same distance fields, so only one may
		/// play at a time.
		/// </summary>
		DORNEMEXAnimSequence	one_item_scroll_anim = null;
		DORNEMEXAnimSequence	full_list_scroll_anim = null;

		List<MachBasicMenuDataElement>	m_our_selections = null;
		#endregion Animation!

		/// <summary>
		/// For progress p from 0 to 1, maps p onto the back half of SmoothStep, easing a factor
		/// from 1 down to 0. Traced: p=0 gives SmoothStep(0.5)=0.5 and factor 1; p=0.5 gives
		/// SmoothStep(0.75)=0.84375 and factor 0.3125; p=1 gives factor 0. Each list's y is the
		/// factor times its distance, so the lists start displaced and settle at y=0.
		/// </summary>
		private void scroll_list_anim( float scroll_percent )
		{
			float percent = 2.0f - Mathf.SmoothStep( 0.0f, 1.0f,
				scroll_percent * 0.5f + 0.5f ) * 2.0f;
			for ( int i = 0; i < m_small_scroll_lists.Length; ++i )
			{
				Vector2 tpos = m_small_scroll_lists[ i ].anchoredPosition;
				tpos.y = percent * small_scroll_amount;
				m_small_scroll_lists[ i ].anchoredPosition = tpos;
			}
			for ( int i = 0; i < m_large_scroll_lists.Length; ++i )
			{
				Vector2 tpos = m_large_scroll_lists[ i ].anchoredPosition;
				tpos.y = percent * large_scroll_amount;
				m_large_scroll_lists[ i ].anchoredPosition = tpos;
			}
		}
		/// <summary>
		/// Each call builds new sequences and appends another set of slot duplicates, one per
		/// selection, on top of whatever the attach points already hold.
		/// </summary>
		public void Init( DORNEMEXAnimationSystem anim_system,
			List<MachBasicMenuDataElement>	selections )
		{
			m_anim_system = anim_system;

			List<IAnimatableSequenceBlock>	blocks_OI = new List<IAnimatableSequenceBlock>();
			blocks_OI.Add( new DORNEMEXAnimSequenceActionOverTime( ONE_ITEM_TIME_TO_SCROLL, scroll_list_anim ) );
			one_item_scroll_anim = new DORNEMEXAnimSequence( blocks_OI, NOT_LOOPING );

			List<IAnimatableSequenceBlock>	blocks_FL = new List<IAnimatableSequenceBlock>();
			blocks_FL.Add( new DORNEMEXAnimSequenceActionOverTime( FULL_LIST_TIME_TO_SCROLL, scroll_list_anim ) );
			full_list_scroll_anim = new DORNEMEXAnimSequence( blocks_FL, NOT_LOOPING );

			RectTransform	large_dupe_rt = m_large_slot_to_dupe.GetComponent<RectTransform>();
			VerticalLayoutGroup	large_attach_point = m_large_attach_point.GetComponent<VerticalLayoutGroup>();
			// For example, a 40-high slot with 10 spacing gives a pitch of 50.
			BIG_LIST_SCROLL_AMT = large_dupe_rt.sizeDelta.y + large_attach_point.spacing;

			RectTransform	small_dupe_rt = m_small_slot_to_dupe.GetComponent<RectTransform>();
			VerticalLayoutGroup	small_up_attach_point = m_small_above_attach_point.GetComponent<VerticalLayoutGroup>();
			SMALL_LIST_SCROLL_AMT = small_dupe_rt.sizeDelta.y + small_up_attach_point.spacing;

			// The list is kept by reference and later handed to all three pickers, so they all
			// index the same elements.
			m_our_selections = selections;
			int	element_count = m_our_selections.Count;

			// Large Dupes.
			for ( int i = 0; i < element_count; ++i )
			{
				GameObject	large_dupe = GameObject.Instantiate( m_large_slot_to_dupe );
				large_dupe.transform.SetParent( m_large_attach_point.transform, false );
			}

			// small above Dupes.
			for ( int i = 0; i < element_count; ++i )
			{
				GameObject	small_up_dupe = GameObject.Instantiate( m_small_slot_to_dupe );
				small_up_dupe.transform.SetParent( m_small_above_attach_point.transform, false );
			}

			// small below Dupes.
			for ( int i = 0; i < element_count; ++i )
			{
				GameObject	small_down_dupe = GameObject.Instantiate( m_small_slot_to_dupe );
				small_down_dupe.transform.SetParent( m_small_below_attach_point.transform, false );
			}
		}
		/// <summary>
		/// All three pickers get the same selections and the same starting ID, the index as a
		/// string, which keeps them aligned before any move.
		/// </summary>
		private	void	init_lists( float offset_y, int selected_idx, DORNEMEXAnimationSystem	anim_system )
		{
			m_large_picker_controller.Initialize( m_our_selections,
				selected_idx.ToString(),	m_anim_system );	//first time init

			m_small_above_picker_controller.Initialize( m_our_selections,
				selected_idx.ToString(),	m_anim_system );	//first time init

			m_small_below_picker_controller.Initialize( m_our_selections,
				selected_idx.ToString(),	m_anim_system );	//first time init
		}
		public	void Show( float offset_y, int	selected_idx )
		{
			init_lists( offset_y, selected_idx, m_anim_system );
		}

		private void stop_if_playing_anim( DORNEMEXAnimSequence	anim )
		{
			if ( m_anim_system.IsDecorationPlaying( anim ) )
			{
				m_anim_system.StopDecoration( anim );
			}
		}

		public	void	SelectUp( bool do_a_big_scroll )
		{
			// A running sequence is stopped first because either one would keep writing the same
			// transforms from the distance fields about to be replaced.
			stop_if_playing_anim( one_item_scroll_anim );
			stop_if_playing_anim( full_list_scroll_anim );
				
			// Only the large picker's ID is compared; the small pickers are moved but not checked.
			string	value_before = m_large_picker_controller.GetCurrentSelectedID();

			m_large_picker_controller.SelectUp();

			m_small_above_picker_controller.SelectUp();

			m_small_below_picker_controller.SelectUp();

			// If the large picker's ID is unchanged, no distance is set and nothing plays.
			if ( value_before != m_large_picker_controller.GetCurrentSelectedID() )
			{	if ( do_a_big_scroll )
				{	int	all_but_last_amt = m_large_picker_controller.GetSelectableElementCount() - 1;
					
					// On a wrap the lists start displaced the other way across all but one row:
					// with 4 selectable elements and a pitch of 30, the small lists start at -90
					// instead of +30.
					small_scroll_amount = -((float) all_but_last_amt ) * SMALL_LIST_SCROLL_AMT;
					large_scroll_amount = -((float) all_but_last_amt ) * BIG_LIST_SCROLL_AMT;
					m_anim_system.PlayDecoration( full_list_scroll_anim );
				}
				else
				{
					small_scroll_amount = SMALL_LIST_SCROLL_AMT;
					large_scroll_amount = BIG_LIST_SCROLL_AMT;
					m_anim_system.PlayDecoration( one_item_scroll_anim );
				}
			}
		}
		public	void	SelectDown( bool do_a_big_scroll )
		{
			stop_if_playing_anim( one_item_scroll_anim );
			stop_if_playing_anim( full_list_scroll_anim );
				
			
			string	value_before = m_large_picker_controller.GetCurrentSelectedID();

			m_large_picker_controller.SelectDown();

			m_small_above_picker_controller.SelectDown();

			m_small_below_picker_controller.SelectDown();

			if ( value_before != m_large_picker_controller.GetCurrentSelectedID() )
			{
				// Mirror of SelectUp with the signs flipped: a wrap going down starts at plus
				// (count-1) pitches, a single step at minus one pitch.
				if ( do_a_big_scroll )
				{	int	all_but_last_amt = m_large_picker_controller.GetSelectableElementCount() - 1;
					
					small_scroll_amount = ((float) all_but_last_amt ) * SMALL_LIST_SCROLL_AMT;
					large_scroll_amount = ((float) all_but_last_amt ) * BIG_LIST_SCROLL_AMT;
					m_anim_system.PlayDecoration( full_list_scroll_anim );
				}
				else
				{
					small_scroll_amount = -SMALL_LIST_SCROLL_AMT;
					large_scroll_amount = -BIG_LIST_SCROLL_AMT;
					m_anim_system.PlayDecoration( one_item_scroll_anim );
				}
			}
		}
	}
}
