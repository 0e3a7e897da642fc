using System;
using DORNEMEX;
using DORNEMEX.GameState;
using DLLBridge;
using GarneVio;
using NHostData;
using NMGIEngineCore;
using PhysType;
using Xunit;

/// <summary>
/// A race through the game's own classes: the options hub and car list as the race entry point
/// sets them up, the record and car data providers joined to the simulation by CPhysInitializer as
/// the track scene's DORNEMEXProviderManager joins them, then DORNEMEXGameMaster.Startup.
/// </summary>
[Collection("Game")]
public class RaceTests : IDisposable
{
	// The current league's first event runs at Red Ridge.
	const string Track = "RedRidge";

	CPhysInitializer m_phys;
	DORNEMEXPauseController m_pause;
	CRecordProvider m_record;
	CarDataProvider m_cdp;
	DORNEMEXGameMaster m_gm;
	UnityEngine.GameObject m_cameras;
	UnityEngine.GameObject m_manager;
	GarageSetupManager m_garage;

	static readonly System.Reflection.FieldInfo s_manager_global = typeof(DORNEMEXProviderManager).GetField("g_global", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

	void StartRace(int players)
	{
		// Races start from the menus, once the start UI scene is up.
		Assert.True(BootedGame.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetSceneByName(BootedGame.StartUiScene).isLoaded));
		DORNEMEXOptionsHub.Create(LeagueManager.Instance.GetCurrentLeagueDataProvider().eventList[0]);
		DORNEMEXOptionsHub hub = DORNEMEXOptionsHub.GetGlobal();
		hub.SetLeague(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);
		GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
		GSProxy.gameState.GetQuickRace().SetPlayerCount(players);
		CarList.GetGlobal().SetParticipants(GSProxy.gameState.MakeCarList());

		// The track scene's camera package, which the viewports follow.
		m_cameras = new UnityEngine.GameObject("RaceCameraPackage");
		m_cameras.AddComponent<RaceCameras.RaceCameraPackage>();
		// The track scene's provider manager. Its relayed awake is not run (its race intro cut scene
		// needs the audio system, which the boot does not create), so it is registered as that
		// awake registers it; inactive, it holds its scene defaults.
		m_manager = new UnityEngine.GameObject("ProviderManager");
		m_manager.SetActive(false);
		s_manager_global.SetValue(null, m_manager.AddComponent<DORNEMEXProviderManager>());
		m_pause = new DORNEMEXPauseController();
		m_record = new CRecordProvider();
		m_cdp = new CarDataProvider(Finder.GetTrackData(Track));
		m_phys = new CPhysInitializer();
		m_phys.AddItem(m_record);
		m_phys.AddItem(m_cdp);
		hub.InitRaceDay(Track);
		// Each local player's car gets the setup selected in the garage, as the manager's awake does.
		m_garage = new GarageSetupManager(hub.GetEventInfo().track.id, players, hub.GetLeague());
		for (int player = 0; player < players; player++)
			m_cdp.SetPlayerSetup(player, m_garage.GetCurrentSetupInfo(player).setup);
		if (players > 0)
		{
			// Startup's car-object parts (the clean-driver detector) need the PhysX provider's car
			// bodies, which the simulation stand-in does not ask the host to build; the simulation
			// is begun and started as Startup does it.
			PhysDLL.PhysicsBegin(hub.MakePhysicsGameOptions(), Track, hub.GetDrivingBackwardsRule(), 0);
			DORNEMEXCarCreator.CreateCars(CarList.GetGlobal());
			PhysDLL.PhysicsStart();
			return;
		}
		m_gm = new DORNEMEXGameMaster();
		m_gm.Startup(Track, hub.MakePhysicsGameOptions(), m_record, hub.GetDrivingBackwardsRule());
	}

	// One physics tick and the game master's frame, as the PhysX provider and the manager run them.
	void Tick()
	{
		PhysDLL.PhysTaskPXSectionA_BeginTick();
		PhysDLL.PhysTaskPXSectionA_EndTick();
		m_gm.NotifyUpdate();
	}

