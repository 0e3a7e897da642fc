/*
 * Builds and runs a settings screen that shows a vertical list of driving-aid, draft-effect and AI
 * rows, and converts between that list and a DrivingSettings value. Every handler is reached
 * through a message registered in mach_init. InitializeButtons must run first, because it fills
 * the list, the name-to-aid map and the help dictionary that the other handlers use. Rows are
 * addressed by string id, and each aid row's id is that aid's friendly name. A six-slot backup
 * array keeps the CUSTOM aid values, so switching the preset away from CUSTOM and back restores
 * them, while any other preset locks the aid rows to that preset's values.
 */
using DORNEMEX.GameState;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using PhysType;
using static VSDrivingAids;

namespace DORNEMEX.UI.Screens.Options_DrivingSettings
{
    /// <summary>
    /// Screen controller whose handlers all work through m_settings_controller by row id; it keeps
    /// no copy of the row values apart from the CUSTOM aid backup.
    /// </summary>
    public class Options_DrivingSettings : AMachScreen
    {
        /// <summary>
        /// The vertical list that holds every row; selection, payload reads, value changes and
        /// enable/visible flags all go through it by row id.
        /// </summary>
        [SerializeField]
        MachBasicVerticalListController m_settings_controller;

        [SerializeField]
        MUI_ButtonPrompt m_accept_button;

        [SerializeField]
        MUI_ButtonPrompt m_back_button;

        [SerializeField]
        MUI_ButtonPrompt m_default_button;

        [SerializeField]
        GameObject m_black_background;

        [SerializeField]
        RectTransform m_standalone_parent;

        [SerializeField]
        RectTransform m_standalone_rect_xf;

        // Tie in related elements in the Editor
        [SerializeField]
        Image m_standalone_bg; // This is the background image element

        /// <summary>
        /// Receives the help title and description for the selected row each time update_help_text
        /// runs.
        /// </summary>
        [SerializeField]
        private HelpText m_help_text = null;

        /// <summary>
        /// Help texts are looked up by row id through help_dict, which init_settings_controller
        /// fills from these Inspector strings.
        /// </summary>
        [SerializeField]
        [TextArea]
        private string m_driving_aid_preset_help = null;

        [SerializeField]
        [TextArea]
        private string m_skill_range_help = null;

        [SerializeField]
        [TextArea]
        private string m_stability_help = null;

        [SerializeField]
        [TextArea]
        private string m_recovery_help = null;

        [SerializeField]
        [TextArea]
        private string m_starting_grid_spread_help = null;

        [SerializeField]
        [TextArea]
        private string m_mechanical_failures_help = null;

        [SerializeField]
        [TextArea]
        private string m_ai_tire_wear_help = null;

        [SerializeField]
        [TextArea]
        private string m_ai_fuel_consumption_help = null;

        [SerializeField]
        [TextArea]
        private string m_driving_assist_help = null;

        [SerializeField]
        [TextArea]
        private string m_stability_help_help = null;

        [SerializeField]
        [TextArea]
        private string m_steering_help_help = null;

        [SerializeField]
        [TextArea]
        private string m_off_throttle_oversteer_help = null;

        [SerializeField]
        [TextArea]
        private string m_brake_oversteer_help = null;

        [SerializeField]
        [TextArea]
        private string m_wall_avoidance_help = null;

        [SerializeField]
        [TextArea]
        private string m_ai_impact_forces_help = null;

        [SerializeField]
        [TextArea]
        private string m_ai_draft_partners = null;

        [SerializeField]
        [TextArea]
        private string m_draft_factor_ss_help = null;

        [SerializeField]
        [TextArea]
        private string m_draft_factor_other_help = null;

        /// <summary>
        /// Maps a row id to its help text; category titles get no entry, so selecting one reports
        /// not-found to m_help_text.
        /// </summary>
        private LiteDictionary<string, string> help_dict = new LiteDictionary<string, string>();

        /// <summary>
        /// Friendly aid name to DrivingAid; stays null until init_settings_controller runs, so
        /// value changes before InitializeButtons would fail in driving_aid_updates_and_backups.
        /// </summary>
        private Dictionary<string, DrivingAid> m_id_to_aid = null;

