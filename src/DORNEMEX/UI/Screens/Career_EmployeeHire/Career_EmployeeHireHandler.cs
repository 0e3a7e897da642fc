/*
 * Handles input for the hire screen: left and right move the selection, cancel returns HA_BACK,
 * and accept tries to hire the selected employee. In season, accept finds that employee among the
 * current team's prospects, adds them, charges the hire cost and clears the prospects. In
 * post-season, the wallet check and the hire are skipped, and the chosen id is returned with
 * accept left false. The screen is filled in child_screen_activated, from the team's prospects in
 * season or from the game state's prospect list in post-season.
 */
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;
using DORNEMEX.Types;

namespace DORNEMEX.UI.Screens.Career_EmployeeHire
{
    public class Career_EmployeeHireHandler : AMachScreenHandler<Career_EmployeeHireReturn>
    {
        /// <summary>
        /// Switches the screen between in-season hiring and post-season selection.
        /// </summary>
        private bool m_is_postseason = false;

        public Career_EmployeeHireHandler(bool activate_postseason, HandlerAction action_to_enter = HandlerAction.HA_PRESENT) : base(typeof(Career_EmployeeHire).ToString(), action_to_enter)
        {
            m_is_postseason = activate_postseason;
        }

        protected override void mach_init() { }

        protected override IEnumerator mach_update()
        {
            bool exit = false;

            while (exit == false)
            {
                bool did_yield = false;
                if (m_input_state.CANCEL_BTN)
                {
                    SetReturnValue(new Career_EmployeeHireReturn(HandlerAction.HA_BACK));
                    exit = true;
                }
                else if (m_input_state.ACCEPT_BTN)
                {
                    // A null result ignores the press and keeps the screen open.
                    HireableEmployee hireable_employee = m_screen.GetValue<HireableEmployee>("GetSelectedEmployee");

                    if(hireable_employee != null)
                    {
                        ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
                        // In post-season the wallet check is skipped.
                        if (career_progress.GetCareerPlayerState().GetMoney() >= hireable_employee.hireCost || m_is_postseason)
                        {
                            Career_EmployeeHireReturn exit_return = new Career_EmployeeHireReturn(HandlerAction.HA_ACCEPT);
                            exit_return.selectedEmployee = hireable_employee.employee.id;

                            if(m_is_postseason == false)
                            {
                                bool employee_was_hired = false;
                                foreach(HireableEmployee prospect in career_progress.GetCareerPlayerState().GetCurrentTeam().prospects)
                                {
                                    if(prospect.employee.id.Equals(hireable_employee.employee.id))
                                    {
                                        // A false result from AddEmployee is logged and leaves
                                        // employee_was_hired as it was.
                                        if(!career_progress.GetCareerPlayerState().GetCurrentTeam().AddEmployee(prospect.employee))
                                        {
                                            Logger.LogError("Team is at maximum employee capacity.");
                                        }
                                        else
                                        {
                                            employee_was_hired = true;
                                        }
                                    }
                                }

                                if (!employee_was_hired)
                                {
                                    Logger.LogError("Could not find this employee to add to the competitor's departments.");
                                }
                                else
                                {
                                    // The cost is deducted and the prospects cleared only after a
                                    // successful add.
                                    career_progress.GetCareerPlayerState().AdjustMoneyAmount(-hireable_employee.hireCost);
                                    career_progress.GetCareerPlayerState().GetCurrentTeam().prospects.Clear();
                                }
                                // In season, accept is set whether or not the add succeeded, and
                                // the screen exits either way.
                                exit_return.accept = true;
                            }

                            SetReturnValue(exit_return);
                            exit = true;
                        }
                    }
                }
                else if (m_input_state.LEFT)
                {
                    //Select left
                    m_screen.DoImmediateAction("SelectLeft");
                }
                else if (m_input_state.RIGHT)
                {
                    //Select Right
                    m_screen.DoImmediateAction("SelectRight");
                }

                if(!did_yield)
                {
                    yield return null;
                }
            }
        }
        protected override void child_screen_activated() { update_screen(); }
        public override Career_EmployeeHireReturn GetExitValue() { return new Career_EmployeeHireReturn(HandlerAction.HA_EXIT); }


        /// <summary>
        /// The wallet is sent before the cards are built; the hire button and post-season items are
        /// then set by mode.
        /// </summary>
        private void update_screen()
        {
            LeagueType series = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            update_wallet_display(series);
            update_employee_buttons(series);
            m_screen.DoImmediateAction("ShowHireButton", !m_is_postseason);
            m_screen.DoImmediateAction("SetPostSeasonDisplay", m_is_postseason);

        }
        private void update_wallet_display(LeagueType series)
        {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            int wallet_total = career_progress.GetCareerPlayerState().GetMoney();
            m_screen.DoImmediateAction("SetWallet", wallet_total);
        }
        /// <summary>
        /// Post-season uses the game state's prospects, otherwise the current team's. The wallet is
        /// sent along so each card can be marked by affordability.
        /// </summary>
        private void update_employee_buttons(LeagueType series)
        {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
            int wallet_total = career_progress.GetCareerPlayerState().GetMoney();
            List<HireableEmployee> hireable_employees;

            if(m_is_postseason)
            {
                hireable_employees = GSProxy.gameState.GetProspects();
            }
            else
            {
                hireable_employees = career_progress.GetCareerPlayerState().GetCurrentTeam().prospects;
            }

            m_screen.DoImmediateAction("InitializeEmployees", new EmployeeButtonInfo(hireable_employees, wallet_total));
        }
    }
}
