/*
 * Runs a two-choice contract confirmation popup: the handler builds an "Arrange Contract Option"
 * button (OPTION1) and a "Cancel" button (OPTION2) and sends them to the screen, along with the
 * team's logos, ranking and contract count, through named messages. The screen registers those
 * message names in its mach_init and turns them into menu buttons and display fields. The handler
 * then polls input once per frame: up and down move the menu selection, accept reads the selected
 * payload back from the screen, and cancel returns at once. The message strings on both sides must
 * match exactly.
 */
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Popups.Career_ContractConfirmation
{
	public class Career_ContractConfirmation : AMachScreen
	{

		[SerializeField] Image m_title_image;
		[SerializeField] TextMeshProUGUI m_contract_remaining_text;
		[SerializeField] Image m_team_logo;
		[SerializeField] StarDisplay m_stars;
		[SerializeField] PopupVerticalMenuController_N19 m_menu;
		[SerializeField] Transform m_button_attach_point;
		[SerializeField] PopupMenuButton_N19 m_visual_prefab;

		protected override void mach_init()
		{
			// Each name registered here must match the string the handler passes to
			// DoImmediateAction or GetValue, or the message finds no handler.
			m_msg_handler_registry.RegisterImmediateAction<List<ButtonInfo>>("InitMenu", initalize_menu);
			m_msg_handler_registry.RegisterImmediateAction<CareerContractDisplayParams>("SetDisplay", set_display);
			m_msg_handler_registry.RegisterImmediateAction("SelectUp", m_menu.SelectUp);
			m_msg_handler_registry.RegisterImmediateAction("SelectDown", m_menu.SelectDown);
			m_msg_handler_registry.RegisterAction("OnInteract", m_menu.Interact);
			// The handler sends this request on accept and compares the payload to OPTION1 to fill
			// Career_ContractConfirmationReturn.accept.
			m_msg_handler_registry.RegisterRequest<ButtonOptions>("GetSelectedPayload", m_menu.GetSelectedPayload<ButtonOptions>);
		}

		void set_display(CareerContractDisplayParams display_params)
		{
			m_title_image.sprite = display_params.seriesLogo;
			m_team_logo.sprite = display_params.teamLogo;
			m_stars.SetStars(display_params.ranking);
			// The count is written first, then the value of
			// MachStyleSupplier.verticalStatSubtitleFont, then the label; the plural suffix is
			// chosen from the same count.
			m_contract_remaining_text.text = $"{display_params.contractCount}{MachStyleSupplier.verticalStatSubtitleFont} Contract Slot{Utility.StringUtil.PluralSuffix(display_params.contractCount)} Open";
		}

		/// <summary>
		/// Builds one button visual and one data element per ButtonInfo, paired by index, and
		/// starts the selection on the first entry. An empty list makes datas[0] throw
		/// ArgumentOutOfRangeException; the handler here always sends two entries.
		/// </summary>
		void initalize_menu(List<ButtonInfo> buttonInfos)
		{
			var buttons = new List<PopupMenuButton_N19>();
			var datas = new List<PopupMenuDataElement_N19>();

			for (int i = 0; i < buttonInfos.Count; i++)
			{
				buttons.Add(instantiate_vertical_button());
				datas.Add(make_data_element(buttonInfos[i].designatedOption, buttonInfos[i].buttonTitle));
			}

			string first_id = datas[0].GetId();

			m_menu.Initialize(datas, buttons, first_id, m_anim_system);
		}

		/// <summary>
		/// SetParent keeps the world transform by default, so local position and scale are reset
		/// afterwards to place the instance at the attach point with unit scale.
		/// </summary>
		PopupMenuButton_N19 instantiate_vertical_button()
		{
			PopupMenuButton_N19 ret = Instantiate(m_visual_prefab);
			ret.transform.SetParent(m_button_attach_point);

			ret.transform.localPosition = Vector3.zero;
			ret.transform.localScale = Vector3.one;
			return ret;
		}

		/// <summary>
		/// The ButtonOptions payload is what GetSelectedPayload returns once this entry is
		/// selected.
		/// </summary>
		PopupMenuDataElement_N19 make_data_element(ButtonOptions option, string button_text)
		{
			var button_data = new PopupMenuDataElement_N19(button_text);
			button_data.SetPayload(option);
			return button_data;
		}

	}

	/// <summary>
	/// accept is true only when the player confirmed with OPTION1 selected; cancel and exit results
	/// leave it false.
	/// </summary>
	public class Career_ContractConfirmationReturn : HandlerReturn
	{
		public bool accept;
		public Career_ContractConfirmationReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
	}

	public class Career_ContractConfirmationHandler : AMachScreenHandler<Career_ContractConfirmationReturn>
	{
		GameState.TeamDisplay m_team_display;
		int m_contract_count;

		/// <summary>
		/// The screen is identified by the full type name string of Career_ContractConfirmation.
		/// </summary>
		public Career_ContractConfirmationHandler(HandlerAction action_to_enter, GameState.TeamDisplay displayParams, int contract_count)
			: base(typeof(Career_ContractConfirmation).ToString(), action_to_enter)
		{
			m_team_display = displayParams;
			m_contract_count = contract_count;
		}

		protected override void mach_init()
		{
			var button_info = new List<ButtonInfo>();
			button_info.Add(new ButtonInfo("Arrange Contract Option", ButtonOptions.OPTION1));
			button_info.Add(new ButtonInfo("Cancel", ButtonOptions.OPTION2));

			m_screen.DoImmediateAction("InitMenu", button_info);
			// The team display's leagueLogo fills the seriesLogo field, which set_display puts on
			// the title image.
			m_screen.DoImmediateAction("SetDisplay", new CareerContractDisplayParams(m_team_display.leagueLogo, m_team_display.teamLogo, m_team_display.ranking, m_contract_count));

			// Both messages are sent before base.mach_init runs.
			base.mach_init();
		}

		/// <summary>
		/// Only one input acts per frame, checked in the order accept, cancel, up, down; the loop
		/// ends after the frame in which accept or cancel sets the return value.
		/// </summary>
		protected override IEnumerator mach_update()
		{
			bool exit = false;
			while (!exit)
			{
				if (m_input_state.ACCEPT_BTN)
				{
					var ret = new Career_ContractConfirmationReturn(MachUI.HandlerAction.HA_ACCEPT);
					ret.accept = m_screen.GetValue<ButtonOptions>("GetSelectedPayload") == ButtonOptions.OPTION1;
					exit = true;
					SetReturnValue(ret);
					// Only the accept path asks the screen to skip its transition off.
					m_screen.SetSkipTransitionOff(true);
				}
				else if (m_input_state.CANCEL_BTN)
				{
					var ret = new Career_ContractConfirmationReturn(MachUI.HandlerAction.HA_BACK);
					ret.accept = false;
					exit = true;
					SetReturnValue(ret);
				}
				else if (m_input_state.UP)
				{
					m_screen.DoImmediateAction("SelectUp");
				}
				else if (m_input_state.DOWN)
				{
					m_screen.DoImmediateAction("SelectDown");
				}

				yield return null;
			}

			yield break;
		}

		/// <summary>
		/// The exit result carries HA_EXIT with accept left at false.
		/// </summary>
		public override Career_ContractConfirmationReturn GetExitValue()
		{
			return new Career_ContractConfirmationReturn(MachUI.HandlerAction.HA_EXIT);
		}
	}

	/// <summary>
	/// Carries what set_display needs: two sprites, the ranking passed to StarDisplay.SetStars, and
	/// the contract count used in the text.
	/// </summary>
	public struct CareerContractDisplayParams
	{
		public Sprite seriesLogo;
		public Sprite teamLogo;
		public int ranking;
		public int contractCount;

		public CareerContractDisplayParams(Sprite series_logo, Sprite team_logo, int _ranking, int contract_count)
		{
			seriesLogo = series_logo;
			teamLogo = team_logo;
			ranking = _ranking;
			contractCount = contract_count;
		}
	}

	public struct ButtonInfo
	{
		public string buttonTitle;
		public ButtonOptions designatedOption;

		public ButtonInfo(string title, ButtonOptions option)
		{
			buttonTitle = title;
			designatedOption = option;
		}
	}
}
