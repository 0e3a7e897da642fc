/*
 * Lets the player pick which series to race in the post-season. mach_init sets up each option from
 * team contracts and existing post-season plans, preselects a preferred series and applies
 * freezing. mach_update then relays input to the screen until accept or cancel. Accept writes the
 * four Participate/Skip values into career progress as the post-season plan. adjust_display
 * freezes the remaining participating series when one or none is selected and unfreezes selected
 * ones otherwise, while left input is ignored in that same one-or-none case.
 */
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.Screens.Career_SeriesInvolvementSelection;

namespace DORNEMEX.UI.Screens.Career_SeriesInvolvementSelection
{
    public class Career_SeriesInvolvementSelectionReturn : HandlerReturn
    {
        /// <summary>
        /// True only when the screen was left by accepting; set in exit_screen.
        /// </summary>
        public bool accept;

        public Career_SeriesInvolvementSelectionReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    public class Career_SeriesInvolvementSelectionHandler : AMachScreenHandler<Career_SeriesInvolvementSelectionReturn>
    {
        public Career_SeriesInvolvementSelectionHandler() : base(typeof(Career_SeriesInvolvementSelection).ToString(), HandlerAction.HA_PRESENT) { }

        protected override void mach_init()
        {
            var progress = get_career_progress();
            var post_season_statuses = progress.GetAllPostSeasonStatus();

            // set up defaults
            LeagueBundle<bool> series_available = new LeagueBundle<bool>(); //bools
            // Indices 0 to 3 are cast to LeagueType to visit the four leagues.
            for (int i = 0; i < 4; i++)
            {
                LeagueType curr_series = (LeagueType)i;
                int available_ride_count = progress.GetTeamContracts(curr_series).Count;
                PostSeasonStatus status = post_season_statuses.GetByLeague(curr_series);

                // A series is a candidate for the default choice only if it has at least one team
                // contract and no existing plan.
                series_available.SetByLeague(curr_series, (available_ride_count > 0 && !status.isPlanned));
                initialize_options(get_option_name(curr_series), status, (available_ride_count > 0));
            }

            // The predicate matches entries equal to true, so GetLeagueByPriority picks among the
            // candidates. The chosen series is set to Participate and given the cursor.
            LeagueType preferred_series = series_available.GetLeagueByPriority(x => { bool b = true; return x == b; });
            m_screen.DoImmediateAction<string>("SetOptionToJoin", get_option_name(preferred_series));
            m_screen.DoImmediateAction<string>("SetSelection", get_option_name(preferred_series));
            
            // Runs after the defaults so freezing reflects the preselected state; for example, if
            // only the preferred series participates, it gets frozen.
            adjust_display();

            base.mach_init();
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    // will force a save because of format of this game.
                    ICareerProgress progress = get_career_progress();
                    // The plan comes from the screen's current toggles, read through
                    // grab_selection, before the return value is set.
                    progress.SetPostSeasonStatusPlan(grab_selection());
                    should_exit = exit_screen(HandlerAction.HA_ACCEPT_NO_ANIM);

                    // Lets this screen transition off without waiting for the next screen.
                    m_trans_off_waits_for_next_screen = false;
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    should_exit = exit_screen(HandlerAction.HA_BACK);
                }
                else if (m_input_state.UP)
                {
                    m_screen.DoImmediateAction("SelectUp");
                }
                else if (m_input_state.DOWN)
                {
                    m_screen.DoImmediateAction("SelectDown");
                }
                else if (m_input_state.RIGHT)
                {
                    // After a toggle change finishes, freezing is recomputed from the new
                    // selection.
                    yield return m_screen.DoAction("SelectRight");
                    adjust_display();
                }
                else if (m_input_state.LEFT && test_selection())
                {
                    yield return m_screen.DoAction("SelectLeft");
                    adjust_display();
                }
                yield return null;
            }
        }

        public override Career_SeriesInvolvementSelectionReturn GetExitValue()
        {
            return new Career_SeriesInvolvementSelectionReturn(HandlerAction.HA_EXIT);
        }

        private bool exit_screen(HandlerAction action_to_exit)
        {
            var return_value = new Career_SeriesInvolvementSelectionReturn(action_to_exit);

            // accept is true only for HA_ACCEPT_NO_ANIM, so the cancel path returns false; the
            // method always returns true to end the loop.
            return_value.accept = action_to_exit == HandlerAction.HA_ACCEPT_NO_ANIM;
            SetReturnValue(return_value);
            return true;
        }