        /// <summary>
        /// Starts true so the first hide plays the list's exit transition; hide_menu clears it, so
        /// a second hide without ShowMenu in between skips the transition.
        /// </summary>
        private bool m_needs_to_transition_out = true;

        /// <summary>
        /// Last CUSTOM value of each aid as a fraction from 0 to 1, indexed by (int)DrivingAid; the
        /// loops elsewhere use the same count of six.
        /// </summary>
        private readonly float[] m_backup_driving_aids = new float[ 6 ];

        public Options_DrivingSettings()
            : base()
        {
        }

        /// <summary>
        /// Moves the list selection and then refreshes the help panel so it describes the newly
        /// selected row.
        /// </summary>
        void select_up()
        {
            m_settings_controller.SelectUp();
            update_help_text();
        }

        void select_down()
        {
            m_settings_controller.SelectDown();
            update_help_text();
        }

        /// <summary>
        /// Waits for the list coroutine to finish changing the value before reading it; reading
        /// earlier would store the old value in the backup.
        /// </summary>
        IEnumerator select_left()
        {
            yield return m_settings_controller.SelectLeft();
            driving_aid_updates_and_backups();
        }

        IEnumerator select_right()
        {
            yield return m_settings_controller.SelectRight();
            driving_aid_updates_and_backups();
        }

        /// <summary>
        /// A Preset change relocks or unlocks the aid rows; a change on an aid row is recorded in
        /// the backup; changes on any other row need no extra work here.
        /// </summary>
        void driving_aid_updates_and_backups()
        {
            string menu_item = get_current_menu_selection();
            if( menu_item == "Preset" ) // update the state enables/disables of driving_aids based on preset state
            {
                update_driving_aids_enabled();
            }
            else
            {
                if( m_id_to_aid.ContainsKey( menu_item ) ) // i.e. this is one of the driving aids
                {
                    /*
                        if the currently selected item is a driving aid type (i.e. traction assist)
                        when the user changes the value, update the state backup
                    */
                    DrivingAid d = m_id_to_aid[ menu_item ];
                    // Aid rows carry float payloads from make_percent_control_node, so this is the
                    // chosen fraction, such as 0.2 for the "20" entry.
                    float value = get_payload<float>( menu_item );
                    m_backup_driving_aids[ (int) d ] = value;
                }
            }
        }

        /// <summary>
        /// Generic payload read by row id; the requested type must match the payload the row's
        /// nodes were built with (Preset, float, an enum or bool).
        /// </summary>
        T get_payload<T>( string id )
        {
            return m_settings_controller.GetPayloadById<T>( id );
        }

        /// <summary>
        /// Non-generic forms so they can be registered in mach_init as typed requests.
        /// </summary>
        int get_int_payload_by_id( string id )
        {
            return m_settings_controller.GetPayloadById<int>( id );
        }

        bool get_bool_payload_by_id( string id )
        {
            return m_settings_controller.GetPayloadById<bool>( id );
        }

        /// <summary>
        /// Reads every row into a new DrivingSettings for the GetDrivingSettings request; the list
        /// itself is not changed.
        /// </summary>
        DrivingSettings get_drivingsettings()
        {
            DrivingSettings gs = new DrivingSettings();
            {
                // local variables used for lambdas below
                Preset p = get_payload<Preset>( "Preset" );
                gs.drivingAidPreset = p;

                Func<DrivingAid, float> get_value;
                // Under CUSTOM each aid is read from its own row by friendly name; under any other
                // preset the values come from VSDrivingAids' stored CUSTOM values rather than from
                // the locked rows.
                if( p == Preset.CUSTOM )
                {
                    get_value = d => get_payload<float>( VSDrivingAids.GetDrivingAidFriendlyName( d ) );
                }
                else
                {
                    get_value = d => VSDrivingAids.GetDrivingAid( Preset.CUSTOM, d );
                }

                VSDrivingAids.ForEachDrivingAid( d => gs.drivingAids[ (int) d ] = get_value( d ) );
            }

            // Each remaining field is read by its row id; these ids must match the ones used in
            // init_settings_controller and set_driving_aids.
            gs.aiPackSpread = get_payload<AIPackSpread>( "Skill Range" );
            gs.aiStability = get_payload<AIStability>( "Stability" );
            gs.aiRecovery = get_payload<AIRecovery>( "Recovery Skill" );
            gs.aiStartingGridSpread = get_payload<AIStartingGridSpread>( "Starting Spread" );
            gs.aiMechanicalFailures = get_payload<AIMechanicalFailures>( "Mechanical Failures" );
            gs.aiFuelConsumption = get_payload<AIFuelConsumption>( "Fuel Consumption" );
            gs.aiTireWear = get_payload<AITireWear>( "Tire Wear Effect" );
            gs.aiImpactForces = get_payload<PlayerCollisionRecoveryAid>( "Impact Forces" );
            gs.aiDraftPartnersEnabled = get_bool_payload_by_id( "Draft Partners" );
            gs.draftSuperSpeedway = get_payload<DraftInfluenceFactor>( "Super Speedways" );
            gs.draftOther = get_payload<DraftInfluenceFactor>( "Other Tracks" );
            return gs;
        }

