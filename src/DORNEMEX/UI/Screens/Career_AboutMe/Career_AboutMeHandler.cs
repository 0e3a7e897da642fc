/*
 * Controls the About Me tab by reading career progress from game state and pushing it to the
 * Career_AboutMe screen as named messages. A coroutine polls input until cancel. The display is
 * refreshed on init and again each time the tab becomes the active child screen, and those
 * refreshes set the flags mach_update reads. Accept and Start open the reputation and stats popups
 * and wait for them, with m_popup_is_up reported to the base class in the meantime. The alternate
 * buttons only record a Career_TabRootReturn for the tab root. During a hot seat season in the
 * intro league, the reputation panel, its tutorial and its popup are all suppressed.
 */
using System.Collections;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Career_TabRoot;
using DORNEMEX.UI.Screens.Popups.TutorialScreens;
using DORNEMEX.UI.Screens.Career_Reputation;
using DORNEMEX.UI.Screens.Career_Stats;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Career_AboutMe
{
	public class Career_AboutMeHandler : AMachScreenHandler<Career_TabRootReturn>
	{
		private bool m_has_custom_car;
		private bool m_has_alternate_paints;
		private bool m_popup_is_up;
		private bool m_is_active;
		

		
		public Career_AboutMeHandler()
			:base(typeof(Career_AboutMe).ToString(), HandlerAction.HA_PRESENT)
		{
		}

		protected override void mach_init()
		{
			m_is_active = false;
			set_character_name();
			refresh_display();
			base.mach_init();
		}

		/// <summary>
		/// The tutorial check runs once, when this coroutine starts, and only if the tab is already
		/// active. After the tutorial screen finishes, it is reported as shown to career progress.
		/// </summary>
		protected override IEnumerator mach_update()
		{
			if (m_is_active && GSProxy.gameState.GetCareerProgress().ShouldShowTutorial(TutorialType.REPUTATION ) && !is_hot_seat_season())
			{
				var reputationTutorial = new BaseTutorialScreenHandler("Reputation", HandlerAction.HA_PRESENT);
				yield return MachUIWindowManager.DoScreen(reputationTutorial, null);
				GSProxy.gameState.GetCareerProgress().NotifyTutorialShown(TutorialType.REPUTATION);
			}
			

			// Only cancel ends the loop. ALT1 and ALT2 set a return value but keep polling. The
			// branches form one else-if chain, so at most one button is handled per frame, in the
			// order listed.
			bool should_exit = false;
			while (!should_exit)
			{
				if (m_input_state.CANCEL_BTN)
				{
					ClearInput();
					SetReturnValue(new Career_TabRootReturn(HandlerAction.HA_BACK));
					should_exit = true;
				}
				else if (m_input_state.ACCEPT_BTN && !is_hot_seat_season())
				{
					// The flag is raised before the popup coroutine and dropped after it finishes,
					// so subscreen_popup_is_up reports true for the whole time the reputation
					// screen is open.
					m_popup_is_up = true;
					var repHandler = new Career_ReputationHandler();
					yield return MachUIWindowManager.DoScreen(repHandler, null);
					m_popup_is_up = false;
				}
				else if (m_input_state.ALT1_BTN)
				{
					var param = new Career_TabRootReturn(HandlerAction.HA_OPTION);
					param.selection = Career_TabRootReturn.ReturnValue.CHARACTER_CREATOR;
					SetReturnValue(param);
				}
				else if (m_input_state.ALT2_BTN && (m_has_custom_car || m_has_alternate_paints))
				{
					var param = new Career_TabRootReturn(HandlerAction.HA_OPTION);
					param.selection = Career_TabRootReturn.ReturnValue.PAINTKIT;
					SetReturnValue(param);
				}
				else if (m_input_state.START)
				{
					m_popup_is_up = true;
					var statsHandler = new Career_StatsHandler();
					yield return MachUIWindowManager.DoScreen(statsHandler, null);
					m_popup_is_up = false;
				}
				yield return null;
			}
		}

		public override Career_TabRootReturn GetExitValue()
		{
			return new Career_TabRootReturn(HandlerAction.HA_EXIT);
		}

		protected override bool subscreen_popup_is_up() 
		{
			return m_popup_is_up;
		}

		protected override string get_tab_name()
		{
			return "About Me";
		}

		protected override void child_screen_activated()
		{
			m_is_active = true;
			refresh_display();
			base.child_screen_activated();
		}

		protected override void child_screen_deactivated()
		{
			m_is_active = false;
			// Clearing the return value drops any option chosen with ALT1 or ALT2 while this tab
			// was active.
			SetReturnValue(null);
			base.child_screen_deactivated();
			
		}


		/// <summary>
		/// Sends the totals every time, then the league-dependent displays, then toggles the
		/// reputation panel. Reputation figures are sent only when the panel is shown. Friend and
		/// rival counts include only relationships at CareerProgressUtil.maxRelationLevel, across
		/// any league.
		/// </summary>
		private void refresh_display()
		{
			ICareerProgress progress = get_career_progress();

			m_screen.DoImmediateAction<StatParams>("SetStats", 
				new StatParams(
					progress.CalcTotalRaces(),
					progress.GetCurrentSeasonCount(),
					progress.CalcTotalTop10s(),
					progress.CalcTotalTop5s(),
					progress.CalcTotalWins(),
					progress.CalcTotalChampionshipWins()));

			set_league_dependent_displays();

			bool showReputation = !is_hot_seat_season();
			m_screen.DoImmediateAction<bool>("ShowReputation", showReputation);
			if ( showReputation )
			{
				int reputation_score = progress.GetReputationScore();
				int max_relationship_level = CareerProgressUtil.maxRelationLevel;

				m_screen.DoImmediateAction<ReputationParams>("SetReputation", 
					new ReputationParams(
						reputation_score,
						MachStyleSupplier.reputationStateColor(reputation_score),
						progress.GetFriendCountByFriendLevelInAnyLeague(max_relationship_level),
						progress.GetRivalCountByAngerLevelInAnyLeague(max_relationship_level)));
			}
		}

		private void set_character_name()
		{
			ICareerProgress progress = get_career_progress();
			// The casts require the progress object to be a CareerProgress. The first and last
			// names are joined with one space.
			string name = ((CareerProgress)progress).GetCharacterFirstName() + " ";
			name += ((CareerProgress)progress).GetCharacterLastName();
			m_screen.DoImmediateAction<string>("SetName", name);
		}

		private void set_league_dependent_displays()
		{
			ICareerProgress progress = get_career_progress();
			LeagueType current_league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
			
			m_screen.DoImmediateAction<IPersona>("SetDriverCard", InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetPersonaFromAnyLeagueByPersonaId(PersonaId.CAREER_PERSONA_ID));
			// A custom car means the player's car appearance in the current league equals the
			// career appearance id. Either that or multiple paint jobs enables the paint kit
			// option.
			m_has_custom_car = progress.GetPlayerCarAppearance(current_league) == CarAppearanceId.CAREER_ID;
			m_has_alternate_paints = CareerProgressUtil.HasMultiplePaintjobs(current_league);
			m_screen.DoImmediateAction<bool>("ShowPaintkitButton", m_has_custom_car || m_has_alternate_paints);
		}

		/// <summary>
		/// True only when the player is in a hot seat league and that league is the intro league. A
		/// hot seat in any other league returns false.
		/// </summary>
		private bool is_hot_seat_season()
		{
			var careerPlayerState = get_career_progress().GetCareerPlayerState();
			var introLeague = ((ICareerPlayerStateController)careerPlayerState).GetIntroLeague();
			return careerPlayerState.PlayerIsInHotSeatLeague() && careerPlayerState.GetHotSeatLeague() == introLeague;
		}

		private ICareerProgress get_career_progress()
		{
			ICareerProgress progress = GSProxy.gameState.GetCareerProgress();
			return progress;
		}
	}
}
