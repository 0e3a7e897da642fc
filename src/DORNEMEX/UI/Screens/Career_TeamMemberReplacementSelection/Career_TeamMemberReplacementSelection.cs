/*
 * Lets the player pick which current team member to replace when joining a team, and whether to
 * drive that driver's car or a custom one. On transition on, the handler builds each member's
 * current relation from career progress and sends the list to the screen. It then reads back the
 * selected persona and loads that driver's car appearance. Its update loop polls input once per
 * frame: left and right move the selection and swap the car, accept and alt1 ask for confirmation
 * in a popup, and cancel goes back. Handler and screen talk only through the named messages
 * registered in the screen's mach_init, so those strings must match on both sides.
 */
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;


using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;

using UnityEngine;

// Screen class
namespace DORNEMEX.UI.Screens.Career_TeamMemberReplacementSelection
{
	/// <summary>
	/// Screen side: owns the horizontal relationship list and answers the handler's messages.
	/// </summary>
	public class Career_TeamMemberReplacementSelection : AMachScreen
	{
		[SerializeField]
		private RelationshipViewerHorizontalListController	m_list_controller = null;
		
		[SerializeField]
		private Transform							m_visual_attach_point	= null;
		[SerializeField]
		private DORNEMEX.UI.Elements.MachElements.RelationshipTile		m_visual_prefab			= null;
		
		// --- Mach messages ---
		protected override void mach_init()
		{
			// The three immediate actions return nothing, while GetSelectedPayload is a request
			// whose value the handler reads with GetValue.
			m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterImmediateAction<List<RelationDisplay>>("InitializeButtons", init_buttons);
			m_msg_handler_registry.RegisterRequest<PersonaId>("GetSelectedPayload", get_selected_payload);
		}
		
		// --- Private ---
		private void select_left()
		{
			m_list_controller.SelectLeft();
		}
		
		private void select_right()
		{
			m_list_controller.SelectRight();
		}
		
		private PersonaId get_selected_payload()
		{
			// Returns the payload stored on the currently selected tile, which make_relation_data
			// sets to the member's persona id.
			return m_list_controller.GetSelectedPayload<PersonaId>();
		}
		
		/// <summary>
		/// Called once per list entry; local position and scale are reset after parenting so the
		/// tile sits exactly on the attach point.
		/// </summary>
		private void instantiate_visual_element()
		{
			var element = UnityEngine.Object.Instantiate(m_visual_prefab);
			element.transform.SetParent(m_visual_attach_point);
			element.transform.localPosition = Vector3.zero;
			element.transform.localScale = Vector3.one;
		}
		
		private RelationshipTileDataElement make_relation_data(RelationDisplay display)
		{
			instantiate_visual_element();
			var relationship_data = new RelationshipTileDataElement(display.driverName, display.headShot, display.carNumberImg, display.score);
			
			// The persona id payload is what lets GetSelectedPayload map the highlighted tile back
			// to a driver.
			relationship_data.SetPayload(display.personaId);
			return relationship_data;
		}
		
		private void init_buttons(List<RelationDisplay> member_list)
		{
			var elements = new List<RelationshipTileDataElement>();
			foreach (var m in member_list)
			{
				elements.Add(make_relation_data(m));
			}
			
			// The first entry becomes the initial selection; an empty member_list throws here, so
			// at least one member is required.
			var starting_id = elements[0].GetId();// Initialize with the driver we had currently as our starting point
			
			// Shrinks the visible window to the entry count, e.g. a visible size of 5 with 3
			// members becomes 3, and leaves it unchanged otherwise.
			if (elements.Count < m_list_controller.GetVisibleListSize())
			{
				m_list_controller.SetVisibleListSize(elements.Count);
			}
			
			m_list_controller.Initialize(elements, starting_id, m_anim_system);
		}
	}
	
	// Handler return class
	public class Career_TeamMemberReplacementSelectionReturn : HandlerReturn
	{
		/// <summary>
		/// Set only when a popup was accepted; GetExitValue and the cancel path leave it false.
		/// </summary>
		public bool				accept;
		public PersonaId 		selectedDriver;
		/// <summary>
		/// True only on the alt1 path, where the player drives the sponsor's car instead of the
		/// replaced driver's.
		/// </summary>
		public bool 			drivingCustomCar;
		
