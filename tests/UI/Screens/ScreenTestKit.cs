using DORNEMEX;
using DORNEMEX.Input;
using DORNEMEX.Types;
using DORNEMEX.UI;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.MachUI;
using UnityEngine.StandIn;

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
			// The start UI scene's UIInit builds the UI services (window manager, screen history...).
			BootedGame.RunUntil(() => { UIInit u = UnityEngine.Object.FindObjectOfType<UIInit>(); return u != null && u.IsInited(); }, 600);
			// The attach point as the front-end scene holds it (tests/Resources/Scenes/UI_Attach.json).
			if (!BaseMonoSingleton<UI_Attach, UI_Attach>.isInstantiated)
				SceneBuilder.Build(typeof(UI_Attach).Assembly, typeof(UI_Attach).Name);
			MachUIWindowManager.SetUIAttachPoint(UI_Attach.Instance);
		}

		public static bool Show(IMachScreenHandler handler, int max_frames = 2000, IMGIInputDevice dev = null)
		{
			return Drive(MachUIWindowManager.DoScreen(handler), max_frames, dev);
		}

		public static bool Drive(System.Collections.IEnumerator routine, int max_frames = 2000, IMGIInputDevice dev = null)
		{
			dev = dev ?? new AffirmingInputDevice();
			InputSys.Global().RegisterDevice(dev);
			InputSys.Global().GetPlayerControls(0).AssociateDevice(dev);
			try
			{
				return BootedGame.Run(routine, max_frames);
			}
			finally
			{
				InputSys.Global().ClearDeviceAssociations(dev);
				InputSys.Global().DeregisterDevice(dev);
			}
		}
	}

	/// <summary>The affirming test device, pressing cancel (EAST) on every other poll instead.</summary>
	public class CancelingInputDevice : AffirmingInputDevice, IMGIInputDevice
	{
		int m_polls;
		void IMGIInputDevice.GetState(ref VirtualControllerState s) { s.SetButton(ControllerDigitalControlType.EAST, ++m_polls % 2 == 0); }
	}

	/// <summary>The booted game (booted once per run), in a collection of its own so the boot tests keep their order.</summary>
	[Xunit.CollectionDefinition("Screens")]
	public sealed class ScreensCollection : Xunit.ICollectionFixture<BootedGame> { }
}