        /// <summary>
        /// Copies seven layout properties from src to dst; anchoredPosition, the offsets and
        /// sizeDelta depend on each other, so sizeDelta, assigned last, settles the final size.
        /// </summary>
        static void copy_rect_xf( ref RectTransform dst, RectTransform src )
        {
            dst.anchoredPosition = src.anchoredPosition;
            dst.anchorMax = src.anchorMax;
            dst.anchorMin = src.anchorMin;
            dst.offsetMax = src.offsetMax;
            dst.offsetMin = src.offsetMin;
            dst.pivot = src.pivot;
            dst.sizeDelta = src.sizeDelta;
        }

        /// <summary>
        /// Thin wrappers that enable or disable a row and its selectability together.
        /// </summary>
        void set_as_selectable( string id )
        {
            set_as_enabled( id );
        }

        void set_as_not_selectable( string id )
        {
            set_as_disabled( id );
        }

        /// <summary>
        /// Applies the current Preset row to the six aid rows: CUSTOM refills them from the backup
        /// and leaves them selectable, while any other preset shows that preset's values and makes
        /// them unselectable.
        /// </summary>
        void update_driving_aids_enabled()
        {
            Preset preset_selected = get_payload<Preset>( "Preset" );
            bool is_preset_custom = ( preset_selected == Preset.CUSTOM );

            if( is_preset_custom == true )
            {
                VSDrivingAids.ForEachDrivingAid( d =>
                {
                    string friendly_name = VSDrivingAids.GetDrivingAidFriendlyName( d );
                    float value = m_backup_driving_aids[ (int) d ];
                    // The backup holds fractions; ConvertPercentToPercentStep turns each one into
                    // the form the row selection expects.
                    m_settings_controller.SetSubControlSelectedById( friendly_name, DrivingSettings.ConvertPercentToPercentStep( value ) );
                } );
            }

            // The loop runs over aid indices 0 to 5, the same six slots the backup array holds.
            for( int d = 0; d < 6; ++d )
            {
                if( is_preset_custom == true )
                {
                    string s = VSDrivingAids.GetDrivingAidFriendlyName( (DrivingAid) d );
                    set_as_selectable( s );
                }
                else
                {
                    string s = VSDrivingAids.GetDrivingAidFriendlyName( (DrivingAid) d );
                    set_as_not_selectable( s );
                    // Locked rows display the chosen preset's own values, and the backup is left
                    // untouched so CUSTOM can be restored later.
                    m_settings_controller.SetSubControlSelectedById( s, DrivingSettings.ConvertPercentToPercentStep( VSDrivingAids.GetDrivingAid( preset_selected, (DrivingAid) d ) ) );
                }
            }
        }

        /// <summary>
        /// Seeds the backup from VSDrivingAids' stored CUSTOM values; init_settings_controller
        /// calls this before any DrivingSettings is applied.
        /// </summary>
        void backup_custom_driver_aid_values()
        {
            VSDrivingAids.ForEachDrivingAid( d => m_backup_driving_aids[ (int) d ] = VSDrivingAids.GetDrivingAid( VSDrivingAids.Preset.CUSTOM, d ) );
        }

