/*
 * Runs the first-time difficulty choice, or the career start choice, as a horizontal card list.
 * When the handler starts, it checks the game state for career progress and sends
 * "InitializeButtons". True builds the four intro difficulty cards and false builds the two career
 * cards. Each frame the handler forwards left and right input as messages to the screen. On accept
 * it asks for "GetSelection" and maps that int to a ReturnValue, using the card set it chose.
 * Cancel returns EXIT instead. "InitializeButtons" must reach the screen before any other message,
 * because data_list and the controller are only set up there.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Intro_MachDifficultySelection
{
	/// <summary>
	/// Screen side: it owns the card data and the list controller, and its behaviour is only
	/// reached through the message names registered in mach_init.
	/// </summary>
	public class Intro_MachDifficultySelection : AMachScreen
	{
		#region Serializable Members
		#region Element Controller
		[SerializeField]
		private MachExperienceHorizontalListController m_list_controller;
		#endregion
		#region Misc Prefabs
		[SerializeField]
		private MachExperienceListDisplayElement m_button_prefab;
		#endregion
		#region Attach Points
		[SerializeField]
		private Transform m_button_attach_point;
		#endregion
		#region Text
		[SerializeField]
		private TextMeshProUGUI m_subtitle;
		[SerializeField]
		private TextMeshProUGUI m_difficulty_description;
		#endregion
		#region Sprites
		[SerializeField]
		private Sprite m_casual_logo;
		[SerializeField]
		private Sprite m_normal_logo;
		[SerializeField]
		private Sprite m_hard_logo;
		[SerializeField]
		private Sprite m_expert_logo;
		[SerializeField]
		private Sprite m_career_start_logo;
		[SerializeField]
		private Sprite m_career_settings_logo;
		#endregion

		#endregion
		#region Constants
		private const string TITLE = "Choose Your Driving Experience";
		private const string SUBTITLE = "You can change this later by going to Options.";
		private const string CASUAL_TITLE = "Casual";
		private const string CASUAL_TEXT = "A more relaxed experience with easier AI, more driving aids, and short races.\n"
								   + " A great choice for all skill levels.";
		private const string NORMAL_TITLE = "Normal";
		private const string NORMAL_TEXT = "A balanced experience with medium AI, some driving aids, and average race length.\n"
								   + " A good choice for racing fans.";
		private const string HARD_TITLE = "Hard";
		private const string HARD_TEXT = "A more challenging experience with hard AI, few driving aids, and races that require pitting.\n"
								 + " The choice for the seasoned driver.";
		private const string EXPERT_TITLE = "Expert";
		private const string EXPERT_TEXT = "Dive in and tune your driving experience to your specifications.\n" 
								   + " The most flexible choice for the technical driver.";

		private const string CAREER_TITLE = "Choose Your Career Experience";

		private const string CAREER_NORMAL_TITLE = "Start Career";
		private const string CAREER_NORMAL_TEXT = "Start playing career with the default settings.\n" 
								   + " Settings can always be adjusted later.";

		private const string CAREER_EXPERT_TITLE = "Adjust Settings";
		private const string CAREER_EXPERT_TEXT = "Adjust settings before starting career.\n"
								   + " Settings can always be adjusted later.";
		#endregion
		#region Member Data
		/// <summary>
		/// Display elements created for the list, never more than the controller's visible list
		/// size.
		/// </summary>
		private List<MachExperienceListDisplayElement> m_visual_list;
		/// <summary>
		/// Card data in display order; each card's int payload equals its index here, which
		/// update_description depends on.
		/// </summary>
		private List<MachExperienceListDataElement> data_list;
		#endregion

		#region Button Handlers
		private void select_left()
		{
			m_list_controller.SelectLeft();
			// The controller moves first, so the description read afterwards belongs to the newly
			// selected card.
			update_description();
		}

		private void select_right()
		{
			m_list_controller.SelectRight();
			update_description();
		}
		#endregion

		#region Action Handlers
		/// <summary>
		/// Returns the int payload set in init_buttons: 0 to 3 for the intro set, 0 to 1 for the
		/// career set.
		/// </summary>
		private int get_selection()
		{
			return m_list_controller.GetSelectedPayload<int>();
		}
		#endregion

		#region Misc Private Functions
		private void update_description()
		{
			// Uses the payload directly as a list index, for example the Hard card has payload 2
			// and sits at data_list[2].
			m_difficulty_description.text = data_list[get_selection()].GetSubHeading();
		}
		#endregion

		#region Coroutines
		/// <summary>
		/// Wraps the controller's Interact so the registry can run it as a coroutine through
		/// "OnInteract".
		/// </summary>
		private IEnumerator on_interact()
		{
			yield return m_list_controller.Interact();
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// Builds one card and attaches the int payload that get_selection later reads back and the
		/// handler maps to a ReturnValue.
		/// </summary>
		private MachExperienceListDataElement make_experience_card_data(string title, string body, Sprite track_logo, int payload)
		{
			MachExperienceListDataElement ret = new MachExperienceListDataElement(title, body, track_logo);
			ret.SetPayload(payload);
			return ret;
		}

		private MachExperienceListDisplayElement make_visual_element()
		{
			// The prefab is instantiated, parented to the attach point, then given zero local
			// position and unit scale so it sits at the attach point's origin.
			MachExperienceListDisplayElement ret = Instantiate(m_button_prefab);
			ret.transform.SetParent(m_button_attach_point);
			ret.transform.localPosition = Vector3.zero;
			ret.transform.localScale = Vector3.one;
			return ret;
		}

		private void init_buttons(bool is_intro)
		{
			// Both lists are replaced on each call, so m_visual_list.Count is 0 when the loop
			// below starts.
			m_visual_list = new List<MachExperienceListDisplayElement>();
			data_list = new List<MachExperienceListDataElement>();
			if (is_intro)
			{
				data_list.Add(make_experience_card_data(CASUAL_TITLE, CASUAL_TEXT, m_casual_logo, 0));
				data_list.Add(make_experience_card_data(NORMAL_TITLE, NORMAL_TEXT, m_normal_logo, 1));
				data_list.Add(make_experience_card_data(HARD_TITLE, HARD_TEXT, m_hard_logo, 2));
				data_list.Add(make_experience_card_data(EXPERT_TITLE, EXPERT_TEXT, m_expert_logo, 3));
			}
			else
			{
				data_list.Add(make_experience_card_data(CAREER_NORMAL_TITLE, CAREER_NORMAL_TEXT, m_career_start_logo, 0));
				data_list.Add(make_experience_card_data(CAREER_EXPERT_TITLE, CAREER_EXPERT_TEXT, m_career_settings_logo, 1));
			}


			// Creates as many display elements as the smaller of the card count and the visible
			// size, for example 4 intro cards with a visible size of 3 give 3 elements.
			for (int i = m_visual_list.Count; i < data_list.Count && i < m_list_controller.GetVisibleListSize(); ++i)
			{
				m_visual_list.Add(make_visual_element());
			}

			//select the Normal one by default
			string default_id = data_list[is_intro?1:0].GetId();
			// The controller must be initialized before update_description, because get_selection
			// reads the controller's current selection.
			m_list_controller.Initialize(data_list, default_id, m_anim_system);
			m_list_controller.SetTitle(is_intro?TITLE:CAREER_TITLE);
			// The subtitle text is the same for both card sets.
			m_subtitle.text = SUBTITLE;
			update_description();
		}
		#endregion

		/// <summary>
		/// These message names are the contract used by Intro_MachDifficultySelectionHandler below.
		/// </summary>
		protected override void mach_init()
		{
			// The bool argument means "intro": true gives the four difficulty cards and false
			// gives the two career cards.
			m_msg_handler_registry.RegisterImmediateAction<bool>("InitializeButtons", init_buttons);
			m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterAction("OnInteract", on_interact);

			m_msg_handler_registry.RegisterRequest<int>("GetSelection", get_selection);
		}
	}

	/// <summary>
	/// Result passed back when the difficulty handler exits, holding the mapped selection.
	/// </summary>
	public class Intro_MachDifficultySelectionReturn : HandlerReturn
	{
		public enum ReturnValue
		{
			CASUAL,
			NORMAL,
			HARD,
			EXPERT,
			/// <summary>
			/// CUSTOM comes only from the career "Adjust Settings" card, and EXIT only from cancel.
			/// </summary>
			CUSTOM,
			EXIT
		}
		/// <summary>
		/// Keeps its default, CASUAL as the first enum member, when GetExitValue builds the return.
		/// </summary>
		public ReturnValue selection;

		public Intro_MachDifficultySelectionReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
	}

	public class Intro_MachDifficultySelectionHandler : AMachScreenHandler<Intro_MachDifficultySelectionReturn>
	{
		/// <summary>
		/// True when the game state already holds career progress; it decides both the card set and
		/// the payload mapping on accept.
		/// </summary>
		private bool m_is_career;

		public Intro_MachDifficultySelectionHandler(HandlerAction action_to_enter) : 
			base(typeof(Intro_MachDifficultySelection).ToString(),
				action_to_enter) {}

		protected override void mach_init()
		{
			base.mach_init();
			m_is_career = DORNEMEX.GameState.GSProxy.gameState.GetCareerProgress() != null;
			// Negated because the screen's bool means intro mode, not career mode.
			m_screen.DoImmediateAction("InitializeButtons", !m_is_career);
		}

		protected override IEnumerator mach_update()
		{
			// Polled once per frame; the yield at the end of the loop hands control back each
			// time.
			bool m_should_exit = false;
			while(!m_should_exit)
			{
				// Left and right are checked separately, so both are forwarded if both are set in
				// one frame.
				if(m_input_state.LEFT)
					m_screen.DoImmediateAction("SelectLeft");
				if(m_input_state.RIGHT)
					m_screen.DoImmediateAction("SelectRight");

				// Cancel is checked before accept; if both are set in one frame, the accept block
				// runs second and calls SetReturnValue again.
				if(m_input_state.CANCEL_BTN)
				{
					var ret = new Intro_MachDifficultySelectionReturn(HandlerAction.HA_BACK_ALT);
					ret.selection = Intro_MachDifficultySelectionReturn.ReturnValue.EXIT;
					SetReturnValue(ret);
					m_should_exit = true;
				}

				if(m_input_state.ACCEPT_BTN)
				{
					var ret = new Intro_MachDifficultySelectionReturn(HandlerAction.HA_ACCEPT);
					int selection = m_screen.GetValue<int>("GetSelection");
					if(m_is_career)
					{
						// Career mapping: payload 0, "Start Career", gives NORMAL and payload 1,
						// "Adjust Settings", gives CUSTOM.
						switch(selection)
						{
							case 0: ret.selection = Intro_MachDifficultySelectionReturn.ReturnValue.NORMAL; break;
							case 1: ret.selection = Intro_MachDifficultySelectionReturn.ReturnValue.CUSTOM; break;
						}
					}
					else
					{
						// Intro mapping follows the order the cards are added in init_buttons:
						// Casual, Normal, Hard, Expert.
						switch(selection)
						{
							case 0: ret.selection = Intro_MachDifficultySelectionReturn.ReturnValue.CASUAL; break;
							case 1: ret.selection = Intro_MachDifficultySelectionReturn.ReturnValue.NORMAL; break;
							case 2: ret.selection = Intro_MachDifficultySelectionReturn.ReturnValue.HARD; break;
							case 3: ret.selection = Intro_MachDifficultySelectionReturn.ReturnValue.EXPERT; break;
						}
					}
					SetReturnValue(ret);
					m_should_exit = true;
				}
				// The yield also runs on the exiting pass, so the coroutine ends one frame after
				// the press.
				yield return null;
			}
		}

		public override Intro_MachDifficultySelectionReturn GetExitValue() { return new Intro_MachDifficultySelectionReturn(HandlerAction.HA_EXIT); }
	}
}
