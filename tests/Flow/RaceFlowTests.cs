using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.UI;
using DORNEMEX.Utility.Coroutines;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A race day started as the quick race starts it, from the main menu: UIRaceEntryPoint.DoRace on the
/// current series' first event. The race itself does not yet run to its end (see the README), so
/// this test has no way back to the main menu and runs last (FlowOrder sorts its collection last).
/// </summary>
[Collection("Race day")]
public class RaceFlowTests
{
	[Fact]
	public void DoRace_loads_the_track_day_scene_and_its_provider_manager_starts_the_game_master()
	{
		using (BootedGame.PaidLicence())
		{
			Assert.True(BootedGame.ToMainMenu());
			// The quick race's choices as its screens leave them: one player, the series' first driver.
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
			GSProxy.gameState.GetQuickRace().SetPlayerCount(1);
			ILeagueDataProvider league = LeagueManager.Instance.GetCurrentLeagueDataProvider();
			PersonaId persona = league.personaList[0].id;
			GSProxy.gameState.GetSelectedDrivers().Set(0, persona, CarAppearanceManager.GetDefaultCarAppearanceForPersona(persona));
			IEventInfo race = league.eventList[0];
			DORNEMEXCoroutine.StartCoroutine(UIRaceEntryPoint.DoRace(new SimpleUIRaceEntryHandler(), race));

			// RaceLoader's configurator names the track's day scene, its loader brings it in from the bundle.
			Assert.True(BootedGame.RunUntil(() => SceneManager.GetSceneByName(race.track.dayAssets.sceneName).isLoaded, 3000));
			Assert.True(SceneManager.GetSceneByName("RaceLoader").isLoaded);
			// The scene's provider manager wakes and starts through the race message relayer: the game
			// master starts the simulation, which has the PhysX provider build every car's body.
			Assert.True(BootedGame.RunUntil(() => DORNEMEXGameMaster.TryGlobal() != null && DORNEMEXGameMaster.GetGlobal().HasPhysicsStarted(), 600));
			Assert.Equal(race.track.resourceId, DORNEMEXProviderManager.GetGlobal().GetTrackname());
			Assert.NotNull(DORNEMEXOptionsHub.GetGlobal().GetRaceResultsHandler());
			for (int car = 0; car < NMGIEngineCore.CarList.GetGlobal().Count(); car++)
				Assert.NotNull(DORNEMEXProviderManager.GetGlobal().GetPhysXProvider().GetRigidBody(car));
			// The weekend opens in practice (the simulation ticks it), the in-game overlay up.
			Assert.True(BootedGame.RunUntil(() => PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_PRACTICE && UnityEngine.Object.FindObjectOfType<RearViewMirror>() != null, 600));
			BootedGame.RunUntil(() => false, 200);
			Assert.Empty(BootedGame.Errors);
		}
	}
}

[CollectionDefinition("Race day")]
public sealed class RaceDayCollection : ICollectionFixture<BootedGame> { }
