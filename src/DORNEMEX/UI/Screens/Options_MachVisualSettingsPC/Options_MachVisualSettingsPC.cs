/*
 * Builds the PC display options list: resolution, fullscreen, vsync, monitor number, a screen
 * adjustment slider that is then hidden, and a quality preset with four sub-options. Rows are
 * filled from Unity's Screen.resolutions, Display.displays, PlayerPrefs and the saved settings,
 * and a snapshot taken at the end of init lets callers ask whether anything changed. Everything is
 * exposed through named messages registered in mach_init, so callers read typed payloads, apply
 * defaults and toggle rows by id. The quality preset drives the sub-options: setup_default_options
 * locks and fills them for preset levels and unlocks them for CUSTOM. No code here writes settings
 * back; the screen only presents rows and reports their values.
 */
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Options_MachVisualSettingsPC
{
    public class Options_MachVisualSettingsPC : AMachScreen
    {
        /// <summary>
        /// Assigned in the Unity inspector; all rows below live in this controller and are
        /// addressed by their title strings, which serve as ids.
        /// </summary>
        [SerializeField]
        private MachBasicVerticalListController m_visual_settings_controller;

        /// <summary>
        /// Shown only while the Screen Adjustment row is the highlighted one.
        /// </summary>
        [SerializeField]
        private GameObject m_screen_corners;

        /// <summary>
        /// Filled from Screen.resolutions in the same loop order as m_resolution_string_list, so a
        /// row payload read as an index selects the matching Resolution here.
        /// </summary>
        private Resolution[] m_resolutions;
        private string[] m_resolution_string_list;
        private string[] m_display_list;

        /// <summary>
        /// Index 0 is the negative label in both pairs, which matches the 0 means false rule in
        /// convert_to_true_false_string.
        /// </summary>
        private string[] YESNO_LABELS = new string[] { "No", "Yes" };
        private string[] ONOFF_LABELS = new string[] { "Off", "On" };
        /// <summary>
        /// Used with CreateControlNodes, so the selected id is the index; restore_default_settings
        /// selects "1", the second label.
        /// </summary>
        private string[] VSYNC_LABELS = new string[] { "Off", "Every V Blank", "Every Other V Blank"};

        void select_up()
        {
            m_visual_settings_controller.SelectUp();
        }

        void select_down()
        {
            m_visual_settings_controller.SelectDown();
        }

        IEnumerator select_left()
        {
            yield return m_visual_settings_controller.SelectLeft();
        }

        IEnumerator select_right()
        {
            yield return m_visual_settings_controller.SelectRight();
        }

        int get_payload_by_id(string id)
        {
            return m_visual_settings_controller.GetPayloadById<int>(id);
        }

        DORNEMEXQualityLevel get_quality_payload_by_id( string id )
        {
            return m_visual_settings_controller.GetPayloadById<DORNEMEXQualityLevel>(id);
        }

        DORNEMEXShadowQuality get_shadow_quality_payload_by_id( string id)
        {
            return m_visual_settings_controller.GetPayloadById<DORNEMEXShadowQuality>(id);
        }

        bool get_bool_payload_by_id( string id )
        {
            return m_visual_settings_controller.GetPayloadById<bool>(id);
        }

        /// <summary>
        /// Sets Screen Adjustment to "60", the top of its 0 to 60 range, Quality to MEDIUM and
        /// VSync to "1". setup_default_options then applies the MEDIUM values to the four
        /// sub-options. Resolution, Fullscreen and Screen Number are left as they are. It ends at
        /// once but is registered as an action, so callers can treat it like the other yielding
        /// actions.
        /// </summary>
        IEnumerator restore_default_settings()
        {
            m_visual_settings_controller.SetSubControlSelectedById("Screen Adjustment", "60");
            m_visual_settings_controller.SetSubControlSelectedById("Quality", Enum.GetName(typeof(DORNEMEXQualityLevel), DORNEMEXQualityLevel.MEDIUM));
            m_visual_settings_controller.SetSubControlSelectedById("VSync", "1");

            setup_default_options();      

            yield break;
        }

        /// <summary>
        /// Scale range mapped onto the 0 to 60 slider by convert_screenScaleFactor_to_slider.
        /// </summary>
        const float SCREEN_MIN = 0.85f;
        const float SCREEN_MAX = 1.0f;

        /// <summary>
        /// The payload of each node is its index and the label is the text, so labels { "Off", "On"
        /// } give payloads 0 and 1.
        /// </summary>
        private List<MachVListBasicControlNode> create_control_nodes(string[] labels)
        {
            List<MachVListBasicControlNode> vlist_sub_values = new List<MachVListBasicControlNode>();

            for (int l = 0; l < labels.Length; l++)
            {
                vlist_sub_values.Add(MachDataElementUtil.CreateControlNode<int>(l, labels[l]));
            }

            return vlist_sub_values;
        }

        /// <summary>
        /// The payload is a running counter from 0 and the label is the value, so (10, 20, 5) gives
        /// payloads 0, 1, 2 labelled "10", "15", "20". With min 0 and step 1, as used for Screen
        /// Adjustment, payload and label coincide.
        /// </summary>
        private List<MachVListBasicControlNode> create_slider_control_nodes(int min_value, int max_value, int step_value)
        {
            List<MachVListBasicControlNode> vlist_sub_values = new List<MachVListBasicControlNode>();
            int counter = 0;

            for (int i = min_value; i <= max_value; i += step_value)
            {
                vlist_sub_values.Add(MachDataElementUtil.CreateControlNode<int>(counter, i.ToString()));
                counter++;
            }

            return vlist_sub_values;
        }

        private MachVListSubDataElement make_data_element<TPayload>(string title, List<MachVListBasicControlNode> values, string selected_id)
        {
            MachVListSubDataElement res_el = new MachVListSubDataElement(title, title, values, selected_id);

            return res_el;
        }

        private MachVListCategory make_category(string title)
        {
            return new MachVListCategory(title, title);
        }

        /// <summary>
        /// Passes the scale range ends and the slider ends 0 and 60 to DORNEMEXMath.Map, then
        /// rounds to a whole number so the result matches one of the integer steps built for the
        /// slider.
        /// </summary>
        int convert_screenScaleFactor_to_slider( float screenScaleFactor )
        {
            return Mathf.RoundToInt(DORNEMEXMath.Map(SCREEN_MIN, SCREEN_MAX, 0, 60, screenScaleFactor));
        }

        void set_as_selectable( string id )
        {
            m_visual_settings_controller.SetIsEnabledById(id, true);
            m_visual_settings_controller.SetIsSelectableById(id, true);
        }

        /// <summary>
        /// Greys the row out but keeps it visible; set_hidden below also removes it from view.
        /// </summary>
        void set_as_not_selectable( string id )
        {
            m_visual_settings_controller.SetIsEnabledById(id, false);
            m_visual_settings_controller.SetIsSelectableById(id, false);
        }

        void set_hidden( string id )
        {
            m_visual_settings_controller.SetIsEnabledById(id, false);
            m_visual_settings_controller.SetIsSelectableById(id, false);
            m_visual_settings_controller.SetIsVisibleById(id, false);
        }

        /// <summary>
        /// Reads the Resolution row's payload as an index into m_resolutions, which relies on the
        /// nodes having been built from m_resolution_string_list in the same order.
        /// </summary>
        int get_resolution_x()
        {
            int res_id = get_payload_by_id("Resolution");
            return m_resolutions[res_id].width;
        }

        int get_resolution_y()
        {
            int res_id = get_payload_by_id("Resolution");
            return m_resolutions[res_id].height;
        }

        /// <summary>
        /// Must run again whenever the selection or the Quality value may have changed, because
        /// both the corners and the sub-option lock state are derived here rather than stored.
        /// </summary>
        void setup_default_options()
        {
            //Enable/Disable Screen Corners based on which option is hilighted
            if (m_visual_settings_controller.GetCurrentSelectedID() == "Screen Adjustment")
            {
                m_screen_corners.SetActive(true);
            }
            else
            {
                m_screen_corners.SetActive(false);
            }

            // The four sub-option ids keep their three leading spaces; they must match the row
            // titles given in init_settings_controller exactly.
            var selected_quality_level = get_quality_payload_by_id( "Quality" );

            //Grey things out if not using a custom setting.
            if (selected_quality_level == DORNEMEXQualityLevel.CUSTOM)
            {
                set_as_selectable("   Antialiasing");
                set_as_selectable("   Bloom");
                set_as_selectable("   Replay Depth of Field");
                set_as_selectable("   Shadow Quality");
            }
            else
            {
                set_as_not_selectable("   Antialiasing");
                set_as_not_selectable("   Bloom");
                set_as_not_selectable("   Replay Depth of Field");
                set_as_not_selectable("   Shadow Quality");

                // Antialiasing and Replay Depth of Field use bool rows, so their ids are "True"
                // and "False"; Bloom uses index nodes, so its ids are "0" and "1"; Shadow Quality
                // uses the enum name. A preset level with no case here leaves the locked values as
                // they were.
                switch(selected_quality_level)
                {
                    case DORNEMEXQualityLevel.LOW:
                        m_visual_settings_controller.SetSubControlSelectedById("   Antialiasing", "True");
                        m_visual_settings_controller.SetSubControlSelectedById("   Bloom", "0");
                        m_visual_settings_controller.SetSubControlSelectedById("   Replay Depth of Field", "False");
                        m_visual_settings_controller.SetSubControlSelectedById("   Shadow Quality", DORNEMEXShadowQuality.LOW.ToString());
                        break;

                    case DORNEMEXQualityLevel.MEDIUM:
                        m_visual_settings_controller.SetSubControlSelectedById("   Antialiasing", "True");
                        m_visual_settings_controller.SetSubControlSelectedById("   Bloom", "1");
                        m_visual_settings_controller.SetSubControlSelectedById("   Replay Depth of Field", "True");
                        m_visual_settings_controller.SetSubControlSelectedById("   Shadow Quality", DORNEMEXShadowQuality.MEDIUM.ToString());
                        break;

                    case DORNEMEXQualityLevel.HIGH:
                        m_visual_settings_controller.SetSubControlSelectedById("   Antialiasing", "True");
                        m_visual_settings_controller.SetSubControlSelectedById("   Bloom", "1");
                        m_visual_settings_controller.SetSubControlSelectedById("   Replay Depth of Field", "True");
                        m_visual_settings_controller.SetSubControlSelectedById("   Shadow Quality", DORNEMEXShadowQuality.HIGH.ToString());
                        break;
                }
            }
        }

        /// <summary>
        /// Maps 0 to "False" and any other value to "True", so 2 also gives "True"; the result is
        /// the id of a bool row.
        /// </summary>
        string convert_to_true_false_string( int val )
        {
            if ( val == 0 )
            {
                return "False";
            }

            return "True";
        }

        void init_settings_controller()
        {
            List<MachVListSubDataElement> visual_settings_data = new List<MachVListSubDataElement>();

            //Init Resolution
            m_resolutions = Screen.resolutions;
            // Array.Resize also allocates the array when the field is still null on the first
            // call.
            Array.Resize<string>(ref m_resolution_string_list, m_resolutions.Length);

            for (int i = 0; i < m_resolutions.Length; i++)
            {
                Resolution res = m_resolutions[i];

                m_resolution_string_list[i] = res.width.ToString() + "x" + res.height.ToString();
            }

            //Init displays option
            Array.Resize<string>(ref m_display_list, Display.displays.Length);
            // Index 0 is "Primary" and index 1 is "Secondary"; from index 2 on, the one-based
            // number is passed to MakeOrdinalString, so the third display passes 3.
            for (int i = 0; i < Display.displays.Length; i++)
            {
                if(i == 0)
                {
                    m_display_list[i] = "Primary";
                }
                else if (i == 1)
                {
                    m_display_list[i] = "Secondary";
                }
                else
                {
                    m_display_list[i] = StringUtil.MakeOrdinalString(i + 1);
                }
            }

            // True whenever more than one display exists; Screen Number stays selectable only in
            // that case.
            bool too_many_displays = (m_display_list.Length > 1);


            //Now load up settings and add these to the vlist
            Settings.Data settings_data = GSProxy.playerState.GetSettingsData();

            if (settings_data != null)
            {
                // Stays 0 when no listed resolution matches the current window size; when several
                // entries share the size, the last one in the list is selected.
                int current_res_index = 0;

                for( int i = 0; i < m_resolutions.Length; i++)
                {
                    Resolution res = m_resolutions[i];

                    if(res.width == Screen.width && res.height == Screen.height)
                    {
                        current_res_index = i;
                    }
                }

                // PlayerPrefs.GetInt returns 0 when the key is absent, and any out-of-range stored
                // value also falls back to 0, the primary display.
                int display_selection = PlayerPrefs.GetInt("UnitySelectMonitor");
                if(display_selection < 0 || display_selection >= m_display_list.Length)
                {
                    display_selection = 0;
                }

                visual_settings_data.Add(MachDataElementUtil.MakeVListCategory("SCREEN"));
                // Selected ids are index strings for index-based rows, bool strings for bool rows
                // and enum names for enum rows, matching how setup_default_options and
                // restore_default_settings select them.
                visual_settings_data.Add(MachDataElementUtil.MakeVListSubDataElement("Resolution", MachDataElementUtil.CreateControlNodes(m_resolution_string_list), current_res_index.ToString()));
                visual_settings_data.Add(MachDataElementUtil.MakeVListSubDataElement("Fullscreen", MachDataElementUtil.CreateBoolControlNodes(YESNO_LABELS, false), Screen.fullScreen.ToString()));
                visual_settings_data.Add(MachDataElementUtil.MakeVListSubDataElement("VSync", MachDataElementUtil.CreateControlNodes(VSYNC_LABELS), settings_data.VSync.ToString()));
                visual_settings_data.Add(MachDataElementUtil.MakeVListSubDataElement("Screen Number", MachDataElementUtil.CreateControlNodes(m_display_list), display_selection.ToString()));
                visual_settings_data.Add(make_data_element<int>("Screen Adjustment", create_slider_control_nodes(0, 60, 1), convert_screenScaleFactor_to_slider(settings_data.screenScaleFactor).ToString()));

                visual_settings_data.Add(MachDataElementUtil.MakeVListCategory("QUALITY"));
                visual_settings_data.Add(MachDataElementUtil.MakeVListSubDataElement("Quality", MachDataElementUtil.CreateControlNodes(typeof(DORNEMEXQualityLevel)), Enum.GetName(typeof(DORNEMEXQualityLevel), settings_data.graphicQuality)));
                visual_settings_data.Add(MachDataElementUtil.MakeVListSubDataElement("   Antialiasing", MachDataElementUtil.CreateBoolControlNodes(ONOFF_LABELS, false), convert_to_true_false_string(settings_data.antialiasing) ));
                visual_settings_data.Add(MachDataElementUtil.MakeVListSubDataElement("   Bloom", MachDataElementUtil.CreateControlNodes(ONOFF_LABELS), settings_data.bloom.ToString()));
                visual_settings_data.Add(MachDataElementUtil.MakeVListSubDataElement("   Replay Depth of Field", MachDataElementUtil.CreateBoolControlNodes(ONOFF_LABELS, false), convert_to_true_false_string(settings_data.replayDepthOfFieldEnabled)));
                visual_settings_data.Add(MachDataElementUtil.MakeVListSubDataElement("   Shadow Quality", MachDataElementUtil.CreateControlNodes(typeof(DORNEMEXShadowQuality)), settings_data.shadowQuality.ToString()));
            }

            // Runs even when settings data is null, in which case the list is empty and the row
            // operations below name rows that were not added.
            m_visual_settings_controller.Initialize(visual_settings_data, "Resolution", m_anim_system);

            //Turn off the the screens if it is not needed.
            if (!too_many_displays)
            {
                set_as_not_selectable("Screen Number");
            }

            // The slider row is always built and then hidden, so its value can still be read and
            // reset by id.
            set_hidden("Screen Adjustment");

            // Taken after every row is built and the display and slider rows are adjusted, so
            // ChangedFromSnapshot compares against the state the player first sees.
            m_visual_settings_controller.SaveSnapshot();
        }

        bool have_made_changes()
        {
            return m_visual_settings_controller.ChangedFromSnapshot();
        }

        /// <summary>
        /// The controller is built first so that every request registered below has rows and a
        /// snapshot to work with.
        /// </summary>
        protected override void mach_init()
        {
            init_settings_controller();

            m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);

            // State Serialization
            m_msg_handler_registry.RegisterRequest<string, Int32>("GetPayloadById", get_payload_by_id);
            m_msg_handler_registry.RegisterRequest<string, DORNEMEXQualityLevel>("GetQualityLevelPayloadById", get_quality_payload_by_id);
            m_msg_handler_registry.RegisterRequest<string, DORNEMEXShadowQuality>("GetShadowQualityPayloadById", get_shadow_quality_payload_by_id);
            m_msg_handler_registry.RegisterRequest<string, Boolean>("GetBoolPayloadById", get_bool_payload_by_id);
            m_msg_handler_registry.RegisterAction("SetDefaults", restore_default_settings);

            // The message names are spelled as registered here, so callers must use these exact
            // strings.
            m_msg_handler_registry.RegisterImmediateAction<string>("SetAsSeletable", set_as_selectable);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetAsNotSeletable", set_as_not_selectable);
            m_msg_handler_registry.RegisterImmediateAction("SetupDefaultOptions", setup_default_options);

            // Both requests index m_resolutions through the Resolution payload, so they need the
            // Resolution row to exist.
            m_msg_handler_registry.RegisterRequest<int>("GetResolutionX", get_resolution_x);
            m_msg_handler_registry.RegisterRequest<int>("GetResolutionY", get_resolution_y);

            m_msg_handler_registry.RegisterRequest<bool>("HaveMadeChanges", have_made_changes);

        }

        protected override IEnumerator mach_transition_on()
        {
            yield return m_visual_settings_controller.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_visual_settings_controller.TransitionOff();
        }
    }

    /// <summary>
    /// Result handed back when the screen closes; selection defaults to EXIT, the first enum value,
    /// unless set otherwise.
    /// </summary>
    public class Options_MachVisualSettingsPCReturn : HandlerReturn
    {
        public enum ReturnValue { EXIT, NONE };

        public ReturnValue selection;

        public Options_MachVisualSettingsPCReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }
}
