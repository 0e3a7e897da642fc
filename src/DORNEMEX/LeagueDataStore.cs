/*
 * Holds a league's resource assets assigned in the editor. In Awake it wraps most of them in their
 * runtime list types, then serves everything through explicit ILeagueDataProvider properties. The
 * career season definition, both payout schedules and the multiplayer event sets are handed out as
 * the serialized objects, without wrapping. Unity calls Start after Awake, and Start initialises
 * each multiplayer event set from the master event list that Awake built. Reading any wrapped list
 * before Awake has run returns null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
  // Things that are configured in the editor and never derived at runtime go here

  public class LeagueDataStore : MonoBehaviour,ILeagueDataProvider
  {

    [SerializeField] 
    PersonaResourceList m_persona_res_list;
    [SerializeField] 
    PersonaResourceList m_career_persona_res_list;
    /// <summary>
    /// Awake wraps each entry in order, so index i of fakeCareerPersonaLists corresponds to entry i
    /// of this array.
    /// </summary>
    [SerializeField] 
    PersonaResourceList[] m_fake_career_persona_res_list;
    [SerializeField] TrackResourceList m_track_res_list;
    [SerializeField] EventResourceList m_event_res_list;
    [SerializeField] SeasonResourceList m_season_res_list;
    /// <summary>
    /// In Awake its items are copied one by one into a plain ISeasonInfo list rather than wrapped
    /// in a SeasonList.
    /// </summary>
    [SerializeField] SeasonResourceList m_default_season_slot_res_list;
    [SerializeField] CareerSeasonDefinition m_career_season_definition;
    [SerializeField] TeamResourceList m_team_res_list;
    [SerializeField] HotSeatResourceList m_hot_seat_res_list;
    [SerializeField] IncentiveOfferResourceList m_incentive_offer_res_list;
    [SerializeField] IncentivePayoutSchedule m_incentive_payout_schedule;
    [SerializeField] IncentiveResourceList m_incentive_res_list;
    /// <summary>
    /// Event resource lists also serve as the hot seat schedule and the team pick schedule, each
    /// wrapped in its own EventList.
    /// </summary>
    [SerializeField] EventResourceList m_hot_seat_schedule_res_list;
    [SerializeField] UpgradeResourceList m_upgrade_res_list;
    [SerializeField] CustomTeamLogoResourceList m_custom_team_logo_res_list;
    [SerializeField] SponsorInfoResourceList m_sponsor_info_res_list;
    [SerializeField] PayoutSchedule m_payout_schedule;
    [SerializeField] EventResourceList m_team_pick_schedule_res_list;
    [SerializeField] EventSet[] m_multiplayer_event_sets;

    PersonaList m_persona_list;
    PersonaList m_career_persona_list;
    /// <summary>
    /// This list is created at field initialisation so that Awake can add to it straight away.
    /// Awake only adds, so running it twice on the same object would leave duplicates.
    /// </summary>
    List<PersonaList> m_fake_career_persona_list = new List<PersonaList>();
    TrackList m_track_list;
    EventList m_event_list;
    SeasonList m_season_list;
    List<ISeasonInfo> m_default_season_slot_list;
    UpgradeList m_upgrade_list;
    TeamList m_team_list;
    EventList m_hot_seat_schedule;
    HotSeatList m_hot_seat_list;
    IncentiveOfferList m_incentive_offer_list;
    IncentiveList m_incentive_list;
    CustomTeamLogoList m_custom_team_logo_list;
    SponsorInfoList m_sponsor_info_list;
    EventList m_team_pick_schedule;

    void Awake()
    {
      m_persona_list = new PersonaList(m_persona_res_list);
      m_career_persona_list = new PersonaList(m_career_persona_res_list);
      // An empty array simply leaves the list empty.
      for (int i = 0; i < m_fake_career_persona_res_list.Length; ++i)
      {
        m_fake_career_persona_list.Add(new PersonaList(m_fake_career_persona_res_list[i]));
      }
      m_track_list = new TrackList(m_track_res_list);
      m_event_list = new EventList(m_event_res_list);
      m_season_list = new SeasonList(m_season_res_list);
      m_upgrade_list = new UpgradeList(m_upgrade_res_list);
      m_team_list = new TeamList(m_team_res_list);
      m_hot_seat_schedule = new EventList(m_hot_seat_schedule_res_list);
      m_hot_seat_list = new HotSeatList(m_hot_seat_res_list);
      m_incentive_offer_list = new IncentiveOfferList(m_incentive_offer_res_list);
      m_incentive_list = new IncentiveList(m_incentive_res_list);
      m_custom_team_logo_list = new CustomTeamLogoList(m_custom_team_logo_res_list);
      m_sponsor_info_list = new SponsorInfoList(m_sponsor_info_res_list);
      m_team_pick_schedule = new EventList(m_team_pick_schedule_res_list);

      // Capacity is set to the count, and entries are read by index so the list keeps the asset's
      // order.
      m_default_season_slot_list = new List<ISeasonInfo>(m_default_season_slot_res_list.Count);
      for(int i = 0; i < m_default_season_slot_res_list.Count; i++)
      {
        m_default_season_slot_list.Add(m_default_season_slot_res_list[i]);
      }
    }

    void Start()
    {
      // This work happens in Start rather than Awake because it needs m_event_list to exist. The
      // sets are changed in place, and multiplayerEventSets later returns this same array.
      for (int i = 0; i < m_multiplayer_event_sets.Length; ++ i)
      {
        EventSet set = m_multiplayer_event_sets[i];
        set.InitFromMasterEventList(m_event_list);
      }
    }

    /// <summary>
    /// Each property is an explicit interface implementation, so it is reachable only through
    /// ILeagueDataProvider, and it returns the same instance on every call.
    /// </summary>
    PersonaList ILeagueDataProvider.personaList
    {
      get {return m_persona_list;}
    }

    PersonaList ILeagueDataProvider.careerPersonaList
    {
      get { return m_career_persona_list; }
    }

    List<PersonaList> ILeagueDataProvider.fakeCareerPersonaLists
    {
      get { return m_fake_career_persona_list; }
    }

    TrackList ILeagueDataProvider.trackList
    {
      get {return m_track_list;}
    }
    EventList ILeagueDataProvider.eventList
    {
      get {return m_event_list;}
    }
    SeasonList ILeagueDataProvider.seasonList
    {
      get {return m_season_list;}
    }
    List<ISeasonInfo> ILeagueDataProvider.defaultSeasonSlotList
    {
      get {return m_default_season_slot_list;}
    }
    UpgradeList ILeagueDataProvider.upgradeList
    {
      get {return m_upgrade_list;}
    }
    /// <summary>
    /// The serialized asset itself is returned, with no runtime wrapper.
    /// </summary>
    CareerSeasonDefinition ILeagueDataProvider.careerSeasonDefinition
    {
      get {return m_career_season_definition;}
    }
    TeamList ILeagueDataProvider.teamList
    {
      get {return m_team_list;}
    }
    EventList ILeagueDataProvider.hotSeatSchedule
    {
      get {return m_hot_seat_schedule;}
    }
    HotSeatList ILeagueDataProvider.hotSeatList
    {
      get {return m_hot_seat_list;}
    }
    IncentiveOfferList ILeagueDataProvider.incentiveOfferList
    {
      get {return m_incentive_offer_list;}
    }
    /// <summary>
    /// The schedule asset is exposed only through its interface, so callers get CalcPayout and
    /// GetNextPayoutIncreasePos but not its tables.
    /// </summary>
    IIncentivePayoutSchedule ILeagueDataProvider.incentivePayoutSchedule
    {
      get {return m_incentive_payout_schedule;}
    }
    IIncentiveList ILeagueDataProvider.incentiveList
    {
      get {return m_incentive_list;}
    }
    PayoutSchedule ILeagueDataProvider.payoutSchedule
    {
      get {return m_payout_schedule;}
    }
    ICustomTeamLogoList ILeagueDataProvider.customTeamLogoList
    {
      get {return m_custom_team_logo_list;}
    }
    ISponsorInfoList ILeagueDataProvider.sponsorInfoList
    {
      get {return m_sponsor_info_list;}
    }
    EventList ILeagueDataProvider.teamPickSchedule
    {
      get {return m_team_pick_schedule;}
    }
    EventSet[] ILeagueDataProvider.multiplayerEventSets
    {
      get {return m_multiplayer_event_sets;}
    }
  }
}
