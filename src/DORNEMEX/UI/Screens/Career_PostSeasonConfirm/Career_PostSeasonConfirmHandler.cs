/*
 * Runs the post-season confirmation screen and turns the player's menu choice into a result.
 * mach_init sends the current season count, one card per joined team sorted by league with that
 * league's post-season car number, and the buttons. Start Season is always present, and Add a
 * Series is added when the constructor allowed it. mach_update handles one input per frame; accept
 * and cancel both go through set_return_value, which always reports exit.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Career_PostSeasonConfirm
{
    /// <summary>
    /// Data for one series card: a team and the car number shown as text.
    /// </summary>
    public struct SeriesDisplayParams
    {
        public ITeamDisplay team;
        public string carNum;

        public SeriesDisplayParams(ITeamDisplay _team, string car_num)
        {
            team = _team;
            carNum = car_num;
        }
    }

    /// <summary>
    /// Describes one menu button. The parameterless constructor gives a hidden button, so only the
    /// two-argument constructor produces a visible one.
    /// </summary>
    public class ButtonDisplayParams
    {
        public string buttonTitle;
        public bool show;
        public Career_PostSeasonConfirmReturn.ReturnValue returnValue;

        public ButtonDisplayParams()
        {
            buttonTitle = string.Empty;
            show = false;
            returnValue = Career_PostSeasonConfirmReturn.ReturnValue.CONFIRM;
        }

        public ButtonDisplayParams(string button_title, Career_PostSeasonConfirmReturn.ReturnValue return_value)
        {
            buttonTitle = button_title;
            show = true;
            returnValue = return_value;
        }
    }

    public class Career_PostSeasonConfirmReturn : HandlerReturn
    {
        /// <summary>
        /// BACK has value 0, so an unset returnValue reads as BACK.
        /// </summary>
        public enum ReturnValue
        {
            BACK,
            CONFIRM,
            ADD_SERIES
        }

        public ReturnValue returnValue;

        public Career_PostSeasonConfirmReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }

    public class Career_PostSeasonConfirmHandler : AMachScreenHandler<Career_PostSeasonConfirmReturn>
    {
        bool m_can_add_series;

        /// <summary>
        /// Unlike a fixed present action, the entry action comes from the caller.
        /// </summary>
        public Career_PostSeasonConfirmHandler(HandlerAction action_to_enter, bool can_add_series) : base(typeof(Career_PostSeasonConfirm).ToString(), action_to_enter)
        {
            m_can_add_series = can_add_series;
        }

        protected override void mach_init()
        {
            // The base setup runs before the screen is filled.
            base.mach_init();

            ICareerProgress cp = get_career_progress();
            m_screen.DoImmediateAction("UpdateSeasonCount", cp.GetCurrentSeasonCount());
            m_screen.DoImmediateAction("SetupSeriesCards", get_series_display_params());
            set_continue_exit_options();
        }

        /// <summary>
        /// Adding 1 to both sides cancels out, so the result orders teams by league value, lowest
        /// first. For example, values 2 and 0 give 2, which puts b first. Teams in the same league
        /// compare as 0, and List.Sort does not keep their original order.
        /// </summary>
        private int series_sort(ITeamDisplay a, ITeamDisplay b)
        {
            int a_series = (int)a.league + 1;
            int b_series = (int)b.league + 1;

            return a_series - b_series;
        }

        private List<SeriesDisplayParams> get_series_display_params()
        {
            ICareerProgress cp = get_career_progress();
            ICareerPlayerState cps = cp.GetCareerPlayerState();
            List<ITeamDisplay> joinedTeams = cps.GetJoinedTeams();
            // Sorts the list returned by GetJoinedTeams in place, so the cards appear in league
            // order.
            joinedTeams.Sort(series_sort);

            List<SeriesDisplayParams> result = new List<SeriesDisplayParams>();
            for (int i = 0; i < joinedTeams.Count; ++i)
            {
                // The car number is looked up per team from that team's league post-season status.
                PostSeasonStatus status = cp.GetPostSeasonStatus(joinedTeams[i].league);
                result.Add(new SeriesDisplayParams(joinedTeams[i], status.carNum));
            }

            return result;
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                // The else-if chain handles at most one input per frame, with priority accept,
                // cancel, up, down.
                if (m_input_state.ACCEPT_BTN)
                {
                    // The result comes from the payload of the selected button, either CONFIRM or
                    // ADD_SERIES.
                    should_exit = set_return_value(m_screen.GetValue<Career_PostSeasonConfirmReturn.ReturnValue>("GetSelected"));
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    should_exit = set_return_value(Career_PostSeasonConfirmReturn.ReturnValue.BACK);
                }
                else if (m_input_state.UP)
                {
                    m_screen.DoImmediateAction("SelectUp");
                }
                else if (m_input_state.DOWN)
                {
                    m_screen.DoImmediateAction("SelectDown");
                }

                yield return null;
            }
        }

        public override Career_PostSeasonConfirmReturn GetExitValue()
        {
            return new Career_PostSeasonConfirmReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Always returns true, so any accept or cancel ends the loop.
        /// </summary>
        private bool set_return_value(Career_PostSeasonConfirmReturn.ReturnValue return_value)
        {
            // The starting value covers BACK and any other value not matched below: HA_BACK with
            // returnValue left at BACK.
            Career_PostSeasonConfirmReturn ret_val = new Career_PostSeasonConfirmReturn(HandlerAction.HA_BACK);

            switch (return_value)
            {
                // CONFIRM and ADD_SERIES both exit with HA_ACCEPT and keep the chosen value.
                case Career_PostSeasonConfirmReturn.ReturnValue.CONFIRM:
                    ret_val = new Career_PostSeasonConfirmReturn(HandlerAction.HA_ACCEPT);
                    ret_val.returnValue = Career_PostSeasonConfirmReturn.ReturnValue.CONFIRM;
                    break;
                case Career_PostSeasonConfirmReturn.ReturnValue.ADD_SERIES:
                    ret_val = new Career_PostSeasonConfirmReturn(HandlerAction.HA_ACCEPT);
                    ret_val.returnValue = Career_PostSeasonConfirmReturn.ReturnValue.ADD_SERIES;
                    break;
                default:
                    break;
            }

            SetReturnValue(ret_val);
            return true;
        }

        private void set_continue_exit_options()
        {
            List<ButtonDisplayParams> display_params = new List<ButtonDisplayParams>();

            //construct buttons
            display_params.Add(new ButtonDisplayParams("Start Season", Career_PostSeasonConfirmReturn.ReturnValue.CONFIRM));

            // The flag passed to the constructor decides whether a second button appears. Start
            // Season is always the first button, so it starts selected.
            if (m_can_add_series)
            {
                display_params.Add(new ButtonDisplayParams("Add a Series", Career_PostSeasonConfirmReturn.ReturnValue.ADD_SERIES));
            }
            m_screen.DoImmediateAction("SetButtons", display_params);
        }

        private ICareerProgress get_career_progress()
        {
            ICareerProgress career = GSProxy.gameState.GetCareerProgress();
            return career;
        }
    }
}
