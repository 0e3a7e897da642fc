/*
 * Screen side of the multiplayer settings popup: a vertical list with rows for race length, tire
 * wear and fuel, flags, stages and damage. It acts only on request. mach_init registers named
 * immediate actions, coroutine actions and requests that the handler calls by string, so every
 * name here must match the handler's calls. Rows are addressed by their label. Entries within a
 * row are addressed by ids that make_control_node builds from an enum value's name, so the set_*
 * methods rebuild a node from a value to find the entry to select. show_menu and hide_menu record
 * whether a transition off is still owed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Popups.Multiplayer_AdjustSettings
{
    public class Multiplayer_AdjustSettings : AMachScreen
    {
        /// <summary>
        /// Header object whose child text receives the title, found even if inactive; assigned in
        /// the Unity inspector.
        /// </summary>
        [SerializeField]
		private GameObject m_header_title;
        /// <summary>
        /// List holding all five rows; every action and request below goes through it.
        /// </summary>
        [SerializeField]
		private MachBasicVerticalListController m_settings_controller = null;

        /// <summary>
        /// Labels for the stages row: index 0 for false, 1 for true, as set_stage_option reads
        /// them.
        /// </summary>
        string[] YESNO_LABELS = new string[] { "Disabled", "Enabled" };
        /// <summary>
        /// Cleared by hide_menu so mach_transition_off skips a base transition that has already
        /// run; set again by show_menu.
        /// </summary>
        bool m_needs_to_transition_out = true;
        
		public Multiplayer_AdjustSettings() {
        }

        #region Immediate
        private void select_up() {
            m_settings_controller.SelectUp();
        }
        
        private void select_down() {
			m_settings_controller.SelectDown();
        }
        #endregion

        #region Coroutine Actions

        /// <summary>
        /// Coroutines, so the handler can wait for a row's value change to finish before
        /// re-checking the length rules.
        /// </summary>
        private IEnumerator select_left() {
            yield return m_settings_controller.SelectLeft();
        }

        private IEnumerator select_right() {
            yield return m_settings_controller.SelectRight();
        }

        /// <summary>
        /// Each getter returns the selected entry's value from the named row, cast to that row's
        /// type; the caller must pair each row id with the type that row holds.
        /// </summary>
        private TrackSettingsConfig.RaceLengthType get_race_length(string id) {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.RaceLengthType>(id);
        }

        private TrackSettingsConfig.WearFactorType get_tire_wear(string id) {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.WearFactorType>(id);
        }

        private TrackSettingsConfig.FlagSettingsType get_flag(string id) {
            return m_settings_controller.GetPayloadById<TrackSettingsConfig.FlagSettingsType>(id);
        }

        private bool get_bool_option_by_id(string id) {
            return m_settings_controller.GetPayloadById<bool>(id);
        }

        #endregion

        #region Datafields

        /// <summary>
        /// Builds the rows in display order from trackSettings. For each enum row, every available
        /// value becomes an entry, and the current value picks one by id: a length of PERCENT_7
        /// gives the id "PERCENT_7". The row labels here are the ids the handler later queries
        /// through Multiplayer_AdjustSettingsConstants.
        /// </summary>
        private void init_settings_controller(PartialTrackSettings trackSettings) {
            List<MachVListSubDataElement> options = new List<MachVListSubDataElement>();
            
            var race_lengths = TrackSettingsConfig.GetAvailableRaceLengths();
            List<MachVListBasicControlNode> race_length_nodes = new List<MachVListBasicControlNode>();
            for( int i = 0; i < race_lengths.Count; ++i ) {
                race_length_nodes.Add(make_control_node( race_lengths[i]));
            }
            // Only this node's id is used; it names the entry to select.
            var node = make_control_node(trackSettings.length);
            options.Add(MachDataElementUtil.MakeVListSubDataElement("Race Length", race_length_nodes, node.id));

            var wear_lengths = TrackSettingsConfig.GetAvailableWearFactors();
            List<MachVListBasicControlNode> wear_length_nodes = new List<MachVListBasicControlNode>();
            for (int i = 0; i < wear_lengths.Count; ++i) {
                wear_length_nodes.Add(make_control_node(wear_lengths[i]));
            }
            node = make_control_node(trackSettings.wear);
            options.Add(MachDataElementUtil.MakeVListSubDataElement("Tire Wear / Fuel Consumption", wear_length_nodes, node.id));

            var flag_settings = TrackSettingsConfig.GetAvailableFlagSettings();
            List<MachVListBasicControlNode> flag_nodes = new List<MachVListBasicControlNode>();
            for (int i = 0; i < flag_settings.Count; ++i) {
                flag_nodes.Add(make_control_node(flag_settings[i]));
            }
            node = make_control_node(trackSettings.flag);
            options.Add(MachDataElementUtil.MakeVListSubDataElement("Flags", flag_nodes, node.id));

            // The two bool rows are selected by bool.ToString(), which gives "True" or "False".
            options.Add(MachDataElementUtil.MakeVListSubDataElement("Stages Enabled", MachDataElementUtil.CreateBoolControlNodes(YESNO_LABELS, false), trackSettings.stage.ToString()));

            // The damage row shows only on or off, so IsDamageEnabled reduces the damage level to
            // a bool.
            bool damage_enabled = DORNEMEX.Utility.MultiplayerUtil.IsDamageEnabled(trackSettings.damage);
            options.Add(MachDataElementUtil.MakeVListSubDataElement("Damage", MachDataElementUtil.CreateBoolControlNodes(DORNEMEX.Utility.MultiplayerUtil.DAMAGE_LABELS, false), damage_enabled.ToString() ));

            // Id of the first row, Race Length, which gets the initial focus.
            string id = ( options[0] as IMachMenuButtonDisplayable).GetId();

            m_settings_controller.Initialize(options, id, m_anim_system);
        }

        /// <summary>
        /// Each setter rebuilds a node from the value only to get its id, then selects that entry
        /// in the named row without changing its enabled or visible state.
        /// </summary>
        private void set_tire_wear(TrackSettingsConfig.WearFactorType tire_wear) {
            var node = make_control_node(TrackSettingsConfig.GetWearFactorInfo(tire_wear));
            m_settings_controller.SetSubControlSelectedById("Tire Wear / Fuel Consumption", node.id);
        }

        private void set_race_length(TrackSettingsConfig.RaceLengthType race_length) {
            var node = make_control_node(TrackSettingsConfig.GetRaceLengthInfo(race_length));
            m_settings_controller.SetSubControlSelectedById("Race Length", node.id);
        }

        private void set_flag_option(TrackSettingsConfig.FlagSettingsType flag_setting) {
            var node = make_control_node(TrackSettingsConfig.GetFlagSettingsInfo(flag_setting));
            m_settings_controller.SetSubControlSelectedById("Flags", node.id);
        }

        private void set_stage_option(bool is_enabled) {
            // The label only fills the node; its id picks the entry in the stages row.
            var node = MachDataElementUtil.CreateControlNode(is_enabled, YESNO_LABELS[is_enabled ? 1 : 0]);
            m_settings_controller.SetSubControlSelectedById("Stages Enabled", node.id);
        }

        private void set_damage_option(bool is_enabled) {
            var node = MachDataElementUtil.CreateControlNode(is_enabled, DORNEMEX.Utility.MultiplayerUtil.DAMAGE_LABELS[is_enabled ? 1 : 0]);
            m_settings_controller.SetSubControlSelectedById("Damage", node.id);
        }
        #endregion

        #region Display

        private void set_track_settings_header(string title) {
            m_settings_controller.SetTitle(title);
        }

        /// <summary>
        /// Writes the same string into the header text and the list's own title.
        /// </summary>
        private void set_title_name( string title ) {
            m_header_title.GetComponentInChildren<TextMeshProUGUI>(true).text = title;
			set_track_settings_header(title);
        }

        #endregion

        #region GetOption
        private bool is_option_selectable(string id) {
            return m_settings_controller.GetIsSelectableById(id);
        }
        #endregion

        #region SetOptions
        /// <summary>
        /// Disabling also makes the row unselectable. The handler reads that flag back through
        /// IsOptionSelectable to tell whether a row is locked.
        /// </summary>
        private void set_as_disabled(string id) {
            m_settings_controller.SetIsEnabledById(id, false);
            m_settings_controller.SetIsSelectableById(id, false);
        }

        private void set_as_enabled(string id) {
            m_settings_controller.SetIsEnabledById(id, true);
            m_settings_controller.SetIsSelectableById(id, true);
        }

        #endregion

        #region Visiblity
        /// <summary>
        /// Visibility goes with enabled state: showing a row also enables it, and hiding disables
        /// it first.
        /// </summary>
        private void set_as_visible(string id) {

            m_settings_controller.SetIsVisibleById(id, true);
            set_as_enabled(id);
        }

        private void set_as_hidden(string id) {
            set_as_disabled(id);
            m_settings_controller.SetIsVisibleById(id, false);
        }
        #endregion


        #region Boilerplate

        protected override void mach_init()
        {
            // Immediate actions run at once. RegisterAction entries are coroutines that the
            // handler yields on. RegisterRequest entries return a value through GetValue.
            m_msg_handler_registry.RegisterImmediateAction("InitializeButtons", (PartialTrackSettings x) => init_settings_controller(x));
            m_msg_handler_registry.RegisterImmediateAction("SetTitle", (string x) => set_title_name(x));
            m_msg_handler_registry.RegisterImmediateAction("SelectUp", ()=> select_up());
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", ()=>select_down());
            m_msg_handler_registry.RegisterAction("SelectLeft", ()=>select_left() );
            m_msg_handler_registry.RegisterAction("SelectRight", ()=>select_right() );
            m_msg_handler_registry.RegisterAction("ShowMenu", ()=>show_menu() );
            m_msg_handler_registry.RegisterAction("HideMenu", ()=>hide_menu() );
            m_msg_handler_registry.RegisterImmediateAction("SetTireWear", (TrackSettingsConfig.WearFactorType x) => set_tire_wear(x));
            m_msg_handler_registry.RegisterImmediateAction("SetRaceLength", (TrackSettingsConfig.RaceLengthType x) => set_race_length(x));
            m_msg_handler_registry.RegisterImmediateAction("SetFlagOption", (TrackSettingsConfig.FlagSettingsType x) => set_flag_option(x));
            m_msg_handler_registry.RegisterImmediateAction("SetStageOption", (bool x) => set_stage_option(x));
            m_msg_handler_registry.RegisterImmediateAction("SetDamageOption", (bool x) => set_damage_option(x));
            m_msg_handler_registry.RegisterImmediateAction("SetOptionAsDisabled", (string x)=>set_as_disabled(x));
            m_msg_handler_registry.RegisterImmediateAction("SetOptionAsEnabled", (string x)=>set_as_enabled(x));
            m_msg_handler_registry.RegisterImmediateAction("SetOptionAsVisible", (string x)=>set_as_visible(x));
            m_msg_handler_registry.RegisterImmediateAction("SetOptionAsHidden",(string x) => set_as_hidden(x) );

            m_msg_handler_registry.RegisterRequest("IsOptionSelectable", (string x)=>is_option_selectable(x) );
            m_msg_handler_registry.RegisterRequest("GetRacePayloadById", (string x) => get_race_length(x) );
            m_msg_handler_registry.RegisterRequest("GetWearPayloadById", (string x) => get_tire_wear(x) );
            m_msg_handler_registry.RegisterRequest("GetFlagPayloadById", (string x) => get_flag(x) );
            m_msg_handler_registry.RegisterRequest("GetBoolPayloadById", (string x) => get_bool_option_by_id(x) );
		}

		/// <summary>
		/// Runs the base transition on, then marks the screen as owing a transition off again.
		/// </summary>
		private IEnumerator show_menu() {
            yield return base.mach_transition_on();
            m_needs_to_transition_out = true;
        }

        /// <summary>
        /// Used while another popup sits on top. Afterwards mach_transition_off skips the base
        /// transition, because it has already run.
        /// </summary>
        private IEnumerator hide_menu() {
            yield return base.mach_transition_off();
            m_needs_to_transition_out = false;
        }

        protected override IEnumerator mach_transition_off()
        {
            if (m_needs_to_transition_out) {
                yield return base.mach_transition_off();
            }
        }
        #endregion

        #region Static Utility

        /// <summary>
        /// The entry id is the value's ToString, the text is the display text, and the value itself
        /// is the third argument. The same value always gives the same id, which is what the set_*
        /// methods depend on.
        /// </summary>
        public static MachVListBasicControlNode make_control_node<T>(TrackSettingsConfig.EnumStringPair<T> p) {
            T t = p.t;
            return new MachVListBasicControlNode(t.ToString(), p.displayText, p.t);
        }

        /// <summary>
        /// Looks up the EnumStringPair for a single value, so callers can build a node, mostly to
        /// get its id.
        /// </summary>
        public static MachVListBasicControlNode make_control_node(TrackSettingsConfig.WearFactorType wear_factor) {
            return make_control_node(TrackSettingsConfig.GetWearFactorInfo(wear_factor));
        }

        public static MachVListBasicControlNode make_control_node(TrackSettingsConfig.RaceLengthType race_length) {
            return make_control_node(TrackSettingsConfig.GetRaceLengthInfo(race_length));
        }

        public static MachVListBasicControlNode make_control_node(TrackSettingsConfig.FlagSettingsType flag) {
            return make_control_node(TrackSettingsConfig.GetFlagSettingsInfo(flag));
        }
        #endregion
    }
}
