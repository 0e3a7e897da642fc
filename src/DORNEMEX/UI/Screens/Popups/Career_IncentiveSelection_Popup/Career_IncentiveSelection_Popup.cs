/*
 * Lets the player choose one of three incentive contracts, shown as cards in a horizontal list.
 * The handler reads the offer from career progress, then sends a subtitle of upcoming track names
 * and the offer itself. The screen fills in the team logo, the current place and the place needed
 * for a better payout, and builds the easy, normal and challenging cards. Left and right input
 * move the list selection. Accept asks the screen for the selected card's IncentiveId and returns
 * it. The incentives tutorial can appear once the popup is on, and the transition off flag follows
 * a constructor argument.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using TMPro;

using DORNEMEX.Types;
using DORNEMEX.Utility;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Popups.Career_IncentiveSelection_Popup
{
	public class Career_IncentiveSelection_Popup : MachUI.AMachScreen
	{
        [SerializeField] private Image m_team_logo;
		[SerializeField] private TextMeshProUGUI m_subtitle;
		[SerializeField] private UI.ElementControllers.MachElementControllers.IncentiveContractSelectionHorizontalListController m_list_controller;
		[SerializeField] private TextMeshProUGUI m_current_place;
		[SerializeField] private TextMeshProUGUI m_higher_place_requirement;
		[SerializeField] private GameObject m_better_display;
		
		public Career_IncentiveSelection_Popup() : base() {}
		
		private void select_left() { m_list_controller.SelectLeft(); }
		private void select_right() { m_list_controller.SelectRight(); }
		
		private IEnumerator on_interact()
        {
            yield return m_list_controller.Interact();
        }
		
		private void set_subtitle(string title) { m_subtitle.text = title; }
		
		private IncentiveId get_selected_payload() { return m_list_controller.GetSelectedPayload<IncentiveId>(); }

		/// <summary>
		/// Standings positions are zero-based, so 0 is shown as the ordinal of 1 followed by "
		/// Place".
		/// </summary>
		private void init_display(GameState.IncentiveOfferDisplay incentive_offer)
		{
			m_team_logo.sprite = incentive_offer.teamLogo;
			
			m_current_place.text = StringUtil.MakeOrdinalString(incentive_offer.currentStandingsPos + 1) + " Place";
			
			// When no payout upgrade is possible, m_better_display is hidden and
			// m_higher_place_requirement is left unset.
			if (incentive_offer.canUpgradePayout)
			{
				int display_pos = incentive_offer.nextUpgradeStandingsPos + 1;
				
				m_higher_place_requirement.text = StringUtil.MakeOrdinalString(display_pos) + " Place";
			}
			else
			{
				m_better_display.SetActive(false);
			}
			
			init_buttons(incentive_offer);
		}

		protected override void mach_init()
		{
			// The keys registered here are the strings the handler sends. GetSelectedPayload is
			// registered as a request, so it hands a value back to GetValue instead of running an
			// action.
			m_msg_handler_registry.RegisterImmediateAction("SelectLeft", () => select_left());
			m_msg_handler_registry.RegisterImmediateAction("SelectRight", () => select_right());
			m_msg_handler_registry.RegisterImmediateAction<GameState.IncentiveOfferDisplay>("InitializeDisplay", (param) => init_display(param));
			m_msg_handler_registry.RegisterImmediateAction<string>("SetSubtitle", (title) => set_subtitle(title));
			m_msg_handler_registry.RegisterAction("OnInteract", () => on_interact());
			
			m_msg_handler_registry.RegisterRequest<IncentiveId>("GetSelectedPayload", () => get_selected_payload());
		}
		
		protected override IEnumerator mach_transition_on()
		{
			yield return base.mach_transition_on();
			// The list's own transition plays after the screen's base transition has finished.
			yield return m_list_controller.TransitionOn();
		}
		
		/// <summary>
		/// Cards go in a fixed order: easy at index 0, medium at 1 and hard at 2. That index picks
		/// each card's difficulty label, and the first card's id is the initial selection.
		/// </summary>
		private void init_buttons(GameState.IncentiveOfferDisplay incentive_offer)
		{
			List<UI.Elements.MachElements.MachIncentiveListDataElement> new_items = new List<UI.Elements.MachElements.MachIncentiveListDataElement>();
				
			int item_index = 0;
			new_items.Add(make_incentive_card_data(incentive_offer.easyIncentive, item_index++));
			new_items.Add(make_incentive_card_data(incentive_offer.mediumIncentive, item_index++));
			new_items.Add(make_incentive_card_data(incentive_offer.hardIncentive, item_index));
			
			m_list_controller.Initialize(new_items, new_items[0].GetId(), m_anim_system);
		}

		private UI.Elements.MachElements.MachIncentiveListDataElement make_incentive_card_data(GameState.IncentiveDisplay ind, int pos)
		{
			int number_of_goals = ind.goals.Length;
			// Any pos other than 0, 1 or 2 leaves pos_text null.
			string pos_text = null;
			
			if (pos == 0)
			{
				pos_text = "EASY";
			}
			else if (pos == 1)
			{
				pos_text = "NORMAL";
			}
			else if (pos == 2)
			{
				pos_text = "CHALLENGING";
			}
			
			// Only goals[0] is read, so each incentive needs at least one goal.
			return make_incentive_card_data_helper(
				ind.numberOfRaces + " Race Incentive Contract", pos_text,
				StringUtil.MakeCashString(ind.payout),
				ind.numberOfRaces + " Races",
				ind.goals[0].goalDescription,
				ind.numberOfRaces,
				ind.numberOfRacesCompleted,
				ind.goals[0].numberOfRaces,
				ind.goals[0].successes,
				ind.id);
		}
		
		private UI.Elements.MachElements.MachIncentiveListDataElement make_incentive_card_data_helper(string title, string top_title, string payout_text, string race_text,
			string goal_1_text, int race_task, int race_completed, int goal_1_tasks, int goal_1_completed, IncentiveId payload)
		{
			UI.Elements.MachElements.MachIncentiveListDataElement data = new UI.Elements.MachElements.MachIncentiveListDataElement(
				title, top_title, payout_text, race_text, goal_1_text, race_task, race_completed, goal_1_tasks, goal_1_completed);
			
			data.SetPayload(payload);
			
			return data;
		}
	}
	
	public class Career_IncentiveSelection_PopupReturn : MachUI.HandlerReturn
    {
    	/// <summary>
    	/// Filled only on the accept path in mach_update; other return values leave it at its
    	/// default.
    	/// </summary>
    	public IncentiveId selectedIncentive;

		public Career_IncentiveSelection_PopupReturn(MachUI.HandlerAction action_to_exit) : base(action_to_exit) { }
    }

	public class Career_IncentiveSelection_PopupHandler : MachUI.AMachScreenHandler<Career_IncentiveSelection_PopupReturn>
	{
		/// <summary>
		/// Copied from is_last_popup and applied to m_should_block_on_transtion_off when the popup
		/// transitions off.
		/// </summary>
		private bool m_close_darkener = true;
		
		public Career_IncentiveSelection_PopupHandler(MachUI.HandlerAction action_to_enter, bool is_last_popup = true) : base(typeof(Career_IncentiveSelection_Popup).ToString(), action_to_enter) 
		{
			m_close_darkener = is_last_popup;
		}
		
		protected override void mach_init()
		{
			GameState.ICareerProgress cp = get_career_progress();
            GameState.IncentiveOfferDisplay incentive_offer = cp.GetIncentiveOffer();
			
			// The number of tracks in the subtitle comes from the easy incentive's numberOfRaces.
			m_screen.DoImmediateAction<string>("SetSubtitle", create_track_subtitle(incentive_offer.easyIncentive.numberOfRaces));
			m_screen.DoImmediateAction<GameState.IncentiveOfferDisplay>("InitializeDisplay", incentive_offer);
		}
		
		protected override IEnumerator mach_transition_on()
		{
			yield return base.mach_transition_on();
			
			GameState.ICareerProgress cp = get_career_progress();
			
			// NotifyTutorialShown runs only after the tutorial screen completes, so the tutorial
			// is recorded as shown only once it has been displayed.
			if(cp.ShouldShowTutorial(TutorialType.INCENTIVES))
			{
				UI.Screens.Popups.TutorialScreens.BaseTutorialScreenHandler incentiveExplanationPopup = new UI.Screens.Popups.TutorialScreens.BaseTutorialScreenHandler("Incentives", HandlerAction.HA_PRESENT);
				yield return MachUIWindowManager.DoScreen(incentiveExplanationPopup);
				cp.NotifyTutorialShown(TutorialType.INCENTIVES);
			}
		}
		
		protected override IEnumerator mach_update()
		{
			bool exit = false;
			
			while (!exit)
			{
				// The else-if chain handles one input per frame, and accept takes priority over
				// left and right. There is no cancel branch, so only accept exits.
				if (m_input_state.ACCEPT_BTN)
				{
					Career_IncentiveSelection_PopupReturn returnVal = new Career_IncentiveSelection_PopupReturn(HandlerAction.HA_ACCEPT);

					returnVal.selectedIncentive = m_screen.GetValue<IncentiveId>("GetSelectedPayload");
					SetReturnValue(returnVal);
					exit = true;
				}
				else if (m_input_state.LEFT)
				{
					m_screen.DoImmediateAction("SelectLeft");
				}
				else if (m_input_state.RIGHT)
				{
					m_screen.DoImmediateAction("SelectRight");
				}
				
				yield return null;
			}
		}
		
		protected override IEnumerator mach_transition_off()
		{
			m_should_block_on_transtion_off = m_close_darkener;
			yield return base.mach_transition_off();
		}
		
		public override Career_IncentiveSelection_PopupReturn GetExitValue()
		{
			return new Career_IncentiveSelection_PopupReturn(MachUI.HandlerAction.HA_EXIT);
		}
		
		/// <summary>
		/// Joins the track names of contract_length events, starting at the current event index and
		/// separated by ", ". Example: index 4 and length 3 join events 4, 5 and 6. A length of
		/// zero gives an empty string. cur_event_index + contract_length must not exceed the event
		/// list's count, or the indexer throws ArgumentOutOfRangeException.
		/// </summary>
		private string create_track_subtitle(int contract_length)
        {
			// The season is looked up for the league that the LeagueManager singleton reports as
			// current.
			GameState.ISeasonProgress cur_season = GameState.GSProxy.gameState.GetCareerProgress().GetSeasonProgressByLeague(InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType);
            
			int cur_event_index = SeasonProgressUtil.GetValidCurrentEventIndex(cur_season);
            List<SeasonEvent> events = cur_season.GetSeasonInfo().seasonEventList;
            string track_text = string.Empty;
			
            for (int i = 0; i < contract_length; i++)
            {
                track_text += events[cur_event_index + i].eventInfo.track.trackName;

				//don't put a ", " at the end of the last track in the list.
				if (i < (contract_length - 1))
				{
					track_text += ", ";
				}
            }
			
			return track_text;
        }
		
		private GameState.ICareerProgress get_career_progress()
		{
			GameState.ICareerProgress cp = GameState.GSProxy.gameState.GetCareerProgress();
			return cp;
		}
	}
	
	/// <summary>
	/// Pairs one IncentiveDisplay with a success flag.
	/// </summary>
	public struct IncentiveSelectionDisplayParams
    {
		public GameState.IncentiveDisplay incentiveDisplay;
		public bool wasSuccessful;

		public IncentiveSelectionDisplayParams(GameState.IncentiveDisplay incentive_display, bool success)
		{
			incentiveDisplay = incentive_display;
			wasSuccessful = success;
		}
    }
}