		public Career_TeamMemberReplacementSelectionReturn(HandlerAction action_to_exit)
		: base(action_to_exit)
		{
		}
	}

	/// <summary>
	/// Handler side: drives the screen through messages and returns the player's choice to its
	/// caller.
	/// </summary>
	public class Career_TeamMemberReplacementSelectionHandler : AMachScreenHandler<Career_TeamMemberReplacementSelectionReturn>
	{
		private ITeamDisplay m_team = null;
		private PersonaId m_selected_persona = null;
		private List<CarAppearanceId> m_car_appearances = null;
		
		private const string POPUP_TITLE		    = "Join Team Confirmation";
		private const string ACCEPT_TEXT	        = "Accept";
		private const string CANCEL_TEXT	        = "Cancel";
		
		public Career_TeamMemberReplacementSelectionHandler(ITeamDisplay selected_team, HandlerAction action_to_enter)
		: base(((typeof(Career_TeamMemberReplacementSelection)).ToString()), action_to_enter)
		{
			m_team = selected_team;
		}
		
		protected override void mach_init()
		{
			base.mach_init();
		}
		
		protected override IEnumerator mach_transition_on()
		{
			var member_relationships = new List<RelationDisplay>();
			var cp = get_career_progress();
			foreach (var m in m_team.members)
			{
				member_relationships.Add(cp.GetCurrentRelation(m.id));
			}
			
			m_screen.DoImmediateAction<List<RelationDisplay>>("InitializeButtons", member_relationships);
			// Read right after initialization, so this is the starting element, the first team
			// member.
			m_selected_persona = m_screen.GetValue<PersonaId>("GetSelectedPayload");
			
			// must_wait is true so the full appearance change finishes before the camera fades in
			// and the base transition runs.
			yield return set_driver(m_selected_persona, CarAppearanceId.INVALID_ID, true);
			UICar.FadeCareerCarCamera(false);
			
			yield return base.mach_transition_on();
		}
		
		protected override IEnumerator mach_update()
		{
			var exit = false;
			PersonaId next_driver = null;
			while (!exit)
			{
				if (m_input_state.ACCEPT_BTN)
				{
					var popupHandler = new MachPopupHandler(HandlerAction.HA_OPTION,
					                                        POPUP_TITLE,
					                                        determine_pop_text(false),
					                                        ACCEPT_TEXT,
					                                        CANCEL_TEXT,
					                                        true);
					yield return MachUIWindowManager.DoScreen(popupHandler);
					
					var popReturn = popupHandler.GetReturnValue();
					if (popReturn.Accepted())
					{
						var exitVal = new Career_TeamMemberReplacementSelectionReturn(HandlerAction.HA_ACCEPT_NO_ANIM);
						exitVal.selectedDriver = m_screen.GetValue<PersonaId>("GetSelectedPayload");
						exitVal.accept = true;
						SetReturnValue(exitVal);
						exit = true;
						
						// Set only on the plain accept path; the alt1 accept leaves this flag as
						// it was.
						m_trans_off_waits_for_next_screen = false;
					}
				}
				else if (m_input_state.CANCEL_BTN)
				{
					SetReturnValue(new Career_TeamMemberReplacementSelectionReturn(HandlerAction.HA_BACK));
					exit = true;
				}
				else if (m_input_state.ALT1_BTN)
				{
					var popupHandler = new MachPopupHandler(HandlerAction.HA_OPTION,
					                                        POPUP_TITLE,
					                                        determine_pop_text(true),
					                                        ACCEPT_TEXT,
					                                        CANCEL_TEXT,
					                                        true);
					yield return MachUIWindowManager.DoScreen(popupHandler);
					
					var popReturn = popupHandler.GetReturnValue();
					if (popReturn.Accepted())
					{
						var exitVal = new Career_TeamMemberReplacementSelectionReturn(HandlerAction.HA_ACCEPT_NO_ANIM);
						exitVal.selectedDriver = m_screen.GetValue<PersonaId>("GetSelectedPayload");
						exitVal.accept = true;
						exitVal.drivingCustomCar = true;
						
						SetReturnValue(exitVal);
						exit = true;
					}
				}
				else if (m_input_state.LEFT)
				{
					m_screen.DoImmediateAction("SelectLeft");
					next_driver = m_screen.GetValue<PersonaId>("GetSelectedPayload");
					// Started detached so input polling continues; switch_persona uses the quick
					// appearance change rather than waiting.
					DORNEMEXCoroutine.StartCoroutine(switch_persona(next_driver));
				}
				else if (m_input_state.RIGHT)
				{
					m_screen.DoImmediateAction("SelectRight");
					next_driver = m_screen.GetValue<PersonaId>("GetSelectedPayload");
					DORNEMEXCoroutine.StartCoroutine(switch_persona(next_driver));
				}
				
				// Waits one frame between polls, so at most one input branch runs per frame.
				yield return null;
			}
		}
		
