/*
 * Generic popup screen with a title, a message and up to three option buttons. A handler sends
 * "SetDisplay" with PopupDisplayParams, which fills the texts and builds one button for each
 * option whose state is not HIDE, in order 1, 2, 3. Each button's payload is its OptionChosen
 * value. The handler moves the selection with "SelectUp" and "SelectDown", and reads the result
 * through "GetSelectedOption" and "HowManyOptions".
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using TMPro;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Popups.MachPopup
{
	public class MachPopup : AMachScreen
	{
		[SerializeField]
		private PopupVerticalMenuController_N19 m_list;

		[SerializeField]
		private TextMeshProUGUI m_title_text;

		[SerializeField]
		private TextMeshProUGUI m_message_text;

		[SerializeField]
		private MUI_ButtonPrompt m_accept_button;

		[SerializeField]
		private MUI_ButtonPrompt m_cancel_button;

		[SerializeField]
		private PopupMenuButton_N19 m_button_prefab;

		[SerializeField]
		private Transform m_button_attach_point;

		private const bool IS_SKIPPABLE = false;

		private const bool IS_LOOPING = false;

		protected override void mach_init()
		{
			base.mach_init();
			m_msg_handler_registry.RegisterImmediateAction<PopupDisplayParams>("SetDisplay", set_display);
			m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
			m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
			m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
			m_msg_handler_registry.RegisterRequest("GetSelectedOption", get_selected_option);
			// The list controller's count method is registered directly, so the answer reflects
			// whatever set_display last initialized.
			m_msg_handler_registry.RegisterRequest("HowManyOptions", m_list.GetSelectableElementCount);
		}

		private void select_up()
		{
			m_list.SelectUp();
		}

		private void select_down()
		{
			m_list.SelectDown();
		}

		private IEnumerator on_interact()
		{
			yield return m_list.Interact();
		}

		private OptionChosen get_selected_option()
		{
			return m_list.GetSelectedPayload<OptionChosen>();
		}

		/// <summary>
		/// The new button is parented under the attach point and its local position and scale are
		/// reset to match its layout.
		/// </summary>
		private PopupMenuButton_N19 instantiate_vertical_button()
		{
			PopupMenuButton_N19 button = Object.Instantiate(m_button_prefab);
			button.transform.SetParent(m_button_attach_point);
			button.transform.localPosition = Vector3.zero;
			button.transform.localScale = Vector3.one;
			return button;
		}

		private PopupMenuDataElement_N19 make_data_element(OptionChosen option_number, string button_text)
		{
			PopupMenuDataElement_N19 data_element = new PopupMenuDataElement_N19(button_text);
			data_element.SetPayload(option_number);
			return data_element;
		}

		/// <summary>
		/// Example: options 1 and 3 shown and option 2 hidden produces two buttons with payloads
		/// OPTION1 and OPTION3. The payload therefore names the option, not the button's position.
		/// </summary>
		private void set_display(PopupDisplayParams displayParam)
		{
			List<PopupMenuButton_N19> buttons = new List<PopupMenuButton_N19>();
			List<PopupMenuDataElement_N19> data_elements = new List<PopupMenuDataElement_N19>();
			m_title_text.text = displayParam.titleText;
			m_message_text.text = displayParam.messageText;
			// Any state other than HIDE, such as SHOW, makes the button appear.
			if (displayParam.option1State != PopupButtonState.HIDE)
			{
				buttons.Add(instantiate_vertical_button());
				data_elements.Add(make_data_element(OptionChosen.OPTION1, displayParam.option1Text));
			}
			if (displayParam.option2State != PopupButtonState.HIDE)
			{
				buttons.Add(instantiate_vertical_button());
				data_elements.Add(make_data_element(OptionChosen.OPTION2, displayParam.option2Text));
			}
			if (displayParam.option3State != PopupButtonState.HIDE)
			{
				buttons.Add(instantiate_vertical_button());
				data_elements.Add(make_data_element(OptionChosen.OPTION3, displayParam.option3Text));
			}
			// The first shown option starts selected. At least one option must not be HIDE, or
			// index 0 does not exist.
			string init_element_id = data_elements[0].GetId();
			m_list.Initialize(data_elements, buttons, init_element_id, m_anim_system);
		}
	}
}
