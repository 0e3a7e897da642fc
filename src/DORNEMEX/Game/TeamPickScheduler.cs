namespace DORNEMEX.Game
{
public class TeamPickScheduler
{
    private DORNEMEX.GameState.LeagueBundle<IEventList> m_team_pick_schedules;

    const int ALL_COUNT = 2;
    const int UNSAVORY_COUNT = 3;
    const int FRIENDLY_COUNT = 4;
    const int UPSTANDING_COUNT = 5;

    const int UNSAVORY_REP_REQ = -2;
    const int FRIENDLY_REP_REQ = 2;
    const int UPSTANDING_REP_REQ = 4;

    const int SPECIAL_INVITE_COUNT_REQ = 4;

    //-----------------------//
    // PUBLIC                //
    //-----------------------//
    public TeamPickScheduler(DORNEMEX.GameState.LeagueBundle<IEventList> team_pick_schedules)
    {
        m_team_pick_schedules = team_pick_schedules;
    }

    //---
    // CALC
    /// <summary>
    /// Should Add Team Pick Slot
    /// </summary>
    /// <param name="team_pick_slot_count">Current Team Pick Count</param>
    /// <param name="rep">Current Relationship Repitation Score</param>
    /// <returns></returns>
    private bool should_add_team_pick_slot_helper(int team_pick_slot_count, int rep)
    {
        // An offer to all teams can happen on any event
        if (team_pick_slot_count < ALL_COUNT)
        {
            return true;
        }
        // An offer to unsavory teams can happen when the player relationship 
        //  reputation is at least 'UNSAVORY_REP'
        if ( team_pick_slot_count < UNSAVORY_COUNT && rep >= UNSAVORY_REP_REQ)
        {
            return true;
        }
        // An offer to friendly teams can happen when the player relationship 
        //  reputation is at least 'FRIENDLY_REP' 
        if (team_pick_slot_count < FRIENDLY_COUNT && rep >= FRIENDLY_REP_REQ)
        {
            return true;
        }
        // An offer to upstanding teams can happen when the player relationship 
        //  reputation is at least 'UPSTANDING_REP'
        if( team_pick_slot_count < UPSTANDING_COUNT && rep >= UPSTANDING_REP_REQ)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Whether a special invite should be offered
    /// </summary>
    /// <param name="team_pick_slot_count">Current Team Pick Count</param>
    /// <param name="already_has_special_invite">Whether a special invite was already offered</param>
    /// <returns></returns>
    public bool ShouldTriggerSpecialInvite(int team_pick_slot_count, bool already_has_special_invite)
    {
        if ( already_has_special_invite )
        {
            return false;
        }
        // A special invite is offered only once, and only after the slot count has reached the
        // friendly tier count of 4.
        if( team_pick_slot_count >= FRIENDLY_COUNT )
        {
            return true;
        }
        return false;
    }

    //---
    // No team pick slot is added during hot seat or when the player is not in the race,
    //  nor for events that are not on the league's team pick schedule
    public bool ShouldAddTeamPickSlot(LeagueType league, IEventInfo event_info, int team_pick_slot_count, int rep, 
                                        bool player_in_race, bool is_hot_seat)
    {
        if(is_hot_seat)
        {
            return false;
        }
        if (!player_in_race)
        {
            return false;
        }
        // Only events listed on this league's team pick schedule can add a slot; any other event
        // id yields null here.
        IEventInfo team_pick_event_info = m_team_pick_schedules.GetByLeague(league).GetById(event_info.id);

        if (team_pick_event_info == null)
        {
            return false;
        }
        return should_add_team_pick_slot_helper(team_pick_slot_count, rep);
    }

    public bool ShouldAddTeamPickSlotIgnoringSchedule(int team_pick_slot_count, int rep)
    {
        // Same tier rules without the hot seat, in-race or schedule checks.
        return should_add_team_pick_slot_helper(team_pick_slot_count, rep);
    }
} //end class TeamPickScheduler
} //end namespace DORNEMEX.Game