		public override Career_TeamMemberReplacementSelectionReturn GetExitValue()
		{
			// Exit value carries HA_EXIT with accept false and no selected driver.
			return new Career_TeamMemberReplacementSelectionReturn(HandlerAction.HA_EXIT);
		}
		
		private ICareerProgress get_career_progress()
		{
			return GSProxy.gameState.GetCareerProgress();
		}
		
		private IEnumerator switch_persona(PersonaId id)
		{
			yield return set_driver(id, CarAppearanceId.INVALID_ID, false);
		}
		
		private IEnumerator set_driver(PersonaId persona_id, CarAppearanceId appearance_id, bool must_wait)
		{
			// The appearance list is refreshed for each persona before set_car_appearance picks
			// from it.
			m_car_appearances = CarAppearanceManager.GetCarAppearancesForPersona(persona_id);
			m_selected_persona = persona_id;
			
			yield return set_car_appearance(persona_id, appearance_id, must_wait);
		}
		
		private IEnumerator set_car_appearance(PersonaId persona_id, CarAppearanceId appearance_id, bool must_wait)
		{
			// An id not in the persona's list falls back to the first appearance; an empty list
			// throws at the index.
			if (m_car_appearances.Find(x => x == appearance_id) == null)
			{
				appearance_id = m_car_appearances[0];
			}
			
			if (must_wait)
			{
				yield return UICar.SetCarAppearance(appearance_id);
			}
			else
			{
				yield return UICar.SetCarAppearanceQuick(appearance_id);
			}
		}
		
		private string determine_pop_text(bool drive_custom)
		{
			var pop_text = string.Empty;
			
			if (drive_custom)
			{
				// Dirt league omits the model name; otherwise it is prefixed with a space so it
				// follows the sponsor name.
				var model_name = m_team.league == LeagueType.DIRT ? string.Empty : (" " + CareerProgressUtil.GetCarModelDisplayName(m_team.sponsor.model));
				// With 4 or more members the player takes the selected driver's spot; with fewer,
				// the player joins as an extra member.
				if (m_team.members.Count >= 4)
				{
					var driver_id = m_screen.GetValue<PersonaId>("GetSelectedPayload");
					var driver = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(driver_id);
					var driver_num_name = ", take " + driver.driverName + "'s spot";
					pop_text = driver_num_name + ", and drive the " + m_team.sponsor.name + model_name + " car? ";
				}
				else
				{
					// Example: 2 members gives iMin(3, 4) = 3, so the text says a 3 member team; 4
					// would be the cap.
					var num_members = DORNEMEXMath.iMin(m_team.members.Count + 1, 4); // A driver might drop out at any time, so we have to clamp to a max of 4
					pop_text = ", drive the " + m_team.sponsor.name + model_name + " car, and make it a " + num_members + " member team?";
				}
			}
			else
			{
				var driver_id = m_screen.GetValue<PersonaId>("GetSelectedPayload");
				var driver = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(driver_id);
				// Non-custom path names the selected driver's car number, looked up across all
				// leagues by persona id.
				pop_text = " and drive the #" + driver.carNumberString + " car? ";
			}

			// Example result: "Do you want to join " followed by the team name and " and drive the
			// #7 car? ".
			return "Do you want to join " + m_team.teamName + pop_text + string.Empty;				
		}
	}
} // DORNEMEX.UI.Screens.Career_TeamMemberReplacementSelection
