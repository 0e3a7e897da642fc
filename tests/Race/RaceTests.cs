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

	void StartRace(int players)
	{
		// Races start from the menus, once the start UI scene is up.
		Assert.True(BootedGame.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetSceneByName(Player.DefaultStartUiScene).isLoaded));
		DORNEMEXOptionsHub.Create(LeagueManager.Instance.GetCurrentLeagueDataProvider().eventList[0]);
		DORNEMEXOptionsHub hub = DORNEMEXOptionsHub.GetGlobal();
		hub.SetLeague(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);
		GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
		GSProxy.gameState.GetQuickRace().SetPlayerCount(players);
		CarList.GetGlobal().SetParticipants(GSProxy.gameState.MakeCarList());

		// The track scene's camera package, which the viewports follow.
		m_cameras = new UnityEngine.GameObject("RaceCameraPackage");
		m_cameras.AddComponent<RaceCameras.RaceCameraPackage>();
		m_pause = new DORNEMEXPauseController();
		m_record = new CRecordProvider();
		m_cdp = new CarDataProvider(Finder.GetTrackData(Track));
		m_phys = new CPhysInitializer();
		m_phys.AddItem(m_record);
		m_phys.AddItem(m_cdp);
		hub.InitRaceDay(Track);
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
		m_gm?.Destroy();
		m_phys?.Destroy();
		m_pause?.Destroy();
		DORNEMEXOptionsHub.GetGlobal()?.Destroy();
		UnityEngine.Object.Destroy(m_cameras);
		UnityEngine.Object.Destroy(DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer.Instance.gameObject);
		UnityEngine.StandIn.Engine.Step();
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
}
