/*
 * Decides which teams in each league a player may join, draw at random or be invited to, by
 * reading per-league team lists from the bundle given to the constructor. Every query first
 * fetches one league's ITeamList through GetByLeague and then filters it by rank, exclusion list,
 * hot-seat flag or unlock requirements. The requirement checks (finish position, reputation,
 * rivals, friend score) are small private predicates that feed both the list builders and the
 * public Meets* and CalcIsTeamAvailable wrappers, so callers and internal filters apply the same
 * rules.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.Game
{
public class TeamManager
{
    /// <summary>
    /// Set once in the constructor and only read afterwards; each lookup pulls a single league's
    /// list from it.
    /// </summary>
    private DORNEMEX.GameState.LeagueBundle<ITeamList> m_teams;

    //-----------------------//
    // PUBLIC                //
    //-----------------------//
    public TeamManager(DORNEMEX.GameState.LeagueBundle<ITeamList> league_teams)
    {
        m_teams = league_teams;
    }

    //---
    // Find Matching Teams
    private List<ITeamInfo> find_teams_by_rank_excluding_teams(ITeamList team_list, int rank, List<TeamId> exclude_team_ids)
    {
        // A new list is built on every call, so callers may modify the result without touching the
        // team data.
        List<ITeamInfo> filtered_list = new List<ITeamInfo>();
        for (int i = 0; i < team_list.Count; ++i)
        {
            // A team matches only when all three hold: its ranking equals rank, its id is not in
            // exclude_team_ids, and useForHotSeat is set, so teams with that flag off never come
            // back from any rank search.
            if( team_list[i].ranking == rank
                && (exclude_team_ids.Contains(team_list[i].id) == false)
                && team_list[i].useForHotSeat)
            {
                filtered_list.Add(team_list[i]);
            }
        }
        return filtered_list;
    }

    private ITeamInfo find_team_by_id_and_league(TeamId team_id, LeagueType league)
    {
        ITeamList team_list = m_teams.GetByLeague(league);
        return team_list.GetById(team_id);
    }

    //---
    // Availability Check
    /// <summary>
    ///        /* Let's keep this logic in the TeamManger */
    /// </summary>
    /// 
    private bool is_pos_req_met(int pos, int pos_req)
    {
        // Met when the position is at or below the team's unlock value, e.g. pos 3 with
        // unlockFinishPos 5 passes and pos 6 fails.
        return pos <= pos_req;
    }
    private bool is_rep_req_met(int rep, int rep_req)
    {
        // A reputation requirement of zero imposes no condition and stays true.
        bool rep_req_met = true;
        if (rep_req > 0)
        {
            // A positive requirement is a floor: rep_req 2 passes for rep 2 or higher.
            rep_req_met = ( rep >= rep_req );
        }
        else if (rep_req < 0)
        {
            // A negative requirement is a ceiling: rep_req -2 passes for rep -2, -3 and lower, and
            // fails for rep 0.
            rep_req_met = ( rep <= rep_req );
        }
        return rep_req_met;
    }
    private bool is_no_rival_req_met(bool has_rivals, bool no_rival_req)
    {
        // Fails only in the one case where the team has a rival and also demands no rivals; either
        // condition alone still passes.
        return ( ! has_rivals || ! no_rival_req );
    }
    private bool is_friend_invite_req_met(int friend_score, int friend_invite_req)
    {
        // Friend score must reach the team's inviteFriendReq; equal counts as met.
        return friend_score >= friend_invite_req;
    }

    private bool calc_is_team_available(ITeamInfo team_info, int pos, int rep, 
                                        bool has_rival_on_team, bool is_current_team, bool is_special_invite_team)
    {
        bool met_pos_req = is_pos_req_met(pos, team_info.unlockFinishPos);
        bool met_rep_req = is_rep_req_met(rep, team_info.reputationReq);
        bool met_no_rivals_on_team_req = is_no_rival_req_met(has_rival_on_team, team_info.noRivalsOnTeamReq);

        // Availability depends on the three requirement flags plus the current-team and
        // special-invite status passed in.
        return is_team_available(met_pos_req, met_rep_req, met_no_rivals_on_team_req, is_current_team, is_special_invite_team);
    }
    private bool is_team_available(bool pos_req_met, bool rep_req_met, bool rival_req_met, bool is_current_team, bool is_special_invite_team)
    {
        bool non_special_conditions_met = pos_req_met && rep_req_met && rival_req_met;
        // A special-invite team is never available through this route, whatever else holds.
        // Otherwise the current team is always available, and any other team needs all three
        // requirements met.
        return ( ! is_special_invite_team && (is_current_team || non_special_conditions_met) );
    }
    private bool is_team_available(DORNEMEX.GameState.TeamStatusDisplay team_status)
    {
        // Lets FindAvailableTeams judge a status record it has just filled, using the same rule as
        // calc_is_team_available.
        return is_team_available(team_status.metPosReq, team_status.metRepReq, team_status.metNoRivalsReq, team_status.isCurrentTeam, team_status.isSpecialInviteTeam);
    }

    private bool special_invite_req_met(int rep, int friend_score, bool has_rivals_on_team, ITeamInfo team)
    {
        bool met_rep_req = is_rep_req_met(rep, team.reputationReq);
        bool met_no_rivals_on_team_req = is_no_rival_req_met(has_rivals_on_team, team.noRivalsOnTeamReq);
        bool met_friend_score_req = is_friend_invite_req_met(friend_score, team.inviteFriendReq);
        // Special invites ignore finish position and instead require the friend score, alongside
        // the reputation and no-rival checks.
        return met_rep_req && met_no_rivals_on_team_req && met_friend_score_req;
    }

    private void validate_teams(ITeamList team_list, LeagueType league)
    {
        DORNEMEX.GameState.CareerState.CareerGameDataProvider provider = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider() as DORNEMEX.GameState.CareerState.CareerGameDataProvider;
        for (int i = 0; i < team_list.Count; ++i)
        {
            foreach (Persona team_member in team_list[i].members)
            {
                for (int j = i+1; j < team_list.Count; ++j)
                {
                }
            }
        }
    }

    //---
    // FINDERS
    /// <summary>
    /// Find team by id. Searches each league in turn until the team is found.
    /// </summary>
    public ITeamInfo FindTeamById(TeamId team_id)
    {
        // Leagues are tried in a fixed order and the first hit wins; if a TeamId appears in more
        // than one league, the earlier league's team is returned. Null results when no league
        // contains the id.
        ITeamInfo team_info = find_team_by_id_and_league(team_id, LeagueType.CUP);
        if (team_info == null)
        {
            team_info = find_team_by_id_and_league(team_id, LeagueType.XFINITY);
        }
        if (team_info == null)
        {
            team_info = find_team_by_id_and_league(team_id, LeagueType.TRUCK);
        }
        if (team_info == null)
        {
            team_info = find_team_by_id_and_league(team_id, LeagueType.DIRT);
        }

        return team_info;
    }

    /// <summary>
    /// Find by Id And League
    /// </summary>
    /// <param name="team_id">id of the team</param>
    /// <param name="league">league the team races in</param>
    /// <returns>team info referenced by id and league</returns>
    public ITeamInfo FindTeamByIdAndLeague(TeamId team_id, LeagueType league)
    {
        ITeamList team_list = m_teams.GetByLeague(league);
        return team_list.GetById(team_id);
    }

    //---
    // Find First Matching Team
    //
    /// <summary>
    /// Find a random team when there might be multiple of them.
    /// </summary>
    /// <param name="rank">Team numeric ranking</param>
    /// <param name="exclude_team_ids">Team ids to exclude from selecting</param>
    /// <param name="league">Types of team that we're looking for</param>
    public ITeamInfo FindRandomTeamByRankExcludingTeams(int rank, List<TeamId> exclude_team_ids, LeagueType league)
    {
        // The returned team also has useForHotSeat set, because the shared filter requires it.
        ITeamList team_list = m_teams.GetByLeague(league);

        List<ITeamInfo> teams_found = find_teams_by_rank_excluding_teams(team_list, rank, exclude_team_ids);

        // if no teams are found, a null is returned
        if (teams_found.Count == 0)
        {
            return null;
        }

        // use Random.Range to select a team ranging from 0 and count 
        int random_team_index = UnityEngine.Random.Range(0, teams_found.Count);

        // Random.Range with int bounds excludes the upper bound, so with 3 matches the index is 0,
        // 1 or 2.
        return teams_found[random_team_index];
    }

    public int CountTeamsByRankExcludingTeams(int rank, List<TeamId> exclude_team_ids, LeagueType league)
    {
        ITeamList team_list = m_teams.GetByLeague(league);
        List<ITeamInfo> teams_found = find_teams_by_rank_excluding_teams(team_list, rank, exclude_team_ids);
        return teams_found.Count;
    }

    public List<ITeamInfo> FindTeamsByRank(int rank, LeagueType league)
    {
        ITeamList team_list = m_teams.GetByLeague(league);
        // An empty exclusion list means only rank and the hot-seat flag filter the teams.
        return find_teams_by_rank_excluding_teams(team_list, rank, new List<TeamId>());
    }

    //---
    // SELECTION 
    //
    public List<DORNEMEX.GameState.TeamStatusDisplay> FindAvailableTeams(int position, int rep, List<PersonaId> rivals, 
                                                                    TeamId current_team, LeagueType league, 
                                                                    List<TeamId> exclude_teams, SponsorManager sponsor_manager)
    {
        ITeamList team_list = m_teams.GetByLeague(league);
        List<DORNEMEX.GameState.TeamStatusDisplay> team_status_list = new List<DORNEMEX.GameState.TeamStatusDisplay>();
        for (int i = 0; i < team_list.Count; ++i)
        {
            ITeamInfo team_info = team_list[i];
            // Excluded teams are skipped before any sponsor lookup or rival scan is done for them.
            if (exclude_teams.Contains(team_info.id))
            {
                continue;
            }

            DORNEMEX.GameState.TeamStatusDisplay team_status = new DORNEMEX.GameState.TeamStatusDisplay();
            team_status.team = new DORNEMEX.GameState.TeamDisplay(team_info, sponsor_manager.GetSponsorByTeam(team_info));
            team_status.isCurrentTeam = ( team_info.id == current_team );
            team_status.metPosReq = is_pos_req_met(position, team_info.unlockFinishPos);
            team_status.metRepReq = is_rep_req_met(rep, team_info.reputationReq);
            bool has_rival_on_team = false;
            // Scans members in order and stops at the first whose id is in rivals; rivals.Contains
            // is linear, so the cost grows with members times rivals.
            for (int j = 0; j < team_info.members.Count; ++j)
            {
                if (rivals.Contains(team_info.members[j].id))
                {
                    has_rival_on_team = true;
                    break;
                }
            }
            team_status.metNoRivalsReq = is_no_rival_req_met(has_rival_on_team, team_info.noRivalsOnTeamReq);

            // Only teams that pass are returned; teams failing a requirement are dropped rather
            // than returned with false flags.
            if (is_team_available(team_status))
            {
                team_status_list.Add(team_status);
            }
        }
        return team_status_list;
    }


    public List<DORNEMEX.GameState.TeamDisplay> FindSpecialInviteTeams(LeagueType league, RelationManager relation_manager, List<TeamId> excluded_teams, SponsorManager sponsor_manager)
    {
        List<DORNEMEX.GameState.TeamDisplay> team_display_list = new List<DORNEMEX.GameState.TeamDisplay>();
        ITeamList team_list = m_teams.GetByLeague(league);
        // Reputation does not depend on the team, so it is computed once before the loop, while
        // friend score and rivals are computed per team from its members.
        int rep_score = relation_manager.CalcReputation();
        for (int i = 0; i < team_list.Count; ++i )
        {
            ITeamInfo team_info = team_list[i];

            if (excluded_teams.Contains(team_info.id))
            {
                continue;
            }
            int friend_score = relation_manager.CalcFriendScore(team_info.members);
            bool has_rival_on_team = relation_manager.HasRivalsInList(team_info.members);
            if (special_invite_req_met(rep_score, friend_score, has_rival_on_team, team_info) )
            {
                // Each accepted team is wrapped with its sponsor from sponsor_manager, as
                // FindAvailableTeams does.
                team_display_list.Add(new DORNEMEX.GameState.TeamDisplay(team_info, sponsor_manager.GetSponsorByTeam(team_info)));
            }
        }
        return team_display_list;
    }

    //---
    // ABILITY TESTS Wrapers
    public bool CalcIsTeamAvailable(ITeamInfo team_info, int pos, int rep, bool has_rival_on_team, bool is_current_team, bool is_special_invite_team)
    {
        return calc_is_team_available(team_info, pos, rep, has_rival_on_team, is_current_team, is_special_invite_team);
    }
    public bool MeetsPosReq(int pos, ITeamInfo team_info)
    {
        return is_pos_req_met(pos, team_info.unlockFinishPos);
    }
    public bool MeetsRepReq(int rep, ITeamInfo team_info)
    {
        return is_rep_req_met(rep, team_info.reputationReq);
    }
    public bool MeetsNoRivalsReq(bool has_rivals_on_team, ITeamInfo team_info)
    {
        return is_no_rival_req_met(has_rivals_on_team, team_info.noRivalsOnTeamReq);
    }
    public bool MeetsInviteFriendReq(int friend_score, ITeamInfo team_info)
    {
        return is_friend_invite_req_met(friend_score, team_info.inviteFriendReq);
    }

    /*
     *   MISC
     */
    public ITeamList GetAllTeamsByLeague(LeagueType league)
    {
        return m_teams.GetByLeague(league);
    }

    public int GetRankByPersonaAndLeague(PersonaId persona_id, LeagueType league)
    {
        ITeamList team_list = m_teams.GetByLeague(league);
        for(int i = 0; i < team_list.Count; ++i)
        {
            // The first team in list order that contains the persona supplies the rank.
            if (team_list[i].members.FindIndex(p => p.id == persona_id) >= 0)
            {
                return team_list[i].ranking;
            }
        }
        // When no team in this league lists the persona, the fixed value 3 is returned instead of
        // an error.
        return 3;
    }
} //end class TeamManager
} //end namespace DORNEMEX.Game