        /// <summary>
        /// Seeds the backup from a DrivingSettings value instead, so CUSTOM later shows that
        /// value's aids.
        /// </summary>
        void backup_custom_driver_aid_values( DrivingSettings gs )
        {
            VSDrivingAids.ForEachDrivingAid( d => m_backup_driving_aids[ (int) d ] = gs.drivingAids[ (int) d ] );
        }

        /// <summary>
        /// Handler for InitializeButtons: builds every row, hands them to the list, locks or
        /// unlocks the aid rows and fills help_dict. The rows go in this order: the Driving Aids
        /// category, Preset, six aid rows, the Draft Effect category with two rows, and the AI
        /// Settings category with nine rows.
        /// </summary>
        void init_settings_controller()
        {
            // Rebuilt on each call, so repeated initialization does not add duplicate keys to this
            // map.
            m_id_to_aid = new Dictionary<string, DrivingAid>();
            VSDrivingAids.ForEachDrivingAid( d => m_id_to_aid.Add( VSDrivingAids.GetDrivingAidFriendlyName( d ), d ) );

            List<MachVListSubDataElement> setting_items = new List<MachVListSubDataElement>();

            string selected;
            {
                #region GENERATE_DRIVING_AIDS_CONTROL
                // generate a title for driving aids control
                setting_items.Add( MachDataElementUtil.MakeVListCategory( "Driving Aids" ) );

                // generate the driving aids preset control
                {
                    // Five preset entries, built by casting 0 through 4 to Preset; each one's id
                    // and label are the preset's friendly name.
                    List<MachVListBasicControlNode> drivingaids_preset_control_nodes = new List<MachVListBasicControlNode>();
                    for( int i = 0; i < 5; ++i )
                    {
                        drivingaids_preset_control_nodes.Add( make_driving_aid_preset_control_node( (Preset) i ) );
                    }

                    // The Preset row starts on whichever preset VSDrivingAids reports as selected.
                    setting_items.Add( MachDataElementUtil.MakeVListSubDataElement(
                        "Preset",
                        drivingaids_preset_control_nodes,
                        GetPresetFriendlyName( GetSelectedPreset() ) ) );
                }

                // make the sub control data
                List<MachVListBasicControlNode> driveraid_control_node = new List<MachVListBasicControlNode>();
                // Builds 21 steps from 0 to 1 in 0.05 increments, for example i = 4 gives 0.2
                // labeled "20" and i = 20 gives 1.0 labeled "100"; the same list object is passed
                // to all six aid rows.
                for( int i = 0; i < 21; ++i ) // 0 through 20
                {
                    driveraid_control_node.Add( make_percent_control_node( i * 0.05f ) );
                }

                // generate driving aids controls
                for( int i = 0; i < 6; ++i )
                {
                    // Each aid row starts at the selected preset's value for that aid, not at the
                    // backup.
                    setting_items.Add( MachDataElementUtil.MakeVListSubDataElement(
                        GetDrivingAidFriendlyName( (DrivingAid) i ),
                        driveraid_control_node,
                        DrivingSettings.ConvertPercentToPercentStep( GetDrivingAid( GetSelectedPreset(), (DrivingAid) i ) ) ) );
                }

                // Fills the backup before update_driving_aids_enabled runs below, so a CUSTOM
                // preset gets stored values rather than zeros.
                backup_custom_driver_aid_values();
                #endregion

                #region GENERATE_DRAFT_EFFECT_CONTROLS
                setting_items.Add( MachDataElementUtil.MakeVListCategory( "Draft Effect" ) );

                // The two draft rows take their starting value from the Day3 patch data; the enum
                // value's ToString must match one of the node ids made from the same enum type.
                SettingsAddenda.Day3PatchData day3 = GSProxy.playerState.GetSettingsAddenda().GetDay3PatchData();
                setting_items.Add( MachDataElementUtil.MakeVListSubDataElement(
                    "Super Speedways",
                    MachDataElementUtil.CreateControlNodes( typeof( DraftInfluenceFactor ), Options_DrivingSettingsConstants.DRAFT_EFFECT_LABELS ),
                    day3.draftFactorSuperSpeedway.ToString() ) );
                setting_items.Add( MachDataElementUtil.MakeVListSubDataElement(
                    "Other Tracks",
                    MachDataElementUtil.CreateControlNodes( typeof( DraftInfluenceFactor ), Options_DrivingSettingsConstants.DRAFT_EFFECT_LABELS ),
                    day3.draftFactorOther.ToString() ) );
                #endregion

                #region GENERATE_AI_SETTINGS_CONTROLS
                setting_items.Add( MachDataElementUtil.MakeVListCategory( "AI Settings" ) );

                // Most AI rows start from the main settings data; Impact Forces and Draft Partners
                // start from the Day1 patch data.
                Settings.Data d = GSProxy.playerState.GetSettingsData();
                SettingsAddenda.Day1PatchData day1 = GSProxy.playerState.GetSettingsAddenda().GetDay1PatchData();
                setting_items.Add( MachDataElementUtil.MakeVListSubDataElement(
                    "Skill Range",
                    MachDataElementUtil.CreateControlNodes( typeof( AIPackSpread ), Options_DrivingSettingsConstants.SKILL_RANGE_LABELS ),
                    d.aiPackSpread.ToString() ) );
                setting_items.Add( MachDataElementUtil.MakeVListSubDataElement( 
                    "Stability",
                    MachDataElementUtil.CreateControlNodes( typeof( AIStability ), Options_DrivingSettingsConstants.STABILITY_LABELS ), 
                    d.aiStability.ToString() ) );
                setting_items.Add( MachDataElementUtil.MakeVListSubDataElement(
                    "Recovery Skill",
                    MachDataElementUtil.CreateControlNodes( typeof( AIRecovery ), Options_DrivingSettingsConstants.RECOVERY_LABELS ),
                    d.aiRecovery.ToString() ) );
                setting_items.Add( MachDataElementUtil.MakeVListSubDataElement(
                    "Starting Spread",
                    MachDataElementUtil.CreateControlNodes( typeof( AIStartingGridSpread ), Options_DrivingSettingsConstants.STARTING_GRID_SPREAD_LABELS ),
                    d.aiStartingGridSpread.ToString() ) );
                setting_items.Add( MachDataElementUtil.MakeVListSubDataElement(
                    "Mechanical Failures",
                    MachDataElementUtil.CreateControlNodes( typeof( AIMechanicalFailures ), Options_DrivingSettingsConstants.MECHANICAL_FAILURES_LABELS ),
                    d.aiMechanicalFailures.ToString() ) );
                setting_items.Add( MachDataElementUtil.MakeVListSubDataElement(
                    "Tire Wear Effect",
                    MachDataElementUtil.CreateControlNodes( typeof( AITireWear ), Options_DrivingSettingsConstants.WEAR_LABELS),
                    d.aiTireWear.ToString() ) );
                setting_items.Add( MachDataElementUtil.MakeVListSubDataElement(
                    "Fuel Consumption",
                    MachDataElementUtil.CreateControlNodes( typeof( AIFuelConsumption ), Options_DrivingSettingsConstants.FUEL_LABELS ),
                    d.aiFuelConsumption.ToString() ) );
                setting_items.Add( MachDataElementUtil.MakeVListSubDataElement(
                    "Impact Forces",
                    MachDataElementUtil.CreateControlNodes( typeof( PlayerCollisionRecoveryAid ), Options_DrivingSettingsConstants.IMPACT_FORCES_LABELS),
                    day1.playerCollisionRecoveryAid.ToString() ) );
                // Draft Partners uses bool nodes, so its starting id is bool.ToString, either
                // "True" or "False".
                setting_items.Add( MachDataElementUtil.MakeVListSubDataElement(
                    "Draft Partners",
                    MachDataElementUtil.CreateBoolControlNodes( Options_DrivingSettingsConstants.ENABLED_LABELS, true ),
                    day1.enableDraftBuddies.ToString()));

                // Index 0 is the Driving Aids category and index 1 is the Preset row, so the list
                // opens with Preset selected.
                selected = ((IMachMenuButtonDisplayable)setting_items[ 1 ]).GetId();
                #endregion
            }

            // The rows must be in the list before the by-id calls that follow; the screen's
            // animation system is passed through for the list's transitions.
            m_settings_controller.Initialize( setting_items, selected, m_anim_system );

            // Locks or unlocks the aid rows to match the starting preset, using the backup filled
            // above for CUSTOM.
            update_driving_aids_enabled();


            //init help_dict

            help_dict.Add( "Preset", m_driving_aid_preset_help );
            // Keys must equal the row ids exactly, or a row's help text is reported as not found.
            help_dict.Add( "Skill Range", m_skill_range_help );
            help_dict.Add( "Stability", m_stability_help );
            help_dict.Add( "Recovery Skill", m_recovery_help );
            help_dict.Add( "Starting Spread", m_starting_grid_spread_help );
            help_dict.Add( "Mechanical Failures", m_mechanical_failures_help );
            help_dict.Add( "Tire Wear Effect", m_ai_tire_wear_help );
            help_dict.Add( "Fuel Consumption", m_ai_fuel_consumption_help );
            help_dict.Add( "Impact Forces", m_ai_impact_forces_help );
            help_dict.Add( "Draft Partners", m_ai_draft_partners );
            help_dict.Add( "Super Speedways", m_draft_factor_ss_help );
            help_dict.Add( "Other Tracks", m_draft_factor_other_help );

            // Aid help is keyed by friendly name because that is the aid rows' id.
            help_dict.Add( GetDrivingAidFriendlyName( DrivingAid.DrivingAssist ), m_driving_assist_help );
            help_dict.Add( GetDrivingAidFriendlyName( DrivingAid.StabilityHelp ), m_stability_help_help );
            help_dict.Add( GetDrivingAidFriendlyName( DrivingAid.SteeringHelp ), m_steering_help_help );
            help_dict.Add( GetDrivingAidFriendlyName( DrivingAid.OffThrottleOversteer ), m_off_throttle_oversteer_help );
            help_dict.Add( GetDrivingAidFriendlyName( DrivingAid.BrakeOversteer ), m_brake_oversteer_help );
            help_dict.Add( GetDrivingAidFriendlyName( DrivingAid.WallAvoidance ), m_wall_avoidance_help );



            // Show the description of the first item
            update_help_text();
        }

