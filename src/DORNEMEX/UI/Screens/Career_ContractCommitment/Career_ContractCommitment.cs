/*
 * Builds the contract-offer view. The handler sends it the offered teams, and it turns each team
 * into a list entry carrying a TeamJoinParams payload that holds the team id and the team's
 * position in the list. It shows those entries through a pooled set of slot buttons. Other
 * messages update the selected team's name, stars, payout, make logo and teammate tiles. Selection
 * moves left and right, and the handler reads the selected payload back through registered
 * requests.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_ContractCommitment
{
    public class Career_ContractCommitment : AMachScreen
    {
        [SerializeField]
        private Transform m_contract_slot_attach_point;
        [SerializeField]
        private ContractSlotButton m_contract_slot_prefab;
        [SerializeField]
        private ContractSlotHorizontalListController m_list_controller;
        [SerializeField]
        private TextMeshProUGUI m_team_name;
        [SerializeField]
        private StarDisplay m_star_display;
        [SerializeField]
        private TextMeshProUGUI m_payout_value;
        [SerializeField]
        private GameObject m_car_make_display;
        [SerializeField]
        private Image m_car_make_logo;
        [SerializeField]
        private RelationshipTile[] m_team_members;

        /// <summary>
        /// Pool of slot buttons; it grows up to the visible list size and is never shrunk, and
        /// surplus buttons are only deactivated.
        /// </summary>
        private List<ContractSlotButton> m_visual_list = new List<ContractSlotButton>();

        private static LeagueType m_current_league;
        private static IPersonaList m_persona_list;
        private static TeamJoinParams m_pre_selected_team_params;

        private void select_left()
        {
            m_list_controller.SelectLeft();
        }

        private void select_right()
        {
            m_list_controller.SelectRight();
        }

        private IEnumerator on_interact()
        {
            yield return m_list_controller.Interact();
        }

        private TeamJoinParams get_selected_payload()
        {
            return m_list_controller.GetSelectedPayload<TeamJoinParams>();
        }

        private BasicTitleImageDataElement make_empty_data_element(int unique_count, TeamJoinParams tjp)
        {
            // A team with no display data gets a numbered title and no logo.
            BasicTitleImageDataElement bedde = new BasicTitleImageDataElement("" + unique_count, null);
            bedde.SetPayload(tjp);

            return bedde;
        }
        private BasicTitleImageDataElement make_data_element(string team_name, Sprite logo, TeamJoinParams tjp)
        {
            BasicTitleImageDataElement bedde = new BasicTitleImageDataElement(team_name, logo);
            bedde.SetPayload(tjp);

            return bedde;
        }

        private BasicTitleImageDataElement make_contract_slot_data_element(TeamJoinParams tjp, ITeamDisplay team_display)
        {
            if (team_display != null)
            {
                return make_data_element(team_display.teamName, team_display.teamLogo, tjp);
            }
            else
            {
                // The slot number is 1-based. For example, list position 2 is titled "3".
                return make_empty_data_element(tjp.available_team_display_idx + 1, tjp);
            }
        }

        private ContractSlotButton instantiate_visual_element()
        {
            ContractSlotButton csb = Instantiate(m_contract_slot_prefab);
            csb.transform.SetParent(m_contract_slot_attach_point);
            csb.transform.localPosition = Vector3.zero;
            csb.transform.localScale = Vector3.one;

            return csb;
        }

        private void initialize_list_controller(List<ITeamDisplay> team_contracts)
        {
            List<BasicTitleImageDataElement> contract_slot_data_list = new List<BasicTitleImageDataElement>();
            int i = 0;
            foreach (ITeamDisplay td in team_contracts)
            {
                // Each slot gets the id of a freshly created custom player persona as the driver
                // to replace.
                IPersona persona = new CustomPlayerPersona();
                // The index i recorded here is the team's position in team_contracts. The handler
                // later uses it to index its own contract list, which is in the same order.
                TeamJoinParams tjp = new TeamJoinParams(persona.id, td.id, i);
                contract_slot_data_list.Add(make_contract_slot_data_element(tjp, td));
                i++;
            }

            // Creates only as many buttons as are both needed and visible. For example, with 3
            // teams, a visible size of 5 and an empty pool, 3 buttons are made. A later call with
            // 2 teams creates none.
            for (int i2 = m_visual_list.Count; i2 < team_contracts.Count && i2 < m_list_controller.GetVisibleListSize(); i2++)
            {
                m_visual_list.Add(instantiate_visual_element());
            }

            int j = 0;
            // Activates one button per entry, up to the pool size. The next loop hides any
            // leftover buttons from an earlier, longer list.
            for (; j < contract_slot_data_list.Count && j < m_visual_list.Count; j++)
            {
                m_visual_list[j].gameObject.SetActive(true);
            }

            for (; j < m_visual_list.Count; j++)
            {
                m_visual_list[j].gameObject.SetActive(false);
            }

            // Expects at least one team. The first entry's id is passed as the initial selection.
            string input_id = contract_slot_data_list[0].GetId();
            m_list_controller.Initialize(contract_slot_data_list, input_id, m_anim_system);
        }
        
        /// <summary>
        /// Registers the names the handler sends through DoImmediateAction, DoAction and GetValue.
        /// The handler's strings must match these exactly.
        /// </summary>
        protected override void mach_init()
        {
            // Immediate Actions
            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterImmediateAction<List<ITeamDisplay>>("SetContractSlots", initialize_list_controller);

            // Requests
            m_msg_handler_registry.RegisterRequest("GetSelectedPayload", get_selected_payload);
            m_msg_handler_registry.RegisterImmediateAction<TeamId>("SetTeamDisplay", set_team_display);
            m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
            m_msg_handler_registry.RegisterImmediateAction<List<RelationshipTileDataElement>>("SetTeamMembers", set_team_members);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowCarMakeDisplay", show_car_make);
        }

        private static ICareerProgress get_career_progress()
        {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }
        private void show_car_make(bool show)
        {
            m_car_make_display.SetActive(show);
        }

        /// <summary>
        /// Looks the team up again by id in career progress rather than using list data, then fills
        /// in the name, star rating, formatted payout and manufacturer logo.
        /// </summary>
        private void set_team_display(TeamId team_id)
        {
            ICareerProgress cp = get_career_progress();
            TeamDisplay td = cp.GetTeamById(team_id);

            m_team_name.text = td.teamName;
            m_star_display.SetStars(td.ranking);
            m_payout_value.text = StringUtil.MakeCashString(td.payout);
            m_car_make_logo.sprite = td.manufacturerLogo;
        }

        /// <summary>
        /// Fills every teammate tile by position. The list must have at least as many entries as
        /// there are tiles; the handler pads it to a fixed four.
        /// </summary>
        private void set_team_members(List<RelationshipTileDataElement> team_member_relationships)
        {

            for (int i = 0; i < m_team_members.Length; i++)
            {
                ((DORNEMEX.UI.Elements.MachElements.IMachListable<DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable>)m_team_members[i]).SetData(team_member_relationships[i]);
            }
        }
    }
}
