/*
 * Runs the career screen where the player picks one employee to hire, either as the first-hire
 * step that ends in a confirmation popup or as a popup version that hires straight into a bay and
 * saves. mach_init loads the candidates from career progress, sends the wallet and candidates to
 * the screen and refreshes the selected-employee display. mach_update then polls input once per
 * frame: it moves the selection, recomputes affordability and sets a return value before leaving
 * its loop. The wallet is the player's money minus the post-season offset. Both the handler and
 * the screen find the current choice through the "GetSelectedEmployee" query.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.Popups.TutorialScreens;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Career_EmployeeHire
{
    public class Career_EmployeeHireHandler : AMachScreenHandler<Career_EmployeeHireReturn>
    {
        /// <summary>
        /// Filled in mach_init; determine_employee_is_affordable looks up hire costs here by id, so
        /// it must hold every employee the screen can select.
        /// </summary>
        private List<HireableEmployee> m_employee_list;

        // If non-zero, indicates that we are creating employees for the post-season bonus.
        private int m_post_season_wallet_offset;
        /// <summary>
        /// Chooses both the candidate source and what accepting does; it is also returned by
        /// override_as_popup.
        /// </summary>
        private bool m_is_popup;
        /// <summary>
        /// Only the first constructor sets this; the post-season constructor leaves it at 0.
        /// </summary>
        private int m_bay_index;
        private LeagueType m_current_series;

        private const string POPUP_TITLE = "Start Team Confirmation";
        private const string ACCEPT_TEXT = "Accept";
        private const string CANCEL_TEXT = "Cancel";

        /// <summary>
        /// Leaves the post-season offset at zero, so the regular layout and the full balance are
        /// used.
        /// </summary>
        public Career_EmployeeHireHandler(bool is_popup, int bay_index = 0)
                : base(typeof(Career_EmployeeHire).ToString(), HandlerAction.HA_PRESENT)
        {
            m_is_popup = is_popup;
            m_bay_index = bay_index;
        }

        public Career_EmployeeHireHandler(int wallet_offset, bool is_popup)
            : base(typeof(Career_EmployeeHire).ToString(), HandlerAction.HA_PRESENT)
        {
            m_post_season_wallet_offset = wallet_offset;
            m_is_popup = is_popup;
        }

        protected override bool? override_as_popup()
        {
            return m_is_popup;
        }

        protected override void mach_init()
        {
            base.mach_init();

            // The post-season layout is shown only when a post-season offset is set.
            m_screen.DoImmediateAction<bool>("SetPostSeasonDisplay", m_post_season_wallet_offset != 0);

            ICareerProgress cp = get_career_progress();
            m_current_series = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            // The popup version lists every employee for the bay; otherwise only the initial
            // candidates for the series are offered.
            m_employee_list = new List<HireableEmployee>(m_is_popup ? 
                    cp.GetAllEmployeesToHire(m_current_series, m_bay_index) : cp.GetInitialEmployeesToHire(m_current_series));

            // Example: money 1000 with offset 300 gives a wallet of 700, which is both shown and
            // passed to the employee buttons.
            int wallet_total = cp.GetCareerPlayerState().GetMoney() - m_post_season_wallet_offset;
            m_screen.DoImmediateAction<int>("SetWallet", wallet_total);
            m_screen.DoImmediateAction<EmployeeButtonInfo>("InitializeEmployees", 
                        new EmployeeButtonInfo(m_employee_list, wallet_total));

            get_selected_employee_and_update_display();

            m_trans_off_waits_for_next_screen = false;
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();

            // The tutorial is offered only on the non-popup version, and it is marked as shown
            // only after its screen finishes.
            if (!m_is_popup)
            {
                ICareerProgress cp = get_career_progress();
                if (cp.ShouldShowTutorial(TutorialType.EMPLOYEE))
                {
                    BaseTutorialScreenHandler tutorial = new BaseTutorialScreenHandler("Employees", HandlerAction.HA_PRESENT);
                    yield return MachUIWindowManager.DoScreen(tutorial, null);
                    cp.NotifyTutorialShown(TutorialType.EMPLOYEE);
                }
            }
        }

        protected override IEnumerator mach_update()
        {
            bool exit = false;
            // Affordability is recomputed only when the selection moves, so the value taken here
            // covers the first selection.
            bool can_afford = determine_employee_is_affordable(get_selected_employee_and_update_display());
            while (!exit)
            {
                // When the employee can't be afforded, an accept press falls through to the cancel
                // and left/right checks.
                if (can_afford && m_input_state.ACCEPT_BTN)
                {
                    // Only spawn popup if we're not the popup version of this screen.
                    if (!m_is_popup)
                    {
                        DORNEMEXAudio.PlayUISound(UISound.Action);
                        yield return m_screen.DoAction("OnInteract");

                        MachPopupHandler popupHandler = new MachPopupHandler(HandlerAction.HA_PRESENT,
                            POPUP_TITLE, "Would you like to start a team and continue? You can't go back after this.",
                            ACCEPT_TEXT, CANCEL_TEXT, true);
                        yield return MachUIWindowManager.DoScreen(popupHandler, null);

                        // Declining leaves exit false, so the loop keeps running with the same
                        // selection.
                        if (popupHandler.GetReturnValue().Accepted())
                        {
                            // No hire happens on this path; only the selected employee's id is
                            // handed back with HA_CONFIRM.
                            Career_EmployeeHireReturn retval = new Career_EmployeeHireReturn(HandlerAction.HA_CONFIRM);
                            retval.accept = true;
                            retval.selectedEmployee = m_screen.GetValue<HireableEmployee>("GetSelectedEmployee").employee.id;
                            SetReturnValue(retval);
                            exit = true;
                        }
                    }
                    else
                    {
                        EmployeeId selected_employee_id = m_screen.GetValue<HireableEmployee>("GetSelectedEmployee").employee.id;
                        ICareerProgress cp = get_career_progress();
                        // The hire is recorded first, and the save is awaited before the return
                        // value is set.
                        cp.HireEmployee(m_current_series, m_bay_index, selected_employee_id);
                        yield return MemCardSystem.Save();

                        Career_EmployeeHireReturn retval = new Career_EmployeeHireReturn(HandlerAction.HA_ACCEPT);
                        retval.accept = true;
                        SetReturnValue(retval);
                        exit = true;
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    // Backing out leaves accept and selectedEmployee at their defaults.
                    Career_EmployeeHireReturn retval = new Career_EmployeeHireReturn(HandlerAction.HA_BACK);
                    SetReturnValue(retval);
                    exit = true;
                }
                else if (m_input_state.LEFT)
                {
                    m_screen.DoImmediateAction("SelectLeft");
                    can_afford = determine_employee_is_affordable(get_selected_employee_and_update_display());
                }
                else if (m_input_state.RIGHT)
                {
                    m_screen.DoImmediateAction("SelectRight");
                    can_afford = determine_employee_is_affordable(get_selected_employee_and_update_display());
                }

                // Waiting one frame here means each input is handled at most once per frame.
                yield return null;
            }
        }

        /// <summary>
        /// Unlike the other exits, this one carries no selected employee.
        /// </summary>
        public override Career_EmployeeHireReturn GetExitValue()
        {
            return new Career_EmployeeHireReturn(HandlerAction.HA_EXIT);
        }

        private bool determine_employee_is_affordable(EmployeeId employee_id)
        {
            HireableEmployee selected_employee = m_employee_list.Find(x => x.employee.id == employee_id);
            // Money is read again on every check rather than taken from the value computed in
            // mach_init.
            int wallet_total = get_career_progress().GetCareerPlayerState().GetMoney() - m_post_season_wallet_offset;
            // Example: a cost of 700 against a wallet of 700 is affordable, since the test is
            // less-than-or-equal.
            bool can_afford = selected_employee.hireCost <= wallet_total;
            // Lower the hire button if we can't afford the employee.
            m_screen.DoImmediateAction<bool>("ShowHireButton", can_afford);
            return can_afford;
        }

        // Get the employee the player currently wants to hire and make the rest of the employee screen reflect that.
        private EmployeeId get_selected_employee_and_update_display()
        {
            HireableEmployee hireable_employee = m_screen.GetValue<HireableEmployee>("GetSelectedEmployee");
            m_screen.DoImmediateAction<HireableEmployee>("SetSelectedEmployeeDisplay", hireable_employee);
            // The id is what determine_employee_is_affordable uses to find the matching entry in
            // m_employee_list.
            return hireable_employee.employee.id;
        }

        private ICareerProgress get_career_progress()
        {
            // Career progress is fetched from the game state on every call, not cached in a field.
            ICareerProgress cp = GSProxy.gameState.GetCareerProgress();
            return cp;
        }
    }

    // Parameter class passed to the employee screen.
    public class EmployeeButtonInfo
    {
        /// <summary>
        /// mach_init passes m_employee_list itself, so the screen and the handler share one list
        /// object.
        /// </summary>
        public List<HireableEmployee> employeeList;
        public int walletTotal;

        public EmployeeButtonInfo(List<HireableEmployee> employee_list, int wallet_total)
        {
            employeeList = employee_list;
            walletTotal = wallet_total;
        }
    }
}
