/*
 * Presents the agent dialog screen: a portrait whose sprite follows an expression, a body text
 * that can be typed out with a looping sound, a title, and a vertical menu built from
 * ButtonDisplayParams. A handler drives it by message name. Immediate actions change state at
 * once, while actions return coroutines that play animation sequences through m_anim_system and
 * wait on them. The GetSelected request returns the payload of the highlighted button. Menu
 * navigation and interaction go to PopupVerticalMenuController_N19, which receives the
 * instantiated buttons and data elements in set_buttons. m_agent_expression remembers the shown
 * expression, so repeated requests do not restart the portrait fade.
 */
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_Agent
{
	public class Career_Agent : AMachScreen
	{
		[SerializeField]
		private Image							m_text_background_blur = default(Image);

		[SerializeField]
		private TextMeshProUGUI					m_text_body_text = default(TextMeshProUGUI);

		[SerializeField]
		private PopupVerticalMenuController_N19	m_menu = default(PopupVerticalMenuController_N19);

		[SerializeField]
		private Transform						m_attach_point = default(Transform);

		[SerializeField]
		private PopupMenuButton_N19				m_visual_prefab = default(PopupMenuButton_N19);

		[SerializeField]
		private Image							m_agent_photo = default(Image);

		[SerializeField]
		private TextMeshProUGUI					m_agent_title = default(TextMeshProUGUI);

		[SerializeField]
		private Animator						m_agent_animator = default(Animator);

		[SerializeField]
		private Animator						m_agent_text_animator = default(Animator);

		/// <summary>
		/// Animator on this screen's own object, fetched in mach_init. It is used only for the
		/// button transitions.
		/// </summary>
		private Animator						m_animator;

		private const string					ANIM_TEXT_FADE_OFF = "TextFadeOff";
		private const string					ANIM_TEXT_FADE_ON = "TextFadeOn";
		private const string					ANIM_AGENT_FADE_OFF = "AgentFadeOff";
		private const string					ANIM_AGENT_FADE_ON = "AgentFadeOn";
		private const string					ANIM_BUTTONS_FADE_ON = "ButtonsTransitionOn";
		private const string					ANIM_BUTTONS_FADE_OFF = "ButtonsTransitionOff";
		private const string					AGENT_NAME = "Graham Ashby";

		/// <summary>
		/// Starts invalid, so the first listed expression always differs from it and gets its
		/// sprite assigned.
		/// </summary>
		private AgentExpression					m_agent_expression = AgentExpression.AE_INVALID;

		protected override void mach_init()
		{
			base.mach_init();
			m_msg_handler_registry.RegisterImmediateAction<string>("SetTextMessage", set_text_body);
			m_msg_handler_registry.RegisterAction<string>("UpdateTextMessage", present_text_body);
			m_msg_handler_registry.RegisterImmediateAction<AgentExpression>("SetAgentExpression", set_agent_expression);
			m_msg_handler_registry.RegisterAction<AgentExpression>("UpdateAgentExpression", update_agent_expression);
			m_msg_handler_registry.RegisterImmediateAction<List<ButtonDisplayParams>>("SetButtons", set_buttons);
			m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
			m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
			m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
			m_msg_handler_registry.RegisterImmediateAction<bool>("SetAgentTitle", set_agent_title);
			m_msg_handler_registry.RegisterImmediateAction<bool>("SetScreenDisplay", set_screen_display);
			m_msg_handler_registry.RegisterAction<bool>("ShowButtons", show_buttons);
			m_msg_handler_registry.RegisterRequest<Career_AgentReturn.ReturnValue>("GetSelected", get_selected_payload);
			m_animator = GetComponent<Animator>();
		}

		/// <summary>
		/// Fades the text out, swaps the string while it is hidden, then fades it back in, all as
		/// one sequence played through m_anim_system.
		/// </summary>
		IEnumerator update_text_body(string text_message)
		{
			List<IAnimatableSequenceBlock> update_text_seq = new List<IAnimatableSequenceBlock>();
			DORNEMEXAnimator text_fade_off = new DORNEMEXAnimator(m_agent_text_animator, ANIM_TEXT_FADE_OFF, false);
			update_text_seq.Add(new DORNEMEXAnimSequenceAnimator(text_fade_off, true));
			update_text_seq.Add(new DORNEMEXAnimSequenceAction(() => set_text_body(text_message)));
			DORNEMEXAnimator text_fade_on = new DORNEMEXAnimator(m_agent_text_animator, ANIM_TEXT_FADE_ON, false);
			update_text_seq.Add(new DORNEMEXAnimSequenceAnimator(text_fade_on, true));
			DORNEMEXAnimSequence update_text = new DORNEMEXAnimSequence(update_text_seq, false);
			yield return m_anim_system.PlayTransition(update_text, true);
		}

		void set_text_body(string text_message)
		{
			m_text_body_text.text = text_message;
		}

		/// <summary>
		/// Reveals the text two characters per step over about 0.75 seconds in total, whatever its
		/// length. For a 5-character message, num_intervals is 2.5 and interval is 2. The loop then
		/// runs for i = 0, 1, 2, showing prefixes of length 0, 2 and 4, with a 0.3 s wait after
		/// each. Finally the typing sound stops and the full string is set. An empty message adds
		/// no loop steps; it only starts and stops the sound.
		/// </summary>
		IEnumerator present_text_body(string text_message)
		{
			float text_speed = 0.75f;
			float num_intervals = text_message.Length / 2f;
			float interval = (float)text_message.Length / num_intervals;
			List<IAnimatableSequenceBlock> anim_seq_list = new List<IAnimatableSequenceBlock>();
			anim_seq_list.Add(new DORNEMEXAnimSequenceAction(() => DORNEMEXAudio.PlayUILoop(UILoop.Typing)));
			for(int i = 0; i < num_intervals; ++i)
			{
				// str_idx is declared inside the loop, so each lambda captures its own prefix
				// length instead of the final one.
				int str_idx = Mathf.CeilToInt(i * interval);
				anim_seq_list.Add(new DORNEMEXAnimSequenceAction(() => m_text_body_text.text = text_message.Substring(0, str_idx)));
				anim_seq_list.Add(new DORNEMEXAnimSequenceWait(text_speed / num_intervals));
			}
			anim_seq_list.Add(new DORNEMEXAnimSequenceAction(() => DORNEMEXAudio.StopUILoop(UILoop.Typing)));
			anim_seq_list.Add(new DORNEMEXAnimSequenceAction(() => m_text_body_text.text = text_message));
			DORNEMEXAnimSequence anim_seq = new DORNEMEXAnimSequence(anim_seq_list, false);
			yield return m_anim_system.PlayTransition(anim_seq, true);
		}

		IEnumerator update_agent_expression(AgentExpression agent_expression)
		{
			// Skipping an unchanged expression avoids a fade-out and fade-in that would end on the
			// same picture.
			if(agent_expression != m_agent_expression)
			{
				List<IAnimatableSequenceBlock> update_agent_seq = new List<IAnimatableSequenceBlock>();
				DORNEMEXAnimator agent_fade_off = new DORNEMEXAnimator(m_agent_animator, ANIM_AGENT_FADE_OFF, false);
				update_agent_seq.Add(new DORNEMEXAnimSequenceAnimator(agent_fade_off, true));
				update_agent_seq.Add(new DORNEMEXAnimSequenceAction(() => set_agent_expression(agent_expression)));
				DORNEMEXAnimator agent_fade_on = new DORNEMEXAnimator(m_agent_animator, ANIM_AGENT_FADE_ON, false);
				update_agent_seq.Add(new DORNEMEXAnimSequenceAnimator(agent_fade_on, true));
				DORNEMEXAnimSequence update_agent = new DORNEMEXAnimSequence(update_agent_seq, false);
				yield return m_anim_system.PlayTransition(update_agent, true);
			}
		}

		void set_agent_expression(AgentExpression agent_expression)
		{
			// The remembered expression changes only here. An expression with no sprite is still
			// recorded as current, even though its photo is null.
			if(agent_expression != m_agent_expression)
			{
				m_agent_photo.sprite = get_agent_photo(agent_expression);
				m_agent_expression = agent_expression;
			}
		}

		Sprite get_agent_photo(AgentExpression agent_expression)
		{
			switch (agent_expression)
			{
			case AgentExpression.AE_EMPHASIZING:
				return MachStyleSupplier.agentEmphasizing;
			case AgentExpression.AE_HUG:
				return MachStyleSupplier.agentHug;
			case AgentExpression.AE_NEUTRAL:
				return MachStyleSupplier.agentNeutral;
			case AgentExpression.AE_PENSIVE:
				return MachStyleSupplier.agentPensive;
			case AgentExpression.AE_SKEPTICAL:
				return MachStyleSupplier.agentSkeptical;
			case AgentExpression.AE_THUMBS_UP:
				return MachStyleSupplier.agentThumbsUp;
			}

			// Any expression not listed, including AE_INVALID, yields null, which leaves the
			// portrait with no sprite.
			return null;
		}

		void set_screen_display(bool is_full_screen)
		{
			// The blur behind the text is enabled only in full-screen mode.
			m_text_background_blur.enabled = is_full_screen;
		}

		/// <summary>
		/// Builds a two-line TextMeshPro title. The first line is the agent name constant. The
		/// second is a smaller, semi-transparent subtitle reading YOUR AGENT or AGENT.
		/// </summary>
		void set_agent_title(bool is_player_agent)
		{
			string title = AGENT_NAME + "\n<alpha=#88><size=24>";
			title += is_player_agent ? "YOUR AGENT" : "AGENT";
			title += "</size>";
			m_agent_title.text = title;
		}

		IEnumerator show_buttons(bool show)
		{
			// Both directions use the screen's root animator and pick the on or off state name
			// from the flag.
			DORNEMEXAnimator button_fade_on = new DORNEMEXAnimator(m_animator, show ? ANIM_BUTTONS_FADE_ON : ANIM_BUTTONS_FADE_OFF, false);
			yield return m_anim_system.PlayTransition(button_fade_on, true);
		}

		void select_up()
		{
			m_menu.SelectUp();
		}

		void select_down()
		{
			m_menu.SelectDown();
		}

		IEnumerator on_interact()
		{
			yield return m_menu.Interact();
		}

		Career_AgentReturn.ReturnValue get_selected_payload()
		{
			return m_menu.GetSelectedPayload<Career_AgentReturn.ReturnValue>();
		}

		/// <summary>
		/// Only entries with show set get a button, in list order, and the first shown entry
		/// becomes the initial selection. An empty list, or one where every entry is hidden, turns
		/// the menu object off instead. For entries hidden, shown, shown, two buttons are made and
		/// the second entry starts selected.
		/// </summary>
		void set_buttons(List<ButtonDisplayParams> displayParam)
		{
			if(displayParam.Count <= 0)
			{
				m_menu.gameObject.SetActive(false);
				return;
			}

			List<PopupMenuButton_N19> prefab_list = new List<PopupMenuButton_N19>();
			List<PopupMenuDataElement_N19> menu_data_list = new List<PopupMenuDataElement_N19>();

			for (int i = 0; i < displayParam.Count; ++i)
			{
				if (displayParam[i].show)
				{
					prefab_list.Add(instantiate_vertical_button());
					menu_data_list.Add(make_data_element(displayParam[i].returnValue, displayParam[i].buttonTitle));
				}
			}

			if(menu_data_list.Count <= 0)
			{
				m_menu.gameObject.SetActive(false);
				return;
			}

			string initial_selection = menu_data_list[0].GetId();

			m_menu.Initialize(menu_data_list, prefab_list, initial_selection, m_anim_system);

		}

		PopupMenuButton_N19 instantiate_vertical_button()
		{
			// SetParent keeps the world position by default, so local position and scale are reset
			// afterwards to place the button exactly at the attach point.
			PopupMenuButton_N19 new_button = Instantiate<PopupMenuButton_N19>(m_visual_prefab);
			new_button.transform.SetParent(m_attach_point);
			new_button.transform.localPosition = Vector3.zero;
			new_button.transform.localScale = Vector3.one;
			return new_button;
		}

		PopupMenuDataElement_N19 make_data_element(Career_AgentReturn.ReturnValue payload, string button_text)
		{
			// The button text goes to the data element's constructor. The enum value is stored as
			// the payload that get_selected_payload reads back.
			PopupMenuDataElement_N19 element = new PopupMenuDataElement_N19(button_text);
			element.SetPayload(payload);
			return element;
		}
	}

	/// <summary>
	/// Describes one possible agent menu button. The parameterless constructor makes a hidden entry
	/// valued FORWARD, which yields no button unless show is set. The two-argument constructor
	/// makes a visible entry.
	/// </summary>
	public class ButtonDisplayParams
	{
		public string buttonTitle;
		public bool show;
		public Career_AgentReturn.ReturnValue returnValue;

		public ButtonDisplayParams()
		{
			buttonTitle = string.Empty;
			show = false;
			returnValue = Career_AgentReturn.ReturnValue.FORWARD;
		}

		public ButtonDisplayParams(string button_title, Career_AgentReturn.ReturnValue return_value)
		{
			buttonTitle = button_title;
			show = true;
			returnValue = return_value;
		}
	}
}
