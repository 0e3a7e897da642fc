///The Intro_InputSelection Screen has a simple UI for asking the player which input type they would like to play in.
//There are (currently) two options controller and wheel
//The intro input type might be different from the "real" input type in the case the user has plugged in a wheel

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using TMPro;

namespace DORNEMEX.UI.Screens.Intro_InputSelection
{
	//Define the screen object
	public class Intro_InputSelection : DORNEMEX.UI.MachUI.AMachScreen
	{
		[SerializeField]
		InputHorizontalListController m_list_controller;
		[SerializeField]
		Sprite m_controller_logo;
		[SerializeField]
		Sprite m_wheel_logo;
		[SerializeField]
		TextMeshProUGUI m_exp_text;

		const string TITLE = "Choose Your Input Device";
		const string CONTROLLER_TITLE = "Gamepad";
		const string WHEEL_TITLE = "Wheel";
		const string OPTIONS_EXPLANATION = "What type of controller are you using?";

		bool m_options_mode = false;

		void select_left()
		{
			m_list_controller.SelectLeft();
		}

		void select_right()
		{
			m_list_controller.SelectRight();
		}

		/// <summary>
		/// Only swaps the explanation text, and only when that text field is assigned; the cards
		/// stay the same.
		/// </summary>
		void switch_to_options_mode()
		{
			if(m_exp_text != null)
			{
				m_exp_text.text = OPTIONS_EXPLANATION;
			}
		}

		int get_selection()
		{
			return m_list_controller.GetSelectedPayload<int>();
		}

		/// <summary>
		/// Plays the list's interaction animation; the handler waits for it before opening the
		/// wheel setup popup.
		/// </summary>
		IEnumerator on_interact()
		{
			yield return m_list_controller.Interact();
		}

		BasicTitleImageDataElement make_input_card_data(string title, Sprite logo, int payload)
		{
			BasicTitleImageDataElement element = new BasicTitleImageDataElement(title, logo);
			element.SetPayload(payload);
			return element;
		}

		private void init_buttons()
		{
			List<BasicTitleImageDataElement> card_data_elements = new List<BasicTitleImageDataElement>();
			// Payload 0 is the gamepad card and 1 is the wheel card; the handler treats 0 as
			// controller and any other value as wheel.
			card_data_elements.Add(make_input_card_data(CONTROLLER_TITLE, m_controller_logo, 0));
			card_data_elements.Add(make_input_card_data(WHEEL_TITLE, m_wheel_logo, 1));

			// Focus starts on the gamepad card.
			string initial_focus = card_data_elements[0].GetId();

			m_list_controller.Initialize(card_data_elements, initial_focus, m_anim_system);

			m_list_controller.SetTitle(TITLE);
		}

		protected override void mach_init()
		{
			init_buttons();

			m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterImmediateAction("SwitchToOptionsMode", switch_to_options_mode);
			m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
			m_msg_handler_registry.RegisterRequest<int>("GetSelection", get_selection);
		}
	}

	//Define the screens return value
	public class Intro_InputSelectionReturn : DORNEMEX.UI.MachUI.HandlerReturn
	{
		public enum ReturnValue
		{
			CONTROLLER,
			WHEEL,
			BACK
		}
		public ReturnValue selection;

		public Intro_InputSelectionReturn(DORNEMEX.UI.MachUI.HandlerAction action_to_exit) : base(action_to_exit) { }
	}

	public class Intro_InputSelectionHandler : DORNEMEX.UI.MachUI.AMachScreenHandler<Intro_InputSelectionReturn>
	{
		/// <summary>
		/// Set by the constructor; when true, mach_init tells the screen to show the options
		/// explanation text.
		/// </summary>
		bool m_options_mode = false;

		public Intro_InputSelectionHandler(bool options_mode, DORNEMEX.UI.MachUI.HandlerAction action_to_enter) : base(typeof(Intro_InputSelection).ToString(), action_to_enter)
		{
			m_options_mode = options_mode;
		}

		/// <summary>
		/// The default entry presents the screen with options mode off.
		/// </summary>
		public Intro_InputSelectionHandler() : this(false, DORNEMEX.UI.MachUI.HandlerAction.HA_PRESENT) { }

		protected override void mach_init()
		{
			if (m_options_mode)
				m_screen.DoImmediateAction("SwitchToOptionsMode");
		}

		protected override IEnumerator mach_update()
		{
			bool m_should_exit = false;
			while (!m_should_exit)
			{
				// Listen for input 
				if (m_input_state.LEFT)
				{
					// LEFT and RIGHT are separate checks, so both can be sent in the same frame.
					m_screen.DoImmediateAction("SelectLeft");
				}
				if (m_input_state.RIGHT)
				{
					m_screen.DoImmediateAction("SelectRight");
				}
				if (m_input_state.ACCEPT_BTN)
				{
					// Choosing the gamepad returns at once with HA_ACCEPT and the CONTROLLER
					// selection.
					if (m_screen.GetValue<int>("GetSelection") == 0)
					{
						Intro_InputSelectionReturn ret = new Intro_InputSelectionReturn(DORNEMEX.UI.MachUI.HandlerAction.HA_ACCEPT);
						ret.selection = Intro_InputSelectionReturn.ReturnValue.CONTROLLER;
						SetReturnValue(ret);
						m_should_exit = true;
					}
					else
					{
						// Wheel path: plays the action sound, waits for the interact animation,
						// then opens the wheel setup popup and waits until it closes.
						DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Action);
						yield return m_screen.DoAction("OnInteract");

						Intro_InputSelectionReturn ret = new Intro_InputSelectionReturn(DORNEMEX.UI.MachUI.HandlerAction.HA_CONFIRM);
						ret.selection = Intro_InputSelectionReturn.ReturnValue.WHEEL;
						DORNEMEX.UI.Screens.Popups.Intro_WheelSetup.Intro_WheelSetupHandler wheel_setup_handler = new DORNEMEX.UI.Screens.Popups.Intro_WheelSetup.Intro_WheelSetupHandler(DORNEMEX.UI.MachUI.HandlerAction.HA_ACCEPT);
						yield return DORNEMEX.UI.MachUI.MachUIWindowManager.DoScreen(wheel_setup_handler, null);
						
						// The screen exits with WHEEL and HA_CONFIRM only when the popup reports
						// accept; otherwise the loop continues and the player can choose again.
						if (wheel_setup_handler.GetReturnValue().accept)
						{
							SetReturnValue(ret);
							m_should_exit = true;
						}
					}
				}
				if (m_input_state.CANCEL_BTN)
				{
					// Cancel is its own check after accept and returns HA_BACK_ALT with the BACK
					// selection.
					Intro_InputSelectionReturn ret = new Intro_InputSelectionReturn(DORNEMEX.UI.MachUI.HandlerAction.HA_BACK_ALT);
					ret.selection = Intro_InputSelectionReturn.ReturnValue.BACK;
					SetReturnValue(ret);
					m_should_exit = true;
				}
				// Each pass ends by waiting one frame, including a pass that ran the wheel setup
				// popup.
				yield return null;
			}
		}

		public override Intro_InputSelectionReturn GetExitValue()
		{
			return new Intro_InputSelectionReturn(DORNEMEX.UI.MachUI.HandlerAction.HA_EXIT);
		}
	}
}
