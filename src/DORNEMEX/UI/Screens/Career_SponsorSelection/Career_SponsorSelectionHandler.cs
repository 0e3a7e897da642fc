/*
 * Handler for choosing a sponsor. On init it pushes every available sponsor of the current league
 * and that season's event count to the screen. It then polls input each frame, acting on only one
 * input per frame. Cancel returns HA_BACK, and left and right move the selection. Accept chooses
 * the highlighted sponsor: when the constructor's continuing flag is set, it first plays a UI
 * sound, runs the screen's interaction and shows a confirmation popup, and only a confirmed popup
 * finishes. The accepting return carries the selected SponsorId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Utility;
using DORNEMEX.GameState;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.Screens.Career_SponsorSelection
{
    /// <summary>
    /// accept and selectedSponsor are only filled on the HA_ACCEPT path; the back and exit returns
    /// leave them at their defaults.
    /// </summary>
    public class Career_SponsorSelectionReturn : HandlerReturn
    {
        public bool accept;
        public SponsorId selectedSponsor;

        public Career_SponsorSelectionReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }

    public class Career_SponsorSelectionHandler : AMachScreenHandler<Career_SponsorSelectionReturn>
    {
        /// <summary>
        /// Kept as a field so that any branch of the loop, including after the popup, can end it.
        /// </summary>
        private bool m_should_exit;
        /// <summary>
        /// When set, accept needs confirmation through a popup before a sponsor is returned.
        /// </summary>
        private bool m_is_continuing;

        private const string POPUP_TITLE = "Continue Team Confirmation";
        private const string ACCEPT_TEXT = "Accept";
        private const string CANCEL_TEXT = "Cancel";
        private const string MESSAGE_TEXT = "Do you wish race next season on your own team?";

        public Career_SponsorSelectionHandler(bool is_continuing) : base(typeof(Career_SponsorSelection).ToString(), HandlerAction.HA_PRESENT)
        {
            m_is_continuing = is_continuing;
        }

        protected override void mach_init()
        {
            LeagueType series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            init_sponsor_list(series);
            set_season_count(series);
        }

        protected override IEnumerator mach_update()
        {
            while (!m_should_exit)
            {
                if (m_input_state.CANCEL_BTN)
                {
                    SetReturnValue(new Career_SponsorSelectionReturn(HandlerAction.HA_BACK));
                    m_should_exit = true;
                }
                else if (m_input_state.ACCEPT_BTN)
                {
                    // Without the continuing flag, accept is true at once; with it, the popup's
                    // answer decides.
                    bool accept = !m_is_continuing;
                    
                    if(m_is_continuing)
                    {
                        DORNEMEXAudio.PlayUISound(UISound.Action);
                        // Waits for the screen's OnInteract action to finish before the popup
                        // opens.
                        yield return m_screen.DoAction("OnInteract");
                        MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_ACCEPT, POPUP_TITLE, MESSAGE_TEXT, ACCEPT_TEXT, CANCEL_TEXT, true);
                        // Yielding on DoScreen holds this loop until the popup handler is done, so
                        // its return value can be read next.
                        yield return MachUIWindowManager.DoScreen(popupHandler, null);

                        // A declined popup leaves m_should_exit false, so the loop keeps running
                        // and the player can pick again.
                        accept = popupHandler.GetReturnValue().Accepted();
                    }

                    if(accept)
                    {
                        Career_SponsorSelectionReturn return_val = new Career_SponsorSelectionReturn(HandlerAction.HA_ACCEPT);
                        // The sponsor id is read from the screen at the moment of acceptance, not
                        // cached.
                        return_val.selectedSponsor = m_screen.GetValue<SponsorId>("GetSelectedPayload");
                        return_val.accept = true;
                        SetReturnValue(return_val);
                        m_should_exit = true;
                    }
                }
                else if (m_input_state.LEFT)
                {
                    m_screen.DoImmediateAction("SelectLeft");
                }
                else if (m_input_state.RIGHT)
                {
                    m_screen.DoImmediateAction("SelectRight");
                }
                yield return null;
            }
        }

        public override Career_SponsorSelectionReturn GetExitValue()
        {
            return new Career_SponsorSelectionReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Sponsors are sent in the order GetAvailableSponsors returns them, and the screen selects
        /// the first.
        /// </summary>
        private void init_sponsor_list(LeagueType series)
        {
            List<SponsorDisplay> available_sponsors;
            ICareerProgress career = get_career_progress();

            available_sponsors = career.GetAvailableSponsors(series);
            List<SponsorDisplayInfo> combined_list = new List<SponsorDisplayInfo>();
            for(int i = 0; i < available_sponsors.Count; i++)
            {
                combined_list.Add(new SponsorDisplayInfo(available_sponsors[i], series));
            }
            
            m_screen.DoImmediateAction("CreateDisplay", combined_list);
        }

        private void set_season_count(LeagueType series)
        {
            // The season length is the number of events in the league's season info.
            ISeasonInfo season_info = get_career_progress().GetSeasonProgressByLeague(series).GetSeasonInfo();
            m_screen.DoImmediateAction("SetSeasonLength", season_info.seasonEventList.Count);
        }

        private ICareerProgress get_career_progress()
        {
            return GSProxy.gameState.GetCareerProgress();
        }
    }
}
