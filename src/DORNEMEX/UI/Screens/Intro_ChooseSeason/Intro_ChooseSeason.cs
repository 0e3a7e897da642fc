//The Intro_ChooseSeason Screen has a simple UI for asking the player which season they would like to play in.
//It is a two option chooser and the script asks the card list handler the best way to achieve this.

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Intro_ChooseSeason
{
	//Define the screen object
	public class Intro_ChooseSeason : DORNEMEX.UI.MachUI.AMachScreen
	{
		[SerializeField]
		MachExperienceHorizontalListController m_list_controller;

		const string TITLE = "SELECT SEASON";
		const string PRESENT_TITLE = "SEASON";
		const string PRESENT_TEXT = "Play the game with the 2017 NASCAR lineup.";
        const string FUTURE_TITLE = "SEASON";
        const string FUTURE_TEXT = "Play the game with the 2018 NASCAR lineup.";

		void select_left()
		{
			m_list_controller.SelectLeft();
		}

		void select_right()
		{
			m_list_controller.SelectRight();
		}

		/// <summary>
		/// Returns the focused card's payload: 0 for the first card and 1 for the second, as set in
		/// init_buttons.
		/// </summary>
		int get_selection()
		{
			return m_list_controller.GetSelectedPayload<int>();
		}

		MachExperienceListDataElement make_card_data(string title, string body, int payload)
		{
			// These cards are created with no image.
			MachExperienceListDataElement element = new MachExperienceListDataElement(title, body, null);
			element.SetPayload(payload);
			return element;
		}

		private void init_buttons()
		{
			List<MachExperienceListDataElement> experience_elements = new List<MachExperienceListDataElement>();
			// The order matters: the handler maps payload 0 to PRESENT and any other value to
			// FUTURE.
			experience_elements.Add(make_card_data(PRESENT_TITLE, PRESENT_TEXT, 0));
			experience_elements.Add(make_card_data(FUTURE_TITLE, FUTURE_TEXT, 1));

			// Focus starts on the first card, the present season.
			string initial_focus = experience_elements[0].GetId();

			m_list_controller.Initialize(experience_elements, initial_focus, m_anim_system);

			m_list_controller.SetTitle(TITLE);
		}

		protected override void mach_init() 
		{
			// Builds the card list before registering the actions that operate on it.
			init_buttons();

			m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterRequest<int>("GetSelection", get_selection);
		}
	}

	//Define the screens return value
	public class Intro_ChooseSeasonReturn : DORNEMEX.UI.MachUI.HandlerReturn
	{
		/// <summary>
		/// The handler sets these by comparing the payload with 0, not by casting it.
		/// </summary>
		public enum ReturnValue
		{
			PRESENT,
			FUTURE
		}
		public ReturnValue selection;

		public Intro_ChooseSeasonReturn(DORNEMEX.UI.MachUI.HandlerAction action_to_exit) : base(action_to_exit){}
	}

	public class Intro_ChooseSeasonHandler : DORNEMEX.UI.MachUI.AMachScreenHandler<Intro_ChooseSeasonReturn>
	{
		public Intro_ChooseSeasonHandler()
			: base(typeof(Intro_ChooseSeason).ToString(), DORNEMEX.UI.MachUI.HandlerAction.HA_PRESENT)
		{
		}

		protected override IEnumerator mach_update()
		{
			bool m_should_exit = false;
			while (!m_should_exit)
			{
				// Listen for input 
				if (m_input_state.LEFT)
				{
					// LEFT and RIGHT are separate checks rather than an else chain, so both can be
					// sent in the same frame.
					m_screen.DoImmediateAction("SelectLeft");
				}
				if (m_input_state.RIGHT)
				{
					m_screen.DoImmediateAction("SelectRight");
				}
				if (m_input_state.ACCEPT_BTN)
				{
					// Accept is the only input that ends this loop; there is no cancel branch.
					Intro_ChooseSeasonReturn ret = new Intro_ChooseSeasonReturn(DORNEMEX.UI.MachUI.HandlerAction.HA_ACCEPT);
					// Any payload other than 0 selects FUTURE.
					if(m_screen.GetValue<int>("GetSelection") == 0)
					{
						ret.selection = Intro_ChooseSeasonReturn.ReturnValue.PRESENT;
					}
					else
					{
						ret.selection = Intro_ChooseSeasonReturn.ReturnValue.FUTURE;
					}
					SetReturnValue(ret);
					m_should_exit = true;
				}
				// Each pass waits one frame, including the pass that sets the exit flag.
				yield return null;
			}
		}

		public override Intro_ChooseSeasonReturn GetExitValue()
		{
			return new Intro_ChooseSeasonReturn(DORNEMEX.UI.MachUI.HandlerAction.HA_EXIT);
		}
	}
}