	public void Dispose()
	{
		if (m_gm != null) m_gm.Destroy();
		else { PhysDLL.PhysicsStop(); PhysDLL.PhysicsEnd(); }
		m_phys?.Destroy();
		m_pause?.Destroy();
		DORNEMEXOptionsHub.GetGlobal()?.Destroy();
		s_manager_global.SetValue(null, null);
		UnityEngine.Object.DestroyImmediate(m_manager);
		UnityEngine.Object.DestroyImmediate(m_cameras);
		UnityEngine.Object.DestroyImmediate(DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance.gameObject);
	}

	[Fact]
	public void AiRaceRunsToItsEndAndResultsComeBack()
	{
		StartRace(0);
		Assert.True(m_gm.IsSpectatorMode());

		m_gm.NotifyAboutToRestartRaceMode();
		PhysDLL.PhysicsRestartNewRaceMode(RaceMode.RM_RACE, PhysicsRestartType.COMPLETE);
		m_gm.NotifyNewRaceMode(RaceMode.RM_RACE);
		PhysDLL.PhysicsSetRaceday(false);

		int ticks = 0;
		while (!m_record.AreAllCarsFinished() && ticks++ < 2000000)
			Tick();
		Assert.True(m_record.AreAllCarsFinished());
		m_gm.NotifyContestOver(false);

		int laps = m_gm.GetNumLaps();
		int cars = CarList.GetGlobal().GetRacingCarCount();
		Assert.True(laps > 0);
		for (int car = 0; car < cars; car++)
		{
			Assert.Equal(car, m_record.GetPlaceByCar(car));
			Assert.True(m_record.GetBestLapTimeByCar(car) > 0);
		}
		Assert.True(m_record.GetBestLapTimeByCar(0) < m_record.GetBestLapTimeByCar(cars - 1));
	}

	[Fact]
	public void GarageSetupChangeReachesTheSimulation()
	{
		StartRace(1);
		int car = CarList.GetGlobal().GetPlayerCarNumber(0);
		LCarComponentStatus status;
		PhysDLL.LMPhysicsGetCarComponentStatus(out status, car);
		Assert.Equal(m_garage.GetCurrentSetupInfo(0).setup.fuel_level, status.fuel);

		GarageSetup setup = m_garage.GetCurrentSetupInfo(0).setup;
		setup.fuel_level = status.fuel / 2 + 1;
		m_garage.SetCurrentSetup(0, setup);
		m_cdp.SetPlayerSetup(0, m_garage.GetCurrentSetupInfo(0).setup);
		PhysDLL.PhysicsUpdatePlayerSetups();

		PhysDLL.LMPhysicsGetCarComponentStatus(out status, car);
		Assert.Equal(setup.fuel_level, status.fuel);
		Assert.True(GarageSetupManager.IsSetupAdjustable(m_garage.GetSelectedSetupIdx(0)));
	}

	[Fact]
	public void SeasonStandingsForTheHudComeFromGameState()
	{
		// A championship season begun as the championship runner begins one.
		GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
		IChampionship championship = GSProxy.gameState.GetChampionship();
		ISelectedDriverInfo driver = GSProxy.gameState.GetSelectedDrivers()[0];
		SeasonId season = championship.PeekAtChampionshipStats(0).seasonInfo.id;
		Assert.True(BootedGame.Run(championship.BeginChampionship(0, season, driver.base_persona_id, driver.appearance_id)));
		Assert.True(BootedGame.Run(championship.SetCurrentChampionship(0)));

		// A quick race has no season; the HUD's standings follow the game state's mode.
		StartRace(0);
		Overlay.ISeasonStandingState standings = m_gm.GetSeasonStandingState();
		Assert.Equal("DORNEMEXRealSeasonStandingState", standings.GetType().Name);
		Assert.False(standings.HasSeasonProgress());
		GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
		Assert.True(standings.HasSeasonProgress());
		Assert.Equal(season, standings.GetSeasonInfo().id);
		Assert.Equal(GSProxy.gameState.GetSeasonProgress().GetPlayerParticipantId(), standings.GetPlayerParticipantId());
		Assert.NotEmpty(standings.GetPointsSortedStandings());
		championship.ClearCurrentChampionship();
		GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
	}
}
