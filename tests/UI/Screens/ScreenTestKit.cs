using DORNEMEX;
using DORNEMEX.Input;
using DORNEMEX.Types;
using DORNEMEX.UI;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.MachUI;
using UnityEngine.SceneManagement;

namespace Tests.UI.Screens
{
	/// <summary>
	/// Opens a screen through MachUIWindowManager.DoScreen as the runners do, with an
	/// AffirmingInputDevice registered and bound to player 0 for the length of the screen.
	/// </summary>
	public static class ScreenTestKit
	{
		public static void EnsureUI()
		{
			// The UI services UIInit.Start builds, in its order, when its run did not get that far.
			if (!BaseSingleton<MachUIWindowManager>.isInstantiated)
			{
				new UISuspender();
				new UISceneManager();
				new UIScreenHistory();
				new TrackLoadingScreenProvider();
				new MachUIWindowManager();
			}
			if (!BaseMonoSingleton<UI_Attach, UI_Attach>.isInstantiated)
			{
				SceneManager.LoadScene(typeof(UI_Attach).Name, LoadSceneMode.Additive);
				BootedGame.RunUntil(() => BaseMonoSingleton<UI_Attach, UI_Attach>.isInstantiated, 10);
			}
			MachUIWindowManager.SetUIAttachPoint(UI_Attach.Instance);
		}

		public static bool Show(IMachScreenHandler handler, int max_frames = 2000)
		{
			IMGIInputDevice dev = new AffirmingInputDevice();
			InputSys.Global().RegisterDevice(dev);
			InputSys.Global().GetPlayerControls(0).AssociateDevice(dev);
			try
			{
				return BootedGame.Run(MachUIWindowManager.DoScreen(handler), max_frames);
			}
			finally
			{
				InputSys.Global().ClearDeviceAssociations(dev);
				InputSys.Global().DeregisterDevice(dev);
			}
		}
	}

	/// <summary>The booted game (booted once per run), in a collection of its own so the boot tests keep their order.</summary>
	[Xunit.CollectionDefinition("Screens")]
	public sealed class ScreensCollection : Xunit.ICollectionFixture<BootedGame> { }
}
