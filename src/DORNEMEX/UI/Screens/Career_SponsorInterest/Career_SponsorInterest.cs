/*
 * Screen side of the sponsor-interest view. It registers named immediate actions that a handler
 * calls to set a series logo, a star rank, a season race count, the standing needed for better
 * sponsors, and a set of sponsor cards. CreateDisplay turns each display info into a card data
 * element and binds the elements, in order, to a fixed array of serialized cards. Any card beyond
 * the data is hidden. On transition on, the base screen transition runs first, and then the cards
 * play their on animation one after another, each offset by a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DORNEMEX.Types;
using DORNEMEX.Utility;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;
using TMPro;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Screens.Career_SponsorInterest
{
    /// <summary>
    /// Pairs a sponsor's status (its terms plus whether the position and alignment requirements are
    /// met) with its series, so the card builder can decide whether to show a car model logo.
    /// </summary>
    public struct SponsorInterestDisplayInfo
    {
        public SponsorStatusDisplay sponsorDisplay;
        public LeagueType series;

        public SponsorInterestDisplayInfo(SponsorStatusDisplay sponsor_display, LeagueType _series)
        {
            this.sponsorDisplay = sponsor_display;
            this.series = _series;
        }
    }

    /// <summary>
    /// Unity component; the serialized fields are assigned in the editor and are only written to by
    /// the message actions registered in mach_init.
    /// </summary>
    public class Career_SponsorInterest : AMachScreen
    {
        [SerializeField] private StarDisplay m_stars;
        [SerializeField] private Image m_series_logo;
        [SerializeField] private GameObject m_better_sponsor_display;
        [SerializeField] private TextMeshProUGUI m_better_sponsor_pos_text;
        [SerializeField] private TextMeshProUGUI m_race_count_text;

        /// <summary>
        /// Fixed pool of cards. Its length caps how many sponsors can appear, whatever the size of
        /// the list the handler sends.
        /// </summary>
        [SerializeField] private SponsorInterestCard[] m_sponsor_displays;

        /// <summary>
        /// Offset passed to the cascade between the start of one card's animation and the next.
        /// </summary>
        private const float SPONSOR_DISPLAY_CASCADE_DELAY = 0.1f;

        protected override void mach_init()
        {
            // These keys and payload types must match exactly what the handler passes to
            // DoImmediateAction, or the handler's message finds no action registered for it.
            m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetSeriesLogo", set_series_logo);
            m_msg_handler_registry.RegisterImmediateAction<int>("SetRank", set_star_ranking);
            m_msg_handler_registry.RegisterImmediateAction<int>("SetRaceCount", set_race_count);
            m_msg_handler_registry.RegisterImmediateAction<int>("SetNextPositionRequirement", set_next_position_requirement);
            m_msg_handler_registry.RegisterImmediateAction<List<SponsorInterestDisplayInfo>>("CreateDisplay", create_sponsor_tiles);
        }

        IEnumerator no_controller_animation()
        {
            yield return null;
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();

            // CascadeTransition is given a list, so the serialized array is copied into one in
            // card order.
            List<SponsorInterestCard> sd_list = new List<SponsorInterestCard>();
            for (int i = 0; i < m_sponsor_displays.Length; i++)
            {
                sd_list.Add(m_sponsor_displays[i]);
            }
            // Plays "VisualTransitionOn" on each card in array order, spaced by the cascade delay,
            // including cards hidden by CreateDisplay.
            yield return AnimationHelper.CascadeTransition<SponsorInterestCard>(m_anim_system, sd_list, 
                no_controller_animation, "VisualTransitionOn", SPONSOR_DISPLAY_CASCADE_DELAY);
        }

        private void set_series_logo(Sprite logo)
        {
            m_series_logo.sprite = logo;
        }

        private void set_star_ranking(int rank)
        {
            m_stars.SetStars(rank);
        }

        private void set_race_count(int race_count)
        {
            // For example, 12 becomes "12 Races".
            m_race_count_text.text = race_count + " Races";
        }

        /// <summary>
        /// A value of zero or less hides the better-sponsor hint. The handler sends -1 when no
        /// higher-rank sponsor exists.
        /// </summary>
        private void set_next_position_requirement(int pos)
        {
            m_better_sponsor_display.SetActive(pos > 0);

            if (pos > 0)
            {
                // Shown one place further on than the value received. For example, pos 4 is
                // rendered as MakeOrdinalString(5) followed by " Place".
                m_better_sponsor_pos_text.text = StringUtil.MakeOrdinalString(pos + 1) + " Place";
            }
        }

        /// <summary>
        /// Copies the sponsor's name, logo, payout, bonus, requirements and met flags into a card
        /// data element, and attaches the sponsor id as the payload.
        /// </summary>
        private SponsorInterestCardDataElement create_data_element(SponsorInterestDisplayInfo display_info)
        {
            // For the DIRT series the car model logo argument is null; every other series looks
            // the logo up from the sponsor's model.
            SponsorInterestCardDataElement element = new SponsorInterestCardDataElement(
                display_info.sponsorDisplay.sponsor.name, display_info.sponsorDisplay.sponsor.logo, display_info.sponsorDisplay.sponsor.racePayout, display_info.sponsorDisplay.sponsor.signingBonus, display_info.sponsorDisplay.sponsor.standingsPosRequirement,
                display_info.sponsorDisplay.sponsor.alignmentRequirement, display_info.sponsorDisplay.metPositionReq, display_info.sponsorDisplay.metAlignmentRequirement, display_info.series == LeagueType.DIRT ? null : CareerProgressUtil.GetCarModelLogo(display_info.sponsorDisplay.sponsor.model));
            element.SetPayload(display_info.sponsorDisplay.sponsor.id);

            return element;
        }

        private void create_sponsor_tiles(List<SponsorInterestDisplayInfo> display_list)
        {
            // All data elements are built before any card is touched, so the binding loop can
            // compare indices against the final count.
            List<SponsorInterestCardDataElement> data_element_list = new List<SponsorInterestCardDataElement>();

            for (int i = 0; i < display_list.Count; i++)
            {
                data_element_list.Add(create_data_element(display_list[i]));
            }
                     
            // This loop runs over the fixed card array, not the data. Cards past the last entry are
            // hidden, and any extra entries are not shown.
            for (int i = 0; i < m_sponsor_displays.Length; i++)
            {
                // Every card's active state is set on each call, so a shorter list on a later call
                // hides cards that an earlier call filled.
                m_sponsor_displays[i].gameObject.SetActive(i < data_element_list.Count);
                // The card is cast to the listable interface to reach its SetData.
                if (i < data_element_list.Count)
                {
                    ((DORNEMEX.UI.Elements.MachElements.IMachListable<DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable>)m_sponsor_displays[i]).SetData(data_element_list[i]);
                }
            }
        }
    }
}
