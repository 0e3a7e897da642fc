/*
 * Provides the view for training one employee's engine, aero and suspension skills, driven
 * entirely by named messages that mach_init registers for a handler to send. Immediate actions
 * fill in the wallet, the per-department and total prices, the purchase button state and the
 * post-season look. Requests answer with the level chosen in each row of the horizontal list
 * controller. init_controller builds one row per department, whose nodes run from the current
 * skill up to the cap. The nodes are built only once, so the post-season flag must arrive through
 * "EnablePostSeasonDisplay" before "SetupButtons" for its lower cap to apply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.GameState;
using DORNEMEX.UI.Screens.Popups.TutorialScreens;
using DORNEMEX.Utility;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Popups.Career_EmployeeTraining_Popup {
	public class Career_EmployeeTraining_Popup
			: AMachScreen {

		[SerializeField]
		private TextMeshProUGUI m_wallet_value;

		[SerializeField]
		private EmployeeTrainingHorizontalListController m_list_controller;

		[SerializeField]
		private TextMeshProUGUI m_engine_cost_text;

		[SerializeField]
		private TextMeshProUGUI m_aero_cost_text;

		[SerializeField]
		private TextMeshProUGUI m_susp_cost_text;

		[SerializeField]
		private TextMeshProUGUI m_cost_text;

		[SerializeField]
		private Image m_cost_background;

		[SerializeField]
		private MUI_ButtonPrompt m_purchase_button;

		[SerializeField]
		private MUI_ButtonPrompt m_cancel_button;

		[SerializeField]
		private GameObject[] m_postseason_displays;

		/// <summary>
		/// Written only by activate_postseason_display and read only by create_control_nodes, so it
		/// affects the level range only if set before init_controller runs.
		/// </summary>
		bool m_is_post_season;

		/// <summary>
		/// The message names here are the whole contract with the handler. "GetSelectedId" binds
		/// the list controller's method directly, so m_list_controller must already be assigned
		/// when this runs.
		/// </summary>
		protected override void mach_init() {
			m_msg_handler_registry.RegisterImmediateAction( "SelectLeft", select_left );
			m_msg_handler_registry.RegisterImmediateAction( "SelectRight", select_right );
			// Up and down are coroutine actions because the controller's moves are yielded and the
			// caller waits for them; left and right complete immediately.
			m_msg_handler_registry.RegisterAction( "SelectUp", select_up );
			m_msg_handler_registry.RegisterAction( "SelectDown", select_down );
			m_msg_handler_registry.RegisterImmediateAction< bool >( "ShowPurchaseButton", show_purchase_button );
			m_msg_handler_registry.RegisterImmediateAction< List<int> >( "SetCostDisplayText", set_cost_display_text );
			m_msg_handler_registry.RegisterImmediateAction< Mach_CareerStatusDisplay.StatusBarDisplayInfo >( "SetStatusDisplay", fill_in_top_status_bar );
			m_msg_handler_registry.RegisterImmediateAction< EmployeeDisplay >( "SetupButtons", init_controller );
			m_msg_handler_registry.RegisterImmediateAction< bool >( "EnablePostSeasonDisplay", activate_postseason_display );
			m_msg_handler_registry.RegisterRequest< int >( "GetAeroStat", get_aero );
			m_msg_handler_registry.RegisterRequest< int >( "GetEngineStat", get_engine );
			m_msg_handler_registry.RegisterRequest< int >( "GetSuspensionStat", get_suspension );
			m_msg_handler_registry.RegisterRequest< string >( "GetSelectedId", m_list_controller.GetCurrentSelectedID );
		}

		IEnumerator select_up() {
			yield return m_list_controller.SelectUp();
		}

		IEnumerator select_down() {
			yield return m_list_controller.SelectDown();
		}

		void select_left() {
			m_list_controller.SelectLeft();
		}

		void select_right() {
			m_list_controller.SelectRight();
		}

		/// <summary>
		/// Post-season mode turns on every extra display, hides the cancel prompt and lowers the
		/// level cap used by later node building; passing false reverses all three.
		/// </summary>
		void activate_postseason_display( bool activate ) {
			foreach ( var display_object in m_postseason_displays ) {
				display_object.SetActive( activate );
			}

			m_cancel_button.gameObject.SetActive( !activate );
			m_is_post_season = activate;
		}

		protected override IEnumerator mach_transition_on() {
			yield return m_list_controller.TransitionOn();
		}

		protected override IEnumerator mach_transition_off() {
			yield return m_list_controller.TransitionOff();
		}

		private void show_purchase_button( bool show ) {
			m_purchase_button.gameObject.SetActive( show );
			// The background colour shows affordability, which is the same flag that shows or
			// hides the purchase prompt.
			m_cost_background.color = show ? MachStyleSupplier.modeTopBarCareerColor : MachStyleSupplier.loweredStatColor;
		}

		/// <summary>
		/// Needs at least four entries, in the order engine, aero, suspension, total, which is the
		/// order the handler's cost breakout produces; a shorter list throws.
		/// </summary>
		private void set_cost_display_text( List<int> cost_table ) {
			m_engine_cost_text.text = StringUtil.MakeCashString( cost_table[ 0 ] );
			m_aero_cost_text.text = StringUtil.MakeCashString( cost_table[ 1 ] );
			m_susp_cost_text.text = StringUtil.MakeCashString( cost_table[ 2 ] );
			m_cost_text.text = StringUtil.MakeCashString( cost_table[ 3 ] );
		}


		/// <summary>
		/// Builds the three rows with ids equal to their titles, which are the same ids the stat
		/// requests look up. The last argument is the current skill as text; it equals the label of
		/// each row's first node, because the nodes start at the current skill.
		/// </summary>
		private void init_controller( EmployeeDisplay employee_info ) {
			List<MachVListSubTrainingDataElement> data_elements = new List<MachVListSubTrainingDataElement>();
			data_elements.Add( make_v_list_sub_training_data_element( EmployeeTrainingConstants.ENGINE_TITLE, EmployeeTrainingConstants.ENGINE_TITLE,
										0, employee_info.engineSkillCap, create_control_nodes( employee_info.engineSkill, employee_info.engineSkillCap, 1 ),
										employee_info.engineSkill.ToString() ) );
			data_elements.Add( make_v_list_sub_training_data_element( EmployeeTrainingConstants.AERO_TITLE, EmployeeTrainingConstants.AERO_TITLE,
										1, employee_info.aerodynamicsSkillCap, create_control_nodes( employee_info.aerodynamicsSkill, employee_info.aerodynamicsSkillCap, 1 ),
										employee_info.aerodynamicsSkill.ToString() ) );
			data_elements.Add( make_v_list_sub_training_data_element( EmployeeTrainingConstants.SUSPENSION_TITLE, EmployeeTrainingConstants.SUSPENSION_TITLE,
										2, employee_info.suspensionSkillCap, create_control_nodes( employee_info.suspensionSkill, employee_info.suspensionSkillCap, 1 ),
										employee_info.suspensionSkill.ToString() ) );

			// The engine row is the initially selected row.
			IMachMenuButtonDisplayable first_element = data_elements[ 0 ];
			string starting_id = first_element.GetId();

			m_list_controller.Initialize( data_elements, starting_id, m_anim_system, employee_info );
		}

		/// <summary>
		/// Returns the int payload of the node chosen in the aero row; each node's payload is its
		/// level, so this is the chosen level.
		/// </summary>
		int get_aero() {
			return m_list_controller.GetPayloadById< int >( EmployeeTrainingConstants.AERO_TITLE );
		}

		int get_engine() {
			return m_list_controller.GetPayloadById< int >( EmployeeTrainingConstants.ENGINE_TITLE );
		}

		int get_suspension() {
			return m_list_controller.GetPayloadById< int >( EmployeeTrainingConstants.SUSPENSION_TITLE );
		}

		/// <summary>
		/// Only the money count from the status info is shown on this screen.
		/// </summary>
		private void fill_in_top_status_bar( Mach_CareerStatusDisplay.StatusBarDisplayInfo display_info ) {
			m_wallet_value.text = StringUtil.MakeCashString( display_info.moneyCount );
		}

		private MachVListSubTrainingDataElement make_v_list_sub_training_data_element( string id, string title,
												int int_value, int int_2_value, List<MachVListIntControlNode> values, string selected_id ) {
			MachVListSubTrainingDataElement new_data_element = new MachVListSubTrainingDataElement( id, title,
												int_value, int_2_value, values, selected_id );
			return new_data_element;
		}
		/// <summary>
		/// Builds one node per level from min_value to max_value inclusive. Example: skill 3, cap
		/// 8, step 1 gives 3,4,5,6,7,8. In post-season the cap is cut to 5, giving 3,4,5. The
		/// capped max never drops below min, so the current level is always offered.
		/// </summary>
		List<MachVListIntControlNode> create_control_nodes( int min_value, int max_value, int step_value ) {
			if ( m_is_post_season ) {
				max_value = DORNEMEXMath.iMax( min_value, DORNEMEXMath.iMin( max_value, 5 ) );
			}

			List<MachVListIntControlNode> nodes = new List<MachVListIntControlNode>();
			for ( int i = min_value; i <= max_value; i += step_value ) {
				nodes.Add( create_control_node( i, i ) );
			}

			return nodes;
		}

		/// <summary>
		/// The label and the payload both come from the same level value; for example, level 4
		/// gives label "4", value 4 and payload 4.
		/// </summary>
		MachVListIntControlNode create_control_node< TPayload >( TPayload payload, int value ) {
			return new MachVListIntControlNode( payload.ToString(), value, payload );
		}
	}

	/// <summary>
	/// These strings are both the row titles and the row ids, trailing space included, so every
	/// payload lookup must use these constants and not retyped text.
	/// </summary>
	public class EmployeeTrainingConstants {
		public const string ENGINE_TITLE = "ENGINE ";
		public const string AERO_TITLE = "AERO ";
		public const string SUSPENSION_TITLE = "SUSP ";
	}
}
