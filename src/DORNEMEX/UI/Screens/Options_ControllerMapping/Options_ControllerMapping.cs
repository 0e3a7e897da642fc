/*
 * Shows, for one player, a scrolling list of virtual controls and the physical inputs bound to
 * each on that player's PC virtual controller. ControlType pairs a digital and an analog control
 * id, with -1 marking the unused side; a pair with both -1 is a section header row.
 * get_disp_mappings fixes the row order, and each row's index doubles as its data element id, so
 * initialisation, full refresh and single-row refresh all depend on that order. Callers drive the
 * screen through the registered messages: SetPlayer, RefreshList, UpdateMappingElement and
 * GetSelectedPayload.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using TMPro;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Input;
using DORNEMEX.Platform;
using DORNEMEX.Platform.PC;

namespace DORNEMEX.UI.Screens.Options_ControllerMapping
{
    /// <summary>
    /// Identifies one list row by virtual control. In the rows built below, exactly one side is
    /// non-negative for a mapping row, and both are -1 for a header.
    /// </summary>
    public struct ControlType
    {
        public ControllerDigitalControlType dig;
        public ControllerAnalogControlType ana;

        /// <summary>
        /// The int overloads let -1 be passed for the unused side; the cast stores a value outside
        /// the named enum members.
        /// </summary>
        public ControlType( int _dig, ControllerAnalogControlType _ana )
        {
            dig = (ControllerDigitalControlType)_dig;
            ana = _ana;
        }

        public ControlType( ControllerDigitalControlType _dig, int _ana )
        {
            dig = _dig;
            ana = (ControllerAnalogControlType)_ana;
        }

        public ControlType( int _dig, int _ana )
        {
            dig = (ControllerDigitalControlType)_dig;
            ana = (ControllerAnalogControlType)_ana;
        }

        bool eq( ControlType t2 )
        {
            return dig == t2.dig && ana == t2.ana;
        }

        public static bool operator == ( ControlType t1, ControlType t2 )
        {
            return t1.eq( t2 );
        }

        public static bool operator != ( ControlType t1, ControlType t2 )
        {
            return !t1.eq( t2 );
        }

        /// <summary>
        /// Any object that is not a boxed ControlType compares unequal; otherwise this is the same
        /// two-field test as ==.
        /// </summary>
        public override bool Equals( object t2 )
        {
            if( !(t2 is ControlType) )
            {
                return false;
            }

            return this == (ControlType)t2;
        }

        /// <summary>
        /// Equal pairs always hash alike because both fields feed the XOR; distinct pairs may still
        /// collide.
        /// </summary>
        public override int GetHashCode()
        {
            return dig.GetHashCode() ^ ana.GetHashCode();
        }
    }

    public class Options_ControllerMapping : AMachScreen
    {
        /// <summary>
        /// One row description: the payload identifying the control, and the text shown as the row
        /// title.
        /// </summary>
        class ListElem
        {
            public ControlType type;
            public string name;

            public ListElem( ControlType _type, string _name )
            {
                type = _type;
                name = _name;
            }
        }

        [SerializeField]
        private TextMeshProUGUI m_title;
        [SerializeField]
        private ControllerMappingVerticalMenuController m_vertical_menu;
        [SerializeField]
        private ControllerMappingButton m_button_prefab;
        [SerializeField]
        private Transform m_button_attach_point;

        /// <summary>
        /// Buttons are created once, capped at the menu's visible size. An empty list is how
        /// update_mapping_controller knows the menu has not been built yet.
        /// </summary>
        private List<ControllerMappingButton> m_visual_elements = new List<ControllerMappingButton>();
        /// <summary>
        /// One data element per row, in row order, so list position, row index and id agree.
        /// </summary>
        private List<BasicTitleSubTitleBoolDataElement> m_data_elements = new List<BasicTitleSubTitleBoolDataElement>();

        /// <summary>
        /// Zero-based player index; shown plus one in the title and passed to GetVirtualController.
        /// </summary>
        private int m_player_idx;
        

        /// <summary>
        /// Builds a new array on every call, reading display names from the global input system.
        /// The list has 55 rows: headers at 0 (MENUS), 17 (DRIVING) and 45 (REPLAY), and the first
        /// mapping row is 1. Adding or reordering entries shifts every later row id.
        /// </summary>
        private ListElem[] get_disp_mappings()
        {
            IInputSystem input = InputSys.Global();
            ListElem[] disp_mappings = new ListElem[]{
                new ListElem( new ControlType(-1, -1), "MENUS" ),

                new ListElem( new ControlType( ControllerDigitalControlType.UI_ACCEPT, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.UI_ACCEPT ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.UI_CANCEL, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.UI_CANCEL ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.UI_ALT1, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.UI_ALT1 ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.UI_ALT2, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.UI_ALT2 ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.UI_START, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.UI_START ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.UI_NEXT_PAGE, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.UI_NEXT_PAGE ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.UI_PREV_PAGE, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.UI_PREV_PAGE ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.DPAD_UP, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DPAD_UP ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.DPAD_DOWN, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DPAD_DOWN ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.DPAD_LEFT, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DPAD_LEFT ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.DPAD_RIGHT, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DPAD_RIGHT ) ),

                new ListElem( new ControlType( -1, ControllerAnalogControlType.UI_UPDOWN ), input.GetAnalogControlName( ControllerAnalogControlType.UI_UPDOWN ) ),
                new ListElem( new ControlType( -1, ControllerAnalogControlType.UI_LEFTRIGHT ), input.GetAnalogControlName( ControllerAnalogControlType.UI_LEFTRIGHT ) ),
                new ListElem( new ControlType( -1, ControllerAnalogControlType.UI_SCROLL ), input.GetAnalogControlName( ControllerAnalogControlType.UI_SCROLL ) ),
                new ListElem( new ControlType( -1, ControllerAnalogControlType.UI_ROTATE_LEFT_RIGHT ), input.GetAnalogControlName( ControllerAnalogControlType.UI_ROTATE_LEFT_RIGHT ) ),
                new ListElem( new ControlType( -1, ControllerAnalogControlType.UI_ZOOM_IN_OUT ), input.GetAnalogControlName( ControllerAnalogControlType.UI_ZOOM_IN_OUT ) ),

                new ListElem( new ControlType( -1, -1), "DRIVING" ),

                new ListElem( new ControlType( -1, ControllerAnalogControlType.STEERING ), input.GetAnalogControlName( ControllerAnalogControlType.STEERING ) ),    
                new ListElem( new ControlType( -1, ControllerAnalogControlType.R_TRIGGER ), input.GetAnalogControlName( ControllerAnalogControlType.R_TRIGGER ) ),
                new ListElem( new ControlType( -1, ControllerAnalogControlType.L_TRIGGER ), input.GetAnalogControlName( ControllerAnalogControlType.L_TRIGGER ) ),
                new ListElem( new ControlType( -1, ControllerAnalogControlType.CLUTCH_PEDAL ), input.GetAnalogControlName( ControllerAnalogControlType.CLUTCH_PEDAL ) ),
                new ListElem( new ControlType( -1, ControllerAnalogControlType.LOOK_LEFT_RIGHT ), input.GetAnalogControlName( ControllerAnalogControlType.LOOK_LEFT_RIGHT ) ),
                new ListElem( new ControlType( -1, ControllerAnalogControlType.LOOK_FWD_BACK ), input.GetAnalogControlName( ControllerAnalogControlType.LOOK_FWD_BACK ) ),

                new ListElem( new ControlType( ControllerDigitalControlType.DIG_STEER_LEFT, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DIG_STEER_LEFT ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.DIG_STEER_RIGHT, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DIG_STEER_RIGHT ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.DIG_THROTTLE, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DIG_THROTTLE ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.DIG_BRAKE, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DIG_BRAKE ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.DIG_CLUTCH, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DIG_CLUTCH ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.DIG_LOOK_LEFT, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DIG_LOOK_LEFT ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.DIG_LOOK_RIGHT, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DIG_LOOK_RIGHT ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.DIG_LOOK_FWD, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DIG_LOOK_FWD ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.DIG_LOOK_BACK, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DIG_LOOK_BACK ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.SHIFT_UP, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.SHIFT_UP ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.SHIFT_DOWN, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.SHIFT_DOWN ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.SHIFT_R, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.SHIFT_R ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.SHIFT_1, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.SHIFT_1 ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.SHIFT_2, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.SHIFT_2 ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.SHIFT_3, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.SHIFT_3 ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.SHIFT_4, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.SHIFT_4 ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.TOGGLE_MIRROR, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.TOGGLE_MIRROR ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.CHANGE_VIEW, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.CHANGE_VIEW ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.RACE_INFO, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.RACE_INFO ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.CAR_INFO, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.CAR_INFO ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.PAUSE, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.PAUSE ) ),

                new ListElem( new ControlType( -1, -1), "REPLAY" ),

                new ListElem( new ControlType( -1, ControllerAnalogControlType.REPLAY_SHUTTLE ), input.GetAnalogControlName( ControllerAnalogControlType.REPLAY_SHUTTLE ) ),

                new ListElem( new ControlType( ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_LEFT, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_LEFT ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_RIGHT, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.DIG_REPLAY_SHUTTLE_RIGHT ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.REPLAY_PAUSE, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.REPLAY_PAUSE ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.REPLAY_FF, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.REPLAY_FF ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.REPLAY_REW, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.REPLAY_REW ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.REPLAY_CHANGE_VIEW, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.REPLAY_CHANGE_VIEW ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.REPLAY_TOGGLE_OVERLAYS, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.REPLAY_TOGGLE_OVERLAYS ) ),
                new ListElem( new ControlType( ControllerDigitalControlType.REPLAY_TOGGLE_MUSIC, -1 ), input.GetDigitalControlName( ControllerDigitalControlType.REPLAY_TOGGLE_MUSIC ) )
            };

            return disp_mappings;
        }

        private void select_up()
        {
            m_vertical_menu.SelectUp();
        }

        private void select_down()
        {
            m_vertical_menu.SelectDown();
        }

        private void set_title( string title_text )
        {
            m_title.text = title_text;
        }

        /// <summary>
        /// Returns the ControlType attached with SetPayload to the highlighted row; if a header is
        /// highlighted, this is (-1, -1).
        /// </summary>
        private ControlType get_selected_payload()
        {
            return m_vertical_menu.GetSelectedPayload<ControlType>();
        }

        /// <summary>
        /// SetParent keeps the world transform by default, so local position and scale are reset
        /// afterwards to place the button on the attach point at unit scale.
        /// </summary>
        private ControllerMappingButton instantiate_vertical_button()
        {
            ControllerMappingButton elem = Instantiate( m_button_prefab );
            elem.InitVisuals();
            elem.transform.SetParent( m_button_attach_point );
            elem.transform.localPosition = UnityEngine.Vector3.zero;
            elem.transform.localScale = UnityEngine.Vector3.one;

            return elem;
        }

        /// <summary>
        /// Mapping-row element; body_text carries the comma-joined binding list built by
        /// update_element.
        /// </summary>
        private BasicTitleSubTitleBoolDataElement make_data_element( string title, string body_text, int id, ControlType payload )
        {
            BasicTitleSubTitleBoolDataElement vert_button_data = new BasicTitleSubTitleBoolDataElement( title, body_text, id );
            vert_button_data.SetPayload( payload );

            return vert_button_data;
        }

        /// <summary>
        /// Header-row element built with the fixed flag set used for headers; the (-1, -1) payload
        /// is still attached.
        /// </summary>
        private BasicTitleSubTitleBoolDataElement make_data_element( string title, ControlType payload, int id )
        {
            BasicTitleSubTitleBoolDataElement vert_button_data = new BasicTitleSubTitleBoolDataElement( title, id, true, false, true );
            vert_button_data.SetPayload( payload );

            return vert_button_data;
        }

        private void initialize_mapping_controller( ListElem[] list_els )
        {
            // Creates min(row count, visible size) buttons. For example, 55 rows and a visible
            // size of 10 give 10 buttons, while 5 rows would give 5.
            for( int i = 0, count = list_els.Length < m_vertical_menu.GetVisibleListSize() ? list_els.Length : m_vertical_menu.GetVisibleListSize(); i < count; i++ )
            {
                m_visual_elements.Add( instantiate_vertical_button() );
            }

            // Id of the first non-header row, passed to Initialize; stays null if the list holds
            // only headers.
            string first_mapping_id = null;

            for( int i = 0; i < list_els.Length; i++ )
            {
                ListElem elem = list_els[i];
                // Headers are recognised only by both halves being negative.
                bool is_header = elem.type.dig < 0 && elem.type.ana < 0;

                BasicTitleSubTitleBoolDataElement data_elem;
                if( is_header )
                {
                    data_elem = make_data_element( elem.name, elem.type, i );
                }
                else
                {
                    // Mapping rows start with an empty subtitle; update_element fills it in once a
                    // virtual controller is found.
                    data_elem = make_data_element( elem.name, string.Empty, i, elem.type );

                    if( first_mapping_id == null )
                    {
                        first_mapping_id = data_elem.GetId();
                    }
                }

                m_data_elements.Add( data_elem );
            }
            
            // Hands over both lists with the animation system; later refreshes replace rows
            // through UpdateDataElement by id string.
            m_vertical_menu.Initialize( m_data_elements, m_visual_elements, first_mapping_id, m_anim_system );
        }

        /// <summary>
        /// Keeps names shorter than 20 characters; any other name becomes its first 17 characters
        /// plus "...", 20 in total. For a 25-character name, extra_length is 5 and Remove(17) keeps
        /// 17 characters. A name of exactly 20 characters is also cut to 17 plus the ellipsis.
        /// </summary>
        private string truncate_dev_name( string dev_name )
        {
            if( dev_name.Length < 20 )
            {
                return dev_name;
            }

            int extra_length = dev_name.Length - 20;
            string without_extra = dev_name.Remove( dev_name.Length - ( extra_length + 3 ) );
            return without_extra + "...";
        }

        /// <summary>
        /// Appends "device control" with a ", " separator before every entry but the first, so two
        /// bindings read as "DeviceA ButtonX, DeviceB ButtonY".
        /// </summary>
        private void append_control_to_stringbuilder( StringBuilder sb, string controller, string control )
        {
            if( sb.Length > 0 )
            {
                sb.Append( ", " );
            }
            sb.Append( string.Format( "{0} {1}", truncate_dev_name( controller ), control ) );
        }

        /// <summary>
        /// Returns null when the platform features are not the PC kind; callers then return early
        /// with nothing to fill in.
        /// </summary>
        private IVirtualPCController get_virt_controller()
        {
            IPCPlatformFeatures platform = PlatformProxy.platformFeatures as IPCPlatformFeatures;
            if( platform == null )
            {
                return null;
            }

            IVirtualPCController controller = platform.GetPCControllerManager().GetVirtualController( m_player_idx );

            return controller;
        }
        /// <summary>
        /// Builds the row subtitle by scanning every mapping of the matching kind and collecting
        /// each one bound to this row's virtual control. The digital side is checked first, and an
        /// unbound control gives an empty subtitle. The finished text replaces the row's data
        /// element under the id string of its index, which must match the id given at
        /// initialisation.
        /// </summary>
        private void update_element( ListElem e, int id, IList<IInputMapping<ControllerDigitalControlType>> dig_mappings, IList<IInputMapping<ControllerAnalogControlType>> ana_mappings )
        {
            StringBuilder sb = new StringBuilder();

            if( e.type.dig >= 0 )
            {
                for( int j = 0; j < dig_mappings.Count; j++ )
                {
                    IInputMapping<ControllerDigitalControlType> d_map = dig_mappings[j];
                    if( d_map.GetVirtualControl() == e.type.dig )
                    {
                        append_control_to_stringbuilder( sb, d_map.GetControllerName(), d_map.GetControlName() );
                    }
                }
            }
            else if( e.type.ana >= 0 )
            {
                for( int j = 0; j < ana_mappings.Count; j++ )
                {
                    IInputMapping<ControllerAnalogControlType> a_map = ana_mappings[j];
                    if( a_map.GetVirtualControl() == e.type.ana )
                    {
                        append_control_to_stringbuilder( sb, a_map.GetControllerName(), a_map.GetControlName() );
                    }
                }
            }

            m_vertical_menu.UpdateDataElement( id.ToString(), make_data_element( e.name, sb.ToString(), id, e.type ) );
        }

        /// <summary>
        /// Builds the menu on first call, even when no virtual controller exists, so rows then
        /// appear with empty subtitles. After that it refreshes every mapping row, skipping
        /// headers.
        /// </summary>
        private void update_mapping_controller()
        {
            ListElem[] disp_mappings = get_disp_mappings();
            if( m_visual_elements.Count <= 0 )
            {
                initialize_mapping_controller( disp_mappings );
            }

            IVirtualPCController controller = get_virt_controller();
            if( controller == null )
            {
                return;
            }

            IList<IInputMapping<ControllerDigitalControlType>> dig_mappings = controller.GetDigitalMappings();
            IList<IInputMapping<ControllerAnalogControlType>> ana_mappings = controller.GetAnalogMappings();

            for( int i = 0; i < disp_mappings.Length; i++ )
            {
                if( disp_mappings[i].type.dig < 0 && disp_mappings[i].type.ana < 0 )
                {
                    continue;
                }

                update_element( disp_mappings[i], i, dig_mappings, ana_mappings );
            }
        }
        
        /// <summary>
        /// Refreshes one row. The row is found by ControlType equality on both halves, and its
        /// index is reused as the element id, so get_disp_mappings must return the same order as at
        /// initialisation. For example, (-1, STEERING) matches row 18.
        /// </summary>
        private void update_single_element( ControlType type )
        {
            IVirtualPCController controller = get_virt_controller();
            if( controller == null )
            {
                return;
            }

            ListElem[] disp_mappings = get_disp_mappings();
            int index = System.Array.FindIndex( disp_mappings, x => x.type == type );
            ListElem e = disp_mappings[index];
            if( e != null )
            {
                update_element( e, index, controller.GetDigitalMappings(), controller.GetAnalogMappings() );
            }
        }

        /// <summary>
        /// Stores the player, sets the title to the one-based number (index 0 shows "Player 1
        /// Controls") and refreshes every row for that player's controller.
        /// </summary>
        private void set_player( int player_idx )
        {
            m_player_idx = player_idx;
            set_title( string.Format( "Player {0} Controls", player_idx + 1 ) );
            update_mapping_controller();
        }

        /// <summary>
        /// Both transitions are delegated to the vertical menu and awaited.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            yield return m_vertical_menu.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_vertical_menu.TransitionOff();
        }

        /// <summary>
        /// Binds each message name to a method; callers reach this screen only through these
        /// strings, so they must match exactly.
        /// </summary>
        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterImmediateAction<string>( "SetTitle", set_title );
            m_msg_handler_registry.RegisterImmediateAction( "SelectDown", select_down );
            m_msg_handler_registry.RegisterImmediateAction( "SelectUp", select_up );
            m_msg_handler_registry.RegisterRequest<ControlType>( "GetSelectedPayload", get_selected_payload );
            m_msg_handler_registry.RegisterImmediateAction<ControlType>( "UpdateMappingElement", update_single_element );
            m_msg_handler_registry.RegisterImmediateAction<int>( "SetPlayer", set_player );
            m_msg_handler_registry.RegisterImmediateAction( "RefreshList", update_mapping_controller );
        }
    }
}
