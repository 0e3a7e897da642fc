/*
 * Runs the first-time intro as a loop that shows one screen per state and chooses the next state
 * from what that screen returns. The path goes from welcome, through input selection (PC only), to
 * experience choice, then to the settings tabs (Expert only), and ends with the win jingle. Each
 * screen has a FROM_BEGINNING and a FROM_END state, so the handler is built with HA_THIS when
 * moving forward and HA_BACK when returning. Picking an experience resets the general settings and
 * the quick race, championship and career track settings. On exit it marks the intro as shown and
 * saves to the memory card.
 */
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Common_MachWinJingle;
using DORNEMEX.UI.Screens.Intro_InputSelection;
using DORNEMEX.UI.Screens.Intro_MachWelcome;
using DORNEMEX.UI.Screens.Intro_MachDifficultySelection;
using DORNEMEX.UI.Screens.Options_MachAdjustSettings;
using DORNEMEX.UI.Screens.Options_TabRoot;
using DORNEMEX.Utility.MemCard;
using System.Collections;
using UnityEngine;
using DORNEMEX.Types;



namespace DORNEMEX.UI
{
	public class IntroRunner : AModeRunner
	{
		/// <summary>
		/// Each screen state comes in pairs: the FROM_END member means the screen was reached by
		/// going back from a later screen.
		/// </summary>
		private enum STATE
		{
			WELCOME_FROM_BEGINNING,
			WELCOME_FROM_END,

			CHOOSE_EXPERIENCE_FROM_BEGINNING,
			CHOOSE_EXPERIENCE_FROM_END,

			ADJUST_SETTINGS_FROM_BEGINNING,
			ADJUST_SETTINGS_FROM_END,

			INPUT_SELECTION_FROM_BEGINNING,
			INPUT_SELECTION_FROM_END,

			CHOOSE_JINGLE_FROM_BEGINNING,
			CHOOSE_JINGLE_FROM_END,
			
			EXIT
		}

		
		// NOTE:
		// We are using the "back" history, meaning we only pass handlers into DoScreen() if
		// we are moving forward. Otherwise, if we have to go backwards, the history will be
		// lost.  That's why we can't just fall through in cases like ADJUST_SETTINGS.

		public IntroRunner() {
		}

		/// <summary>
		/// This is checked again on each call, both when leaving the welcome screen and when
		/// backing out of the experience screen, so both directions agree on whether the input
		/// screen is in the path.
		/// </summary>
		private bool should_show_input_selection_screen()
		{
			return PlatformProxy.platformFeatures.GetPlatformType().isPC;
		}
		
