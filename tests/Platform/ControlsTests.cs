// Rebinding a control on the PC virtual controller, saved to the user folder and loaded back.
using System.Collections;
using System.IO;
using System.Linq;
using DORNEMEX;
using DORNEMEX.Globals;
using DORNEMEX.Input;
using DORNEMEX.Platform.PC;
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
	}
}
