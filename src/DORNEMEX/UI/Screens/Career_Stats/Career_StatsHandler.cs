/*
 * Collects career statistics from the career progress in the global game state and sends them to
 * the stats screen. Totals go first through SetTitle. Then one StatParams is built for each of the
 * first four league values, with the counts, a seasons figure and an active flag. That list is
 * reversed to match the screen's top-to-bottom layout and sent through SetSeriesDisplay. The
 * update loop waits for cancel, clears input and returns HA_BACK.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Career_Stats
{
    public class Career_StatsReturn : HandlerReturn
    {       
        public Career_StatsReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }

    public class Career_StatsHandler : AMachScreenHandler<Career_StatsReturn>
    {
        public Career_StatsHandler() : base(typeof(Career_Stats).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        protected override void mach_init()
        {
            ICareerProgress career = get_career_progress();

            // The totals use the current season count and a series of 0; the screen ignores series
            // for totals.
            m_screen.DoImmediateAction("SetTitle", new StatParams( career.GetCurrentSeasonCount(), 
                                                                0,
                                                                career.CalcTotalRaces(),
                                                                career.CalcTotalLapsCompleted(),
                                                                career.CalcTotalLapsLed(), 
                                                                career.CalcTotalPoleQualifies(), 
                                                                career.CalcTotalTop20s(), 
                                                                career.CalcTotalTop10s(), 
                                                                career.CalcTotalTop5s(), 
                                                                career.CalcTotalWins(), 
                                                                career.CalcTotalChampionshipWins()));

            List<StatParams> display_params = new List<StatParams>();

            // Walks the first four LeagueType values by casting 0 to 3 to the enum.
            for (int i = 0; i < 4; i++)
            {
                LeagueType series = (LeagueType)i;
                Sprite logo = LeagueManager.Instance.GetLeagueInfo(series).logo;
                int race_count = career.CalcTotalRacesInLeague(series);
                int pole_count = career.CalcTotalPoleQualifiesInLeague(series);
                int lapsCompleted = career.CalcTotalLapsCompletedInLeague(series);
                int lapsLead = career.CalcTotalLapsLedInLeague(series);
                int top20s = career.CalcTotalTop20sInLeague(series);
                int top10s = career.CalcTotalTop10sInLeague(series);
                int top5s = career.CalcTotalTop5sInLeague(series);
                int wins = career.CalcTotalWinsInLeague(series);
                int champ_wins = career.CalcTotalChampionshipWinsInLeague(series);

                // False only in the POST_SEASON state.
                bool currentlyParticipating = career.GetCurrentState() != CareerProgressState.POST_SEASON;
                // A league is shown as active if it has any recorded race, or if ValidateSeries
                // hands back the same league for the current participation flag.
                bool isActive = race_count > 0 || series == CareerProgressUtil.ValidateSeries(series, currentlyParticipating);

                int seasons = career.GetHistoricParticipatedSeasonCountByLeague(series);

                // i is stored as the series before the reordering, so each row keeps its own
                // league index after the swap.
                display_params.Add(new StatParams(logo, seasons, i, race_count, lapsCompleted, lapsLead, pole_count, top20s, top10s, top5s, wins, champ_wins, isActive));
            }

            //re-order params to fit the designed UI ordering. iteration goes from lowest league to highest, UI goes from 
            //lowest on bottom, to highest on top, so this is swapping them.
            int loop_count = Mathf.FloorToInt(display_params.Count / 2);
            // With four entries, loop_count is 2 and last_element is 3, so the loop swaps 0 with 3
            // and 1 with 2, giving the order 3, 2, 1, 0. Integer division already drops any
            // remainder before FloorToInt.
            int last_element = display_params.Count - 1;

            for (int i = 0; i < loop_count; i++)
			{
			    StatParams temp = display_params[i];
			    display_params[i] = display_params[last_element - i];
			    display_params[last_element - i] = temp;
            }

            m_screen.DoImmediateAction("SetSeriesDisplay", display_params);

            base.mach_init();
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            while (!should_exit)
            {
                // Unlike the other handlers, this loop only yields when cancel is not pressed, so
                // on cancel the coroutine ends in the same frame.
                if (m_input_state.CANCEL_BTN)
                {
                    ClearInput();
                    SetReturnValue(new Career_StatsReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                else
                {
                    yield return null;
                }
            }
        }

        public override Career_StatsReturn GetExitValue()
        {
            return new Career_StatsReturn(HandlerAction.HA_EXIT);
        }

        private ICareerProgress get_career_progress()
        {
            return GSProxy.gameState.GetCareerProgress();
        }

    }
}
