/*
 * Tracks the current scenario pack and scenario, records which scenarios have been completed in
 * each pack, and builds the persona, participant and player-driver lists used to launch a
 * scenario. SetCurrentPack and SetCurrentScenario must be called before GetCurrentScenario can
 * resolve anything. PrepareToLaunchScenario first waits for LeagueManager to switch to the
 * scenario's league, then fills the three lists from the scenario's cars.
 * NotifyReturnedFromScenario empties those lists again. Completion records are a list of scenario
 * indices per pack id, saved and loaded as two parallel lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using UnityEngine;
using NMGIEngineCore;

public class ScenarioManager : IScenarioManager, ISelectedDrivers
{
    /// <summary>
    /// packs[i] pairs with scenario_idxs[i], so both lists must stay the same length.
    /// </summary>
    [Serializable]
    private class ScenarioManagerSavable
    {
        public List<ScenarioPackId>      packs       = new List<ScenarioPackId>();
        public List<List<int>>           scenario_idxs = new List<List<int>>();
    }

    private  LiteDictionary<ScenarioPackId, List<int>> m_completed_scenarios = new LiteDictionary<ScenarioPackId, List<int>>();
    private ScenarioPackId                       m_current_pack_id = null;
    /// <summary>
    /// -1 means no scenario has been chosen. Reset restores this value but leaves m_current_pack_id
    /// as it is.
    /// </summary>
    private int                                  m_current_scenario_idx = -1;

    private SimplePersonaList                    m_persona_list;
    private List<ISelectedDriverInfo>            m_player_drivers;
    private List<CarEntry>                       m_participant_list;

    public ScenarioManager()
    {
      m_persona_list = new SimplePersonaList(new List<IPersona>());
      m_participant_list = new List<CarEntry>();
      m_player_drivers = new List<ISelectedDriverInfo>();
      Reset();
    }

    /// <summary>
    /// Returns the first persona with the given car number, or null if none has it.
    /// </summary>
    public static IPersona get_persona_by_number(DORNEMEX.IPersonaList pl, int car_number)
    {
        for (int i = 0; i < pl.Count; ++i)
        {
            if (pl[i].carNumber == car_number)
            {
                return pl[i];
            }
        }

        return null;
    }

    ISelectedDriverInfo DORNEMEX.GameState.ISelectedDrivers.this[int player_idx]
    {
      get { return m_player_drivers[player_idx]; }
    }

    ISelectedDriverInfo DORNEMEX.GameState.ISelectedDrivers.GetForLeague(DORNEMEX.LeagueType t, int player_idx)
    {
      // The league type is not consulted, and the list is indexed by the player number assigned in
      // prepare_to_launch_scenario.
      return m_player_drivers[player_idx];
    }

    void ISelectedDrivers.Set(int player_idx, PersonaId p, CarAppearanceId c)
    {
    }

    public void SetCurrentPack(IScenarioPack pack)
    {
        m_current_pack_id = pack.id;
    }

    private void prepare_to_launch_scenario(DORNEMEXScenario scenario)
    {
      // The three lists are rebuilt from scratch on every launch.
      m_player_drivers.Clear();
      m_participant_list.Clear();
      m_persona_list.SetList(new List<IPersona>());
      var scenario_cars = scenario.GetScenarioCars();

      var persona_list = GameDataManager.GetLeagueData().personaList;
      var excluded_driver_ids = new List<PersonaId>();

      // The first pass collects the drivers fixed by car number, so the randomized list below
      // leaves them out.
      for (int i = 0; i < scenario_cars.Count; ++i)
      {
          var scenario_car = scenario_cars[i];
          if (scenario_car.IsRandomDriver())
          {
              continue;
          }

          var persona = get_persona_by_number(persona_list, scenario_car.GetDriverNumber());
          if (persona == null)
          {
              continue;
          }

          excluded_driver_ids.Add(persona.id);
      }

      // First randomize remaining drivers
      var randomized_personas = CarListUtility.GetRandomizedPersonaListExcluding(persona_list, excluded_driver_ids); 

      var persona_list_work = new List<IPersona>();
      m_persona_list.SetList(persona_list_work);

      int player_persona_num = 0;
      int random_idx = 0;
      for ( int i = 0; i < scenario_cars.Count; ++i )
      {
        var scenario_car = scenario_cars[i];
        PersonaId curr_persona_id;

        // Random cars, and fixed cars whose number matches no persona, take the next randomized
        // persona in order. For example, cars [random, #5, random] get randomized[0], persona #5,
        // then randomized[1].
        if (scenario_car.IsRandomDriver() || get_persona_by_number(persona_list, scenario_car.GetDriverNumber()) == null)
        {
          curr_persona_id = randomized_personas[random_idx++];
        }
        else
        {
            curr_persona_id = get_persona_by_number(persona_list, scenario_car.GetDriverNumber()).id;
        }

        IPersona curr_persona = persona_list.GetById(curr_persona_id);
        var appearance_id = CarListUtility.GetAppearanceIdSafely(curr_persona_id, scenario.GetEventId());

        if ( scenario_car.IsPlayer() )
        {
          // Player slots take CustomPersonaIds in the order player cars appear. The PlayerPersona
          // wraps the chosen driver's persona, while the participant entry carries the custom id.
          var player_persona_id = PersonaId.CustomPersonaIds[player_persona_num];
          persona_list_work.Add( new PlayerPersona(
                                 player_persona_id,
                                 player_persona_num,
                                 curr_persona ) );

          // The appearance comes from the chosen driver rather than the custom persona.
          m_player_drivers.Add(new PreferredDriverInfo(curr_persona_id, appearance_id));
          m_participant_list.Add( new PlayerCarEntry(
            player_persona_num,
            new CarPassport( 
            player_persona_id,
            ParticipantId.INVALID_ID,
            appearance_id
            )) );
          ++player_persona_num;
        }
        else
        {
          persona_list_work.Add(curr_persona);
          m_participant_list.Add(new AICarEntry( 
            new CarPassport( 
            curr_persona_id, 
            ParticipantId.INVALID_ID,
            appearance_id
            )));
        }
      }  
    }

    public IEnumerator PrepareToLaunchScenario()
    {
      // The league switch finishes before prepare_to_launch_scenario reads persona data from
      // GameDataManager.GetLeagueData.
      yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(
        GetCurrentScenario().GetLeague());
      prepare_to_launch_scenario(GetCurrentScenario());     
    }

    public void PrepareToLaunchScenarioForTesting(DORNEMEXScenario scenario)
    {
      prepare_to_launch_scenario(scenario);     
    }

    public IPersonaList GetPersonaList()
    {
      return m_persona_list;
    }

    public void NotifyReturnedFromScenario()
    {
      m_persona_list.SetList(new List<IPersona>());
      m_participant_list.Clear();
      m_player_drivers.Clear();
    }

    public IScenarioPack GetCurrentPack()
    {
        IScenarioPack pack = null;
        // Matches the pack by id and returns null when no pack matches, in which case
        // GetCurrentScenario and the completion methods throw NullReferenceException.
        for ( int i = 0; i < ScenarioWarehouse.GetNumScenarioPacks(); ++i )
        {
            IScenarioPack packTest = ScenarioWarehouse.GetScenarioPack(i);
            if ( packTest.id == m_current_pack_id )
            {
                pack = packTest;
                break;
            }
        }
        return pack;
    }

    public void SetCurrentScenario( int scenario_idx )
    {
        m_current_scenario_idx = scenario_idx;
    }

    public DORNEMEXScenario GetCurrentScenario()
    {
        return GetCurrentPack().GetScenario( m_current_scenario_idx );
    }

    public int GetCurrentScenarioIdx()
    {
        return m_current_scenario_idx;
    }

    /// <summary>
    /// Creates the pack's list on its first completion and adds each scenario index only once.
    /// </summary>
    public void SetCurrentScenarioCompleted()
    {
        ScenarioPackId packId = GetCurrentPack().id;
        if ( m_completed_scenarios.ContainsKey( packId ) )
        {
            if ( ! m_completed_scenarios[packId].Contains( m_current_scenario_idx ) )
            {
                m_completed_scenarios[packId].Add( m_current_scenario_idx );
            }
        }
        else
        {
            m_completed_scenarios.Add( packId, new List<int>() );
            m_completed_scenarios[packId].Add( m_current_scenario_idx );
        }
    }

    public bool IsCurrentScenarioComplete()
    {
        return IsScenarioCompleted( GetCurrentPack().id,m_current_scenario_idx );
    }

    public bool IsScenarioCompleted( ScenarioPackId pack_id, int scenario_idx )
    {
        // An unknown pack counts as not completed, just as GetCompletedScenarioCount returns 0 for
        // it.
        if ( m_completed_scenarios.ContainsKey( pack_id ) && m_completed_scenarios[pack_id].Contains( scenario_idx ) )
        {
            return true;
        }
        return false;
    }

    public int GetCompletedScenarioCount( ScenarioPackId pack_id )
    {
        if ( m_completed_scenarios.ContainsKey( pack_id ) )
        {
            return m_completed_scenarios[pack_id].Count;
        }
        return 0;
    }

    public void Reset()
    {
        m_completed_scenarios.Clear();
        m_current_scenario_idx = -1;
    }

    public object GetSaveData()
    {
        var saveData = new ScenarioManagerSavable();
        // The saved lists are the same List objects held in m_completed_scenarios.
        foreach ( KeyValuePair<ScenarioPackId, List<int>> kvp in m_completed_scenarios )
        {
            ScenarioPackId packId = kvp.Key;
            saveData.packs.Add( packId );
            saveData.scenario_idxs.Add( m_completed_scenarios[packId] );
        }
        return saveData;
    }

    public bool NotifyLoad( object data )
    {
        // Returns false for null or any other type and leaves the current records untouched.
        ScenarioManagerSavable loadData = data as ScenarioManagerSavable;
        if ( loadData == null )
        {
            return false;
        }

        // Entries are added to the existing records without clearing them first. If scenario_idxs
        // is shorter than packs, indexing it throws.
        for ( int i = 0; i < loadData.packs.Count; ++i )
        {
            m_completed_scenarios.Add( loadData.packs[i], loadData.scenario_idxs[i] );
        }
        return true;
    }

    public List<CarEntry> MakeParticipantList()
    {
        // Returns the live list, which NotifyReturnedFromScenario and the next launch clear.
        return m_participant_list;
    }
}
