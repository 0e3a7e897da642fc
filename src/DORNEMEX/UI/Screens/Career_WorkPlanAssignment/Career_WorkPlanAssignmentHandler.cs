/*
 * Runs the career work-plan screen: it shows the player's bay with one row per chassis, each with
 * engine, aerodynamics and suspension slots, and lets the player assign employees to those slots
 * and then start the bay's work. Each refresh_screen call reads the bay's work plan, department
 * limits and unassigned employees from ICareerProgress, keeps a local list of chassis plans, and
 * pushes display data to m_screen through named actions. The mach_update coroutine shows any
 * pending tutorials and an optional hire reminder, then handles one input per frame, opening
 * nested popups for chassis purchase, employee choice, department management and confirmations.
 * The selected chassis index, workability and slot selectability are cached in fields that
 * refresh_screen and adjust_chassis_slot_display must keep in step with the screen's current
 * selection. Post-season mode, taken from the constructor flag, changes the button labels, the
 * values returned on exit and whether saving happens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Career_DepartmentManagement;
using DORNEMEX.UI.Screens.Career_PurchaseChassis;
using DORNEMEX.UI.Screens.Career_TabRoot;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.UI.Screens.Popups.TutorialScreens;
using DORNEMEX.UI.Screens.Popups.Career_EmployeeAssignmentSelection_Popup;
using DORNEMEX.Utility;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Career_WorkPlanAssignment
{
    /// <summary>
    /// Handler whose result type is Career_TabRootReturn; input branches in mach_update set that
    /// result through SetReturnValue to tell the tab root where to go next.
    /// </summary>
    public class Career_WorkPlanAssignmentHandler : AMachScreenHandler<Career_TabRootReturn>
    {
        /// <summary>
        /// Copy of the bay's chassis plans, plus one trailing placeholder when the bay holds fewer
        /// chassis than the maximum; it is indexed by the slotIdx of the plan selected on screen.
        /// </summary>
        private List<ChassisWorkPlanDisplay> m_chassis_work_plans;
        /// <summary>
        /// Per-department chassis quality caps, cached by update_max_number from the bay's
        /// department data and sent to the screen together.
        /// </summary>
        private int m_engine_max;
        private int m_aero_max;
        private int m_suspension_max;
        /// <summary>
        /// True when the selected chassis has at least one open or unfinished slot and the bay
        /// still has work to do; mach_update uses changes in it to leave view mode.
        /// </summary>
        private bool m_current_chassis_is_workable;
        /// <summary>
        /// Whether the highlighted department slot on the selected chassis can take an assignment;
        /// recomputed after every change of selection.
        /// </summary>
        private bool m_current_slot_is_selectable;
        /// <summary>
        /// Position in m_chassis_work_plans of the chassis the screen has selected, copied from the
        /// payload's slotIdx in adjust_chassis_slot_display.
        /// </summary>
        private int m_selected_work_plan_index;
        private int m_current_bay_index;
        /// <summary>
        /// League and bay being edited; both are read again from LeagueManager on init and whenever
        /// the screen becomes active again.
        /// </summary>
        private LeagueType m_desired_series;
        /// <summary>
        /// Set from the constructor's is_full_screen argument; when true the screen exits after
        /// starting work, does not save after work, and disables department management.
        /// </summary>
        private bool m_is_post_season;
        private bool m_all_work_is_done;
        /// <summary>
        /// Raised after a chassis purchase or an accepted department-management change, and
        /// reported through changes_were_made until cancel_changes clears it.
        /// </summary>
        private bool m_money_needs_updating;
        /// <summary>
        /// Becomes true only after refresh_screen completes in full, so the screen's selected slot
        /// is read back only once there is one to read.
        /// </summary>
        private bool m_was_initialized;
        /// <summary>
        /// True only while the DoWork animation and the bay work it triggers are running;
        /// doing_network_communication reports it.
        /// </summary>
        private bool m_is_currently_animating;

        /// <summary>
        /// The is_full_screen argument is stored as the post-season flag, so every post-season
        /// branch below follows it.
        /// </summary>
        public Career_WorkPlanAssignmentHandler(bool is_full_screen, HandlerAction action_to_enter)
            : base(typeof(Career_WorkPlanAssignment).ToString(), action_to_enter)
        {
            m_is_post_season = is_full_screen;
        }

        /// <summary>
        /// Reads the current league and the player's bay, fills the upcoming-track strip, then does
        /// a full refresh with no department carried over before the base initialisation runs.
        /// </summary>
        protected override void mach_init()
        {
            ICareerProgress career_progress = get_career_progress();
            m_desired_series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            m_current_bay_index = career_progress.GetPlayerBayIndex(m_desired_series);

            set_upcoming_display(m_desired_series);

            refresh_screen();

            base.mach_init();
        }

        /// <summary>
        /// Re-reads league and bay on return to this screen, since a nested screen may have changed
        /// them.
        /// </summary>
        protected override void child_screen_activated()
        {
            m_desired_series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            m_current_bay_index = get_career_progress().GetPlayerBayIndex(m_desired_series);

            set_upcoming_display(m_desired_series);

            // Keeps the previously highlighted department across the refresh, but only after a
            // successful refresh has populated the screen; before that it passes null so no
            // department is forced onto the plans.
            refresh_screen(m_was_initialized ? m_screen.GetValue<TeamDepartmentType>("GetSelectedSlot") : (TeamDepartmentType?)null);
        }

        /// <summary>
        /// Rebuilds all screen data for the current league and bay; the passed department, if any,
        /// is written into every chassis plan so the same slot type stays highlighted.
        /// </summary>
        private void refresh_screen(TeamDepartmentType? previously_selected_department = null)
        {
            /* New league screens still point to Work Plan screen, but all systems are not ready.
                *If Intro Season, skip reset of screen data.
                *Incase Work Plan screen is loaded with an invalid series, skip reset.
                */
            if (CareerProgressUtil.IsInDefaultIntroSeason(m_desired_series) || (CareerProgressUtil.ValidateSeries(m_desired_series, false) != m_desired_series))
            {
                // Returning here leaves every field as it was; on the first call
                // m_chassis_work_plans stays null and m_was_initialized stays false.
                return;
            }

            // Computed first because adjust_chassis_slot_display below folds it into
            // m_current_chassis_is_workable.
            m_all_work_is_done = determine_if_all_work_is_done(m_desired_series, m_current_bay_index);

            // Rebuilds m_chassis_work_plans, which adjust_chassis_slot_display then indexes with
            // the newly selected slot.
            update_work_plan_display(m_desired_series, m_selected_work_plan_index, previously_selected_department);
            update_max_number(m_desired_series, m_current_bay_index);

            adjust_chassis_slot_display();

            // Redraws the screen in normal or post-season style after the new chassis and
            // department data have been sent.
            m_screen.DoImmediateAction<bool>("UpdateDisplay", m_is_post_season);

            // The button checks run after the data update because both read the freshly recomputed
            // assignment state.
            check_if_work_button_should_be_seen(m_desired_series, m_current_bay_index);
            check_if_department_button_should_be_seen();
            m_was_initialized = true;
        }

        /// <summary>
        /// Coroutine for the screen's life: tutorials and the hire reminder run once at entry, then
        /// the loop handles at most one input branch per pass until a branch sets should_exit.
        /// </summary>
        protected override IEnumerator mach_update()
        {
            var cp = get_career_progress();
            // Each tutorial is marked as shown only after its screen closes, so closing the game
            // mid-tutorial leaves it pending.
            if (cp.ShouldShowTutorial(TutorialType.WORK_PLAN))
            {
                var work_plan_tutorial = new BaseTutorialScreenHandler("Workplan");
                yield return MachUIWindowManager.DoScreen(work_plan_tutorial);

                cp.NotifyTutorialShown(TutorialType.WORK_PLAN);
            }

            // view_mode lives only inside this coroutine; it records that the player pressed
            // accept on a chassis that cannot be worked, and cancel first clears it before
            // leaving.
            var should_exit = false;
            var view_mode = false;

            // The facility tutorial is skipped in post-season mode, where department management is
            // also disabled.
            if (!m_is_post_season && cp.ShouldShowTutorial(TutorialType.FACILITIES))
            {
                var facility_tutorial = new BaseTutorialScreenHandler("Facility");
                yield return MachUIWindowManager.DoScreen(facility_tutorial);

                cp.NotifyTutorialShown(TutorialType.FACILITIES);
            }

            // show 4th employee prompt when appropriate
            if (should_remind_nth_employee_hire(4))
            {
                // Shown only when the bay has exactly three employees, allows a fourth, and the
                // player can afford the first hire candidate.
                var mach_pop_up_handler = new MachPopupHandler(HandlerAction.HA_PRESENT, "Hire Employee #4",
                    "Have you considered hiring a 4th employee to work on more than one car at a time?", "Hire Employee #4",
                    "Cancel");

                yield return MachUIWindowManager.DoScreen(mach_pop_up_handler);

                //new Employee hire screen shortcut from the popup
                if (mach_pop_up_handler.GetReturnValue().Accepted())
                {
                    // Accepting only records an EMPLOYEE_HIRE return value; should_exit is not
                    // set, so the loop below still starts.
                    var hire_screen = new Career_TabRootReturn(HandlerAction.HA_ACCEPT);
                    hire_screen.selection = Career_TabRootReturn.ReturnValue.EMPLOYEE_HIRE;
                    SetReturnValue(hire_screen);
                }
            }

            // The loop ends when a branch sets should_exit and then finishes its pass.
            while (!should_exit)
            {
                // Set through update_yield when a nested popup was run; when it stays false the
                // pass yields null, so the loop waits a frame before reading input again.
                var did_yield = false;
                if (m_input_state.ACCEPT_BTN)
                {
                    // Accept on a chassis with nothing left to do, or when the bay's work is
                    // finished, enters view mode instead of assigning.
                    view_mode = m_all_work_is_done || !m_current_chassis_is_workable;

                    DORNEMEXAudio.PlayUISound(UISound.Action);

                    // In view mode the slot is treated as not selectable, which sends this press
                    // to the Bonk branch unless the row is the empty placeholder.
                    m_current_slot_is_selectable = !view_mode && determine_if_slot_is_slectable(m_screen.GetValue<TeamDepartmentType>("GetSelectedSlot"),
                        m_chassis_work_plans[m_selected_work_plan_index]);

                    // A null chassis is the empty slot row; accept on it offers a purchase,
                    // outside post-season and only when the player has at least the facility
                    // upgrade cost.
                    if (m_chassis_work_plans[m_selected_work_plan_index].chassis == null)
                    {
                        if (!m_is_post_season && can_purchase_chassis(m_desired_series))
                        {
                            var popup = new Career_PurchaseChassisHandler(true);

                            yield return MachUIWindowManager.DoScreen(popup);

                            if (popup.GetReturnValue().accept)
                            {
                                // The purchase is saved before the refresh, and the refresh keeps
                                // the highlighted department.
                                yield return MemCardSystem.Save();

                                refresh_screen(m_screen.GetValue<TeamDepartmentType>("GetSelectedSlot"));
                                m_money_needs_updating = true;
                            }
                        }
                        else
                        {
                            DORNEMEXAudio.PlayUISound(UISound.Bonk);
                        }
                    }
                    else if (m_current_slot_is_selectable)
                    {
                        DORNEMEXAudio.PlayUISound(UISound.Select);

                        // The slot's current stat is passed to the selection popup; a department
                        // other than the three handled keeps base_stat at 0.
                        var selected_department = m_screen.GetValue<TeamDepartmentType>("GetSelectedSlot");

                        var base_stat = 0;
                        switch (selected_department)
                        {
                            case TeamDepartmentType.TDT_ENGINE:
                                base_stat = m_chassis_work_plans[m_selected_work_plan_index].chassis.engine;
                                break;
                            case TeamDepartmentType.TDT_AERODYNAMICS:
                                base_stat = m_chassis_work_plans[m_selected_work_plan_index].chassis.aerodynamics;
                                break;
                            case TeamDepartmentType.TDT_SUSPENSION:
                                base_stat = m_chassis_work_plans[m_selected_work_plan_index].chassis.suspension;
                                break;
                        }

                        var make_assignment = false;
                        EmployeeId selected_employee = null;
                        // Copied into a list because its count decides whether the player gets a
                        // choice.
                        var all_employees = new List<EmployeeDisplay>(cp.GetAllEmployees(m_desired_series, m_current_bay_index));
                        // With two or more employees a popup lets the player pick; declining
                        // leaves make_assignment false and nothing changes.
                        if (all_employees.Count > 1)
                        {
                            var assignmentHandler = new Career_EmployeeAssignmentSelection_PopupHandler(
                                selected_department, m_current_bay_index, base_stat, HandlerAction.HA_PRESENT);

                            yield return update_yield(MachUIWindowManager.DoScreen(assignmentHandler), ref did_yield);

                            make_assignment = assignmentHandler.GetReturnValue().accept;
                            selected_employee = make_assignment ? assignmentHandler.GetReturnValue().selectedEmployee.employee.id : null;
                        }
                        else//Only one employee included, so auto-assign
                        {
                            // A lone employee is assigned with no prompt; this branch takes entry
                            // 0, so it relies on the bay having at least one employee.
                            make_assignment = true;
                            selected_employee = all_employees[0].id;
                        }


                        if (make_assignment)
                        {
                            // The career progress is fetched again after the popup before
                            // assigning.
                            cp = get_career_progress();
                            cp.AssignEmployee(m_desired_series, m_current_bay_index, m_chassis_work_plans[m_selected_work_plan_index].chassis.type,
                                selected_department, selected_employee);

                            // The refresh rebuilds the plans to include the new assignment and
                            // keeps the same department highlighted.
                            refresh_screen(selected_department);
                            m_screen.DoImmediateAction<bool>("UpdateDisplay", m_is_post_season);
                        }

                        // Runs after each accept on a selectable slot; the tutorial itself appears
                        // only once every employee is assigned.
                        yield return maybe_show_work_plan_2_tutorial();
                    }
                    else
                    {
                        DORNEMEXAudio.PlayUISound(UISound.Bonk);
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    // In post-season mode cancel first sets an EXIT return and requests exit; the
                    // branches below may replace or cancel that.
                    if (m_is_post_season)
                    {
                        var ret = new Career_TabRootReturn(HandlerAction.HA_UNPRESENT);
                        ret.selection = Career_TabRootReturn.ReturnValue.EXIT;
                        SetReturnValue(ret);
                        should_exit = true;
                    }

                    // When view mode is active, cancel only leaves it, and the screen stays open
                    // unless the post-season branch above already requested exit.
                    if (view_mode)
                    {
                        view_mode = false;
                    }
                    else
                    {
                        // Leaving returns BACK with DONT_SAVE in post-season mode or CHASSIS
                        // otherwise.
                        var ret_val = new Career_TabRootReturn(HandlerAction.HA_BACK);
                        should_exit = true;
                        ret_val.selection = m_is_post_season ?
                            Career_TabRootReturn.ReturnValue.DONT_SAVE :
                            Career_TabRootReturn.ReturnValue.CHASSIS;
                        SetReturnValue(ret_val);

                        // If any slot has unstarted work, exit waits for confirmation; declining
                        // sets should_exit back to false, even in post-season mode.
                        if (CareerProgressUtil.UndoneWorkExists(m_chassis_work_plans))
                        {
                            var popupHandler = new MachPopupHandler(HandlerAction.HA_PRESENT, "Leave Without Starting Work",
                                "Do you want to leave without telling your employees to start working?", "Leave",
                                "Cancel");

                            yield return update_yield(MachUIWindowManager.DoScreen(popupHandler), ref did_yield);

                            // Only a confirmed exit saves; a declined prompt keeps the screen open
                            // with the BACK value already set.
                            should_exit = popupHandler.GetReturnValue().Accepted();

                            if (should_exit)
                            {
                                yield return MemCardSystem.Save();
                            }
                        }
                    }
                }
                else if (m_input_state.ALT1_BTN)//Special button, interacts differently based on UI State
                {
                    // With every employee assigned this button starts work or, in post-season with
                    // nothing left to do, continues; otherwise it auto-assigns.
                    if (all_employees_assigned(m_desired_series, m_current_bay_index))
                    {
                        if (CareerProgressUtil.UndoneWorkExists(m_chassis_work_plans))
                        {
                            var popup = new MachPopupHandler(HandlerAction.HA_OPTION, "Start Work",
                                "Do you want to lock in these assignments and have your employees start working?", "Accept",
                                "Cancel");

                            yield return update_yield(
                                MachUIWindowManager.DoScreen(popup), ref did_yield);

                            if (popup.retval.Accepted())
                            {
                                // Raised for the animation and the bay work so
                                // doing_network_communication reports activity until the refresh
                                // finishes.
                                m_is_currently_animating = true;

                                yield return m_screen.DoAction("DoWork");
                                var career_progress = get_career_progress();

                                // Read before DoBayWork so it describes the bay before this round
                                // of work.
                                var no_work_previously_done = !(career_progress.HasDoneSomeWork(m_desired_series, m_current_bay_index));
                                career_progress.DoBayWork(m_desired_series, m_current_bay_index);

                                if (!m_is_post_season)
                                {
                                    // Outside post-season the work is saved right away; in
                                    // post-season no save happens here.
                                    yield return MemCardSystem.Save();
                                }

                                // The refresh shows the results and recomputes which buttons are
                                // visible.
                                refresh_screen(m_screen.GetValue<TeamDepartmentType>("GetSelectedSlot"));
                                m_is_currently_animating = false;

                                // The first work session of a season, or any post-season session,
                                // sets an UNPRESENT return: START_POSTSEASON in post-season,
                                // otherwise CHASSIS.
                                if (m_is_post_season || no_work_previously_done)
                                {
                                    if (cp.ShouldShowTutorial(TutorialType.WORK_PLAN_3))
                                    {
                                        var workPlan3Tutorial = new BaseTutorialScreenHandler("Workplan3");
                                        yield return MachUIWindowManager.DoScreen(workPlan3Tutorial);

                                        cp.NotifyTutorialShown(TutorialType.WORK_PLAN_3);
                                    }

                                    var retval = new Career_TabRootReturn(HandlerAction.HA_UNPRESENT);
                                    retval.selection = m_is_post_season ?
                                        Career_TabRootReturn.ReturnValue.START_POSTSEASON :
                                        Career_TabRootReturn.ReturnValue.CHASSIS;

                                    SetReturnValue(retval);
                                }

                                // Outside post-season the loop continues after work starts, with
                                // the return value already set when this was the first session.
                                should_exit = m_is_post_season;
                            }
                        }
                        else if (m_is_post_season)
                        {
                            // Reached only in post-season with nothing left to start, when the
                            // button reads Continue; the condition makes the selection
                            // START_POSTSEASON.
                            var ret = new Career_TabRootReturn(HandlerAction.HA_UNPRESENT);
                            ret.selection = m_is_post_season ?
                                Career_TabRootReturn.ReturnValue.START_POSTSEASON :
                                Career_TabRootReturn.ReturnValue.CHASSIS;
                            SetReturnValue(ret);
                            should_exit = true;
                        }
                    }
                    else//If there are unassigned Employees, auto-assign when pressing this button
                    {
                        // Assigns from the cached plans, then refreshes so the screen and
                        // m_chassis_work_plans show the new assignments.
                        auto_assign_employees();

                        var selected_department = m_screen.GetValue<TeamDepartmentType>("GetSelectedSlot");
                        refresh_screen(selected_department);
                        yield return maybe_show_work_plan_2_tutorial();
                    }
                }
                else if (m_input_state.LEFT)
                {
                    // Moving between department slots keeps the chassis but recomputes slot
                    // selectability for the new department.
                    m_screen.DoImmediateAction("SelectLeft");
                    m_screen.DoImmediateAction<bool>("UpdateDisplay", m_is_post_season);
                    m_current_slot_is_selectable = determine_if_slot_is_slectable(m_screen.GetValue<TeamDepartmentType>("GetSelectedSlot"),
                        m_chassis_work_plans[m_selected_work_plan_index]);

                    adjust_chassis_slot_display();
                }
                else if (m_input_state.RIGHT)
                {
                    m_screen.DoImmediateAction("SelectRight");
                    m_screen.DoImmediateAction<bool>("UpdateDisplay", m_is_post_season);
                    m_current_slot_is_selectable = determine_if_slot_is_slectable(m_screen.GetValue<TeamDepartmentType>("GetSelectedSlot"),
                        m_chassis_work_plans[m_selected_work_plan_index]);

                    adjust_chassis_slot_display();
                }
                else if ((!m_is_post_season) && (m_input_state.ALT2_BTN))
                {
                    // Department management is offered only outside post-season; an accepted
                    // change may alter money and quality caps, hence the refresh and the money
                    // flag.
                    var department_management = new Career_DepartmentManagementHandler(true, HandlerAction.HA_PRESENT_ALT);
                    yield return MachUIWindowManager.DoScreen(department_management);

                    if (department_management.GetReturnValue().accept)
                    {
                        refresh_screen(m_screen.GetValue<TeamDepartmentType>("GetSelectedSlot"));
                        m_money_needs_updating = true;
                    }
                }
                else if (m_input_state.UP)
                {
                    // view_mode changes only when workability changes with the move, so moving
                    // between two unworkable chassis keeps view mode as it was.
                    var previously_workable = m_current_chassis_is_workable;


                    m_screen.DoImmediateAction("SelectUp");
                    m_screen.DoImmediateAction<bool>("UpdateDisplay", m_is_post_season);

                    adjust_chassis_slot_display();

                    if (previously_workable != m_current_chassis_is_workable)
                    {
                        view_mode = !m_current_chassis_is_workable;
                    }
                }
                else if (m_input_state.DOWN)
                {
                    var previously_workable = m_current_chassis_is_workable;



                    m_screen.DoImmediateAction("SelectDown");
                    m_screen.DoImmediateAction<bool>("UpdateDisplay", m_is_post_season);

                    adjust_chassis_slot_display();

                    if (previously_workable != m_current_chassis_is_workable)
                    {
                        view_mode = !m_current_chassis_is_workable;
                    }
                }

                // A pass with no nested popup yields null here; a pass that ran one relies on the
                // did_yield it reported.
                if (!did_yield)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Exit value handed out when the screen is closed from outside instead of through one of
        /// the input branches.
        /// </summary>
        public override Career_TabRootReturn GetExitValue()
        {
            return new Career_TabRootReturn(HandlerAction.HA_EXIT);
        }

        protected override string get_tab_name()
        {
            return "Work Plan";
        }
        /// <summary>
        /// Reports unsaved money changes from a chassis purchase or department management.
        /// </summary>
        protected override bool changes_were_made()
        {
            return m_money_needs_updating;
        }
        /// <summary>
        /// Clears the money flag before the base cancel runs, so the changes are no longer
        /// reported.
        /// </summary>
        protected override IEnumerator cancel_changes(bool save)
        {
            m_money_needs_updating = false;

            yield return base.cancel_changes(save);
        }

        /// <summary>
        /// The animation and bay work running after Start Work are reported as communication
        /// through this hook.
        /// </summary>
        protected override bool doing_network_communication()
        {
            return m_is_currently_animating;
        }

        /// <summary>
        /// Clears any return value set during this visit before the base deactivation runs.
        /// </summary>
        protected override void child_screen_deactivated()
        {
            SetReturnValue(null);
            base.child_screen_deactivated();
        }

        //This could include the fact that no more employee hire slots are available
        private bool should_remind_nth_employee_hire(int nth)
        {
            // Example for nth 4: three employees, a hire maximum of 4 or more, and money of at
            // least the first candidate's hire cost give true; a fourth employee already hired
            // gives false.
            var cp = get_career_progress();
            var desired_series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;

            var player_bay_index = cp.GetPlayerBayIndex(desired_series);

            var current_employee_count = cp.GetAllEmployees(desired_series, player_bay_index).Length;
            var current_hire_max = cp.GetEmployeeCountMax(desired_series, player_bay_index);
            // Only the first hire candidate's cost is checked, and indexing entry 0 needs the
            // candidate list to be non-empty.
            var cost_to_hire_first_employee = cp.GetAllEmployeesToHire(desired_series, player_bay_index)[0].hireCost;

            var player_money = cp.GetCareerPlayerState().GetMoney();

            var player_has_enough_money = cost_to_hire_first_employee <= player_money;
            var employee_count_is_one_away = current_employee_count == (nth - 1);
            var employee_count_is_eligible_for_hire = current_hire_max >= nth;

            return employee_count_is_one_away && employee_count_is_eligible_for_hire && player_has_enough_money;
        }


        /// <summary>
        /// Work counts as done when no employees can be assigned to the engine department, and a
        /// null array counts the same as an empty one.
        /// </summary>
        private bool determine_if_all_work_is_done(LeagueType desired_series, int bay_index)
        {
            var work_array = get_career_progress().GetAssignableEmployees(m_desired_series, m_current_bay_index, TeamDepartmentType.TDT_ENGINE);
            return work_array == null || work_array.Length <= 0;
        }

        /// <summary>
        /// With unassigned employees the button reads Auto-Assign Employees and is shown; otherwise
        /// it reads Start Work, or Continue in post-season when all work is done.
        /// </summary>
        private void check_if_work_button_should_be_seen(LeagueType series, int bay_idx)
        {
            if (!all_employees_assigned(series, bay_idx))
            {
                m_screen.DoImmediateAction<string>("SetAlt1ButtonText", "Auto-Assign Employees");
                m_screen.DoImmediateAction<bool>("ShowAlt1Button", true);
            }
            else
            {
                m_screen.DoImmediateAction<string>("SetAlt1ButtonText",
                    (m_is_post_season && determine_if_all_work_is_done(series, bay_idx)) ? "Continue" :
                    "Start Work");

                // In post-season the button stays visible so the player can continue; otherwise it
                // appears only when the career progress says work can start.
                m_screen.DoImmediateAction<bool>("ShowAlt1Button", (m_is_post_season || get_career_progress().WorkCanBeStarted(series, bay_idx)));
            }
        }

        /// <summary>
        /// Department management is enabled only outside post-season, matching the ALT2 check in
        /// mach_update.
        /// </summary>
        private void check_if_department_button_should_be_seen()
        {
            var enable_department_management = !m_is_post_season;

            m_screen.DoImmediateAction<bool>("EnableDepartmentButton", enable_department_management);
        }

        /// <summary>
        /// Reads the bay's work plan, rebuilds m_chassis_work_plans with an optional placeholder,
        /// and sends chassis, quality caps and unassigned employees to the screen.
        /// </summary>
        private void update_work_plan_display(LeagueType desired_series, int bay_index, TeamDepartmentType? selected_department = null)
        {
            var career_progress = get_career_progress();

            var workplan_display = career_progress.GetCurrentBayWorkPlan(desired_series, m_current_bay_index);

            // Writing the department into every plan keeps the same slot type highlighted
            // whichever chassis is selected.
            if (selected_department != null)
            {
                foreach (var t in workplan_display.chassisWorkPlans)
                {
                    t.selectedType = selected_department.Value;
                }
            }

            // One row beyond the owned chassis is requested for the purchase slot, capped at the
            // maximum; with 2 of 4 owned the count is 3, with 4 of 4 it stays 4.
            var desired_chassis_count = career_progress.GetChassisCount(m_desired_series, m_current_bay_index) + 1;
            var max_chassis_count = career_progress.GetChassisCountMax();
            desired_chassis_count = DORNEMEXMath.iMin(desired_chassis_count, max_chassis_count);

            m_chassis_work_plans = new List<ChassisWorkPlanDisplay>(workplan_display.chassisWorkPlans);

            // The placeholder's slotIdx equals its list position, so indexing by slotIdx in
            // adjust_chassis_slot_display finds it.
            if (m_chassis_work_plans.Count < career_progress.GetChassisCountMax())
            {
                var facility_slot = new ChassisWorkPlanDisplay();
                facility_slot.slotIdx = m_chassis_work_plans.Count;
                m_chassis_work_plans.Add(facility_slot);
            }

            var league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            var bay = career_progress.GetPlayerBayIndex(league);
            
            // Built in engine, aerodynamics, suspension order for the chassis buttons.
            var quality_max_table = new int[]{
                career_progress.GetDepartmentQualityMax(league, bay, TeamDepartmentType.TDT_ENGINE),
                career_progress.GetDepartmentQualityMax(league, bay, TeamDepartmentType.TDT_AERODYNAMICS),
                career_progress.GetDepartmentQualityMax(league, bay, TeamDepartmentType.TDT_SUSPENSION)};

            // The screen gets the plans straight from the career progress, not the list with the
            // placeholder; the desired count tells it how many rows to show.
            m_screen.DoImmediateAction<ChassisWorkPlanButtonDisplayInfo>("UpdateChassis",
                new ChassisWorkPlanButtonDisplayInfo(workplan_display.chassisWorkPlans, desired_chassis_count,
                max_chassis_count, quality_max_table, m_is_post_season));

            m_screen.DoImmediateAction<EmployeeDisplay[]>("SetUnassignedEmployees", workplan_display.unassignedEmployees);
        }

        /// <summary>
        /// True when the bay's current plan lists no unassigned employees.
        /// </summary>
        private bool all_employees_assigned(LeagueType series, int bay_index)
        {
            var career_progress = get_career_progress();

            var workplan_display = career_progress.GetCurrentBayWorkPlan(series, bay_index);

            return workplan_display.unassignedEmployees.Length <= 0;
        }

        private void adjust_chassis_slot_display()
        {
            // get the currently selected slot
            var selected_chassis_work_plan = m_screen.GetValue<ChassisWorkPlanDisplay>("GetSelectedWorkplanPayload");
            // Valid only while slotIdx matches the entry's position in m_chassis_work_plans, which
            // update_work_plan_display keeps true for the placeholder.
            m_selected_work_plan_index = selected_chassis_work_plan.slotIdx;

            var league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            var bay = get_career_progress().GetPlayerBayIndex(league);
            update_max_number(league, bay);

            // Once the bay's work is done no chassis counts as workable, whatever its slots show.
            m_current_chassis_is_workable = !m_all_work_is_done &&
                determine_if_chassis_is_workable(m_chassis_work_plans[m_selected_work_plan_index]);

            m_current_slot_is_selectable = determine_if_slot_is_slectable(m_screen.GetValue<TeamDepartmentType>("GetSelectedSlot"),
                m_chassis_work_plans[m_selected_work_plan_index]);
        }

        /// <summary>
        /// Caches each department's chassis quality cap, then sends all three with the last entry
        /// of the league's quality-max table.
        /// </summary>
        private void update_max_number(LeagueType desired_series, int desired_bay_index)
        {
            var career_progress = get_career_progress();

            var dept_display = career_progress.GetAllDepartments(desired_series, desired_bay_index);
            for (var i = 0; i < dept_display.Length; ++i)
            {
                switch (dept_display[i].departmentType)
                {
                    case TeamDepartmentType.TDT_ENGINE:
                        m_engine_max = dept_display[i].chassisQualityMax;
                        break;
                    case TeamDepartmentType.TDT_AERODYNAMICS:
                        m_aero_max = dept_display[i].chassisQualityMax;
                        break;
                    case TeamDepartmentType.TDT_SUSPENSION:
                        m_suspension_max = dept_display[i].chassisQualityMax;
                        break;
                    default:
                        break;
                }
            }

            // The last entry of the table is sent as the top of the scale; indexing Length-1 needs
            // a non-empty table.
            var qualityMaxList = career_progress.GetDepartmentQualityMaxTable(m_desired_series);
            var elementIndex = qualityMaxList.Length-1;

            m_screen.DoImmediateAction<DepartmentStatuses>("UpdateDepartments",
                new DepartmentStatuses(m_engine_max, m_aero_max, m_suspension_max, qualityMaxList[elementIndex]));
        }

        /// <summary>
        /// True only when all three department slots are empty.
        /// </summary>
        private bool determine_if_chassis_is_empty(ChassisWorkPlanDisplay work_plan)
        {
            return work_plan.aerodynamicsWorker == null &&
                    work_plan.engineWorker == null &&
                    work_plan.suspensionWorker == null;
        }

        /// <summary>
        /// A chassis is workable when any of its three slots can still take an assignment, so a
        /// chassis with every slot finished is not.
        /// </summary>
        private bool determine_if_chassis_is_workable(ChassisWorkPlanDisplay work_plan)
        {
            var engine_is_selectable = determine_if_slot_is_slectable(TeamDepartmentType.TDT_ENGINE, work_plan);
            var aero_is_selectable = determine_if_slot_is_slectable(TeamDepartmentType.TDT_AERODYNAMICS, work_plan);
            var suspension_is_selectable = determine_if_slot_is_slectable(TeamDepartmentType.TDT_SUSPENSION, work_plan);

            return (engine_is_selectable || aero_is_selectable || suspension_is_selectable);
        }

        /// <summary>
        /// Example: an engine slot with no worker, or with a worker whose workComplete is false, is
        /// selectable; a finished engine worker makes it not selectable.
        /// </summary>
        private bool determine_if_slot_is_slectable(TeamDepartmentType slot_type, ChassisWorkPlanDisplay work_plan)
        {
            if (work_plan.chassis != null)
            {
                switch (slot_type)
                {
                    case TeamDepartmentType.TDT_ENGINE:
                        return work_plan.engineWorker == null || work_plan.engineWorker.workComplete == false;
                    case TeamDepartmentType.TDT_AERODYNAMICS:
                        return work_plan.aerodynamicsWorker == null || work_plan.aerodynamicsWorker.workComplete == false;
                    case TeamDepartmentType.TDT_SUSPENSION:
                        return work_plan.suspensionWorker == null || work_plan.suspensionWorker.workComplete == false;
                    default:
                        return false;
                }
            }
            // A plan with no chassis, such as the purchase placeholder, has no selectable slot.
            return false;
        }

        /// <summary>
        /// Returns null when the slot is not selectable; otherwise returns the worker in the
        /// highlighted department, which can itself be null for an empty slot.
        /// </summary>
        private EmployeeDisplay get_selected_employee()
        {
            if (!m_current_slot_is_selectable)
            {
                return null;
            }

            var selected_work_plan = m_chassis_work_plans[m_selected_work_plan_index];
            var selected_department = m_screen.GetValue<TeamDepartmentType>("GetSelectedSlot");

            switch (selected_department)
            {
                case TeamDepartmentType.TDT_ENGINE:
                    return selected_work_plan.engineWorker;

                case TeamDepartmentType.TDT_AERODYNAMICS:
                    return selected_work_plan.aerodynamicsWorker;

                case TeamDepartmentType.TDT_SUSPENSION:
                    return selected_work_plan.suspensionWorker;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds the list of upcoming tracks shown beside the chassis rows, wrapping to the start
        /// of the season when it runs out of events.
        /// </summary>
        void set_upcoming_display(LeagueType desired_series)
        {
            var career_progress = get_career_progress();
            var season_progress = career_progress.GetSeasonProgressByLeague(desired_series);

            var season_events = season_progress.GetSeasonInfo().seasonEventList;
            var league = season_progress.GetSeasonInfo().leagueType;
            // A finished season starts the list at event 0.
            var current_season_event_index = season_progress.IsSeasonFinished() ? 0 : SeasonProgressUtil.GetValidCurrentEventIndex(season_progress);

            var visible_slot_count = career_progress.GetChassisCountMax() - 1; // you can't report on current event
            var upcoming_tracks = new List<UpcomingTrackInfo>();
            var i = 0;
            // Stops when either the slots are filled or the season's events run out.
            for (; (i < visible_slot_count) && (current_season_event_index + i < season_events.Count); ++i)
            {
                var event_info = season_events[i + current_season_event_index].eventInfo;
                upcoming_tracks.Add(new UpcomingTrackInfo(current_season_event_index + i, event_info.track.trackName, CareerProgressUtil.GetTrackTypeName(league, event_info)));
            }

            // if there isn't exactly enough events to fill the desired count of visible slots, we wrap around.
            if (i < visible_slot_count)
            {
                // The blank entry separates this season's remaining events from the wrapped ones.
                // Example with three slots, ten events and current index 8: events 8 and 9, a
                // blank, then event 0, four entries in all.
                upcoming_tracks.Add(new UpcomingTrackInfo());
                for (var j = 0; j + i < visible_slot_count; ++j)
                {
                    var event_info = season_events[j].eventInfo;
                    upcoming_tracks.Add(new UpcomingTrackInfo(j, event_info.track.trackName, CareerProgressUtil.GetTrackTypeName(league, event_info)));
                }
            }

            m_screen.DoImmediateAction<List<UpcomingTrackInfo>>("SetUpcomingDisplay", upcoming_tracks);
        }

        /// <summary>
        /// Purchase is allowed when the facility upgrade cost is at most the player's money, so an
        /// exact match passes.
        /// </summary>
        private bool can_purchase_chassis(LeagueType league)
        {
            var career_progress = get_career_progress();
            var pmoney = career_progress.GetCareerPlayerState().GetMoney();

            var cost = career_progress.GetFacilityUpgradeCost(league);

            return cost <= pmoney;
        }

        /// <summary>
        /// Fills empty slots on workable chassis in row order and department order, each time
        /// picking the unassigned employee with the best skill for that department.
        /// </summary>
        void auto_assign_employees()
        {
            var cp = get_career_progress();

            var bay_display = cp.GetCurrentBayWorkPlan(m_desired_series, m_current_bay_index);

            // Copied into a list so each assigned employee can be removed and not picked again.
            var unassigned_employees = new List<EmployeeDisplay>(bay_display.unassignedEmployees);


            // Placeholder rows have no chassis and are never workable, so they are skipped and
            // chassis.type below is read only for real chassis.
            for (var i = 0; i < m_chassis_work_plans.Count && unassigned_employees.Count > 0; ++i)
            {
                if (determine_if_chassis_is_workable(m_chassis_work_plans[i]))
                {
                    // Values 0 to 2 are cast to TeamDepartmentType; a value the switch does not
                    // handle keeps the current order.
                    for (var j = 0; j <= 2 && unassigned_employees.Count > 0; ++j)
                    {
                        var department = (TeamDepartmentType)j;

                        // Only slots with no worker are filled; a slot whose worker is unfinished
                        // is left as it is.
                        if (department_slot_is_empty(m_chassis_work_plans[i], department))
                        {
                            switch (department)
                            {
                                case TeamDepartmentType.TDT_ENGINE:
                                    // Example: with engine skills 7 and 5 the 7 sorts first and
                                    // takes the engine slot, and the 5 goes to the next empty
                                    // slot.
                                    unassigned_employees.Sort((a, b) => sort_by_engine_score_then_alpha(a, b));
                                    break;

                                case TeamDepartmentType.TDT_AERODYNAMICS:
                                    unassigned_employees.Sort((a, b) => sort_by_aero_score_then_alpha(a, b));
                                    break;

                                case TeamDepartmentType.TDT_SUSPENSION:
                                    unassigned_employees.Sort((a, b) => sort_by_suspension_score_then_alpha(a, b));
                                    break;
                                default:
                                    break;
                            }

                            // The cached plans are not rebuilt during this loop, so slot emptiness
                            // is judged from the last refresh.
                            cp.AssignEmployee(m_desired_series, m_current_bay_index, m_chassis_work_plans[i].chassis.type,
                                department, unassigned_employees[0].id);

                            unassigned_employees.RemoveAt(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike determine_if_slot_is_slectable, this treats a slot with any worker, finished or
        /// not, as filled.
        /// </summary>
        private bool department_slot_is_empty(ChassisWorkPlanDisplay workPlan, TeamDepartmentType department)
        {
            switch (department)
            {
                case TeamDepartmentType.TDT_ENGINE:
                    return workPlan.engineWorker == null;

                case TeamDepartmentType.TDT_AERODYNAMICS:
                    return workPlan.aerodynamicsWorker == null;

                case TeamDepartmentType.TDT_SUSPENSION:
                    return workPlan.suspensionWorker == null;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Coroutine shown after an assignment; the tutorial appears only while still pending and
        /// only once every employee is assigned.
        /// </summary>
        private IEnumerator maybe_show_work_plan_2_tutorial()
        {
            var cp = get_career_progress();
            if (cp.ShouldShowTutorial(TutorialType.WORK_PLAN_2) && all_employees_assigned(m_desired_series, m_current_bay_index))
            {
                var doWorkTutorialHandler = new BaseTutorialScreenHandler("Workplan2");
                yield return MachUIWindowManager.DoScreen(doWorkTutorialHandler);

                cp.NotifyTutorialShown(TutorialType.WORK_PLAN_2);
            }
        }

        /// <summary>
        /// Fetched from the game state on each call, not cached.
        /// </summary>
        private ICareerProgress get_career_progress()
        {
            var career_progress = GSProxy.gameState.GetCareerProgress();

            return career_progress;
        }

        /// <summary>
        /// Sorts higher aerodynamics skill first; for a=5 and b=7 it returns 2, so b comes first,
        /// and equal skills fall back to name order.
        /// </summary>
        private int sort_by_aero_score_then_alpha(EmployeeDisplay a, EmployeeDisplay b)
        {
            if (a.aerodynamicsSkill != b.aerodynamicsSkill)
            {
                return b.aerodynamicsSkill - a.aerodynamicsSkill;
            }
            else
            {
                return sort_by_name(a, b);
            }
        }

        /// <summary>
        /// Same ordering as the aerodynamics comparator, using engine skill.
        /// </summary>
        private int sort_by_engine_score_then_alpha(EmployeeDisplay a, EmployeeDisplay b)
        {
            if (a.engineSkill != b.engineSkill)
            {
                return b.engineSkill - a.engineSkill;
            }
            else
            {
                return sort_by_name(a, b);
            }
        }

        /// <summary>
        /// Same ordering as the aerodynamics comparator, using suspension skill.
        /// </summary>
        private int sort_by_suspension_score_then_alpha(EmployeeDisplay a, EmployeeDisplay b)
        {
            if (a.suspensionSkill != b.suspensionSkill)
            {
                return b.suspensionSkill - a.suspensionSkill;
            }
            else
            {
                return sort_by_name(a, b);
            }
        }

        /// <summary>
        /// Tie-break in ascending order of the name string's CompareTo.
        /// </summary>
        private int sort_by_name(EmployeeDisplay a, EmployeeDisplay b)
        {
            return a.name.CompareTo(b.name);
        }
    }
}
