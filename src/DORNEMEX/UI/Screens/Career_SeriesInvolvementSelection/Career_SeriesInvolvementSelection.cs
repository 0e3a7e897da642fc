/*
 * Screen side of the series involvement choice: a vertical list with one sub-toggle per league,
 * keyed by that league's shortName, each choosing between Skip and Participate. Everything is
 * reached through message names registered in mach_init, so the handler sends navigation and state
 * changes as actions and reads values back as requests. Two controller flags give each option
 * three states: normal, frozen (not enabled but still selectable) and disabled (neither).
 * Disabling also greys out that series' logo. init_settings_controller runs first in mach_init,
 * since every handler goes through m_series_selection_controller.
 */
using DORNEMEX.Types;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Career_SeriesInvolvementSelection
{
    public class Career_SeriesInvolvementSelection : AMachScreen
    {
        [SerializeField]
        private MachToggleVerticalListController m_series_selection_controller;

        [SerializeField]
        private Image m_dirt_logo;

        [SerializeField]
        private Image m_truck_logo;

        [SerializeField]
        private Image m_xfinity_logo;

        [SerializeField]
        private Image m_cup_logo;

        /// <summary>
        /// Each constant serves as both the ID and the label of a sub-toggle node, and as the value
        /// passed to SetSubControlSelectedById.
        /// </summary>
        private const string JOIN = "Participate";
        private const string SKIP = "Skip";

        private void select_up()
        {
            m_series_selection_controller.SelectUp();
        }


        private void select_down()
        {
            m_series_selection_controller.SelectDown();
        }

        /// <summary>
        /// Left and right return coroutines so callers can wait for the toggle change through
        /// DoAction; up and down are immediate.
        /// </summary>
        private IEnumerator select_left()
        {
            yield return m_series_selection_controller.SelectLeft();
        }

        private IEnumerator select_right()
        {
            yield return m_series_selection_controller.SelectRight();
        }

        /// <summary>
        /// Disabling clears both flags, which is exactly what option_is_disabled tests.
        /// set_option_frozen clears only the enabled flag, so a disabled option never counts as
        /// frozen.
        /// </summary>
        private void disable_option(string option_id)
        {
            m_series_selection_controller.SetIsEnabledById(option_id, false);
            m_series_selection_controller.SetIsSelectableById(option_id, false);

            // Disabled series also lose color on their logo; freezing leaves the logo untouched.
            deactivate_series_logo(option_id);
        }

        private bool option_is_disabled(string option_id)
        {
            return !m_series_selection_controller.GetIsEnabledById(option_id) &&
                   !m_series_selection_controller.GetIsSelectableById(option_id);
        }

        private void set_option_to_skip(string option_id)
        {
            m_series_selection_controller.SetSubControlSelectedById(option_id, SKIP);
        }

        private void set_option_to_join(string option_id)
        {
            m_series_selection_controller.SetSubControlSelectedById(option_id, JOIN);
        }

        private bool option_is_frozen(string option_id)
        {
            // Frozen means not enabled yet still selectable, which distinguishes it from disabled.
            return !m_series_selection_controller.GetIsEnabledById(option_id) &&
                    m_series_selection_controller.GetIsSelectableById(option_id);
        }

        private void set_option_frozen(string option_id)
        {
            m_series_selection_controller.SetIsEnabledById(option_id, false);
        }

        private void set_option_unfrozen(string option_id)
        {
            m_series_selection_controller.SetIsEnabledById(option_id, true);
        }

        private string get_selected_option()
        {
            return m_series_selection_controller.GetCurrentSelectedID();
        }

        /// <summary>
        /// Reads the bool payload of the option's selected node, which create_control_nodes sets to
        /// false for Skip and true for Participate.
        /// </summary>
        private bool get_involvement(string id)
        {
            return m_series_selection_controller.GetPayloadById<bool>(id);
        }

        private bool get_dirt_involvement()
        {
            // A fresh constants object is built for each lookup, so the ID is read from the league
            // manager's shortName at call time.
            Career_SeriesInvolvementConstants constants = new Career_SeriesInvolvementConstants();
            return get_involvement(constants.DIRT_ID);
        }

        private bool get_truck_involvement()
        {
            Career_SeriesInvolvementConstants constants = new Career_SeriesInvolvementConstants();
            return get_involvement(constants.TRUCK_ID);
        }

        private bool get_xfinity_involvement()
        {
            Career_SeriesInvolvementConstants constants = new Career_SeriesInvolvementConstants();
            return get_involvement(constants.XFINITY_ID);
        }

        private bool get_cup_involvement()
        {
            Career_SeriesInvolvementConstants constants = new Career_SeriesInvolvementConstants();
            return get_involvement(constants.CUP_ID);
        }

        /// <summary>
        /// An ID that matches none of the four leagues leaves every logo unchanged.
        /// </summary>
        private void deactivate_series_logo(string option_id)
        {
            Career_SeriesInvolvementConstants constants = new Career_SeriesInvolvementConstants();
            if(option_id == constants.DIRT_ID)
                make_logo_greyscale(m_dirt_logo);

            else if(option_id == constants.TRUCK_ID)
                make_logo_greyscale(m_truck_logo);

            else if(option_id == constants.XFINITY_ID)
                make_logo_greyscale(m_xfinity_logo);

            else if(option_id == constants.CUP_ID)
                make_logo_greyscale(m_cup_logo);
        }

        private void make_logo_greyscale(Image logo)
        {
            logo.material = MachStyleSupplier.grayscaleUIMaterial;
            // Image.color returns a Color struct copy, so alpha is set on a local and assigned
            // back; RGB is kept and alpha becomes 0.4.
            Color col = logo.color;
            col.a = 0.4f;
            logo.color = col;
        }

        private List<MachVListBasicControlNode> create_join_node()
        {
            return new List<MachVListBasicControlNode>{
                new MachVListBasicControlNode(JOIN, JOIN, true)
            };
        }

        /// <summary>
        /// Skip comes first and Participate second; each call builds new nodes, so options do not
        /// share node instances.
        /// </summary>
        private List<MachVListBasicControlNode> create_control_nodes()
        {
            return new List<MachVListBasicControlNode>{
                new MachVListBasicControlNode(SKIP, SKIP, false),
                new MachVListBasicControlNode(JOIN, JOIN, true)
            };
        }

        /// <summary>
        /// The title doubles as the element ID, so the league shortName is both the visible label
        /// and the key for every *ById call.
        /// </summary>
        private MachVListSubToggleDataElement make_data_element(string title, List<MachVListBasicControlNode> values, string selected_id)
        {
            MachVListSubToggleDataElement output = new MachVListSubToggleDataElement(title, title, values, selected_id);
            return output;
        }

        private void init_settings_controller()
        {
            var datum = new List<MachVListSubToggleDataElement>();
            Career_SeriesInvolvementConstants constants = new Career_SeriesInvolvementConstants();

            // Every option starts on Skip; the handler later switches some to Participate or
            // disables them.
            datum.Add(make_data_element(constants.DIRT_ID, create_control_nodes(), SKIP));
            datum.Add(make_data_element(constants.TRUCK_ID, create_control_nodes(), SKIP));
            datum.Add(make_data_element(constants.XFINITY_ID, create_control_nodes(), SKIP));
            datum.Add(make_data_element(constants.CUP_ID, create_control_nodes(), SKIP));

            // The dirt option starts with the cursor, and m_anim_system is passed on for the
            // list's animations.
            m_series_selection_controller.Initialize(datum, constants.DIRT_ID, m_anim_system);
        }

        private void set_selection(string option_id)
        {
            m_series_selection_controller.SetSelectedById(option_id);
        }

        protected override void mach_init()
        {
            init_settings_controller();

            // These names must match the strings the handler sends. RegisterAction is used for the
            // coroutine-returning left and right so they can be awaited.
            m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetSelection", set_selection);

            // initialize options
            m_msg_handler_registry.RegisterImmediateAction<string>("DisableOption", disable_option);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionToJoin", set_option_to_join);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionToSkip", set_option_to_skip);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionFrozen", set_option_frozen);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionUnfrozen", set_option_unfrozen);

            // requested for information about current state
            m_msg_handler_registry.RegisterRequest<string>("GetSelectedOption", get_selected_option);
            // Requests return values to the handler; the string-taking ones receive an option ID.
            m_msg_handler_registry.RegisterRequest<string, bool>("IsOptionDisabled", option_is_disabled);
            m_msg_handler_registry.RegisterRequest<string, bool>("IsOptionFrozen", option_is_frozen);
            m_msg_handler_registry.RegisterRequest<bool>("GetDirtInvolvement", get_dirt_involvement);
            m_msg_handler_registry.RegisterRequest<bool>("GetTruckInvolvement", get_truck_involvement);
            m_msg_handler_registry.RegisterRequest<bool>("GetXfinityInvolvement", get_xfinity_involvement);
            m_msg_handler_registry.RegisterRequest<bool>("GetCupInvolvement", get_cup_involvement);
        }

        protected override IEnumerator mach_transition_on()
        {
            // Transitions are delegated to the list controller.
            yield return m_series_selection_controller.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_series_selection_controller.TransitionOff();
        }
     }

    /// <summary>
    /// Maps each of the four league types to the shortName used as its option ID. Values are read
    /// from the league manager in the constructor, so the screen and its handler agree on IDs as
    /// long as both build this class.
    /// </summary>
    class Career_SeriesInvolvementConstants
    {
        public string DIRT_ID;
        public string TRUCK_ID;
        public string XFINITY_ID;
        public string CUP_ID;

        public Career_SeriesInvolvementConstants()
        {
            DIRT_ID = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(LeagueType.DIRT).shortName;
            TRUCK_ID = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(LeagueType.TRUCK).shortName;
            XFINITY_ID = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(LeagueType.XFINITY).shortName;
            CUP_ID = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(LeagueType.CUP).shortName;
        }
    }
}
