/*
 * Screen side of sponsor selection. The handler sends a title, a season length and a list of
 * sponsors. The screen turns each sponsor into card data, creates card visuals up to the
 * controller's visible size, and initializes a horizontal list controller with the first sponsor
 * selected. Left, right and interact input is forwarded to that controller, and the handler reads
 * the chosen sponsor id back through the GetSelectedPayload request. On transition on, the base
 * transition runs first, then the controller's.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility;
using DORNEMEX.GameState;
using TMPro;

namespace DORNEMEX.UI.Screens.Career_SponsorSelection
{
    /// <summary>
    /// Pairs a sponsor offer with its series; the series only decides whether a car model logo is
    /// shown.
    /// </summary>
    public struct SponsorDisplayInfo
    {
        public SponsorDisplay sponsorDisplay;
        public LeagueType series;

        public SponsorDisplayInfo(SponsorDisplay sponsor_display, LeagueType _series)
        {
            this.sponsorDisplay = sponsor_display;
            this.series = _series;
        }
    }

    public class Career_SponsorSelection : AMachScreen
    {
        /// <summary>
        /// Owns the list, the current selection and the interaction; the screen only forwards to
        /// it.
        /// </summary>
        [SerializeField] private SponsorHorizontalListController m_tile_controller;
        [SerializeField] private Transform m_button_attach_point;
        /// <summary>
        /// Prefab for the card visuals; each copy is placed under m_button_attach_point.
        /// </summary>
        [SerializeField] private SponsorCard m_visual_prefab;

        [SerializeField] private TextMeshProUGUI m_season_length;

        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<string>("SetTitle", set_title);
            m_msg_handler_registry.RegisterImmediateAction<int>("SetSeasonLength", set_season_legnth);
            m_msg_handler_registry.RegisterImmediateAction<List<SponsorDisplayInfo>>("CreateDisplay", create_sponsor_tiles);
            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
            // Registered as a full action rather than an immediate one, so the handler can yield
            // until the controller's Interact coroutine finishes.
            m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
            // Request that returns a value to the handler instead of only running a side effect.
            m_msg_handler_registry.RegisterRequest<SponsorId>("GetSelectedPayload", get_selected_payload);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();

            yield return m_tile_controller.TransitionOn();
        }

        private void select_left()
        {
            m_tile_controller.SelectLeft();
        }

        private void select_right()
        {
            m_tile_controller.SelectRight();
        }

        private IEnumerator on_interact()
        {
            yield return m_tile_controller.Interact();
        }

        private SponsorCardDataElement make_sponsor_data(SponsorDisplayInfo display)
        {

            // As on the interest screen, DIRT gets a null car model logo.
            SponsorCardDataElement element = new SponsorCardDataElement(
                display.sponsorDisplay.name, display.sponsorDisplay.logo, display.sponsorDisplay.racePayout, display.sponsorDisplay.signingBonus, 
                display.series == LeagueType.DIRT ? null :CareerProgressUtil.GetCarModelLogo(display.sponsorDisplay.model));
            // The SponsorId payload is what GetSelectedPayload returns once this card is selected.
            element.SetPayload(display.sponsorDisplay.id);

            return element;
        }

        private void create_sponsor_tiles(List<SponsorDisplayInfo> display_list)
        {
            List<SponsorCard> visual_list = new List<SponsorCard>();
            List<SponsorCardDataElement> data_element_list = new List<SponsorCardDataElement>();

            for (int i = 0; i < display_list.Count; i++)
            {
                data_element_list.Add(make_sponsor_data(display_list[i]));
            }

            // The smaller of the sponsor count and the controller's visible size.
            int visual_count = data_element_list.Count < m_tile_controller.GetVisibleListSize() ?
                                data_element_list.Count : m_tile_controller.GetVisibleListSize();

            // visual_list is a new local list, so this block runs whenever there is at least one
            // sponsor.
            if (visual_list == null || visual_list.Count < visual_count)
            {
                int count = 0;
                for (; count < visual_count; count++)
                {
                    visual_list.Add(instantiate_visual_element());
                }

                // Shrinks the controller's visible size when there are fewer sponsors than slots.
                // For example, 3 sponsors with a visible size of 5 create 3 cards and set the size
                // to 3; 7 sponsors create 5 cards and leave the size unchanged.
                if (count < m_tile_controller.GetVisibleListSize())
                {
                    m_tile_controller.SetVisibleListSize(count);
                }
            }

            // The first sponsor starts selected; an empty list passes string.Empty as the current
            // id.
            string current_id = data_element_list.Count > 0 ? data_element_list[0].GetId() : string.Empty;
            m_tile_controller.Initialize(data_element_list, current_id, m_anim_system);
        }

        private SponsorId get_selected_payload()
        {
            // The type requested must match the SponsorId payload set in make_sponsor_data.
            return m_tile_controller.GetSelectedPayload<SponsorId>();
        }

        private void set_title(string title_text)
        {
            m_tile_controller.SetTitle(title_text);
        }

        private void set_season_legnth(int count)
        {
            // For example, 12 becomes "12 Races".
            m_season_length.text = count + " Races";
        }

        private SponsorCard instantiate_visual_element()
        {
            SponsorCard new_tile = Instantiate<SponsorCard>(m_visual_prefab);
            // SetParent without a second argument keeps the world transform, so the local position
            // and scale are reset afterwards to sit the card at the attach point unscaled.
            new_tile.transform.SetParent(m_button_attach_point);

            new_tile.transform.localPosition = Vector3.zero;
            new_tile.transform.localScale = Vector3.one;

            return new_tile;
        }

    }
}
