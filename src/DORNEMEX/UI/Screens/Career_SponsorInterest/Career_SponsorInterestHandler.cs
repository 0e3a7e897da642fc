/*
 * Drives the sponsor-interest screen from career data. On init it reads the current league, then
 * pushes that league's logo, the number of events in its season, the current sponsor rank, the
 * sponsors at that rank, and the standings requirement for the next rank. All of these values go
 * to the screen as immediate actions. The data comes from the career progress held in the global
 * game state. After that, the update loop only waits for cancel and returns HA_BACK; an external
 * exit yields HA_EXIT.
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

namespace DORNEMEX.UI.Screens.Career_SponsorInterest
{
    /// <summary>
    /// Carries nothing beyond the exit action.
    /// </summary>
    public class Career_SponsorInterestReturn : HandlerReturn
    {       
        public Career_SponsorInterestReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }

    public class Career_SponsorInterestHandler : AMachScreenHandler<Career_SponsorInterestReturn>
    {
        /// <summary>
        /// The screen is identified by its class's full type name string.
        /// </summary>
        public Career_SponsorInterestHandler() : base(typeof(Career_SponsorInterest).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        protected override void mach_init()
        {          
            // The view always reflects the league LeagueManager reports as current.
            LeagueType series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            init_display(series);
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            // Polls input once per frame; cancel is the only way out, and it sets the HA_BACK
            // return.
            while(!should_exit)
            {
                if(m_input_state.CANCEL_BTN)
                {
                    SetReturnValue(new Career_SponsorInterestReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                yield return null;
            }
        }

        public override Career_SponsorInterestReturn GetExitValue()
        {
            return new Career_SponsorInterestReturn(HandlerAction.HA_EXIT);
        }

        private void init_display(LeagueType series)
        {
            ILeagueInfo league_info = LeagueManager.Instance.GetLeagueInfo(series);
            m_screen.DoImmediateAction("SetSeriesLogo", league_info.logo);
            
            ICareerProgress career = get_career_progress();
            ISeasonProgress progress = career.GetSeasonProgressByLeague(series);
            // The race count shown is the number of entries in that season's event list.
            m_screen.DoImmediateAction("SetRaceCount", progress.GetSeasonInfo().seasonEventList.Count);

            init_sponsor_list(series);
        }

        private void init_sponsor_list(LeagueType series)
        {
            List<SponsorStatusDisplay> sponsor_list;
            List<SponsorDisplay> available_sponsors;
            ICareerProgress career = get_career_progress();

            sponsor_list = career.GetAllSponsors(series);
            available_sponsors = career.GetAvailableSponsors(series);
            
            // The current rank comes from the first available sponsor, so at least one available
            // sponsor is required here.
            int current_rank = available_sponsors[0].rank;
            m_screen.DoImmediateAction("SetRank", current_rank);

            // Starts at -1, which the screen treats as "no higher tier", hiding the hint. It is
            // then combined through DORNEMEXMath.iMax with the requirement of each sponsor ranked
            // above the current rank.
            int next_best_rank_req = -1;
            List<SponsorInterestDisplayInfo> combined_list = new List<SponsorInterestDisplayInfo>();
            for(int i = 0; i < sponsor_list.Count; i++)
            {
                // Only sponsors at exactly the current rank become cards. For example, with
                // current rank 2 and sponsors ranked 1, 2, 2 and 3, two cards are sent.
                if(sponsor_list[i].sponsor.rank == current_rank)
                {
                    combined_list.Add(new SponsorInterestDisplayInfo(sponsor_list[i], series));
                }

                if(sponsor_list[i].sponsor.rank > current_rank)
                {
                    next_best_rank_req = DORNEMEXMath.iMax(next_best_rank_req, sponsor_list[i].sponsor.standingsPosRequirement);
                }
            }

            // Cards are sent before the position requirement, but the two actions write to
            // separate parts of the screen.
            m_screen.DoImmediateAction("CreateDisplay", combined_list);
            m_screen.DoImmediateAction("SetNextPositionRequirement", next_best_rank_req);
        }

        private ICareerProgress get_career_progress()
        {
            return GSProxy.gameState.GetCareerProgress();
        }
    }
}
