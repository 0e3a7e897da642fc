/*
 * Chassis selection screen view that registers messages for moving the selection left and right,
 * setting the track name and type, building the cards, playing the interact animation and
 * reporting the selected chassis type. init_buttons turns each entry of the chassis list into one
 * card, treating null entries as empty bays. It hands the cards and a default selection to the
 * horizontal list controller. Each card's payload is its TeamChassisType, which GetSelectedPayload
 * returns for the selected card.
 */
using System.Collections;
using System.Collections.Generic;
using MSM=MachStyleSupplier;
using GS=DORNEMEX.GameState;
using MUI=DORNEMEX.UI;
using TMPro;
using UI_MEL=DORNEMEX.UI.ElementControllers.MachElementControllers;
using UI_ME=DORNEMEX.UI.Elements.MachElements;
using UnityEngine;
using UnityEngine.UI;
using Utility=DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Career_ChassisSelection
{
	public class Career_ChassisSelection : MUI.MachUI.AMachScreen
	{
		[SerializeField] private TextMeshProUGUI m_track_title = default;
		[SerializeField] private TextMeshProUGUI m_track_type = default;

		/// <summary>
		/// Receives the card data in init_buttons; selection moves, the interact animation and the
		/// selected payload all go through it.
		/// </summary>
		[SerializeField] private UI_MEL.ChassisSelectionHorizontalListController m_list_controller = default;
		[SerializeField] private UI_ME.ChassisSelectionCard m_visual_prefab = default;
		[SerializeField] private Transform m_button_attach_point = default;

        [SerializeField] private Image m_track_name_accent = default;

		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetTrackName", set_track_title);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetTrackType", set_track_type);
            m_msg_handler_registry.RegisterImmediateAction<ChassisDisplayData>("InitializeDisplay", init_display);
			m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
			m_msg_handler_registry.RegisterRequest<GS.TeamChassisType>("GetSelectedPayload", get_selected_payload);

            // Tints the track name accent with the career top-bar colour from MachStyleSupplier.
            m_track_name_accent.color = MSM.modeTopBarCareerColor;
		}

		private void set_track_title(string title_text) {
			m_track_title.text = title_text;
		}

		private void set_track_type(string type_text) {
			m_track_type.text = type_text;
		}

		private void select_left() {
			m_list_controller.SelectLeft();
		}

		private void select_right() {
			m_list_controller.SelectRight();
		}

		private IEnumerator on_interact() {
			yield return m_list_controller.Interact();
		}

        private GS.TeamChassisType get_selected_payload() {
            return m_list_controller.GetSelectedPayload<GS.TeamChassisType>();
        }

        private void init_display(ChassisDisplayData cdd) {
            init_buttons(cdd);
        }

        /// <summary>
        /// Builds one card per list entry, with bay numbers starting at 1. The default is the
        /// chassis with the largest sum of engine, aerodynamics and suspension plus their bonuses,
        /// among chassis not needing repairs. Ties keep the earlier bay because the comparison is
        /// strict: totals 12 (needs repairs), 10 and 10 select bay 2. When no chassis qualifies,
        /// the default id stays null.
        /// </summary>
        private void init_buttons(ChassisDisplayData cdd) {
            List<GS.ChassisDisplay> chassis_list = cdd.chassisDisplayList;

            List<UI_ME.ChassisCardDataElement> list_element_data = new List<UI_ME.ChassisCardDataElement>();
            List<UI_ME.ChassisSelectionCard> list_element_visual = new List<UI_ME.ChassisSelectionCard>();

            // List starts at nothing selected.
            string default_selection_id = null;
            // Given that we could have chassis of all zeros, and a value of -1 will equate to "EMPTY_BAY" -- need to start
            // with a small number to guarantee selection of a valid slot.
            int selection_value = -99;
            UI_ME.ChassisCardDataElement chassis_data;

            int tempCount = 0;
            for (int i = 0; i < chassis_list.Count; i++) {
                GS.ChassisDisplay chassis = chassis_list[i];
				// Check to see if the chassis is preferred.  As "null" chassis are empty spots, we can
				// assume those are "not preferred".
				bool chassis_is_preferred = chassis == null ? false : Game.TeamFacility.IsChassisPreferredByTrack(cdd.league, cdd.eventInfo, chassis.type);

                // Add the chassis in its bay and that bay's visuals to the appropriate lists.
                chassis_data = make_chassis_card_data(chassis, chassis_is_preferred, i + 1);
				list_element_data.Add(chassis_data);

				// One visual card is instantiated under the attach point per entry, empty bays
				// included.
				list_element_visual.Add(instantiate_visual_element());

				// If the chassis isn't null (exists in a bay) and it doesn't need repairs auto-select it.
				if (chassis != null) {
					int tempCheck = chassis.aerodynamics + chassis.aerodynamicsBonus + chassis.engine + chassis.engineBonus + chassis.suspension + chassis.suspensionBonus;

                    if (tempCheck > selection_value && chassis.needsRepairs == false) {
						// Index i matches the element just added, since each iteration adds
						// exactly one data element.
						default_selection_id = list_element_data[i].GetId();
                        selection_value = tempCheck;
                    }
                }

                tempCount += 1;
            }

            // tempCount ends equal to chassis_list.Count, so the visible size covers every bay.
            m_list_controller.SetVisibleListSize(tempCount);
            m_list_controller.Initialize(list_element_data, default_selection_id, m_anim_system);
		}

		private UI_ME.ChassisSelectionCard instantiate_visual_element() {
			UI_ME.ChassisSelectionCard vis = GameObject.Instantiate(m_visual_prefab);
			vis.transform.SetParent(m_button_attach_point);
			vis.transform.localPosition = Vector3.zero;
			vis.transform.localScale = Vector3.one;
			return vis;
		}

		/// <summary>
		/// An empty bay becomes a card with a TCT_INVALID payload, no title or image, zero stats
		/// and every flag false. A filled bay passes engine, aerodynamics and suspension and then
		/// their bonuses, in that order, with the repaired flag as the inverse of needsRepairs.
		/// </summary>
		private UI_ME.ChassisCardDataElement make_chassis_card_data(GS.ChassisDisplay chassis, bool track_match, int bay_number) {
			// Chassis is null when the bay exists but does not have a chassis in it.
			if (chassis == null)
				return make_chassis_card_data_helper(GS.TeamChassisType.TCT_INVALID, 
				                                     string.Empty, 
				                                     null, 
				                                     0, 0, 0, 0, 0, 0, 
				                                     false, false, 
				                                     bay_number, 
				                                     false);

			return make_chassis_card_data_helper(chassis.type, 
			                                     chassis.name,
			                                     chassis.chassisImage,
			                                     chassis.engine,
			                                     chassis.aerodynamics,
			                                     chassis.suspension,
			                                     chassis.engineBonus,
			                                     chassis.aerodynamicsBonus,
			                                     chassis.suspensionBonus,
			                                     track_match,
			                                     !chassis.needsRepairs,
			                                     bay_number,
			                                     true);
		}
		
		private UI_ME.ChassisCardDataElement make_chassis_card_data_helper(GS.TeamChassisType chassis_type, string title, Sprite image,
		                                                                   int engine, int aero, int susp, int engine_mod, int aero_mod, int susp_mod,
		                                                                   bool track_match, bool repaired, int bay_number, bool slot_has_chassis) {
            // The repaired value passed on is repaired && slot_has_chassis, so an empty bay is
            // never shown as repaired.
            UI_ME.ChassisCardDataElement data_element = new UI_ME.ChassisCardDataElement(title, image, engine, aero, susp, engine_mod, aero_mod, susp_mod, track_match, bay_number, slot_has_chassis, (repaired && slot_has_chassis), true);
            // This payload is what GetSelectedPayload returns when the card is selected.
            data_element.SetPayload(chassis_type);
			return data_element;
		}
	}
}
