/*
 * Builds a runtime hot seat offer from one defined as data. It copies the id, required finish
 * position, payout and ranking from the source, and keeps the given team and the persona being
 * replaced. It also rolls one chassis for each chassis type that fits the team's league, with
 * ratings set by the team's ranking. The displayed flag starts false and changes only through
 * SetWasOfferDisplayed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.HotSeatData
{
  public class HotSeat : IHotSeat
  {
    HotSeatId m_id;
    HotSeatId m_asset_id;
    int m_finish_pos_required;
    int m_payout;
    int m_ranking;
    IPersona m_persona_to_replace;
    ITeamInfo m_team;
    TeamChassis[] m_all_chassis;
    bool m_was_offer_displayed;

    public HotSeat(IHotSeat hot_seat_info, ITeamInfo team_info, IPersona persona_to_replace)
    {
      m_id = hot_seat_info.id;
      m_finish_pos_required = hot_seat_info.finishPosRequired;
      m_payout = hot_seat_info.payout;
      m_ranking = hot_seat_info.ranking;
      m_persona_to_replace = persona_to_replace;
      m_team = team_info;
      // The chassis are generated once here, so every read of allChassis returns this same array.
      m_all_chassis = create_random_chassis_list(team_info);

    }

    public int finishPosRequired
    {
      get
      {
        return m_finish_pos_required;
      }
    }
    public int payout
    {
      get
      {
        return m_payout;
      }
    }
    public int ranking
    {
      get
      {
        return m_ranking;
      }
    }
    public IPersona personaToReplace
    {
      get
      {
        return m_persona_to_replace;
      }
    }
    public ITeamInfo team
    {
      get
      {
        return m_team;
      }
    }
    public HotSeatId id
    {
      get
      {
        return m_id;
      }
    }
    public TeamChassis[] allChassis
    {
      get
      {
        return m_all_chassis;
      }
    }
    public bool wasOfferDisplayed
    {
      get
      {
        return m_was_offer_displayed;
      }
    }

    /// <summary>
    /// Chooses chassis types from the team's league. Cup, Xfinity and Truck teams get four track
    /// types, Dirt teams get three, and any other league gets an empty list.
    /// </summary>
    List<DORNEMEX.GameState.TeamChassisType> get_chassis_list_by_team_rank(ITeamInfo team_info)
    {
      List<DORNEMEX.GameState.TeamChassisType> chassis_list = null;
      switch (team_info.league)
      {
        case LeagueType.CUP:
        case LeagueType.XFINITY:
        case LeagueType.TRUCK:
          {
            chassis_list = new List<DORNEMEX.GameState.TeamChassisType> {
              DORNEMEX.GameState.TeamChassisType.TCT_SPEEDWAY,
              DORNEMEX.GameState.TeamChassisType.TCT_SHORT_TRACK,
              DORNEMEX.GameState.TeamChassisType.TCT_SUPER_SPEEDWAY,
              DORNEMEX.GameState.TeamChassisType.TCT_ROAD_COURSE
              };
            return chassis_list;
          }

        case LeagueType.DIRT:
          {
            chassis_list = new List<DORNEMEX.GameState.TeamChassisType> {
                DORNEMEX.GameState.TeamChassisType.TCT_DIRT_BANKED,
                DORNEMEX.GameState.TeamChassisType.TCT_DIRT_FLAT,
                DORNEMEX.GameState.TeamChassisType.TCT_DIRT_ROAD
                };
            return chassis_list;
          }

        default:
          {
            return new List<DORNEMEX.GameState.TeamChassisType>();
          }
      }

    }
    TeamChassis[] create_random_chassis_list(ITeamInfo team_info)
    {
      List<DORNEMEX.GameState.TeamChassisType> chassis_list = get_chassis_list_by_team_rank(team_info);
      // Teams with ranking 4 get rating 87, ranking 5 gets 95, and any other ranking gets 81.
      int min = 81;
      int max = 81;
      if (team_info.ranking == 4)
      {
        min = 87;
        max = 87;
      } else if (team_info.ranking == 5)
      {
        min = 95;
        max = 95;
      }
      // The array is sized to the type list, so a league with no types yields an empty array
      // rather than null.
      TeamChassis[] chassis_array = new TeamChassis[chassis_list.Count];
      
      for (int i = 0; i < chassis_list.Count; i++)
      {
        // The int overload of Random.Range excludes its upper bound, hence max+1. Because min
        // equals max in every branch, each rating is exactly that value; for example, ranking 4
        // gives body, engine and shocks all 87.
        int body_rating = UnityEngine.Random.Range(min, max+1);
        int engine_rating = UnityEngine.Random.Range(min, max+1);
        int shocks_rating = UnityEngine.Random.Range(min, max+1);
        chassis_array[i] = new TeamChassis(body_rating, engine_rating, shocks_rating, chassis_list[i]);
      }

      return chassis_array;
    }

    /// <summary>
    /// This is the only writer of the displayed flag, which the constructor leaves false.
    /// </summary>
    public void SetWasOfferDisplayed(bool was_offer_displayed)
    {
      m_was_offer_displayed = was_offer_displayed;
    }
  }

}
