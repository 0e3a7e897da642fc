/*
 * Drives the future-plans career screen: it lists every team of the current series, shows the
 * selected team's members and signing requirements, and lets the player sign into an empty
 * contract slot. Data comes from the career progress and league manager and is pushed to the
 * screen as TeamInfo, RelationshipTileDataElement, ContractInfo and NewTeamCost lists through
 * named actions. get_signed_teams fills both m_team_list and the signed set, update_team and
 * fill_requirement_display read them and set m_can_sign, and refresh_slot_display counts empty
 * slots. mach_update polls input each frame and runs the confirmation, sponsor and team-interest
 * screens as nested coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.Career_ContractConfirmation;
using DORNEMEX.UI.Screens.Career_SponsorInterest;
using DORNEMEX.UI.Screens.Popups.TutorialScreens;
using DORNEMEX.UI.Screens.Career_TeamInterest;
using DORNEMEX.Utility;
using DORNEMEX.Utility.MemCard;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Career_FuturePlans
{
  public class Career_FuturePlansHandler : AMachScreenHandler<Career_FuturePlansReturn>
  {
    public Career_FuturePlansHandler() : base(typeof(Career_FuturePlans).ToString(), HandlerAction.HA_PRESENT) { }
    protected override bool m_uses_screen_history_system { get { return false; } }

    /// <summary>
    /// Number of null entries in the current series' team picks, recounted by refresh_slot_display;
    /// it is passed to the confirmation popup and must be above zero for the sign button to show.
    /// </summary>
    private int m_empty_contract_slot_count;
    /// <summary>
    /// Gates the accept button. Only fill_requirement_display sets it, and update_team skips that
    /// method for a hot-seat team, so the value keeps its previous state while such a team is
    /// selected.
    /// </summary>
    private bool m_can_sign;
    /// <summary>
    /// True only while the sponsor or team-interest screen is running; subscreen_popup_is_up
    /// reports it.
    /// </summary>
    private bool m_popup_is_up;

    /// <summary>
    /// Statuses of all teams in the displayed series, replaced as a side effect of get_signed_teams
    /// and searched by id in update_team.
    /// </summary>
    private List<TeamStatusDisplay> m_team_list = new List<TeamStatusDisplay>();
    /// <summary>
    /// Teams treated as signed, including the appended special invite team, which may be null;
    /// team_is_signed skips null entries.
    /// </summary>
    private List<ITeamDisplay> m_signed_teams = new List<ITeamDisplay>();

    protected override void mach_init()
    {
      refresh_display();
    }

    protected override IEnumerator mach_update()
    {
      // Show tutorial prompt if needed.
      ICareerProgress cp = get_career_progress();
      LeagueType current_league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
      // The tutorial is offered only outside the hot-seat league and only when the series has at
      // least one contract slot; NotifyTutorialShown runs after its screen has finished.
      if (cp.ShouldShowTutorial(TutorialType.TEAM_PICKS) && !is_hot_seat(current_league) && cp.GetTeamPicks(current_league).Count > 0)
      {
        BaseTutorialScreenHandler tutorial_handler = new BaseTutorialScreenHandler("FuturePlans", HandlerAction.HA_PRESENT);
        yield return MachUIWindowManager.DoScreen(tutorial_handler);
        cp.NotifyTutorialShown(TutorialType.TEAM_PICKS);
      }

      // Loop until we get a return value.
      bool m_should_exit = false;
      while(!m_should_exit)
      {
        // The else-if chain handles a single input per frame, and up or down takes priority over
        // accept, cancel and the alt buttons.
        if (m_input_state.UP)
        {
          m_screen.DoImmediateAction("SelectUp");
          update_team();
        }
        else if (m_input_state.DOWN)
        {
          m_screen.DoImmediateAction("SelectDown");
          update_team();
        }
        else if (m_input_state.ACCEPT_BTN && m_can_sign)
        {
          TeamId team_id = m_screen.GetValue<TeamId>("GetSelectedPayload");
          TeamDisplay team = cp.GetTeamById(team_id);
          Career_ContractConfirmationHandler handler = new Career_ContractConfirmationHandler(HandlerAction.HA_ACCEPT, team, m_empty_contract_slot_count);
          yield return MachUIWindowManager.DoScreen(handler);
          if (handler.GetReturnValue().accept)
          {
            int contract_count = cp.GetTeamPicks(team.league).Count;
            // The slot index is the number of filled slots: with 3 slots and 1 empty, 3 - 1 = 2,
            // so the pick is written at index 2.
            cp.SetTeamPick(team.league, team_id, contract_count - m_empty_contract_slot_count);
            yield return m_screen.DoAction("SignedWithTeam");
            m_can_sign = false;
            // Signed teams must be reloaded before update_team so the new team reads as signed and
            // its sign button is hidden; refresh_slot_display then recounts the empty slots.
            m_signed_teams = get_signed_teams(team.league);
            update_team();
            refresh_slot_display();
            // Save.
            yield return MemCardSystem.Save();
          }
        }
        else if (m_input_state.CANCEL_BTN)
        {
          this.SetReturnValue(new Career_FuturePlansReturn(HandlerAction.HA_BACK));
          m_should_exit = true;
        }
        else if (m_input_state.ALT1_BTN)
        {
          // The flag brackets the nested screen, so subscreen_popup_is_up reports true for the
          // whole time it runs.
          m_popup_is_up = true;
          Career_SponsorInterestHandler handler = new Career_SponsorInterestHandler();
          yield return MachUIWindowManager.DoScreen(handler);
          m_popup_is_up = false;
        }
        else if (m_input_state.ALT2_BTN)
        {
          m_popup_is_up = true;
          TeamId team_id = m_screen.GetValue<TeamId>("GetSelectedPayload");
          Career_TeamInterestHandler handler = new Career_TeamInterestHandler(team_id);
          yield return MachUIWindowManager.DoScreen(handler);
          m_popup_is_up = false;
        }

        // Wait until the next frame.
        yield return null;
      }
    }

    public override Career_FuturePlansReturn GetExitValue()
    {
      // An external exit yields HA_EXIT, unlike the HA_BACK set on cancel.
      return new Career_FuturePlansReturn(HandlerAction.HA_EXIT);
    }

    protected override string get_tab_name()
      {
        return "Future Plans";
      }

    protected override void child_screen_activated()
    {
      // Everything is rebuilt when this screen becomes active again, so state changed while
      // another screen was up is shown.
      refresh_display();
    }

    protected override bool subscreen_popup_is_up()
    {
      return m_popup_is_up;
    }

    private void refresh_display()
    {
      var current_league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
      var next_series = CareerProgressUtil.GetNextValidSeries(current_league);
      m_screen.DoImmediateAction<Sprite>("SetSeriesLogo", InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().logo);

      // Order matters: get_signed_teams must run first because it fills m_team_list, which the
      // TeamInfo loop and update_team read. InitTeams must come before update_team, which reads
      // the selected payload from the list.
      m_signed_teams = get_signed_teams(current_league);
      List<TeamInfo> team_info = new List<TeamInfo>();
      for (int i = 0; i < m_team_list.Count; ++i)
        team_info.Add(new TeamInfo(m_team_list[i].team.id, m_team_list[i].team.teamName, team_is_signed(m_team_list[i].team.id)));
      team_info.Sort(sort_by_name);
      m_screen.DoImmediateAction<List<TeamInfo>>("InitTeams", team_info);
      update_team();
      refresh_slot_display();

      // Refresh team cost display.
      List<NewTeamCost> team_cost_list = new List<NewTeamCost>();
      ICareerPlayerState career_player = get_career_player_state();
      // One cost entry is built for each of the first four LeagueType values, 0 through 3. Only
      // the current series and the next valid series are flagged to show, and a league counts as
      // owned when a joined team exists for it and is player-owned.
      for (int i = 0; i < 4; ++i)
      {
        LeagueType league = (LeagueType)i;
        bool already_has_team = false;
        if (career_player.GetJoinedTeamByLeague(league) != null)
          already_has_team = career_player.GetJoinedTeamByLeague(league).isPlayerOwned;
        bool should_show = league == current_league || league == next_series;
        team_cost_list.Add(new NewTeamCost(league, CareerProgressUtil.CalculateNewTeamCost(league), already_has_team, should_show));
      }
      m_screen.DoImmediateAction<List<NewTeamCost>>("SetTeamCost", team_cost_list);
    }

    private List<ITeamDisplay> get_signed_teams(LeagueType series)
    {
      List<ITeamDisplay> signed_teams = new List<ITeamDisplay>();
      ICareerProgress career_progress = get_career_progress();
      // In the hot-seat league every available team counts as signed; otherwise the signed set is
      // the contract picks, whose null entries mark empty slots.
      bool should_design = is_hot_seat(series);
      if (should_design)
      {
        m_team_list = career_progress.GetAllTeamStatuses(series);
        List<TeamStatusDisplay> teams = career_progress.GetAvailableTeams(series);
        signed_teams = new List<ITeamDisplay>();
        for (int i = 0; i < teams.Count; ++i)
          signed_teams.Add(teams[i].team);
      }
      else
      {
        // Show normal UI.
        m_team_list = career_progress.GetAllTeamStatuses(series);
        signed_teams = career_progress.GetTeamPicks(series);
      }
      // The special invite team is appended in both cases, even when it is null.
      signed_teams.Add(career_progress.GetSpecialInviteTeam(series));
      return signed_teams;
    }

    private bool team_is_signed(TeamId teamId)
    {
      for (int i = 0; i < m_signed_teams.Count; ++i)
      {
        if (m_signed_teams[i] == null)
          continue;
        if (m_signed_teams[i].id == teamId)
          return true;
      }
      return false;
    }

    private void update_team()
    {
      var team_id = m_screen.GetValue<TeamId>("GetSelectedPayload");
      m_screen.DoImmediateAction<TeamId>("SetTeamDisplay", team_id);
      var career_progress = get_career_progress();
      TeamStatusDisplay team_status = m_team_list.Find(x => x.team.id == team_id);

      // Set person relationships.
      List<RelationDisplay> relationship_list = new List<RelationDisplay>();
      for (int i = 0; i < team_status.team.members.Count; ++i)
        relationship_list.Add(career_progress.GetCurrentRelation(team_status.team.members[i].id));
      var data_person_list = create_relationship_data_list(relationship_list, 4);
      m_screen.DoImmediateAction<List<RelationshipTileDataElement>>("SetTeamMembers", data_person_list);
      // Contract status and requirement rows are hidden for the hot-seat league.
      m_screen.DoImmediateAction<bool>("ShowContractStatus", !is_hot_seat(team_status.team.league));

      // Set team signing info.
      if (!is_hot_seat(team_status.team.league))
        fill_requirement_display(team_status);
    }

    private RelationshipTileDataElement create_relationship_data_element(RelationDisplay rd)
    {
      // The persona is looked up across all leagues by id to get the tile's last name.
      IPersona persona = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(rd.personaId);
      RelationshipTileDataElement data = new RelationshipTileDataElement(persona.lastName, rd.headShot, rd.carNumberImg, rd.score);
      data.SetPayload(rd.personaId);
      return data;
    }

    private RelationshipTileDataElement create_blank_data_element()
    {
      return new RelationshipTileDataElement(string.Empty, null, null, 0, false, false, false);
    }

    /// <summary>
    /// Always returns exactly visible_list_size tiles: 2 members with size 4 give 2 real tiles and
    /// 2 blanks, and 6 members show only the first 4.
    /// </summary>
    private List<RelationshipTileDataElement> create_relationship_data_list(List<RelationDisplay> display_list, int visible_list_size)
    {
      var data_list = new List<RelationshipTileDataElement>();
      int i = 0;
      for (; i < display_list.Count && i < visible_list_size; ++i)
        data_list.Add(create_relationship_data_element(display_list[i]));
      // The shared index i carries over from the first loop, so blanks fill only the remaining
      // positions.
      for (; i < visible_list_size; ++i)
        data_list.Add(create_blank_data_element());
      return data_list;
    }

    private void fill_requirement_display(TeamStatusDisplay teamStatus)
    {
      // A signed team cannot be signed again, so m_can_sign starts false for it.
      m_can_sign = !team_is_signed(teamStatus.team.id);
      if (team_is_signed(teamStatus.team.id))
      {
        // team is signed - fill in
        m_screen.DoImmediateAction<ContractRequirementInfo>("SetRequirementDisplay", new ContractRequirementInfo(true, new List<Requirement>()));
      }
      else
      {
        // team is not signed - fill in requirement info
        List<Requirement> data = new List<Requirement>();
        // Every unsigned branch produces exactly three requirement rows, padded with met rows of
        // empty text where no requirement applies.
        if (teamStatus.isCurrentTeam)
        {
          // current team gets no requirement listings
          data.Add(new Requirement(true, "Current team"));
          data.Add(new Requirement(true, string.Empty));
          data.Add(new Requirement(true, string.Empty));
          m_can_sign = true;
        }
        else
        {
          // add reputation requirement
          string rep_requirement = "Reputation inconsequential";
          // A reputationReq of 0 means no reputation requirement.
          if (teamStatus.team.reputationReq != 0)
            rep_requirement = "Reputation of " + teamStatus.team.reputationReq + " or better";
          // The position row below adds one to the zero-based unlockFinishPosition, so a value of
          // 2 is shown as the ordinal of 3.
          data.Add(new Requirement(teamStatus.metRepReq, rep_requirement));

          // add position requirement
          data.Add(new Requirement(teamStatus.metPosReq, (teamStatus.team.unlockFinishPosition + 1).MakeOrdinalString() + " place or higher in Playoff Standings"));
          if (teamStatus.team.noRivalsOnTeamReq)
            data.Add(new Requirement(teamStatus.metNoRivalsReq, "No Rivals on this team"));
          else
            data.Add(new Requirement(true, string.Empty));

          // Signing needs all three met flags, metNoRivalsReq included, even when the rivals row
          // is a blank placeholder.
          m_can_sign = teamStatus.metRepReq && teamStatus.metPosReq && teamStatus.metNoRivalsReq;
        }

        m_screen.DoImmediateAction<ContractRequirementInfo>("SetRequirementDisplay", new ContractRequirementInfo(false, data));
      }

      // only show sign button if we can sign AND have an open slot
      m_can_sign = m_can_sign && m_empty_contract_slot_count > 0;

      m_screen.DoImmediateAction<bool>("ShowSignButton", m_can_sign);
    }

    private void refresh_slot_display()
    {
      ICareerProgress career_progress = get_career_progress();
      // The current league passes through ValidateSeries before its picks are read.
      LeagueType series = CareerProgressUtil.ValidateSeries(InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType);
      List<ContractInfo> info = new List<ContractInfo>();
      List<ITeamDisplay> contract_slots = career_progress.GetTeamPicks(series);
      // Each null pick counts as an empty slot, so picks [A, null, null] give a count of 2. The
      // special invite is added as an extra special slot only when present and is never counted.
      m_empty_contract_slot_count = 0;
      for (int i = 0; i < contract_slots.Count; ++i)
      {
        info.Add(new ContractInfo(contract_slots[i]));
        m_empty_contract_slot_count += contract_slots[i] == null ? 1 : 0;
      }
      if (career_progress.GetSpecialInviteTeam(series) != null)
        info.Add(new ContractInfo(career_progress.GetSpecialInviteTeam(series), true));

      m_screen.DoImmediateAction<List<ContractInfo>>("SetContractSlots", info);
    }

    private bool is_hot_seat(LeagueType series)
    {
      ICareerPlayerState career_state = get_career_player_state();
      // True only when the player is in a hot-seat league and series is that same league.
      return (career_state.PlayerIsInHotSeatLeague() && series == career_state.GetHotSeatLeague());
    }

    private ICareerProgress get_career_progress()
    {
      var career_progress = GameState.GSProxy.gameState.GetCareerProgress();
      return career_progress;
    }

    private ICareerPlayerState get_career_player_state()
    {
      var career_player = get_career_progress().GetCareerPlayerState();
      return career_player;
    }

    private int sort_by_name(TeamInfo a, TeamInfo b)
    {
      // Sorts ascending by string.CompareTo, which compares with the current culture.
      return a.teamName.CompareTo(b.teamName);
    }
  }
}