        private void initialize_options(string option_id, PostSeasonStatus status, bool available_teams_exist)
        {
            // An existing plan forces Participate, and a completed post-season also locks the
            // option. With no plan and no contracts, the option is forced to Skip and locked.
            // Otherwise it keeps the screen's Skip default.
            if (status.isPlanned)
            {
                m_screen.DoImmediateAction<string>("SetOptionToJoin", option_id);

                // fixed interaction, blocked from racing
                if (status.state == PostSeasonState.PSS_COMPLETE)
                    m_screen.DoImmediateAction<string>("DisableOption", option_id);
            }
            else if (available_teams_exist == false)
            {
                m_screen.DoImmediateAction<string>("SetOptionToSkip", option_id);
                m_screen.DoImmediateAction<string>("DisableOption", option_id);
            }
        }

        private ICareerProgress get_career_progress()
        {
            ICareerProgress progress = GSProxy.gameState.GetCareerProgress();
            return progress;
        }

        private LeagueBundle<bool> grab_selection()
        {
            LeagueBundle<bool> selection = new LeagueBundle<bool>();
            selection.dirt = m_screen.GetValue<bool>("GetDirtInvolvement");
            selection.truck = m_screen.GetValue<bool>("GetTruckInvolvement");
            selection.xfinity = m_screen.GetValue<bool>("GetXfinityInvolvement");
            selection.cup = m_screen.GetValue<bool>("GetCupInvolvement");
            return selection;
        }

        private void adjust_display()
        {
            LeagueBundle<bool> selections = grab_selection();

            // Counts series set to Participate; for example, cup and truck give 2.
            int selected_count =
                (selections.cup ? 1 : 0) +
                (selections.xfinity ? 1 : 0) +
                (selections.truck ? 1 : 0) +
                (selections.dirt ? 1 : 0);

            // handle edge case transition
            if (selected_count <= 1)
            {
                // Only the first participating, non-disabled series in cup, xfinity, truck, dirt
                // order is frozen, and with nothing selected no branch runs.
                if (selections.cup && !m_screen.GetValue<string, bool>("IsOptionDisabled", get_option_name(LeagueType.CUP)))
                    m_screen.DoImmediateAction<string>("SetOptionFrozen", get_option_name(LeagueType.CUP));
                else if (selections.xfinity && !m_screen.GetValue<string, bool>("IsOptionDisabled", get_option_name(LeagueType.XFINITY)))
                    m_screen.DoImmediateAction<string>("SetOptionFrozen", get_option_name(LeagueType.XFINITY));
                else if (selections.truck && !m_screen.GetValue<string, bool>("IsOptionDisabled", get_option_name(LeagueType.TRUCK)))
                    m_screen.DoImmediateAction<string>("SetOptionFrozen", get_option_name(LeagueType.TRUCK));
                else if (selections.dirt && !m_screen.GetValue<string, bool>("IsOptionDisabled", get_option_name(LeagueType.DIRT)))
                    m_screen.DoImmediateAction<string>("SetOptionFrozen", get_option_name(LeagueType.DIRT));
            }
            // normal transition
            else
            {
                // With two or more selected, any selected option that is frozen but not disabled
                // is re-enabled. For example, truck frozen alone becomes unfrozen once dirt is
                // switched to Participate.
                for (int i = 0; i < 4; i++)
                {
                    LeagueType series_type = (LeagueType)i;
                    bool is_selected = selections.GetByLeague(series_type);
                    string option_id = get_option_name(series_type);

                    if (is_selected && m_screen.GetValue<string, bool>("IsOptionFrozen", option_id) && !m_screen.GetValue<string, bool>("IsOptionDisabled", option_id))
                        m_screen.DoImmediateAction<string>("SetOptionUnfrozen", option_id);
                }
            }
        }

        /// <summary>
        /// Maps a league to its option ID; MAX and any unlisted value fall back to the dirt ID.
        /// </summary>
        private string get_option_name(LeagueType series)
        {
            Career_SeriesInvolvementConstants constants = new Career_SeriesInvolvementConstants();
            switch (series)
            {
                case LeagueType.CUP:
                    return constants.CUP_ID;
                case LeagueType.XFINITY:
                    return constants.XFINITY_ID;
                case LeagueType.TRUCK:
                    return constants.TRUCK_ID;
                case LeagueType.DIRT:
                    return constants.DIRT_ID;
                case LeagueType.MAX:
                    return constants.DIRT_ID;
            }

            return constants.DIRT_ID;
        }

        // only called on select left
        private bool test_selection()
        {
            // Returns false with one or no participating series, which makes mach_update ignore
            // left input.
            var selections = grab_selection();

            int selected_count =
            (selections.cup ? 1 : 0) +
            (selections.xfinity ? 1 : 0) +
            (selections.truck ? 1 : 0) +
            (selections.dirt ? 1 : 0);

            if (selected_count <= 1)
                return false;

            return true;
        }

        private void log_selections()
        {
            var selections = grab_selection();

            for (int i = 0; i < 4; i++)
            {
                LeagueType series_type = (LeagueType)i;
            }
        }
    }
}
