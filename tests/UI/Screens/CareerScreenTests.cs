using DORNEMEX;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Career_DepartmentManagement;
using DORNEMEX.UI.Screens.Popups.TutorialScreens;
using DORNEMEX.Input;
using DORNEMEX.Utility.MemCard;
using Xunit;

namespace Tests.UI.Screens
{
	[Collection("Screens")]
	public class CareerScreenTests
	{
		public CareerScreenTests() { ScreenTestKit.EnsureUI(); }

		[Fact]
		public void Department_purchase_is_in_the_saved_data()
		{
			LeagueType old_league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
			GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
			// A fresh career, whatever an earlier test saved or activated.
			IMemCardSavable career_state = (IMemCardSavable)GSProxy.gameState;
			career_state.ResetSaveDataGameYearDependent();
			try
			{
				ICareerProgress career = GSProxy.gameState.GetCareerProgress();
				Assert.True(BootedGame.Run(career.Activate(GSProxy.gameState.GetGameDataProvider(), LeagueType.CUP)));
				Assert.True(BootedGame.Run(career.NotifyStartNewSeason()));
				Assert.True(BootedGame.Run(LeagueManager.Instance.SetCurrentLeague(LeagueType.CUP)));
				// A team of the player's own in the current league, as the post-season team creation starts it, and money.
				career.StartPlayerOwnedTeam("Test Team", career.GetCustomTeamLogoList()[0].id, LeagueType.CUP, TeamChassisType.TCT_SHORT_TRACK,
					TeamDataLibrary.GetStaticDataByLeague(LeagueType.CUP).initialHires[0].id, career.GetAvailableSponsors(LeagueType.CUP)[0].id);
				((ICareerPlayerStateController)career.GetCareerPlayerState()).AddMoney(10000000);
				int bay = career.GetPlayerBayIndex(LeagueType.CUP);
				int level = career.GetDepartment(LeagueType.CUP, bay, TeamDepartmentType.TDT_ENGINE).level;

				// Opened as the team management screen opens it; up raises the selected (engine) level, affirm buys.
				var handler = new Career_DepartmentManagementHandler(true, HandlerAction.HA_PRESENT_ALT);
				Assert.True(ScreenTestKit.Show(handler, 2000, new UpThenAffirmDevice()));
				Assert.True(handler.GetReturnValue().accept);

				// The saved data, loaded as the main menu loads it, into a career the career runner then activates.
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
				MemCardSystem.ResetSaveData();
				Assert.True(BootedGame.Run(MemCardSystem.Load(), 50000));
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
				career = GSProxy.gameState.GetCareerProgress();
				Assert.True(BootedGame.Run(career.Activate(GSProxy.gameState.GetGameDataProvider(), LeagueType.CUP)));
				Assert.Equal(level + 1, career.GetDepartment(LeagueType.CUP, bay, TeamDepartmentType.TDT_ENGINE).level);
			}
			finally
			{
				career_state.ResetSaveDataGameYearDependent();
				Assert.True(BootedGame.Run(LeagueManager.Instance.SetCurrentLeague(old_league)));
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
			}
		}

		[Fact]
		public void Tutorial_pages_through_to_its_return_on_affirm()
		{
			// As the work plan screen opens it the first time.
			var tutorial = new BaseTutorialScreenHandler("Workplan");
			Assert.True(ScreenTestKit.Show(tutorial));
			Assert.Equal(HandlerAction.HA_ACCEPT_NO_ANIM, tutorial.GetReturnValue().actionToExit);
		}

		/// <summary>The affirming test device, pressing up once, then affirm on every other poll.</summary>
		class UpThenAffirmDevice : AffirmingInputDevice, IMGIInputDevice
		{
			int m_polls;
			void IMGIInputDevice.GetState(ref VirtualControllerState s)
			{
				if (++m_polls == 60) s.SetButton(ControllerDigitalControlType.DPAD_UP, true);
				else if (m_polls > 120) s.SetButton(ControllerDigitalControlType.SOUTH, m_polls % 2 == 0);
			}
		}
	}
}
