/*
 * Tests run against one already booted game shared by the "Game" collection. They check the boot
 * state, that persistent systems outlive a scene load while plain scene objects do not, that a
 * singleton registers and unregisters its instance, and that the platform proxy reports a PC Steam
 * feature set in trial mode. Frames are advanced through BootedGame.RunUntil and BootedGame.Run,
 * so any test that changes the loaded scene must load the start scene again before it returns.
 */
using DORNEMEX;
using DORNEMEX.Globals;
using DORNEMEX.Platform.PC;
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Game")]
public class BootTests
{
	[Fact]
	public void Boot_reaches_inited_then_loads_the_start_ui_scene()
	{
		Assert.True(AppManager.IsInited());
		Assert.True(BootedGame.StartUiInited);
		// Finding the object by the manager's own name shows it is present in the loaded scenes,
		// not just held in a reference.
		Assert.NotNull(GameObject.Find(AppManager.GetAppManagerGameObject().name));
	}

	[Fact]
	public void Persistent_systems_survive_a_scene_load_and_scene_objects_do_not()
	{
		MessageRelay relay = MessageRelay.Instance;
		// Created in the current scene, so the single-mode load below unloads it, and Unity's
		// overloaded equality then compares it equal to null.
		GameObject scene_object = new GameObject("scene object");
		SceneManager.LoadScene("Empty");
		// LoadScene only takes effect on a later frame, so frames run until the scene reports
		// loaded, with a limit of 5.
		BootedGame.RunUntil(() => SceneManager.GetSceneByName("Empty").isLoaded, 5);
		// Being the same reference and not destroyed shows the relay was kept across the load
		// rather than rebuilt.
		Assert.True(relay == MessageRelay.Instance && relay != null);
		Assert.True(scene_object == null);
		// Back to the start scene, which the other tests in the collection expect.
		SceneManager.LoadScene(BootedGame.StartUiScene);
		BootedGame.RunUntil(() => SceneManager.GetSceneByName(BootedGame.StartUiScene).isLoaded, 5);
	}

	[Fact]
	public void Singleton_registers_when_built_and_unregisters_when_destroyed()
	{
		TimeConfigurator first = TimeConfigurator.Instance;
		// Building a second one makes it the registered Instance in place of first.
		TimeConfigurator next = new TimeConfigurator();
		Assert.Same(next, TimeConfigurator.Instance);
		next.Destroy();
		Assert.False(BaseSingleton<TimeConfigurator>.isInstantiated);
		// After Destroy cleared the registration, a fresh instance registers again, and Instance
		// is no longer the first one.
		new TimeConfigurator();
		Assert.NotSame(first, TimeConfigurator.Instance);
	}

	[Fact]
	public void Platform_proxy_hands_out_the_pc_steam_feature_set_with_an_unpaid_licence()
	{
		Assert.Equal(PlatformType.Platform.STEAM, PlatformProxy.platformFeatures.GetPlatformType().platform);
		Assert.True(PlatformProxy.platformFeatures.GetPlatformType().isPC);
		Assert.IsType<PCMemCardTransport>(PlatformProxy.platformUserFeatures.GetMemCardTransport());
		Assert.False(PlatformProxy.platformFeatures.GetCommandLineParams().IsHeadlessMultiplayerTestBuild());
		// UserBegin is an enumerator that Run steps to its end. The assertion expects Run to
		// report that the end was reached.
		Assert.True(BootedGame.Run(PlatformProxy.UserBegin()));
		Assert.True(PlatformProxy.hasUserBegun);
		Assert.True(GameTrial.IsTrial());
		Assert.Equal(0, GameTrial.GetRacesRemaining());
		Assert.False(PlatformProxy.platformUserFeatures.GetMarketplace().MarketplaceIsEnabled());
	}
}
