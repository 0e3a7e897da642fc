/*
 * Runs a career screen where the player browses teams and sees each team's ratings, its contract
 * requirements, current contract offers and the cost of joining other series. All input arrives as
 * named messages registered in mach_init. Most handlers run at once and copy payload data into
 * serialized UI widgets. SignedWithTeam runs as a coroutine, and GetSelectedPayload answers a
 * request with the TeamId of the highlighted entry. InitTeams builds the team buttons and
 * initializes the vertical menu controller that the selection, signing and payload handlers then
 * act on, and the small internal classes are the payload shapes the messages carry.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using System;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.Utility;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using DORNEMEX.UI.ElementControllers.MachElementControllers;

namespace DORNEMEX.UI.Screens.Career_FuturePlans
{
    /// <summary>
    /// Payload for one team row: teamId becomes the menu entry's payload and hasContractWith its
    /// boolean flag.
    /// </summary>
    internal class TeamInfo
    {
        public TeamInfo(TeamId team_id, string name, bool has_contract)
        {
            teamId = team_id;
            teamName = name;
            hasContractWith = has_contract;
        }

        public TeamId teamId;
        public string teamName;
        public bool hasContractWith;
    }

    /// <summary>
    /// One contract condition; a null or empty description hides its row in set_requirements.
    /// </summary>
    internal class Requirement
    {
        public Requirement(bool _achieved, string _description)
        {
            achieved = _achieved;
            description = _description;
        }

        public bool achieved;
        public string description;
    }

    /// <summary>
    /// When alreadySigned is true, set_requirements never reads requirements.
    /// </summary>
    internal class ContractRequirementInfo
    {
        public ContractRequirementInfo(bool already_signed, List<Requirement> list_of_requirements)
        {
            alreadySigned = already_signed;
            requirements = list_of_requirements;
        }

        public bool alreadySigned;
        public List<Requirement> requirements;
    }

    /// <summary>
    /// teamDisplay may be null, in which case set_contract_slots shows an empty team name.
    /// </summary>
    internal class ContractInfo
    {
        public ContractInfo(ITeamDisplay team_display, bool is_special = false)
        {
            teamDisplay = team_display;
            isSpecialOffer = is_special;
        }

        public ITeamDisplay teamDisplay;
        public bool isSpecialOffer;
    }

    /// <summary>
    /// Cost row for one series; visible decides whether its display object is active, and it
    /// defaults to hidden.
    /// </summary>
    internal class NewTeamCost
    {
        public NewTeamCost(LeagueType _series, int _cost, bool already_owns, bool is_visible = false)
        {
            series = _series;
            cost = _cost;
            alreadyOwns = already_owns;
            visible = is_visible;
        }
        public LeagueType series;
        public int cost;
        public bool alreadyOwns;
        public bool visible;
    }

    public class Career_FuturePlans : AMachScreen
    {
        [SerializeField]
        private Image m_series_logo;
        [SerializeField]
        private TeamVerticalMenuController m_team_controller;
        [SerializeField]
        private Transform m_button_attach_point;
        [SerializeField]
        private TeamVerticalButton m_team_button;
        [SerializeField]
        private Image m_team_logo;
        [SerializeField]
        private StarDisplay m_stars;
        [SerializeField]
        private RelationshipTile[] m_team_members;
        [SerializeField]
        private TextMeshProUGUI m_race_payout;
        [SerializeField]
        private GameObject m_car_make_display;
        [SerializeField]
        private Image m_car_model_logo;

        [SerializeField]
        private GameObject m_signed_status_display;
        [SerializeField]
        private TextMeshProUGUI m_contract_requirement_title;
        [SerializeField]
        private GameObject m_contract_signed_display;
        [SerializeField]
        private GameObject m_contract_requirements_display;
        [SerializeField]
        private RequirementDisplay[] m_contract_requirements;
        [SerializeField]
        private GameObject m_no_contract_display;
        [SerializeField]
        private ContractDisplay[] m_contract_slots;
        [SerializeField]
        private NewTeamCostDisplay[] m_team_cost_displays;
        [SerializeField]
        private CanvasGroup m_sign_button;

        /// <summary>
        /// Pool of button instances; init_teams only appends to it, so a later InitTeams reuses the
        /// buttons it already made.
        /// </summary>
        private List<TeamVerticalButton> m_visual_list;

        protected override void mach_init()
        {
            m_visual_list = new List<TeamVerticalButton>();

            m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetSeriesLogo", set_series_logo);
            m_msg_handler_registry.RegisterImmediateAction<List<TeamInfo>>("InitTeams", init_teams);
            m_msg_handler_registry.RegisterImmediateAction<TeamId>("SetTeamDisplay", set_team_display);
            m_msg_handler_registry.RegisterImmediateAction<List<RelationshipTileDataElement>>("SetTeamMembers", set_team_members);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowContractStatus", show_requirements);
            m_msg_handler_registry.RegisterImmediateAction<ContractRequirementInfo>("SetRequirementDisplay", set_requirements);
            m_msg_handler_registry.RegisterImmediateAction<List<ContractInfo>>("SetContractSlots", set_contract_slots);
            m_msg_handler_registry.RegisterImmediateAction<List<NewTeamCost>>("SetTeamCost", set_team_cost_display);
            m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);

            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowSignButton", show_sign_button);

            // Registered with RegisterAction rather than as an immediate action, which fits
            // signed_with_team being an IEnumerator that waits for an animation.
            m_msg_handler_registry.RegisterAction("SignedWithTeam", signed_with_team);
            // Registered as a request, so a sender gets back the TeamId that get_selected_payload
            // returns.
            m_msg_handler_registry.RegisterRequest<TeamId>("GetSelectedPayload", get_selected_payload);
        }

        private void select_up()
        {
            m_team_controller.SelectUp();
        }

        private void select_down()
        {
            m_team_controller.SelectDown();
        }

        private void show_sign_button(bool show) {
            // A false value dims the button to half opacity rather than hiding it.
            m_sign_button.alpha = show ? 1f : 0.5f;
        }

        private void set_series_logo(Sprite logo)
        {
            m_series_logo.sprite = logo;
        }

        private void init_teams(List<TeamInfo> team_list)
        {
            List<BasicTitleSubTitleBoolDataElement> data_list = new List<BasicTitleSubTitleBoolDataElement>();

            foreach(var team_display in team_list)
            {
                data_list.Add(make_team_data_element(team_display));
            }

            // Creates buttons only up to the controller's visible list size and only for indexes
            // not yet pooled. For example, with 12 teams and a visible size of 5, the pool grows
            // to 5 while all 12 data elements go to the controller.
            for (int i = 0; i < data_list.Count; i++)
            {
                if (i < m_team_controller.GetVisibleListSize() && m_visual_list.Count <= i)
                {
                    m_visual_list.Add(make_visual_element());
                }
            }

            // The first team starts selected, so an empty team_list makes data_list[0] throw an
            // ArgumentOutOfRangeException.
            string select_id = data_list[0].GetId();

            m_team_controller.Initialize(data_list, m_visual_list, select_id, m_anim_system);
        }

        private BasicTitleSubTitleBoolDataElement make_team_data_element(TeamInfo team_display)
        {
            var data_element = new BasicTitleSubTitleBoolDataElement(team_display.teamName, team_display.hasContractWith);
            data_element.SetPayload(team_display.teamId);

            return data_element;
        }

        private TeamVerticalButton make_visual_element()
        {
            // Parented under the attach point; then the world position is zeroed and the scale
            // reset to one.
            var visual = Instantiate<TeamVerticalButton>(m_team_button, m_button_attach_point);
            visual.transform.position = Vector3.zero;
            visual.transform.localScale = Vector3.one;

            return visual;
        }

        private void set_team_display(TeamId team_id)
        {
            // Looks the team up through the game state's career progress on every call, so nothing
            // about the team is cached here.
            ICareerProgress career_progress = get_career_progress();
            TeamDisplay selected_team = career_progress.GetTeamById(team_id);

            m_stars.SetStars(selected_team.ranking);
            m_team_logo.sprite = selected_team.teamLogo;
            m_race_payout.text = StringUtil.MakeCashString(selected_team.payout);

            // The car make display is hidden only for the DIRT league.
            m_car_make_display.SetActive(selected_team.league != LeagueType.DIRT);
            m_car_model_logo.sprite = selected_team.manufacturerLogo;
        }

        private IEnumerator signed_with_team()
        {
            // Waits for the controller's signed-mark animation before it touches the list data.
            yield return m_team_controller.PlaySignedMark();

            TeamId selected_item = m_team_controller.GetSelectedPayload<TeamId>();
            TeamDisplay team_display = get_career_progress().GetTeamById(selected_item);
            // Rebuilds the selected entry with the same name and payload but with the flag forced
            // to true, so the row now shows a contract with that team.
            BasicTitleSubTitleBoolDataElement menu_data_element = new BasicTitleSubTitleBoolDataElement(team_display.teamName, true);
            menu_data_element.SetPayload(selected_item);
            m_team_controller.UpdateDataElement(menu_data_element.GetId(), menu_data_element);
        }

        private void set_team_members(List<RelationshipTileDataElement> team_member_relationships)
        {
            // Fills tiles by index, so the list must hold at least m_team_members.Length entries,
            // and any extra entries are ignored. The cast reaches SetData through the
            // IMachListable interface.
            for (int i = 0; i < m_team_members.Length; ++i)
                ((DORNEMEX.UI.Elements.MachElements.IMachListable<DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable>)m_team_members[i]).SetData(team_member_relationships[i]);
        }

        private void set_team_cost_display(List<NewTeamCost> new_team_cost_list)
        {
            // Loops over the incoming list rather than the display array. More costs than displays
            // throws an IndexOutOfRangeException, while fewer leaves the remaining displays as
            // they were.
            for (int i = 0; i < new_team_cost_list.Count; ++i)
            {
                NewTeamCost new_team_cost = new_team_cost_list[i];
                // The series logo comes from the LeagueManager singleton's info for that league.
                m_team_cost_displays[i].SetDisplay(Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(new_team_cost.series).logo, new_team_cost.cost, new_team_cost.alreadyOwns);
                m_team_cost_displays[i].gameObject.SetActive(new_team_cost.visible);
            }
        }

        private TeamId get_selected_payload()
        {
            return m_team_controller.GetSelectedPayload<TeamId>();
        }

        private void show_requirements(bool show)
        {
            m_signed_status_display.SetActive(show);
        }

        private void set_requirements(ContractRequirementInfo contractRequirementInfo)
        {
            // Either the signed panel or the requirements panel is active, never both.
            m_contract_requirement_title.text = contractRequirementInfo.alreadySigned ? "Contract Arranged" : "Contract Requirements";

            m_contract_signed_display.SetActive(contractRequirementInfo.alreadySigned);
            m_contract_requirements_display.SetActive(!contractRequirementInfo.alreadySigned);

            // Requirement rows are written only when no contract is signed. Rows beyond the list's
            // count keep their earlier state, and a list longer than the row array throws.
            if (!contractRequirementInfo.alreadySigned)
            {
                for (int i = 0; i < contractRequirementInfo.requirements.Count; ++i)
                {
                    // A null or empty description hides the row, but its achieved state and text
                    // are still set.
                    m_contract_requirements[i].gameObject.SetActive(!string.IsNullOrEmpty(contractRequirementInfo.requirements[i].description));
                    m_contract_requirements[i].SetAchieved(contractRequirementInfo.requirements[i].achieved);
                    m_contract_requirements[i].SetDescriptionText(contractRequirementInfo.requirements[i].description);
                }
            }
        }

        private void set_contract_slots(List<ContractInfo> contractInfos)
        {
            // The no-contract display shows only for an empty list.
            m_no_contract_display.SetActive(contractInfos.Count <= 0);

            for(int i = 0; i < m_contract_slots.Length; ++i)
            {
                // Slots past the list's count are hidden, and infos beyond the slot count are
                // ignored. For example, 2 infos and 3 slots show slots 0 and 1 and hide slot 2.
                m_contract_slots[i].gameObject.SetActive(i < contractInfos.Count);
                if(i < contractInfos.Count)
                {
                    m_contract_slots[i].SetTeam(contractInfos[i].teamDisplay != null ? contractInfos[i].teamDisplay.teamName : string.Empty, contractInfos[i].isSpecialOffer);
                }
            }
        }

        private ICareerProgress get_career_progress()
        {
            // Fetched from the game state on every call rather than cached.
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            return career_progress;
        }

        private ICareerPlayerState get_career_player_state()
        {
            ICareerPlayerState player_state = get_career_progress().GetCareerPlayerState();
            return player_state;
        }
    }
}
