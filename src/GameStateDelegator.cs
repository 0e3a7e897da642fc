using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.GameState;
using NMGIEngineCore;


/// <summary>
/// A class to facilitate the seamless, error-free swapping of IGameState implementations.
/// </summary>
public abstract class GameStateDelegator : IGameState
{
    /// <summary>
    /// Null unless a non-null state was passed in. Every forwarded call dereferences it without a
    /// check.
    /// </summary>
    private IGameState m_impl = null;

    /// <summary>
    /// The concrete delegator construcutor. It should be called by all concrete IGameState classes, to 
    /// prevent the possiblity of themselves being passed to the delegator (leading to an infinite loop).
    /// </summary>
    /// <param name="gs">IGameState implementation being delegated to.</param>
    public GameStateDelegator(IGameState gs)
    {
        m_impl = gs;
    }   
    
    
    /// <summary>
    /// These two are not forwarded; each subclass must supply them itself.
    /// </summary>
    public abstract IChampionship GetChampionship();
    public abstract TrackSettings.Data GetTrackSettingsData();


    /// <summary>
    /// For changing the IGameState implementation being interfaced with.
    /// </summary>
    /// <param name="gs">The IGameState implementation tp replace the previous delegation.</param>
    public void SetState(IGameState gs)
    {
        // Takes effect for all later calls. Objects fetched earlier from the previous state are
        // not replaced.
        m_impl = gs;
    }


    // IGameState implementation.


    GameStatePolicy IGameState.GetGameStatePolicy()
    {
        // Members are explicit interface implementations, reachable only through an IGameState
        // reference.
        return m_impl.GetGameStatePolicy();
    }


    // IGameState-derived interfaces

    ISelectedDrivers IGameState.GetSelectedDrivers()
    {
        return m_impl.GetSelectedDrivers();
    }


    ISelectedEventMemory IGameState.GetSelectedEventMemory()
    {
        return m_impl.GetSelectedEventMemory();
    }


    IScenarioManager IGameState.GetScenarioManager()
    {
        return m_impl.GetScenarioManager();
    }


    ISeasonProgress IGameState.GetSeasonProgress()
    {
        return m_impl.GetSeasonProgress();
    }


    ISeasonProgressViewModel IGameState.GetSeasonProgressViewModel()
    {
        return m_impl.GetSeasonProgressViewModel();
    }


    ISeasonProgressPlayerViewModel IGameState.GetSeasonProgressPlayerViewModel()
    {
        return m_impl.GetSeasonProgressPlayerViewModel();
    }


    IStandingsResultsHandler IGameState.GetStandingsResultsHandler()
    {
        return m_impl.GetStandingsResultsHandler();
    }


    ICareerProgress IGameState.GetCareerProgress()
    {
        return m_impl.GetCareerProgress();
    }


    IHistoricSeasons IGameState.GetHistoricSeasons()
    {
        return m_impl.GetHistoricSeasons();
    }


    PhysType.DraftBuddyConfiguration IGameState.GetDraftBuddyConfiguration(PersonaId persona_id)
    {
        return m_impl.GetDraftBuddyConfiguration(persona_id);
    }


    IParticipantAngerCoordinator IGameState.GetParticipantAngerCoordinator()
    {
        return m_impl.GetParticipantAngerCoordinator();
    }


    IFansTracker IGameState.GetFans()
    {
        return m_impl.GetFans();
    }


    IUpgradeCollection IGameState.GetUpgrades()
    {
        return m_impl.GetUpgrades();
    }


    ISpeedRatingRetriever IGameState.GetSpeedRatingRetriever()
    {
        return m_impl.GetSpeedRatingRetriever();
    }


    GarageSetupWarehouse IGameState.GetGarageSetupWarehouse()
    {
        return m_impl.GetGarageSetupWarehouse();
    }


    INetGameModel IGameState.GetNetGameModel()
    {
        return m_impl.GetNetGameModel();
    }


    // IGameDataProvider interface


    IGameDataProvider IGameState.GetGameDataProvider()
    {
        return m_impl.GetGameDataProvider();
    }


    ISettingsOverrider IGameState.GetSettingsOverrider()
    {
        return m_impl.GetSettingsOverrider();
    }

    // misc functions

    List<CarEntry> IGameState.MakeCarList()
    {
        return m_impl.MakeCarList();
    }


    string IGameState.GetAnalyticsName()
    {
        return m_impl.GetAnalyticsName();
    }


    void IGameState.OnLeagueChanged()
    {
        // Only the current state is notified; a state swapped out beforehand never receives this
        // call.
        m_impl.OnLeagueChanged();
    }


    IQuickRace IGameState.GetQuickRace()
    {
        return m_impl.GetQuickRace();
    }


    IStageResultHandler IGameState.GetStageResultHandler()
    {
        return m_impl.GetStageResultHandler();
    }


    IRollingSeasonTracker IGameState.GetRollingSeasonTracker()
    {
        return m_impl.GetRollingSeasonTracker();
    }
}
