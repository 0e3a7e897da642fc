/*
 * Shows the custom-start menu as a horizontal list of league buttons. The handler sends a list of
 * CustomStartButtonInfo, and each button's payload is set to its index in that list. That index is
 * later mapped back to the header image, label and return value. Each left or right move updates
 * the series name and header image with a cross-fade. The handler asks for the chosen return value
 * through a registered request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Career_CustomStartSelect
{
    public class Career_CustomStartSelect : AMachScreen
    {
        [SerializeField]
        private MachLeagueHorizontalListController m_main_menu;
        [SerializeField]
        private GameObject[] m_visual_els;

        [SerializeField]
        private Sprite[] m_series_headers;
        [SerializeField]
        private TextMeshProCrossFade m_current_series_name;
        [SerializeField]
        private SpriteCrossFade m_series_header;
        [SerializeField]
        private Animator m_old_track_image_anim;
        [SerializeField]
        private Animator m_new_track_image_anim;

        /// <summary>
        /// Hash of the zoom state, computed once and reused for every Play call.
        /// </summary>
        private int zoom_track_anim = Animator.StringToHash("TrackImagePresenter_Zoom");

        /// <summary>
        /// Kept from SetButtons so a selected button index can be mapped back to its label, header
        /// and return value.
        /// </summary>
        private List<CustomStartButtonInfo> m_button_data_list;

        private void select_right()
        {
            m_main_menu.SelectRight();
            fill_in_screen(true);
        }

        private void select_left()
        {
            m_main_menu.SelectLeft();
            fill_in_screen(true);
        }

        private int get_selected_payload()
        {
            return m_main_menu.GetSelectedPayload<int>();
        }

        /// <summary>
        /// Converts the selected index into that button's return value.
        /// </summary>
        private Career_CustomStartSelectReturnValue get_return_value_payload()
        {
            return m_button_data_list[get_selected_payload()].payload;
        }

        private MachLeagueDataElement make_data_element(string label, Sprite logo, bool contract, bool subtitle, int payload)
        {
            // Shorthand for a button that is enabled, selectable and visible.
            return make_data_element(label, logo, contract, subtitle, payload, true, true, true);
        }

        private MachLeagueDataElement make_data_element(string label, Sprite logo, bool is_contract, bool has_subtitle, int payload, bool is_enabled, bool is_selectable, bool is_visible)
        {
            MachLeagueDataElement mde = new MachLeagueDataElement(label, logo, is_contract, has_subtitle, is_enabled, is_selectable, is_visible);
            mde.SetPayload(payload);

            return mde;
        }

        private void fill_in_screen(bool animate_new_event)
        {
            int selected_index = get_selected_payload();

            // The header index is bounds-checked, so an out-of-range index leaves the current
            // image in place.
            if(m_button_data_list[selected_index].header_screenshot_idx >= 0 && m_button_data_list[selected_index].header_screenshot_idx < m_series_headers.Length)
            {
                // The zoom is restarted only when SetNewImage reports that it accepted the new
                // sprite. A null sprite skips this step.
                if(m_series_headers[m_button_data_list[selected_index].header_screenshot_idx] != null && m_series_header.SetNewImage(m_series_headers[m_button_data_list[selected_index].header_screenshot_idx], animate_new_event))
                {
                    // The outgoing image continues the zoom from the incoming image's current
                    // progress while the incoming image starts from zero. This keeps the
                    // cross-fade from jumping.
                    m_old_track_image_anim.Play(zoom_track_anim, 0, m_new_track_image_anim.GetCurrentAnimatorStateInfo(0).normalizedTime);
                    m_new_track_image_anim.Play(zoom_track_anim, 0, 0f);
                }
            }

            m_current_series_name.SetNewText(m_button_data_list[selected_index].label, animate_new_event);
        }           

        /// <summary>
        /// Registers the message names the handler uses; they must match its strings exactly.
        /// </summary>
        protected override void mach_init()
        {
            // Messages
            m_msg_handler_registry.RegisterAction("OnInteract", m_main_menu.Interact);

            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);

            m_msg_handler_registry.RegisterRequest("GetSelectedPayload", get_selected_payload);
            m_msg_handler_registry.RegisterRequest("GetReturnValuePayload", get_return_value_payload);
            m_msg_handler_registry.RegisterImmediateAction<List<CustomStartButtonInfo>>("SetButtons", create_buttons);
        }

        private void create_buttons(List<CustomStartButtonInfo> list_of_buttons)
        {
            m_button_data_list = list_of_buttons;

            List<MachLeagueDataElement> dirt_career_condensed_data = new List<MachLeagueDataElement>();

            for(int i = 0; i < list_of_buttons.Count; i++)
            {
                // The payload is the list index i, not the button's return value. is_enabled is
                // passed as both the enabled and the selectable flag, so disabled buttons cannot
                // be selected.
                dirt_career_condensed_data.Add(make_data_element(list_of_buttons[i].label, list_of_buttons[i].logo, list_of_buttons[i].is_contract, list_of_buttons[i].has_subtitle, i, list_of_buttons[i].is_enabled, list_of_buttons[i].is_enabled, true));
            }

            // Expects at least one button; the first one starts selected.
            string input_id = dirt_career_condensed_data[0].GetId();
            m_main_menu.Initialize(dirt_career_condensed_data, m_visual_els, input_id, m_anim_system);
            // Fills the initial name and header without animation.
            fill_in_screen(false);
        }
    }
}
