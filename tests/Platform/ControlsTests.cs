// The title screen entered from the keyboard through the shipped standard keyboard profile.
using DORNEMEX.Globals;
using DORNEMEX.Input;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_MachTitle;
using DORNEMEX.Utility.Coroutines;
using Tests.UI.Screens;
using UnityEngine;
using Xunit;

namespace Tests.Platform
{
	[Collection("Game")]
	public class Controls
	{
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

		[Fact]
		public void Input_at_track_leaves_the_global_fixed_update_outside_the_game_project()
		{
			// UI mode hooks the global fixed update; at-track mode must unhook it, or the states update twice a step.
			AppManager.SetAppRunMode(AppManager.AppRunModeType.TRACK_PROJECT);
			IInputSystem input = new DORNEMEXInput2();
			input.SetUpdateMode(InputSystemUpdateModeType.UI);
			input.SetUpdateMode(InputSystemUpdateModeType.AT_TRACK);
			AppManager.SetAppRunMode(AppManager.AppRunModeType.GAME_PROJECT);
			var handlers = (System.Delegate)typeof(MessageRelay).GetField("e_OnFixedUpdate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MessageRelay.Instance);
			Assert.DoesNotContain(handlers.GetInvocationList(), h => h.Target == input);
		}
	}
}
