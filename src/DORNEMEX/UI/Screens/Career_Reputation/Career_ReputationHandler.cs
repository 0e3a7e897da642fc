/*
 * Drives the career reputation screen. It pushes per-series friend and rival counts, the overall
 * reputation score and a sorted list of driver relations to the screen through named immediate
 * actions, and lets the player cycle which series is shown. Cycling really changes the league
 * manager's current league, so m_init_series remembers the league on entry and mach_transition_off
 * switches back to it before leaving. mach_init sets the button prompt and fills the display once.
 * mach_update then polls input once per frame until cancel sets the exit return value.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Types;
using System;
using DORNEMEX.GameState;
using System.Collections.Generic;

namespace DORNEMEX.UI.Screens.Career_Reputation
{
    public class Career_ReputationHandler : AMachScreenHandler<Career_ReputationReturn>
    {
        /// <summary>
        /// Only relations at exactly this level count toward the friend and rival totals in
        /// fill_displays; the value is read from CareerProgressUtil when the handler is
        /// constructed.
        /// </summary>
        private int FULL_RELATIONSHIP_LEVEL = Utility.CareerProgressUtil.maxRelationLevel;

        /// <summary>
        /// League that was current when the screen opened or a child screen returned;
        /// mach_transition_off restores it on the way out.
        /// </summary>
        private LeagueType m_init_series;
        // tracks if the user can switch between series. 
        private bool m_have_multiple_series;

        /// <summary>
        /// Refetched on every fill_displays call and sorted in place before it is handed to the
        /// screen.
        /// </summary>
        private List<RelationDisplay> m_full_driver_list;

        // state change tracking
        private bool m_switched_series;

        /// <summary>
        /// Binds the handler to the Career_Reputation screen by that type's full name string.
        /// </summary>
        public Career_ReputationHandler() : base(typeof(Career_Reputation).ToString(), HandlerAction.HA_PRESENT) { }

        protected override void mach_init()
        {
            // The league current at entry becomes the one restored on exit.
            m_init_series = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            adjust_button_prompt(m_init_series);
            refresh_display(m_init_series);
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            while (!should_exit)
            {
                // ALT1 is honored only when adjust_button_prompt found a different next series;
                // otherwise the press falls through to the later checks.
                if (m_input_state.ALT1_BTN && m_have_multiple_series)
                {
                    // set the current league
                    var series = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
                    // The switch is yielded so it finishes before the prompt is recomputed,
                    // because adjust_button_prompt compares against the league manager's current
                    // league.
                    series = Utility.CareerProgressUtil.GetNextValidRelationshipSeries(series);
                    yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(series);

                    // Marks the screen as changed so changes_were_made reports it; cancel_changes
                    // clears it.
                    m_switched_series = true;
                    fill_displays();
                    play_sound(HandlerAction.HA_OPTION);

                    // Refreshes the logo and data for the new series, then retargets the prompt at
                    // the series after it, so repeated presses keep cycling.
                    refresh_display(series);
                    adjust_button_prompt(series);
                }
                else if (m_input_state.LEFT)
                {
                    m_screen.DoImmediateAction("SelectLeft");
                }
                else if (m_input_state.RIGHT)
                {
                    m_screen.DoImmediateAction("SelectRight");
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    // Only cancel ends the loop, and the return value carries HA_EXIT.
                    SetReturnValue(new Career_ReputationReturn(HandlerAction.HA_EXIT));
                    should_exit = true;
                }

                // Yields once per frame, so at most one input branch runs per frame, in the
                // priority order above.
                yield return null;
            }
        }

        protected override IEnumerator mach_transition_off()
        {
            // Browsing other series changed the global current league, so the entry league is put
            // back before the base transition runs; nothing is switched when it already matches.
            if (!InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.CurrentLeagueMatches(m_init_series))
            {
                yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(m_init_series);
            }

            yield return base.mach_transition_off();
        }

        protected override void child_screen_activated()
        {
            // Returning from a child screen takes whatever league is current at that point as the
            // new league to restore, without recomputing the button prompt.
            m_init_series = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            refresh_display(m_init_series);
        }

        private void refresh_display(LeagueType desired_series)
        {
            set_title(desired_series);
            fill_displays();
        }

        // inherited functions
        protected override bool changes_were_made()
        {
            return m_switched_series;
        }


        /// <summary>
        /// Clearing the flag makes changes_were_made report no change afterwards; the league itself
        /// is restored separately in mach_transition_off.
        /// </summary>
        protected override IEnumerator cancel_changes(bool save)
        {
            m_switched_series = false;

            yield return base.cancel_changes(save);
        }

        public override Career_ReputationReturn GetExitValue()
        {
            return new Career_ReputationReturn(HandlerAction.HA_EXIT);
        }

        protected override String get_tab_name()
        {
            return "Reputation";
        }

        private void adjust_button_prompt(LeagueType current_series)
        {
            // The prompt names the series ALT1 would switch to, built as "Switch to " followed by
            // that league's shortName.
            var desired_series = Utility.CareerProgressUtil.GetNextValidRelationshipSeries(current_series);
            var desired_league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(desired_series);
            string button_text = "Switch to ";
            button_text += desired_league.shortName;
            m_screen.DoImmediateAction<string>("AdjustLeagueButtonText", button_text);

            // If the next valid series is already the current league, there is nothing else to
            // cycle to, so the button is hidden and ALT1 is ignored in mach_update.
            m_have_multiple_series = !InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.CurrentLeagueMatches(desired_series);
            m_screen.DoImmediateAction<bool>("DisplayLeagueButton", m_have_multiple_series);
        }

        private void set_title(LeagueType current_series)
        {
            var league_info = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(current_series);
            // Only the series logo is set as the title.
            m_screen.DoImmediateAction<Sprite>("SetSeriesLogo", league_info.logo);
        }


        private void fill_displays()
        {
            ICareerProgress progress = get_career_progress();
            m_full_driver_list = progress.GetCurrentRelations();

            List<ReputationDisplayInfo> data = new List<ReputationDisplayInfo>();
            // Walks league indices from 3 down to 0, so rows are added in reverse enum order;
            // every series gets a row, including those where reputation is not possible.
            for (int i = 3; i >= 0; i--)
            {
                LeagueType current_series = (LeagueType)i;
                var league_info = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(current_series);

                // A series supports reputation only when ValidateRelationshipSeries returns it
                // unchanged.
                bool reputation_possible = current_series == Utility.CareerProgressUtil.ValidateRelationshipSeries(current_series);

                // The row total is full-level friends minus full-level rivals; for example, 3
                // friends and 1 rival give 2.
                data.Add(new ReputationDisplayInfo(current_series, league_info.logo,
                    progress.GetRivalCountByAngerLevel(FULL_RELATIONSHIP_LEVEL, current_series),
                    progress.GetFriendCountByFriendLevel(FULL_RELATIONSHIP_LEVEL, current_series),
                    progress.GetFriendCountByFriendLevel(FULL_RELATIONSHIP_LEVEL, current_series) - progress.GetRivalCountByAngerLevel(FULL_RELATIONSHIP_LEVEL, current_series),
                    reputation_possible));
            }
            m_screen.DoImmediateAction<List<ReputationDisplayInfo>>("SetReputationData", data);
            // The overall score comes straight from career progress and is not summed from the
            // per-series rows.
            m_screen.DoImmediateAction<int>("SetOverallReputation", progress.GetReputationScore());


            // to show negatively-scored drivers first, sort ascending
            m_full_driver_list.Sort(sort_by_rivals_score_then_alpha);
            m_screen.DoImmediateAction<List<RelationDisplay>>("CreateDriverDisplay", m_full_driver_list);
        }

        private ICareerProgress get_career_progress()
        {
            ICareerProgress progress = GSProxy.gameState.GetCareerProgress();
            return progress;
        }

        /// <summary>
        /// Comparison for List.Sort, ascending by score. For example, scores -4 and 2 give -6, so a
        /// comes first. Equal scores fall back to last name and then first name via
        /// string.CompareTo, with both personas looked up across all leagues.
        /// </summary>
        private int sort_by_rivals_score_then_alpha(RelationDisplay a, RelationDisplay b)
        {
            if (a.score != b.score)
                return a.score - b.score;

            var persona_a = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(a.personaId);
            var persona_b = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(b.personaId);

            if (persona_a.lastName != persona_b.lastName)
                return persona_a.lastName.CompareTo(persona_b.lastName);

            return persona_a.firstName.CompareTo(persona_b.firstName);
        }

        /// <summary>
        /// Same tie-breaking as sort_by_rivals_score_then_alpha, but it computes b minus a, so
        /// higher scores come first.
        /// </summary>
        private int sort_by_friend_score_then_alpha(RelationDisplay a, RelationDisplay b)
        {
            if (a.score != b.score)
                return b.score - a.score;

            var persona_a = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(a.personaId);
            var persona_b = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(b.personaId);

            if (persona_a.lastName != persona_b.lastName)
                return persona_a.lastName.CompareTo(persona_b.lastName);

            return persona_a.firstName.CompareTo(persona_b.firstName);
        }
    }
}
