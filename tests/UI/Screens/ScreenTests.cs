/*
 * Drives real screen handlers and the PC text popup through ScreenTestKit and BootedGame frame
 * loops, then asserts on the value each one hands back. Key input is faked with
 * UnityEngine.Input.SetKey. Every key a test presses is released again, inside the test or in a
 * finally block, so later tests in the "Screens" collection start with no key held. The options
 * test also changes the saved practice and qualify settings and may build a top bar, and it
 * restores both afterwards.
 */
using DORNEMEX.GameState;
using DORNEMEX.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Options_MachAdjustSettings;
using DORNEMEX.UI.Screens.Career_IntroHub;
using DORNEMEX.UI.Screens.Challenge_MachSelection;
using DORNEMEX.UI.Screens.Championship_MachSeasonHome;
using DORNEMEX.UI.Screens.Common_GridMainMenu;
using DORNEMEX.UI.Screens.Common_MachTitle;
using DORNEMEX.UI.Screens.Options_TabRoot;
using Xunit;

namespace Tests.UI.Screens
{
	[Collection("Screens")]
	public class ScreenTests
	{
		public ScreenTests() { ScreenTestKit.EnsureUI(); }

		[Fact]
		public void Title_accepts_on_a_pressed_affirm()
		{
			var handler = new Common_MachTitleHandler();
			Assert.True(ScreenTestKit.Show(handler));
			Assert.Equal(HandlerAction.HA_ACCEPT_NO_ANIM, handler.GetReturnValue().actionToExit);
			Assert.False(handler.GetReturnValue().please_quit);
		}

		[Fact]
		public void Pc_text_popup_hands_back_an_empty_entry_as_accepted_and_escape_as_canceled()
		{
			DORNEMEX.IPlatformKeyboard keyboard = DORNEMEX.PlatformProxy.platformUserFeatures.GetKeyboard();
			// Drive runs the popup to its end. No text is typed, so the result must be ACCEPTED
			// with an empty string.
			Assert.True(ScreenTestKit.Drive(keyboard.ShowKeyboard("Name Entry", "Please enter your name for Career", 20)));
			Assert.Equal(DORNEMEX.PlatformKeyboardExitState.ACCEPTED, keyboard.GetLastResult().exit_state);
			Assert.Equal("", keyboard.GetLastResult().text);

			bool done = false;
			// Wrap sets done once the popup's enumerator finishes, so the frame loop below can
			// toggle keys while it waits.
			DORNEMEX.Utility.Coroutines.DORNEMEXCoroutine.StartCoroutine(BootedGame.Wrap(keyboard.ShowKeyboard("Name Entry", "", 20), () => done = true));
			int frame = 0;
			// Escape is held on even frames and released on odd ones (frame 1 up, 2 down, 3 up),
			// which gives repeated fresh presses instead of one long hold. The limit is 600
			// frames.
			Assert.True(BootedGame.RunUntil(() => { UnityEngine.Input.SetKey(UnityEngine.KeyCode.Escape, ++frame % 2 == 0); return done; }, 600));
			// The loop may stop on a frame with Escape held, so the key is released here.
			UnityEngine.Input.SetKey(UnityEngine.KeyCode.Escape, false);
			Assert.Equal(DORNEMEX.PlatformKeyboardExitState.CANCELED, keyboard.GetLastResult().exit_state);
		}

		[Fact]
		public void Pc_text_popup_opened_with_enter_still_held_waits_for_the_next_enter()
		{
			DORNEMEX.IPlatformKeyboard keyboard = DORNEMEX.PlatformProxy.platformUserFeatures.GetKeyboard();
			bool done = false;
			// Enter went down a few frames before the popup opens, as the press that opened it did.
			UnityEngine.Input.SetKey(UnityEngine.KeyCode.Return, true);
			try
			{
				// Return stays held for 5 frames before the popup opens, so the press is already
				// down when the popup starts.
				BootedGame.RunUntil(() => false, 5);
				DORNEMEX.Utility.Coroutines.DORNEMEXCoroutine.StartCoroutine(BootedGame.Wrap(keyboard.ShowKeyboard("Name Entry", "", 20), () => done = true));
				// Holding the same press for 60 frames must not close the popup.
				Assert.False(BootedGame.RunUntil(() => done, 60));
				UnityEngine.Input.SetKey(UnityEngine.KeyCode.Return, false);
				// Releasing the key alone must not close it either; only the new press below does.
				Assert.False(BootedGame.RunUntil(() => done, 10));
				UnityEngine.Input.SetKey(UnityEngine.KeyCode.Return, true);
				Assert.True(BootedGame.RunUntil(() => done, 600));
			}
			finally { UnityEngine.Input.SetKey(UnityEngine.KeyCode.Return, false); }
			Assert.Equal(DORNEMEX.PlatformKeyboardExitState.ACCEPTED, keyboard.GetLastResult().exit_state);
		}

		[Fact]
		public void Main_menu_hands_back_the_selected_tile_on_a_pressed_affirm()
		{
			// NONE gives the grid no preset selection, so it starts from its own first tile.
			var handler = new Common_GridMainMenuHandler(Common_GridMainMenuReturn.ReturnValue.NONE);
			Assert.True(ScreenTestKit.Show(handler));
			Assert.Equal(HandlerAction.HA_ACCEPT, handler.GetReturnValue().actionToExit);
			// Career is the grid's starting tile.
			Assert.Equal(Common_GridMainMenuReturn.ReturnValue.CAREER, handler.GetReturnValue().selection);
		}

		[Fact]
		public void Options_home_goes_back_on_a_pressed_cancel_when_it_shows_the_saved_settings()
		{
			// The gameplay page offers two qualify styles; a saved one it can't show counts as a change,
			// and leaving then asks "save changes?" (cancel stays). So the saved ones are set to the default.
			Settings.Data sd = GSProxy.playerState.GetSettingsData();
			// The three saved values, kept in settings order so the finally block can put each one
			// back.
			Settings.PQRSetting[] pqr = { sd.racePracticeQualify, sd.championshipPracticeQualify, sd.careerPracticeQualify };
			sd.racePracticeQualify = sd.championshipPracticeQualify = sd.careerPracticeQualify = Settings.PQRSetting.PRACTICE_QUICK_QUALIFY;
			// The front end's top bar, as a scene named after it would build it.
			UnityEngine.GameObject bar = ModeTopBar.isInstantiated ? null : UnityEngine.StandIn.SceneBuilder.Build(typeof(ModeTopBar).Assembly, nameof(ModeTopBar));
			try
			{
				var handler = new Options_TabRootHandler(ScreenSource.OPTIONS);
				// SetStartingMode's result is passed to DoScreen. CancelingInputDevice is the
				// input device passed in, and the frame limit is 2000.
				Assert.True(ScreenTestKit.Drive(MachUIWindowManager.DoScreen(handler, ModeTopBar.Instance.SetStartingMode(ModeTopBar.BarMode.OPTIONS, ModeTopBar.BlurMode.ON)), 2000, new CancelingInputDevice()));
				Assert.Equal(HandlerAction.HA_BACK, handler.GetReturnValue().actionToExit);
				Assert.Equal(Options_TabRootReturn.ReturnValue.EXIT, handler.GetReturnValue().selection);
			}
			finally
			{
				UnityEngine.Object.Destroy(bar);
				// Restored even on failure, because the settings data belongs to the shared player
				// state.
				sd.racePracticeQualify = pqr[0]; sd.championshipPracticeQualify = pqr[1]; sd.careerPracticeQualify = pqr[2];
			}
		}
	}
}