        void set_drivingsettings( DrivingSettings gs )
        {
            // This runs before set_driving_aids, whose CUSTOM rows are restored from the backup,
            // so they and the next switch back to CUSTOM get the given aid values.
            backup_custom_driver_aid_values( gs );
            set_driving_aids( gs );
        }

        /// <summary>
        /// Writes a DrivingSettings into the rows; under CUSTOM the aid rows are set from gs here
        /// and then refilled from the backup, which set_drivingsettings has already loaded from the
        /// same gs.
        /// </summary>
        void set_driving_aids( DrivingSettings gs )
        {
            // determine the state of all driver assists based on the settings just provided

            // set driving_aids based on preset
            MachVListBasicControlNode preset_selected = make_driving_aid_preset_control_node( gs.drivingAidPreset );
            m_settings_controller.SetSubControlSelectedById( "Preset", preset_selected.id ); // this line must be before the VSDrivingAids lambda call below

            if( gs.drivingAidPreset == Preset.CUSTOM ) // this portion allows switching back between custom driving aid values
            {
                VSDrivingAids.ForEachDrivingAid( d =>
                {
                    string id = GetDrivingAidFriendlyName( d );
                    // The selected id is the fraction times 100 as text, e.g. 0.2 gives "20",
                    // matching a node built from the 21-step list in init_settings_controller.
                    string selected = make_percent_control_node( gs.drivingAids[ (int) d ] ).id;
                    m_settings_controller.SetSubControlSelectedById( id, selected );
                } );
            }

            // Selections use each enum's ToString, the same form init_settings_controller used for
            // the starting selection.
            m_settings_controller.SetSubControlSelectedById( "Skill Range", gs.aiPackSpread.ToString() );
            m_settings_controller.SetSubControlSelectedById( "Stability", gs.aiStability.ToString() );
            m_settings_controller.SetSubControlSelectedById( "Recovery Skill", gs.aiRecovery.ToString() );
            m_settings_controller.SetSubControlSelectedById( "Starting Spread", gs.aiStartingGridSpread.ToString() );
            m_settings_controller.SetSubControlSelectedById( "Mechanical Failures", gs.aiMechanicalFailures.ToString() );
            m_settings_controller.SetSubControlSelectedById( "Tire Wear Effect", gs.aiTireWear.ToString() );
            m_settings_controller.SetSubControlSelectedById( "Fuel Consumption", gs.aiFuelConsumption.ToString() );
            m_settings_controller.SetSubControlSelectedById( "Impact Forces", gs.aiImpactForces.ToString() );
            m_settings_controller.SetSubControlSelectedById( "Draft Partners", gs.aiDraftPartnersEnabled.ToString() );
            m_settings_controller.SetSubControlSelectedById( "Super Speedways", gs.draftSuperSpeedway.ToString() );
            m_settings_controller.SetSubControlSelectedById( "Other Tracks", gs.draftOther.ToString() );
            // Reads back the Preset set above, so a non-CUSTOM preset overwrites the aid rows with
            // its own values and locks them.
            update_driving_aids_enabled();
        }

