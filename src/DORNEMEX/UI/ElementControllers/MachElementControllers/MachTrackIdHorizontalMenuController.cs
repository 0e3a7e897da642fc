/*
 * Drives a horizontal track menu built from one button prefab. When the list does not loop,
 * Initialize pads the caller's data list in place with one blank entry in front and four behind.
 * It creates five display buttons and three pre-selected highlight buttons only if none already
 * exist under their attach points. It then passes all three lists to the base initializer with
 * history enabled.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers {
    public class MachTrackIdHorizontalMenuController : MachHorizontalMenuController<MachBasicMenuDataElement, MachHorizontalMenuButtonVisualElement> {
        /// <summary>
        /// Prefab cloned for every display and highlight button this controller has to create.
        /// </summary>
        [SerializeField]
        private MachHorizontalMenuButtonVisualElement m_button_prefab;

        /// <summary>
        /// A blank entry has a null payload and an empty label, and is enabled, visible and not
        /// selectable, so it takes up a slot without being chosen.
        /// </summary>
        private MachBasicMenuDataElement make_blank_data_element() {
            return this.make_data_element( null, string.Empty, true, false, true );
        }
        private MachBasicMenuDataElement make_data_element( TrackId payload, string label, bool is_enabled, bool is_selectable, bool is_visible ) {
            MachBasicMenuDataElement data_el = new MachBasicMenuDataElement( label, is_enabled, is_selectable, is_visible );
            data_el.SetPayload( payload );
            return data_el;
        }

        /// <summary>
        /// The clone is parented to p_xform, scaled to one and placed at local x on the parent's
        /// row; its y and z are zero.
        /// </summary>
        private MachHorizontalMenuButtonVisualElement make_visual_element( Transform p_xform, float x ) {
            MachHorizontalMenuButtonVisualElement button = GameObject.Instantiate( this.m_button_prefab, p_xform );
            button.transform.position = Vector3.zero;
            button.transform.localScale = Vector3.one;
            button.transform.localPosition = new Vector3( x, 0, 0 );
            return button;
        }

        /// <summary>
        /// data_list is changed in place, so the caller's list grows by five entries when the list
        /// does not loop.
        /// </summary>
        public void Initialize( List<MachBasicMenuDataElement> data_list, string starting_id, DORNEMEXAnimationSystem anim_sys ) {
            if( !this.m_list_loops ) {
                // One blank entry in front and four behind let the first and last real entries
                // reach the selected slot.
                data_list.Insert( 0, this.make_blank_data_element() );

                data_list.Add( this.make_blank_data_element() );
                data_list.Add( this.make_blank_data_element() );
                data_list.Add( this.make_blank_data_element() );
                data_list.Add( this.make_blank_data_element() );
            }
            List<MachHorizontalMenuButtonVisualElement> display_buttons = new List<MachHorizontalMenuButtonVisualElement>( this.m_buttons_attach_point.gameObject.GetComponentsInChildren<MachHorizontalMenuButtonVisualElement>() );
            List<MachHorizontalMenuButtonVisualElement> highlight_buttons = new List<MachHorizontalMenuButtonVisualElement>( this.m_highlight_buttons_attach_point.gameObject.GetComponentsInChildren<MachHorizontalMenuButtonVisualElement>() );

            if( display_buttons.Count <= 0 ) {
                // Five display buttons sit one button width apart; with a width of 100 they land
                // at x = 0, 100, 200, 300 and 400.
                for( int i = 0; i < 5; i++ ) {
                    float x = i * this.m_button_width;
                    display_buttons.Add( this.make_visual_element( this.m_buttons_attach_point, x ) );
                }
            }
            if( highlight_buttons.Count <= 0 ) {
                // Highlight buttons are centred on the attach point; with a width of 100 they land
                // at x = -100, 0 and 100.
                for( int i = 0; i < 3; i++ ) {
                    float x = ( i - 1 ) * this.m_button_width;
                    MachHorizontalMenuButtonVisualElement visual = this.make_visual_element( this.m_highlight_buttons_attach_point, x );
                    IMachListable<IMachMenuButtonDisplayable> listable = visual;
                    // Each highlight button is switched to its selected look once, when it is
                    // created.
                    listable.OnSelected();
                    highlight_buttons.Add( visual );
                }
            }
            this.init_list_controller( data_list, display_buttons, highlight_buttons, starting_id, anim_sys, HistoryPreference.UseHistory );
        }

    }
}
