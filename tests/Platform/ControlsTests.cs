// Rebinding a control on the PC virtual controller, saved to the user folder and loaded back; the
// title screen entered from the keyboard through the shipped standard keyboard profile.
using System.Collections;
using System.IO;
using System.Linq;
using DORNEMEX;
using DORNEMEX.Globals;
using DORNEMEX.Input;
using DORNEMEX.Platform.PC;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_MachTitle;
using DORNEMEX.Utility.Coroutines;
using Tests.UI.Screens;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Platform
{
	[Collection("Game")]
	public class Controls
	{
		[Fact]
		public void KeyMapping_ChangedSavedAndLoaded()
		{
			var pcm = ((IPCPlatformFeatures)PlatformProxy.platformFeatures).GetPCControllerManager();
			IVirtualPCController vc = pcm.GetVirtualController(0);
			Engine.Step();
			IEnumerator capture = vc.AddDigitalMapping(ControllerDigitalControlType.NORTH);
			capture.MoveNext();
			UnityEngine.Input.SetKey(KeyCode.J, true);
			Engine.Step();
			for (int i = 0; i < 10 && capture.MoveNext(); i++)
				Engine.Step();
			UnityEngine.Input.SetKey(KeyCode.J, false);
			vc.SaveMappings();
			string cfg = Path.Combine(AppManager.GetApplicationUserDirectoryPath(), "Config", "User0Controls.cfg");
			Assert.True(File.Exists(cfg));
			vc.ClearDigitalMappingsForControl(ControllerDigitalControlType.NORTH);
			vc.LoadMappings();
			IInputMapping<ControllerDigitalControlType> north = vc.GetDigitalMappings().Single(m => m.GetVirtualControl() == ControllerDigitalControlType.NORTH && m.GetControllerName() == "Keyboard");
			Assert.Equal("J", north.GetControlName());
			File.Delete(cfg);
			vc.LoadMappings();
		}

		[Fact]
		public void Title_enters_on_the_keyboard_default_accept_key()
		{
			// Only the game's own devices are registered: the keyboard reaches InputSys through player 0's virtual controller.
			ScreenTestKit.EnsureUI();
			var handler = new Common_MachTitleHandler();
			bool done = false;
			DORNEMEXCoroutine.StartCoroutine(BootedGame.Wrap(MachUIWindowManager.DoScreen(handler), () => done = true));
			int frame = 0;
			bool entered = BootedGame.RunUntil(() => { UnityEngine.Input.SetKey(KeyCode.Return, ++frame / 10 % 2 == 1); return done; }, 2000);
			UnityEngine.Input.SetKey(KeyCode.Return, false);
			Assert.True(entered);
			Assert.Equal(HandlerAction.HA_ACCEPT_NO_ANIM, handler.GetReturnValue().actionToExit);
		}
	}
}