        bool is_option_selectable( string id )
        {
            return m_settings_controller.GetIsSelectableById( id );
        }

        /// <summary>
        /// Clears both flags, so the row is greyed out and skipped by navigation.
        /// </summary>
        void set_as_disabled( string id )
        {
            m_settings_controller.SetIsEnabledById( id, false );
            m_settings_controller.SetIsSelectableById( id, false );
        }

        void set_as_enabled( string id )
        {
            m_settings_controller.SetIsEnabledById( id, true );
            m_settings_controller.SetIsSelectableById( id, true );
        }

        void set_as_visible( string id )
        {
            // Make it visible and enabled
            m_settings_controller.SetIsVisibleById( id, true );
            set_as_enabled( id );
        }

        /// <summary>
        /// Disables the row before hiding it, so a hidden row can never stay selectable.
        /// </summary>
        void set_as_hidden( string id )
        {
            // Make it invisible and disabled
            set_as_disabled( id );
            m_settings_controller.SetIsVisibleById( id, false );
        }

        string get_current_menu_selection()
        {
            return m_settings_controller.GetCurrentSelectedID();
        }
                
        /// <summary>
        /// Only the accept prompt is checked for null, so it alone may be left unassigned in the
        /// Inspector.
        /// </summary>
        void show_accept_button( bool show )
        {
            if( m_accept_button != null )
            {
                m_accept_button.gameObject.SetActive( show );
            }
        }

