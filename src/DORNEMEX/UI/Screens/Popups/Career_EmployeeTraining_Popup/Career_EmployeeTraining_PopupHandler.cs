/*
 * Runs the employee training screen. mach_init pushes the employee, status bar and prices to the
 * view, then mach_update polls input once per frame. After every selection change it re-reads the
 * three chosen levels, asks career progress for each department's price, and checks whether the
 * wallet snapshot covers the total. Accepting while affordable trains each department whose chosen
 * level is above its current skill, raises awards and exits. is_popup picks between a cancelable
 * popup that saves after a purchase and a post-season screen with no cancel that may show a
 * one-time tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Screens.Popups.TutorialScreens;


namespace DORNEMEX.UI.Screens.Popups.Career_EmployeeTraining_Popup {
	public class Career_EmployeeTraining_PopupReturn : HandlerReturn {
		public Career_EmployeeTraining_PopupReturn( HandlerAction action_to_exit )
			: base( action_to_exit ) { }
	}

	public class Career_EmployeeTraining_PopupHandler
	: AMachScreenHandler<Career_EmployeeTraining_PopupReturn> {

		private EmployeeDisplay m_employee;
		private int m_bay_idx;
		private LeagueType m_current_series;
		/// <summary>
		/// Read from career progress once in mach_init and not refreshed while the screen is open.
		/// </summary>
		private int m_wallet;
		/// <summary>
		/// Gates the accept button. It stays false until update_cost_display first runs.
		/// </summary>
		private bool m_has_the_money;
		private bool m_is_popup;

		/// <summary>
		/// Passing false for is_popup gives the post-season variant: no cancel, a lower level cap
		/// and the tutorial check.
		/// </summary>
		public Career_EmployeeTraining_PopupHandler( bool is_popup, EmployeeDisplay employee, int bay_index, HandlerAction action_to_enter )
					: base( typeof( Career_EmployeeTraining_Popup ).ToString(), action_to_enter ) {
			m_is_popup = is_popup;
			m_employee = employee;
			m_bay_idx = bay_index;
		}

		protected override void mach_init() {
			// Sent before "SetupButtons" because the view caps levels only for nodes built after
			// this flag is set.
			m_screen.DoImmediateAction< bool >( "EnablePostSeasonDisplay", !m_is_popup );

			ICareerProgress careerProgress = get_career_progress();
			m_current_series = InterfaceSingleton< LeagueManager, ILeagueManager >.Instance.GetCurrentLeagueInfo().leagueType;

			m_screen.DoImmediateAction< EmployeeDisplay >( "SetupButtons", m_employee );

			set_status_bar();

			// The wallet must be stored before update_cost_display, which compares the total
			// against it.
			m_wallet = careerProgress.GetCareerPlayerState().GetMoney();
			update_cost_display();

			base.mach_init();
		}


		/// <summary>
		/// Always returns a value, so the popup setting always comes from the constructor flag.
		/// </summary>
		protected override bool? override_as_popup() {
			return m_is_popup;
		}

		protected override IEnumerator mach_transition_on() {
			yield return base.mach_transition_on();

			// The tutorial appears only on the post-season screen, once the screen has
			// transitioned on. It is marked shown only after the tutorial screen finishes, so it
			// is not shown again.
			if ( !m_is_popup ) {
				ICareerProgress cp = get_career_progress();
				if ( cp.ShouldShowTutorial( TutorialType.EMPLOYEE_TRAINING ) ) {
					BaseTutorialScreenHandler tutorial = new BaseTutorialScreenHandler( "EmployeeTraining", HandlerAction.HA_PRESENT );
					yield return MachUIWindowManager.DoScreen( tutorial, null );
					cp.NotifyTutorialShown( TutorialType.EMPLOYEE_TRAINING );
				}
			}
		}

		protected override IEnumerator mach_update() {
			bool exit = false;

			while ( !exit ) {
				// Accept is ignored while the total exceeds the wallet.
				if ( m_input_state.ACCEPT_BTN && m_has_the_money ) {
					ICareerProgress cp = get_career_progress();
					int new_skill = m_screen.GetValue< int >( "GetAeroStat" );
					// Only a strictly higher level is trained. For example, with skill 3, cap 8
					// and chosen level 8, the department is trained and, because 8 reaches the
					// cap, the stat-maxed award fires; choosing 3 trains nothing.
					if ( new_skill > m_employee.aerodynamicsSkill ) {
						cp.TrainEmployee( m_current_series, m_bay_idx, m_employee.id, TeamDepartmentType.TDT_AERODYNAMICS, new_skill );

						if ( new_skill >= m_employee.aerodynamicsSkillCap ) {
							AwardManager.NotifyAwardCompleted( AwardType.EMPLOYEE_STAT_MAXED );
						}
					}
					new_skill = m_screen.GetValue< int >( "GetEngineStat" );
					if ( new_skill > m_employee.engineSkill ) {
						cp.TrainEmployee( m_current_series, m_bay_idx, m_employee.id, TeamDepartmentType.TDT_ENGINE, new_skill );

						if ( new_skill >= m_employee.engineSkillCap ) {
							AwardManager.NotifyAwardCompleted( AwardType.EMPLOYEE_STAT_MAXED );
						}
					}
					new_skill = m_screen.GetValue< int >( "GetSuspensionStat" );
					if ( new_skill > m_employee.suspensionSkill ) {
						cp.TrainEmployee( m_current_series, m_bay_idx, m_employee.id, TeamDepartmentType.TDT_SUSPENSION, new_skill );

						if ( new_skill >= m_employee.suspensionSkillCap ) {
							AwardManager.NotifyAwardCompleted( AwardType.EMPLOYEE_STAT_MAXED );
						}
					}

					// Reached on every affordable accept, whether or not any level changed, and
					// the first-trained award is notified in the same way.
					SetReturnValue( new Career_EmployeeTraining_PopupReturn( HandlerAction.HA_ACCEPT_NO_ANIM ) );
					exit = true;

					AwardManager.NotifyAwardCompleted( AwardType.FIRST_EMPLOYEE_TRAINED );
					if ( m_is_popup ) {
						// Only the popup variant saves after a purchase.
						yield return MemCardSystem.Save();
					}
				}
				else if ( m_input_state.CANCEL_BTN && m_is_popup ) {
					SetReturnValue( new Career_EmployeeTraining_PopupReturn( HandlerAction.HA_BACK ) );
					exit = true;
				}
				else if ( m_input_state.UP ) {
					// Waits for the animated move to finish before pricing, so the prices read the
					// newly selected row.
					yield return m_screen.DoAction( "SelectUp" );
					update_cost_display();
				}
				else if ( m_input_state.DOWN ) {
					yield return m_screen.DoAction( "SelectDown" );
					update_cost_display();
				}
				else if ( m_input_state.LEFT ) {
					// Left and right change the chosen level, so prices and
					// m_has_the_money are refreshed after each change.
					m_screen.DoImmediateAction( "SelectLeft" );
					update_cost_display();
				}
				else if ( m_input_state.RIGHT ) {
					m_screen.DoImmediateAction( "SelectRight" );
					update_cost_display();
				}

				// Yields one frame so input is checked once per frame.
				yield return null;
			}
		}

		protected override IEnumerator mach_transition_off() {
			yield return base.mach_transition_off();
		}

		public override Career_EmployeeTraining_PopupReturn GetExitValue() {
			return new Career_EmployeeTraining_PopupReturn( HandlerAction.HA_EXIT );
		}

		private void update_cost_display() {
			m_screen.DoImmediateAction< List<int> >( "SetCostDisplayText", get_cost_breakout() );

			// For example, prices of 1000, 0 and 500 with a wallet of 1200 give 1500 > 1200, so
			// accept is blocked and the view hides the purchase prompt.
			m_has_the_money = calculate_total_cost() <= m_wallet;
			m_screen.DoImmediateAction< bool >( "ShowPurchaseButton", m_has_the_money );
		}

		private int get_department_training_cost( TeamDepartmentType department, int new_score ) {
			ICareerProgress careerProgress = get_career_progress();
			int cost = careerProgress.GetEmployeeTrainingCost( m_current_series, m_bay_idx, m_employee.id, department, new_score );
			return cost;
		}

		/// <summary>
		/// The order must match the indices in the view's set_cost_display_text. The total is
		/// priced again through calculate_total_cost, so each department is priced twice here.
		/// </summary>
		List<int> get_cost_breakout() {
			return new List<int>() {
				get_department_training_cost( TeamDepartmentType.TDT_ENGINE, m_screen.GetValue< int >( "GetEngineStat" ) ),
				get_department_training_cost( TeamDepartmentType.TDT_AERODYNAMICS, m_screen.GetValue< int >( "GetAeroStat" ) ),
				get_department_training_cost( TeamDepartmentType.TDT_SUSPENSION, m_screen.GetValue< int >( "GetSuspensionStat" ) ),
				calculate_total_cost()};
		}
		int calculate_total_cost() {
			int total_cost = 0;
			total_cost += get_department_training_cost( TeamDepartmentType.TDT_AERODYNAMICS, m_screen.GetValue< int >( "GetAeroStat" ) );
			total_cost += get_department_training_cost( TeamDepartmentType.TDT_ENGINE, m_screen.GetValue< int >( "GetEngineStat" ) );
			total_cost += get_department_training_cost( TeamDepartmentType.TDT_SUSPENSION, m_screen.GetValue< int >( "GetSuspensionStat" ) );
			return total_cost;
		}

		/// <summary>
		/// Fetched fresh on each call rather than cached.
		/// </summary>
		ICareerProgress get_career_progress() {
			ICareerProgress careerProgress = GSProxy.gameState.GetCareerProgress();
			return careerProgress;
		}

		void set_status_bar() {
			ICareerProgress careerProgress = get_career_progress();
			ICareerPlayerState careerPlayerState = careerProgress.GetCareerPlayerState();
			m_screen.DoImmediateAction< Mach_CareerStatusDisplay.StatusBarDisplayInfo >( "SetStatusDisplay",
				new Mach_CareerStatusDisplay.StatusBarDisplayInfo( careerPlayerState.GetFans(), careerPlayerState.GetMoney(), careerProgress.GetCurrentSeasonCount(), careerPlayerState.HasMomentum() ) );
		}
	}
}
