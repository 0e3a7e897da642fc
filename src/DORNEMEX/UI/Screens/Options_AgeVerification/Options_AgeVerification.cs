/*
 * Lets the user enter a birth date on a vertical list with month, day and year sub-controls, and
 * exposes the list to callers through named messages. mach_init builds the list first, then
 * registers navigation actions, value requests and SetDayList. Month is stored as a zero-based
 * index and returned one-based; day and year are returned as their payloads. The day control
 * offers 1 to 31 until SetDayList resizes it to the chosen month and year.
 */
using System.Collections;
using UnityEngine;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;


namespace DORNEMEX.UI.Screens.Options_AgeVerification
{

    public class Options_AgeVerification : AMachScreen
    {

        [SerializeField]
        private MachBasicVerticalListController m_race_settings_controller;

        private const string MONTH_ID = "Month";
        private const string DAY_ID = "Day"; 
        private const string YEAR_ID = "Year"; 

        [SerializeField]
        private Animator m_anim;
        private const string ANIM_TRANSITION_ON = "TransitionOn";
        private const string ANIM_TRANSITION_OFF = "TransitionOff";

        private void select_up()
        {
            m_race_settings_controller.SelectUp();
        }
        private void select_down()
        {
            m_race_settings_controller.SelectDown();
        }
        private IEnumerator select_left()
        {
            yield return m_race_settings_controller.SelectLeft();
        }
        private IEnumerator select_right()
        {
            yield return m_race_settings_controller.SelectRight();
        }
        private int get_payload_by_id(string id)
        {
            return m_race_settings_controller.GetPayloadById<int>(id);
        }

        private int get_month()
        {
            // For example, a payload of 1 (February) returns 2.
            return m_race_settings_controller.GetPayloadById<int>(MONTH_ID) + 1; //month is [0,11]
        }

        private int get_day()
        {
            return m_race_settings_controller.GetPayloadById<int>(DAY_ID);
        }

        private int get_year()
        {
            return m_race_settings_controller.GetPayloadById<int>(YEAR_ID);
        }

        private IEnumerator set_day_list()
        {
            // Uses the current month and year, so February gives 28 days, or 29 in a leap year.
            // DaysInMonth throws ArgumentOutOfRangeException for a month outside 1 to 12 or a year
            // outside 1 to 9999.
            int days = System.DateTime.DaysInMonth(get_year(), get_month());
            m_race_settings_controller.SetSubControlNumberOfChoices(DAY_ID, days);
            // Registered as a coroutine action, but it finishes in the same step.
            yield break;
        }

        private void init_settings_controller()
        {
            // The default month is passed as its zero-based index, matching the [0,11] payload
            // that get_month expects.
            string[] month_list = {"January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
            var data_list = new System.Collections.Generic.List<MachVListSubDataElement>();

            var default_time = AgeGate.GetDefaultBirthday();
            data_list.Add(MachDataElementUtil.MakeVListSubDataElement(MONTH_ID, MachDataElementUtil.CreateControlNodes(month_list), (default_time.Month-1).ToString()));
            // Day choices start at 1 to 31 for every month; only SetDayList narrows them.
            data_list.Add(MachDataElementUtil.MakeVListSubDataElement(DAY_ID, MachDataElementUtil.CreateControlNodes(1, 31, 1), default_time.Day.ToString()));
            // Years run from 125 before the default birthday's year up to that year, 126 choices
            // in all, with the default year selected.
            int min_year = default_time.Year - 125;
            int max_year = default_time.Year;
            data_list.Add(MachDataElementUtil.MakeVListSubDataElement(YEAR_ID, MachDataElementUtil.CreateControlNodes(min_year, max_year, 1), default_time.Year.ToString()));

            // The month control, first in the list, starts selected.
            string selected_id = ((IMachMenuButtonDisplayable)data_list[0]).GetId();
            m_race_settings_controller.Initialize(data_list, selected_id, m_anim_system);
        }


        protected override void mach_init()
        {
            init_settings_controller();
            m_msg_handler_registry.RegisterImmediateAction("SelectUp", (System.Action)select_up);
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", (System.Action)select_down);
            m_msg_handler_registry.RegisterAction("SelectLeft", (MessageHandlerRegistry.CrtAction)select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", (MessageHandlerRegistry.CrtAction)select_right);

            // Reads any sub-control by id and returns its raw payload, so a month read this way is
            // still zero-based.
            m_msg_handler_registry.RegisterRequest("GetPayloadById", (System.Func<string, int>)get_payload_by_id);
            m_msg_handler_registry.RegisterRequest("GetMonth", (System.Func<int>)get_month);
            m_msg_handler_registry.RegisterRequest("GetDay", (System.Func<int>)get_day);
            m_msg_handler_registry.RegisterRequest("GetYear", (System.Func<int>)get_year);

            m_msg_handler_registry.RegisterAction("SetDayList", (MessageHandlerRegistry.CrtAction)set_day_list);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
            DORNEMEXAnimator transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON);
            yield return m_anim_system.PlayTransition(transition_on);
        }
        /// <summary>
        /// Runs the base transition before the TransitionOff animation, just as transition on runs
        /// it before TransitionOn.
        /// </summary>
        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();
            DORNEMEXAnimator transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF);
            yield return m_anim_system.PlayTransition(transition_off);
        }
    }
}
