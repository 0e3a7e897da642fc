/*
 * Drives the contract-commitment screen. On init it fetches the team contracts for the current
 * league and sends their team displays to the screen in the same order, so slot indices line up
 * with m_available_contracts. It then shows the first selection. Each left or right move refreshes
 * the team details and a four-tile teammate row built from career relations. On accept, the
 * selected payload's list index picks the contract, and the team, join parameters and fixed career
 * car appearance go into a FORWARD return value.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Types;
using UnityEngine;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_ContractCommitment
{
    public class Career_ContractCommitmentHandler : AMachScreenHandler<Career_ContractCommitmentReturn>
    {


        private TeamJoinParams m_selected_team_join_params;
        private TeamContractDisplay m_selected_contract;
        private CarAppearanceId m_selected_car_appearance;
        private List<TeamContractDisplay> m_available_contracts;
        private LeagueType m_current_series;
        private IPersonaList m_persona_list;
        /// <summary>
        /// Number of teammate tiles sent to the screen. Shorter member lists are padded with blanks
        /// and longer ones are truncated.
        /// </summary>
        private const int MAX_TEAM_MEMBERS = 4;

        public Career_ContractCommitmentHandler() : base(typeof(Career_ContractCommitment).ToString(), HandlerAction.HA_PRESENT)
        {

        }

        protected override void mach_init()
        {
            ILeagueManager league_manager = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance;
            ILeagueInfo league_info = league_manager.GetCurrentLeagueInfo();
            m_current_series = league_info.leagueType;

            // The car-make panel is shown only for leagues whose enum value is below DIRT.
            m_screen.DoImmediateAction("ShowCarMakeDisplay", m_current_series < LeagueType.DIRT);

            ICareerProgress career_progress = get_career_progress();
            m_available_contracts = career_progress.GetTeamContracts(m_current_series);

            List<ITeamDisplay> team_displays = new List<ITeamDisplay>();
            foreach (TeamContractDisplay tcd in m_available_contracts)
            {
                team_displays.Add(tcd.team);
            }
            m_screen.DoImmediateAction("SetContractSlots", team_displays);

            // The car appearance is always the career id; this screen offers no choice of
            // appearance.
            m_selected_car_appearance = CarAppearanceId.CAREER_ID;

            // Fills in the team panel for the initial selection before any input arrives.
            update_team();
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while(!should_exit)
            {
                if(m_input_state.ACCEPT_BTN)
                {
                    m_selected_team_join_params = m_screen.GetValue<TeamJoinParams>("GetSelectedPayload");
                    // available_team_display_idx is the position the screen assigned when building
                    // slots from this same list, so it indexes the matching contract.
                    m_selected_contract = m_available_contracts[m_selected_team_join_params.available_team_display_idx];
                    set_moving_forward_return_value(HandlerAction.HA_ACCEPT);
                    should_exit = true;
                }
                else if(m_input_state.CANCEL_BTN)
                {
                    // The back result leaves selection at its default, NONE, and leaves the team
                    // fields unset.
                    SetReturnValue(new Career_ContractCommitmentReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                }
                else if(m_input_state.LEFT)
                {
                    m_screen.DoImmediateAction("SelectLeft");
                    // Refreshes after the selection move so the panel reflects the newly selected
                    // slot.
                    update_team();
                }
                else if(m_input_state.RIGHT)
                {
                    m_screen.DoImmediateAction("SelectRight");
                    update_team();
                }

                yield return null;
            }
        }

        public override Career_ContractCommitmentReturn GetExitValue()
        {
            return new Career_ContractCommitmentReturn(HandlerAction.HA_EXIT);
        }

        // Helper Funcs
        private ICareerProgress get_career_progress()
        {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }

        private void set_moving_forward_return_value(HandlerAction action_to_exit)
        {
            SetReturnValue(get_moving_forward_return_value(action_to_exit));
        }
        /// <summary>
        /// Packs the current selection into the return value. It requires accept to have set
        /// m_selected_contract first.
        /// </summary>
        private Career_ContractCommitmentReturn get_moving_forward_return_value(HandlerAction action_to_exit)
        {
            return new Career_ContractCommitmentReturn(action_to_exit)
            {
                selection = Career_ContractCommitmentReturn.ReturnValue.FORWARD,
                selectedTeam = m_selected_contract.team,
                selectedTeamJoinParams = m_selected_team_join_params,
                selectedCarAppearance = m_selected_car_appearance
            };
        }


        /// <summary>
        /// Asks the screen for the selected team, tells it to display that team, then builds the
        /// teammate row. It collects the player's current relation with each member, in member
        /// order, and pads or trims the result to four tiles.
        /// </summary>
        private void update_team()
        {
            TeamJoinParams tjp = m_screen.GetValue<TeamJoinParams>("GetSelectedPayload");
            TeamId selected_team_id = tjp.team_to_join;
            m_screen.DoImmediateAction("SetTeamDisplay", selected_team_id);

            ICareerProgress cp = get_career_progress();
            TeamDisplay td = cp.GetTeamById(selected_team_id);
            List<RelationDisplay> team_member_relationship_displays = new List<RelationDisplay>();
            for (int i = 0; i < td.members.Count; i++)
            {
                team_member_relationship_displays.Add(cp.GetCurrentRelation(td.members[i].id));
            }

            List<RelationshipTileDataElement> data = create_relationship_data_list(team_member_relationship_displays, MAX_TEAM_MEMBERS);
            m_screen.DoImmediateAction("SetTeamMembers", data);
        }

        private RelationshipTileDataElement create_relationship_data_element(RelationDisplay rd)
        {
            // The teammate is looked up across all leagues by persona id, to get the last name
            // shown on the tile.
            IPersona team_mate = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(rd.personaId);
            RelationshipTileDataElement rtde = new RelationshipTileDataElement(team_mate.lastName, rd.headShot, rd.carNumberImg, rd.score);
            rtde.SetPayload(rd.personaId);
            return rtde;
        }

        private RelationshipTileDataElement create_blank_data_element()
        {
            return new RelationshipTileDataElement(string.Empty, null, null, 0, false, false, false);
        }

        /// <summary>
        /// Real tiles come first, then blanks fill up to visible_list_size. For example, 2
        /// relations with a size of 4 give 2 real and 2 blank tiles. With 6 relations, only the
        /// first 4 are kept.
        /// </summary>
        private List<RelationshipTileDataElement> create_relationship_data_list(List<RelationDisplay> display_list, int visible_list_size)
        {
            List<RelationshipTileDataElement> data_list = new List<RelationshipTileDataElement>();
            int i = 0;
            for (; i < display_list.Count && i < visible_list_size; i++)
            {
                data_list.Add(create_relationship_data_element(display_list[i]));
            }

            for (; i < visible_list_size; i++)
            {
                data_list.Add(create_blank_data_element());
            }

            return data_list;
        }
    }

}