        void show_back_button( bool show )
        {
            m_back_button.gameObject.SetActive( show );
        }

        void show_default_button( bool show )
        {
            m_default_button.gameObject.SetActive( show );
        }

        /// <summary>
        /// Enum.GetName yields the member name, giving text such as "Reset to &lt;name&gt; Preset
        /// Defaults"; an undefined value gives null, which the concatenation turns into an empty
        /// name.
        /// </summary>
        void set_defalut_button( Settings.Experience preset_selected )
        {
            string preset_text = Enum.GetName( typeof( Settings.Experience ), preset_selected );
            m_default_button.SetButtonPromptText( "Reset to " + preset_text + " Preset Defaults" );
        }

        void turn_on_black_background()
        {
            if( m_black_background != null )
            {
                m_black_background.SetActive( true );
            }
        }

        /// <summary>
        /// Shows help for the selected row; found tells the panel whether a description exists, and
        /// the title stays empty only when the description is an empty string.
        /// </summary>
        void update_help_text()
        {
            string id = get_current_menu_selection();

            bool found = help_dict.TryGetValue( id, out string description );
            string title = description == string.Empty ? string.Empty : "About " + id.ToString();
            m_help_text.SetDisplay( found, title, description, m_anim_system );
        }

        /// <summary>
        /// Wires each message name to its handler: immediate actions run at once, actions run as
        /// coroutines for navigation and transitions, and requests return values to the caller.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction( "InitializeButtons", init_settings_controller );
            m_msg_handler_registry.RegisterImmediateAction( "SelectUp", select_up );
            m_msg_handler_registry.RegisterImmediateAction( "SelectDown", select_down );
            m_msg_handler_registry.RegisterAction( "SelectLeft", select_left );
            m_msg_handler_registry.RegisterAction( "SelectRight", select_right );
            m_msg_handler_registry.RegisterAction( "ShowMenu", show_menu );
            m_msg_handler_registry.RegisterAction( "HideMenu", hide_menu );