		public override IEnumerator Run() 
		{
			// WELCOME_SCREEN can be reached from multiple sources
			// INPUT_SELECTION can be reached from multiple sources
			// CHOOSE_EXPERIENCE can be reached from multiple sources
			// ADJUST_SETTINGS can be reached from multiple sources

			state = STATE.WELCOME_FROM_BEGINNING;
			// The loop ends only when the jingle screen returns something other than BACK.
			while (state != STATE.EXIT)
			{
				switch (state)
				{
					case STATE.WELCOME_FROM_BEGINNING:
					case STATE.WELCOME_FROM_END:
						Intro_MachWelcomeHandler intro_mach_welcome_handler = new Intro_MachWelcomeHandler(
							state == STATE.WELCOME_FROM_BEGINNING ? HandlerAction.HA_THIS : HandlerAction.HA_BACK);
						yield return MachUIWindowManager.DoScreen(intro_mach_welcome_handler);
						if (should_show_input_selection_screen())
						{
							state = STATE.INPUT_SELECTION_FROM_BEGINNING;
						}
						else
						{
							state = STATE.CHOOSE_EXPERIENCE_FROM_BEGINNING;
						}
						break;

					///////////////////////////////////////////////////////////////////
					case STATE.INPUT_SELECTION_FROM_BEGINNING:
					case STATE.INPUT_SELECTION_FROM_END:
						Intro_InputSelectionHandler input_selection_handler = new 
							Intro_InputSelectionHandler(false, state == STATE.INPUT_SELECTION_FROM_BEGINNING ? HandlerAction.HA_THIS : HandlerAction.HA_BACK);						
						yield return MachUIWindowManager.DoScreen(input_selection_handler);

						// Any selection other than BACK moves forward, including one that is not
						// WHEEL.
						Intro_InputSelectionReturn retval = input_selection_handler.GetReturnValue();
						if (retval.selection == Intro_InputSelectionReturn.ReturnValue.BACK)
						{
							state = STATE.WELCOME_FROM_END;
						}
						else
						{
							PerPlayerSettings perPlayerSettings = GSProxy.playerState.GetPerPlayerSettingsData(0);
							// Only player 0's settings are written, and wheelHint becomes true
							// only for a WHEEL selection.
							perPlayerSettings.wheelHint = retval.selection == Intro_InputSelectionReturn.ReturnValue.WHEEL;
							state = STATE.CHOOSE_EXPERIENCE_FROM_BEGINNING;
						}
						break;

					///////////////////////////////////////////////////////////////////
					case STATE.CHOOSE_EXPERIENCE_FROM_BEGINNING:
					case STATE.CHOOSE_EXPERIENCE_FROM_END:
						Intro_MachDifficultySelectionHandler intro_mach_choose_experience = new Intro_MachDifficultySelectionHandler(state == STATE.CHOOSE_EXPERIENCE_FROM_BEGINNING ? HandlerAction.HA_THIS : HandlerAction.HA_BACK);
						yield return MachUIWindowManager.DoScreen(intro_mach_choose_experience);

						// if user wants to exit the experience screen, go back to the input selection or welcome screen
						if (intro_mach_choose_experience.GetReturnValue().selection == Intro_MachDifficultySelectionReturn.ReturnValue.EXIT)
						{
							// For example, on a non-PC platform, EXIT goes to WELCOME_FROM_END,
							// and that screen then leads straight back to
							// CHOOSE_EXPERIENCE_FROM_BEGINNING.
							if (should_show_input_selection_screen())
							{
								state = STATE.INPUT_SELECTION_FROM_END;
							}
							else
							{
								state = STATE.WELCOME_FROM_END;
							}
						}
						else
						{
							// A selection outside these four leaves state unchanged, so the loop
							// shows the experience screen again in the same direction.
							switch (intro_mach_choose_experience.GetReturnValue().selection)
							{
								case Intro_MachDifficultySelectionReturn.ReturnValue.CASUAL:
									set_all_settings(Experience.Casual);
									state = STATE.CHOOSE_JINGLE_FROM_BEGINNING;
									break;
								case Intro_MachDifficultySelectionReturn.ReturnValue.NORMAL:
									set_all_settings(Experience.Normal);
									state = STATE.CHOOSE_JINGLE_FROM_BEGINNING;
									break;
								case Intro_MachDifficultySelectionReturn.ReturnValue.HARD:
									set_all_settings(Experience.Hard);
									state = STATE.CHOOSE_JINGLE_FROM_BEGINNING;
									break;
								// Only Expert goes through the settings tabs, and it applies its
								// defaults first, so the tabs open showing those values.
								case Intro_MachDifficultySelectionReturn.ReturnValue.EXPERT:
									set_all_settings(Experience.Expert);
									state = STATE.ADJUST_SETTINGS_FROM_BEGINNING;
									break;
							}
						}

						break;

					///////////////////////////////////////////////////////////////////
					case STATE.ADJUST_SETTINGS_FROM_BEGINNING:
					case STATE.ADJUST_SETTINGS_FROM_END:
						
						// special case for intro - we are opening up the settings screen in the top level slot, because it can possible talk to the same slot
						ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OPTIONS, ModeTopBar.BlurMode.ON);
						Options_TabRootHandler intro_adjust_settings = new Options_TabRootHandler(ScreenSource.INTRO);
						yield return MachUIWindowManager.DoScreen(intro_adjust_settings);
						// The top bar is turned off whichever way the settings screen was left,
						// before the return value is checked.
						ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF, ModeTopBar.BlurMode.OFF);

						// Going back from settings returns to the experience screen, and picking
						// again there reapplies that experience's defaults over any edits.
						if (intro_adjust_settings.GetReturnValue().actionToExit == HandlerAction.HA_BACK)
						{
							state = STATE.CHOOSE_EXPERIENCE_FROM_END;
						}
						else
						{
							state = STATE.CHOOSE_JINGLE_FROM_BEGINNING;
						}
						break;

					///////////////////////////////////////////////////////////////////
					case STATE.CHOOSE_JINGLE_FROM_BEGINNING:
					case STATE.CHOOSE_JINGLE_FROM_END:
						Common_MachWinJingleHandler winJingleHandler = new Common_MachWinJingleHandler(
                            true, 
							state == STATE.CHOOSE_JINGLE_FROM_BEGINNING ? HandlerAction.HA_THIS : HandlerAction.HA_BACK);
						
						yield return MachUIWindowManager.DoScreen(winJingleHandler);

						// BACK from the jingle returns to the experience screen even when the
						// player came through the settings tabs.
						if (winJingleHandler.GetReturnValue().selection == Common_MachWinJingleReturn.ReturnValue.BACK)
						{
							state = STATE.CHOOSE_EXPERIENCE_FROM_END;
						}
						else
						{
							state = STATE.EXIT;
						}

						break;
				}
			}

			// This runs only after the loop reaches EXIT, so backing out never saves.
			yield return prep_for_exit();
			yield return null;
		}

		
		private static IEnumerator prep_for_exit()
		{
			// The flag is set before Save so that it is written in the same save.
			GSProxy.playerState.SetHasShownIntro(true);
			yield return MemCardSystem.Save();
		}

		/// <summary>
		/// General settings are reset first, then track settings for each game mode.
		/// </summary>
		private static void set_all_settings(Experience experience)
		{
			Defaults.SetDefaultsForExperience(GSProxy.playerState.GetSettingsData(), experience);
			set_all_track_settings(experience);
		}

		private static void set_all_track_settings(Experience experience)
		{
			// Set quick race, championship, and career settings
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.QUICK_RACE);
			set_track_settings_for_experience(experience);
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
			set_track_settings_for_experience(experience);
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
			set_track_settings_for_experience(experience);
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
		}

		private static void set_track_settings_for_experience(Experience experience)
		{
			GameState.TrackSettingsDefaults.SetDefaultsForExperience(GameState.GSProxy.gameState.GetTrackSettingsData(), experience);
		}

		/// <summary>
		/// This is read and written only by Run. It starts at WELCOME_FROM_BEGINNING on each run.
		/// </summary>
		private STATE state;
	}
}
