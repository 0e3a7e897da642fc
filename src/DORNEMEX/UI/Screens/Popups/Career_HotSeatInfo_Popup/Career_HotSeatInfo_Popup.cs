/*
 * Provides the view for a hot-seat offer or result, driven through named messages. "SetDisplay"
 * fills in the league logo, team logo, star rating and the handler's prepared text. "InitMenu"
 * builds a vertical menu with one instantiated button per ButtonInfo, paired by index with a data
 * element that carries the option as its payload. The handler then moves the selection and reads
 * back the chosen ButtonOptions through "GetSelectedPayload".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;
using DORNEMEX.UI.Elements;


namespace DORNEMEX.UI.Screens.Popups.Career_HotSeatInfo_Popup {
	public class Career_HotSeatInfo_Popup
			: AMachScreen {
		[SerializeField]
		private Image m_title_image;

		[SerializeField]
		private TextMeshProUGUI m_body_text;

		[SerializeField]
		private TextMeshProUGUI m_incentive_text;

		[SerializeField]
		private Image m_team_logo;

		[SerializeField]
		private StarDisplay m_stars;

		[SerializeField]
		private PopupVerticalMenuController_N19 m_menu;

		[SerializeField]
		private Transform m_button_attach_point;

		[SerializeField]
		private PopupMenuButton_N19 m_visual_prefab;

		[SerializeField]
		private MUI_ButtonPrompt m_cancel_button;

		/// <summary>
		/// Several registrations bind methods of m_menu and m_cancel_button directly, so those
		/// fields must be assigned before this runs.
		/// </summary>
		protected override void mach_init() {
			m_msg_handler_registry.RegisterImmediateAction< List<ButtonInfo> >( "InitMenu", initalize_menu );
			m_msg_handler_registry.RegisterImmediateAction< CareerHotSeatDisplayParams >( "SetDisplay", set_display );
			m_msg_handler_registry.RegisterImmediateAction< bool >( "ShowCancelButton", m_cancel_button.gameObject.SetActive );
			m_msg_handler_registry.RegisterImmediateAction( "SelectUp", m_menu.SelectUp );
			m_msg_handler_registry.RegisterImmediateAction( "SelectDown", m_menu.SelectDown );
			// Registered as a coroutine action so a caller can wait until m_menu.Interact
			// finishes.
			m_msg_handler_registry.RegisterAction( "OnInteract", on_interact );
			m_msg_handler_registry.RegisterRequest< ButtonOptions >( "GetSelectedPayload", m_menu.GetSelectedPayload< ButtonOptions > );
		}

		private IEnumerator on_interact() {
			yield return m_menu.Interact();
		}

		private void set_display( CareerHotSeatDisplayParams display_params ) {
			m_title_image.sprite = display_params.hotSeatDisplay.leagueInfo.logo;
			m_team_logo.sprite = display_params.hotSeatDisplay.teamLogo;
			m_stars.SetStars( display_params.hotSeatDisplay.teamRating );

			m_body_text.text = display_params.bodyText;
			m_incentive_text.text = display_params.payoutText;
		}

		/// <summary>
		/// The list needs at least one entry, because indexing the first data element throws on an
		/// empty list. The first entry is the initial selection, and each call instantiates a new
		/// set of buttons.
		/// </summary>
		private void initalize_menu( List<ButtonInfo> buttonInfos ) {
			List<PopupMenuButton_N19> dummy_buttons = new List<PopupMenuButton_N19>();
			List<PopupMenuDataElement_N19> data_elements = new List<PopupMenuDataElement_N19>();

			for ( int i = 0; i < buttonInfos.Count; i++ ) {
				dummy_buttons.Add( instantiate_vertical_button() );
				data_elements.Add( make_data_element( buttonInfos[ i ].designatedOption, buttonInfos[ i ].buttonTitle ) );
			}

			string starting_id = data_elements[ 0 ].GetId();

			m_menu.Initialize( data_elements, dummy_buttons, starting_id, m_anim_system );
		}

		private PopupMenuButton_N19 instantiate_vertical_button() {
			PopupMenuButton_N19 new_button = Instantiate( m_visual_prefab );
			// SetParent with one argument keeps the world transform, so the local position and
			// scale are reset afterwards to place the button at the attach point at unit scale.
			new_button.transform.SetParent( m_button_attach_point );
			new_button.transform.localPosition = Vector3.zero;
			new_button.transform.localScale = Vector3.one;
			return new_button;
		}

		private PopupMenuDataElement_N19 make_data_element( ButtonOptions option, string button_text ) {
			PopupMenuDataElement_N19 element = new PopupMenuDataElement_N19( button_text );
			// This payload is what "GetSelectedPayload" returns for the selected button.
			element.SetPayload( option );
			return element;
		}
	}
}