            m_msg_handler_registry.RegisterImmediateAction<string>( "SetOptionAsDisabled", set_as_disabled );
            m_msg_handler_registry.RegisterImmediateAction<string>( "SetOptionAsEnabled", set_as_enabled );
            m_msg_handler_registry.RegisterImmediateAction<string>( "SetOptionAsVisible", set_as_visible );
            m_msg_handler_registry.RegisterImmediateAction<string>( "SetOptionAsHidden", set_as_hidden );
            m_msg_handler_registry.RegisterImmediateAction<bool>( "ShowAcceptButton", show_accept_button );
            m_msg_handler_registry.RegisterImmediateAction<bool>( "ShowBackButton", show_back_button );
            m_msg_handler_registry.RegisterImmediateAction<bool>( "ShowDefaultButton", show_default_button );
            m_msg_handler_registry.RegisterImmediateAction<Settings.Experience>( "SetDefaultButton", set_defalut_button );
            // Background Color
            m_msg_handler_registry.RegisterImmediateAction( "TurnOnBlackBackground", turn_on_black_background );
            m_msg_handler_registry.RegisterImmediateAction<DrivingSettings>( "SetDrivingSettings", set_drivingsettings );

            m_msg_handler_registry.RegisterRequest<string, bool>( "IsOptionSelectable", is_option_selectable );
            // This request always reads the row as an int, so it fits only rows whose payload is
            // an int.
            m_msg_handler_registry.RegisterRequest<string, int>( "GetPayloadById", get_int_payload_by_id );
            m_msg_handler_registry.RegisterRequest<string, bool>( "GetBoolPayloadById", get_bool_payload_by_id );
            m_msg_handler_registry.RegisterRequest<DrivingSettings>( "GetDrivingSettings", get_drivingsettings );
        }

        /// <summary>
        /// Re-arms the exit transition once the list has finished transitioning on.
        /// </summary>
        IEnumerator show_menu()
        {
            yield return mach_transition_on();
            m_needs_to_transition_out = true;
        }

        /// <summary>
        /// The flag is cleared only after the exit transition completes, so an immediate second
        /// hide does nothing.
        /// </summary>
        IEnumerator hide_menu()
        {
            yield return mach_transition_off();
            m_needs_to_transition_out = false;
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return m_settings_controller.TransitionOn();
        }

        /// <summary>
        /// Skips the list's exit transition while the flag is false, that is, after a hide that no
        /// show has followed.
        /// </summary>
        protected override IEnumerator mach_transition_off()
        {
            if( m_needs_to_transition_out == true )
            {
                yield return m_settings_controller.TransitionOff();
            }
        }

        /// <summary>
        /// The id and label are both the preset's friendly name and the payload is the Preset
        /// itself; set_driving_aids builds one only to get the id.
        /// </summary>
        public static MachVListBasicControlNode make_driving_aid_preset_control_node( Preset preset )
        {
            string s = GetPresetFriendlyName( preset );
            return new MachVListBasicControlNode( s, s, preset );
        }

        /// <summary>
        /// The id and label are the fraction times 100 formatted by float.ToString, and the payload
        /// is the raw fraction read back by get_payload&lt;float&gt;.
        /// </summary>
        public static MachVListBasicControlNode make_percent_control_node( float percent )
        {
            string s = ( percent * 100.0f ).ToString();
            return new MachVListBasicControlNode( s, s, percent );
        }
    }

    /// <summary>
    /// Result type for this screen's handler; it only hands the exit action to HandlerReturn and
    /// adds no data.
    /// </summary>
    public class Options_DrivingSettingsReturn : HandlerReturn
    {
        public Options_DrivingSettingsReturn( HandlerAction action_to_exit )
            : base( action_to_exit )
        {
        }
    }
}
