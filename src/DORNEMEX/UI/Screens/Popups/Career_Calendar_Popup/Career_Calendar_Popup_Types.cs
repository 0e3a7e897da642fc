/*
 * Holds the data that travels from the handler to the calendar screen, and the handler that drives
 * the popup's lifecycle. The handler builds one CalendarUpdateParams in mach_init from its
 * constructor arguments and the career's current day and week. During transition-on it sends
 * SetCalendar and hides the buttons. In mach_update it awaits the UpdateCalendar animation, shows
 * the buttons, then polls input each frame until accept or cancel sets the return value.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Popups.Career_Calendar_Popup
{
    /// <summary>
    /// A struct, so it is copied when passed, but starting_week_schedule is a list reference shared
    /// with the handler and the screen.
    /// </summary>
    public struct CalendarUpdateParams
    {
        public DayOfWeek starting_day;
        /// <summary>
        /// The day the animation walks to; in the shown code it is filled from the career's current
        /// day.
        /// </summary>
        public DayOfWeek next_day;
        public int starting_week;
        public List<CalendarDay> starting_week_schedule;
        /// <summary>
        /// When false, the screen's day walk runs past the shown week and rolls over to the next
        /// one.
        /// </summary>
        public bool is_current_week;
        public bool participated_in_prev_event;

        public CalendarUpdateParams(DayOfWeek startingDay, DayOfWeek nextDay, int startingWeek, List<CalendarDay> startingWeekSchedule, bool isCurrentWeek, bool participated)
        {
            starting_day = startingDay;
            next_day = nextDay;
            starting_week = startingWeek;
            starting_week_schedule = startingWeekSchedule;
            is_current_week = isCurrentWeek;
            participated_in_prev_event = participated;
        }
    }

	public class Career_Calendar_PopupReturn : HandlerReturn
	{
		public Career_Calendar_PopupReturn(HandlerAction action_to_exit) : base(action_to_exit)
		{
		}
	}

	public class Career_Calendar_PopupHandler : AMachScreenHandler< Career_Calendar_PopupReturn >
	{
		private DayOfWeek m_starting_day;
		private int m_current_week_count;
		private List<CalendarDay> m_current_week_schedule;
		private CalendarUpdateParams calendar_params;
		private bool m_participated;

		public Career_Calendar_PopupHandler(HandlerAction action_to_enter, DayOfWeek startingDay, int currentWeek, List<CalendarDay> currentWeekSchedule, bool participated) : base(typeof(Career_Calendar_Popup).ToString(), action_to_enter)
		{
            m_starting_day = startingDay;
            m_current_week_count = currentWeek;
            m_current_week_schedule = currentWeekSchedule;
            m_participated = participated;
		}

		protected override void mach_init()
		{
            ICareerProgress cp = get_career_progress();
            // is_current_week is true only when the handler's week equals the career's current
            // week. Example: the handler was created with week 3 while progress is at week 4, so
            // the popup rolls from week 3 into the next week's schedule.
            calendar_params = new CalendarUpdateParams(m_starting_day, cp.GetCurrentDay(), m_current_week_count, m_current_week_schedule, (m_current_week_count == cp.GetCurrentWeek()), m_participated);
            base.mach_init();
        }

		protected override IEnumerator mach_update()
		{
			// The buttons are shown only after the whole calendar animation finishes, and input is
			// polled only after that.
			yield return m_screen.DoAction<CalendarUpdateParams>("UpdateCalendar", calendar_params);
            m_screen.DoImmediateAction("DisplayButtons", true);
            
            bool should_exit = false;

            while (!should_exit)
            {
                // Accept is checked first, so if both buttons register in the same frame, accept
                // wins.
                if (m_input_state.ACCEPT_BTN)
                {
                    SetReturnValue(new Career_Calendar_PopupReturn(HandlerAction.HA_ACCEPT_NO_ANIM));
                    should_exit = true;
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    SetReturnValue(new Career_Calendar_PopupReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }

                // Yields once per frame until a button sets should_exit.
                yield return null;
            }
		}

		protected override IEnumerator mach_transition_on()
		{
            // The tiles are filled and the buttons hidden before the base transition-on begins.
            m_screen.DoImmediateAction("SetCalendar", calendar_params);
            m_screen.DoImmediateAction("DisplayButtons", false);
			yield return base.mach_transition_on();
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return base.mach_transition_off();
		}

		public override Career_Calendar_PopupReturn GetExitValue()
		{
			return new Career_Calendar_PopupReturn(HandlerAction.HA_EXIT);
		}
        
        private ICareerProgress get_career_progress()
        {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }
	}
}
