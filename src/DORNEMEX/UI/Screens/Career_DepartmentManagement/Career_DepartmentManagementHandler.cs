/*
 * Runs the department-upgrade screen for the player's team in the current league. It reads
 * department and pit-crew levels from career progress, gives the screen the levels each row can be
 * set to, and prices the targets the player picks. mach_init finds the league, the bay and whether
 * the player owns the team, then fills the screen. mach_update loops once per frame on input; on a
 * confirmed accept it raises each department and pit-crew skill whose chosen level is above its
 * current one, then saves. Costs are never stored but recomputed from the screen's selected values
 * each time. In popup mode the confirmation dialog is skipped and the screen exits after a
 * purchase.
 */
using DORNEMEX.UI.Screens.Popups.MachPopup;
using DORNEMEX.Utility;
using System.Collections;
using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Game;
using DORNEMEX.Types;
using System.Collections.Generic;

namespace DORNEMEX.UI.Screens.Career_DepartmentManagement
{
    public class Career_DepartmentManagementHandler : AMachScreenHandler<Career_DepartmentManagementReturn> 
    {
        /// <summary>
        /// The league and bay are found in mach_init and found again when a child screen returns.
        /// </summary>
        LeagueType m_desired_series;
        int m_desired_bay_index;
        /// <summary>
        /// Only an owner can change selections with left and right or buy anything.
        /// </summary>
        bool m_player_is_owner = false;
        /// <summary>
        /// Set by any upgrade and read by changes_were_made; only cancel_changes clears it.
        /// </summary>
        bool m_purchase_made = false;

        /// <summary>
        /// Popup mode skips the confirmation dialog and exits once a purchase is made.
        /// </summary>
        bool m_is_popup = false;

        int m_speed_max = 0;
        int m_accuracy_max = 0;
        public Career_DepartmentManagementHandler(bool is_popup, HandlerAction action_to_enter = HandlerAction.HA_PRESENT) : base(typeof(Career_DepartmentManagement).ToString(), action_to_enter)
        {
            m_is_popup = is_popup;
        }

        protected override void mach_init()
        {
            base.mach_init();
            ICareerProgress career_progress = get_career_progress();
            m_desired_series = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            m_desired_bay_index = career_progress.GetPlayerBayIndex(m_desired_series);

            // The && short-circuits, so the joined team is only looked up when the player is in
            // that league.
            m_player_is_owner = career_progress.GetCareerPlayerState().PlayerIsInLeague(m_desired_series) && 
                career_progress.GetCareerPlayerState().GetJoinedTeamByLeague(m_desired_series).isPlayerOwned;

            // update_screen runs first so the screen has its level lists before the description
            // and cost, which read the screen's selected values, are computed.
            update_screen();
            // update_cost_display below sets the same button again, also checking the price
            // against the wallet.
            m_screen.DoImmediateAction("ShowPurchaseButton", m_player_is_owner);
            update_description(m_desired_series, m_desired_bay_index);
            update_cost_display(m_desired_series, m_desired_bay_index);
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            // The wallet is read again every frame, so the affordability check below compares
            // against the money currently held.
            int wallet = get_career_progress().GetCareerPlayerState().GetMoney();

            while (should_exit == false)
            {
                // Set when update_yield has already yielded this pass, so the yield at the bottom
                // does not add a second frame.
                bool did_yield = false;
                wallet = get_career_progress().GetCareerPlayerState().GetMoney();
                // The total is rebuilt every frame from the screen's current selections.
                int total_cost = calculate_total_cost(m_desired_series, m_desired_bay_index);
                // Accept only buys when the player owns the team, the total is above zero and the
                // wallet covers it. Otherwise the press falls through to the later branches.
                if(m_player_is_owner && total_cost > 0 && wallet >= total_cost && m_input_state.ACCEPT_BTN)
                {
                    // In popup mode the purchase counts as confirmed without asking.
                    bool valid_purchase = m_is_popup;
                    if(m_is_popup == false)
                    {
                        MachPopupHandler confirm_purchase_popup = new MachPopupHandler(HandlerAction.HA_ACCEPT, 
                            "Purchase Confirmation",
                            "Are you sure you want to buy these department upgrades for " + StringUtil.MakeCashString(total_cost) + "?",
                            "Purchase", "Cancel", true);

                        // Waits for the dialog to close before reading whether it was accepted.
                        yield return update_yield(MachUIWindowManager.DoScreen(confirm_purchase_popup), ref did_yield);
                        valid_purchase = confirm_purchase_popup.GetReturnValue().Accepted();
                    }
                    
                    if(valid_purchase)
                    {
                        ICareerProgress career_progress = get_career_progress();
                        DepartmentDisplay[] dept_display_infos = career_progress.GetAllDepartments(m_desired_series, m_desired_bay_index);
                        // Each department jumps straight to its chosen level if that is higher; a
                        // lower or equal choice changes nothing, so nothing is ever downgraded
                        // here.
                        int desired_upgrade_level = 0;
                        for (int i = 0; i < dept_display_infos.Length; i++)
                        {
                            switch (dept_display_infos[i].departmentType)
                            {
                                case TeamDepartmentType.TDT_ENGINE:
                                    desired_upgrade_level = m_screen.GetValue<int>("GetEngineValue");
                                    if(desired_upgrade_level > dept_display_infos[i].level)
                                    {
                                        career_progress.UpgradeDepartment(m_desired_series, m_desired_bay_index, TeamDepartmentType.TDT_ENGINE, desired_upgrade_level);
                                        m_purchase_made = true;
                                    }
                                    break;
                                case TeamDepartmentType.TDT_AERODYNAMICS:
                                    desired_upgrade_level = m_screen.GetValue<int>("GetAeroValue");
                                    if (desired_upgrade_level > dept_display_infos[i].level)
                                    {
                                        career_progress.UpgradeDepartment(m_desired_series, m_desired_bay_index, TeamDepartmentType.TDT_AERODYNAMICS, desired_upgrade_level);
                                        m_purchase_made = true;
                                    }
                                    break;
                                case TeamDepartmentType.TDT_SUSPENSION:
                                    desired_upgrade_level = m_screen.GetValue<int>("GetSuspensionValue");
                                    if (desired_upgrade_level > dept_display_infos[i].level)
                                    {
                                        career_progress.UpgradeDepartment(m_desired_series, m_desired_bay_index, TeamDepartmentType.TDT_SUSPENSION, desired_upgrade_level);
                                        m_purchase_made = true;
                                    }
                                    break;
                            }
                        }
                        // Both pit-crew targets are compared against levels read once, before any
                        // training in this pass.
                        PitCrewDisplay pit_crew_info = career_progress.GetPitCrew(m_desired_series, m_desired_bay_index);
                        desired_upgrade_level = m_screen.GetValue<int>("GetSpeedValue");
                        if(desired_upgrade_level > pit_crew_info.speedLevel)
                        {
                            career_progress.TrainPitCrew(m_desired_series, m_desired_bay_index, Game.PitCrewSkillType.Speed, desired_upgrade_level);
                            m_purchase_made = true;
                        }
                        desired_upgrade_level = m_screen.GetValue<int>("GetAccuracyValue");
                        if(desired_upgrade_level > pit_crew_info.accuracyLevel)
                        {
                            career_progress.TrainPitCrew(m_desired_series, m_desired_bay_index, Game.PitCrewSkillType.Accuracy, desired_upgrade_level);
                            m_purchase_made = true;
                        }

                        // Only a real change is saved. update_screen then rebuilds the level
                        // lists, so the new levels become the lowest choices.
                        if(m_purchase_made)
                        {
                            // The save coroutine finishes before the screen is refreshed.
                            yield return DORNEMEX.Utility.MemCard.MemCardSystem.Save();
                            update_screen();
                            SetReturnValue(new Career_DepartmentManagementReturn(HandlerAction.HA_ACCEPT){ accept = true });
                        }
                        // Awards are checked after every confirmed accept, even when nothing was
                        // bought.
                        check_for_awards(m_desired_series, m_desired_bay_index);
                        // Outside popup mode the screen stays open after a purchase, so more
                        // upgrades can be bought.
                        if(m_is_popup && m_purchase_made)
                        {
                            should_exit = true;
                        }
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    // Cancel always exits with HA_BACK, whether or not a purchase was made, and
                    // awards are checked on the way out.
                    SetReturnValue(new Career_DepartmentManagementReturn(HandlerAction.HA_BACK));
                    should_exit = true;
                    check_for_awards(m_desired_series, m_desired_bay_index);

                }
                else if (m_input_state.UP)
                {
                    // After moving the selection, the cost is refreshed; pit-crew rows also
                    // refresh the time range.
                    yield return update_yield(m_screen.DoAction("SelectUp"), ref did_yield);
                    update_cost_display(m_desired_series, m_desired_bay_index);

                    string selected_department = m_screen.GetValue<string>("GetSelectedDepartment");
                    if(selected_department == "SPEED" || selected_department == "ACCURACY")
                    {
                        update_time_range();
                    }
                }
                else if (m_input_state.DOWN)
                {
                    yield return update_yield(m_screen.DoAction("SelectDown"), ref did_yield);
                    update_cost_display(m_desired_series, m_desired_bay_index);

                    string selected_department = m_screen.GetValue<string>("GetSelectedDepartment");
                    if (selected_department == "SPEED" || selected_department == "ACCURACY")
                    {
                        update_time_range();
                    }
                }
                else if(m_player_is_owner && m_input_state.LEFT)
                {
                    // The screen changes its selection on left and right, so the description and
                    // cost are recomputed from its new values.
                    m_screen.DoImmediateAction("SelectLeft");
                    update_description(m_desired_series, m_desired_bay_index);
                    update_cost_display(m_desired_series, m_desired_bay_index);
                }
                else if(m_player_is_owner && m_input_state.RIGHT)
                {
                    m_screen.DoImmediateAction("SelectRight");
                    update_description(m_desired_series, m_desired_bay_index);
                    update_cost_display(m_desired_series, m_desired_bay_index);
                }

                // Makes sure each loop pass takes at least one frame.
                if(!did_yield)
                {
                    yield return null;
                }
            }
        }

        public override Career_DepartmentManagementReturn GetExitValue() { return new Career_DepartmentManagementReturn(HandlerAction.HA_EXIT); }
        protected override void child_screen_activated()
        {
            update_screen();
            m_desired_series = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            m_desired_bay_index = get_career_progress().GetPlayerBayIndex(m_desired_series);
            update_cost_display(m_desired_series, m_desired_bay_index);
        }


        protected override bool changes_were_made() { return m_purchase_made;  }
        /// <summary>
        /// Only clears the flag; upgrades already applied and saved stay in place.
        /// </summary>
        protected override IEnumerator cancel_changes(bool save)
        {
            m_purchase_made = false;
            yield break;
        }
        protected override string get_tab_name()
        {
            return "Departments";
        }
        protected override bool? override_as_popup()
        {
            return m_is_popup;
        }

        ICareerProgress get_career_progress()
        {
            ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();

            return career_progress;
        }

        /// <summary>
        /// For each department and each pit-crew skill, lists every level from the current one to
        /// the last index of the quality max table, each paired with its table entry. For example,
        /// with a table of length 5 and current level 2, the combos are (2,t[2]), (3,t[3]) and
        /// (4,t[4]). A level at or past the table length gives an empty list, and a department type
        /// that is not found leaves its list empty.
        /// </summary>
        void update_screen()
        {
            ICareerProgress career_progress = get_career_progress();
            List<DepartmentDisplay> dept_display_infos = new List<DepartmentDisplay>(career_progress.GetAllDepartments(m_desired_series, m_desired_bay_index));
            List<LevelMaxCombo> aero_level_maxes = new List<LevelMaxCombo>();
            List<LevelMaxCombo> engine_level_maxes = new List<LevelMaxCombo>();
            List<LevelMaxCombo> suspension_level_maxes = new List<LevelMaxCombo>();
            List<LevelMaxCombo> speed_level_maxes = new List<LevelMaxCombo>();
            List<LevelMaxCombo> accuracy_level_maxes = new List<LevelMaxCombo>();

            int[] quality_max_table = career_progress.GetDepartmentQualityMaxTable(m_desired_series);
            foreach (DepartmentDisplay dept_display in dept_display_infos)
            {
                List<LevelMaxCombo> new_level_maxes = new List<LevelMaxCombo>();
                for (int i = dept_display.level; i < quality_max_table.Length; ++i)
                {
                    new_level_maxes.Add(new LevelMaxCombo(i, quality_max_table[i]));
                }

                switch(dept_display.departmentType)
                {
                    case TeamDepartmentType.TDT_ENGINE:
                        engine_level_maxes = new_level_maxes;
                        break;
                    case TeamDepartmentType.TDT_AERODYNAMICS:
                        aero_level_maxes = new_level_maxes;
                        break;
                    case TeamDepartmentType.TDT_SUSPENSION:
                        suspension_level_maxes = new_level_maxes;
                        break;
                    default:
                        break;
                }
            }

            PitCrewDisplay pit_crew_info = career_progress.GetPitCrew(m_desired_series, m_desired_bay_index);
            for (int i = pit_crew_info.speedLevel; i < quality_max_table.Length; ++i)
            {
                speed_level_maxes.Add(new LevelMaxCombo(i, quality_max_table[i]));
            }
            for (int i = pit_crew_info.accuracyLevel; i < quality_max_table.Length; ++i)
            {
                accuracy_level_maxes.Add(new LevelMaxCombo(i, quality_max_table[i]));
            }
            // The first argument is true for every league except DIRT.
            m_screen.DoImmediateAction("InitializeButtons", new AllDepartmentInfo(m_desired_series != LeagueType.DIRT, aero_level_maxes, engine_level_maxes, suspension_level_maxes, speed_level_maxes, accuracy_level_maxes));
        }
        void update_cost_display(LeagueType series, int bay_index)
        {
            ICareerProgress career_progress = get_career_progress();
            int wallet = career_progress.GetCareerPlayerState().GetMoney();
            m_screen.DoImmediateAction("SetWallet", wallet);

            // For a non-owner, the cost is sent as -1 with all parts zero and the purchase button
            // is hidden.
            if(m_player_is_owner == false)
            {
                m_screen.DoImmediateAction("UpdateCost", new CostDisplay(-1, wallet, 0,0,0,0,0));
                m_screen.DoImmediateAction("ShowPurchaseButton", false);

                return;
            }

            int total_cost = calculate_total_cost(series, bay_index);
            int engine_cost = calculate_dept_cost(series, bay_index, TeamDepartmentType.TDT_ENGINE);
            int aero_cost = calculate_dept_cost(series, bay_index, TeamDepartmentType.TDT_AERODYNAMICS);
            int suspension_cost = calculate_dept_cost(series, bay_index, TeamDepartmentType.TDT_SUSPENSION);
            int speed_cost = calculate_pit_crew_cost(series, bay_index, Game.PitCrewSkillType.Speed);
            int accuracy_cost = calculate_pit_crew_cost(series, bay_index, Game.PitCrewSkillType.Accuracy);


            // A total of zero or less is shown as 0. The button appears only when 0 < total ≤
            // wallet, the same test mach_update uses for accept.
            m_screen.DoImmediateAction("UpdateCost", new CostDisplay(total_cost <= 0 ? 0: total_cost, wallet, engine_cost, aero_cost, suspension_cost, speed_cost, accuracy_cost));
            m_screen.DoImmediateAction("ShowPurchaseButton", m_player_is_owner && total_cost > 0 && total_cost <= wallet);
        }
        /// <summary>
        /// Adds the cost-table entry for each level above the current one, up to the chosen level.
        /// For example, current 1 and chosen 3 give cost_table[2] + cost_table[3]. A choice at or
        /// below the current level costs 0, and so does a type that has no case here, because its
        /// target stays 0.
        /// </summary>
        int calculate_dept_cost(LeagueType series, int bay_index, TeamDepartmentType dept_type)
        {
            ICareerProgress career_progress = get_career_progress();
            int[] cost_table = career_progress.GetUpgradeDepartmentCostTable(series);
            int cost_sum = 0;
            int desired_upgade_level = 0;

            switch (dept_type)
            {
                case TeamDepartmentType.TDT_ENGINE:
                    desired_upgade_level = m_screen.GetValue<int>("GetEngineValue");
                    break;
                case TeamDepartmentType.TDT_AERODYNAMICS:
                    desired_upgade_level = m_screen.GetValue<int>("GetAeroValue");
                    break;
                case TeamDepartmentType.TDT_SUSPENSION:
                    desired_upgade_level = m_screen.GetValue<int>("GetSuspensionValue");
                    break;
                default:
                    break;
            }

            DepartmentDisplay dept_display_info = career_progress.GetDepartment(series, bay_index, dept_type);
            for (int i = dept_display_info.level + 1; i <= desired_upgade_level; ++i)
            {
                cost_sum += cost_table[i];
            }

            return cost_sum;
        }
        /// <summary>
        /// The price comes from career progress for the chosen target level; a skill type with no
        /// case asks for level 0.
        /// </summary>
        int calculate_pit_crew_cost(LeagueType series, int bay_index, PitCrewSkillType skill_type)
        {
            ICareerProgress career_progress = get_career_progress();
            int desired_skill_level = 0;

            switch (skill_type)
            {
                case PitCrewSkillType.Speed:
                    desired_skill_level = m_screen.GetValue<int>("GetSpeedValue");
                    break;
                case PitCrewSkillType.Accuracy:
                    desired_skill_level = m_screen.GetValue<int>("GetAccuracyValue");
                    break;
                default:
                    break;

            }

            return career_progress.GetPitCrewTrainingCost(series, bay_index, skill_type, desired_skill_level);
        }

        /// <summary>
        /// Sums the cost of every department the bay reports, then of PitCrewSkillType values 0 and
        /// 1.
        /// </summary>
        int calculate_total_cost(LeagueType series, int bay_index)
        {
            ICareerProgress career_progress = get_career_progress();
            int cost_sum = 0;
            
            DepartmentDisplay[] dept_display_infos = career_progress.GetAllDepartments(series, bay_index);
            for (int i=0;i<dept_display_infos.Length;++i)
            {
                cost_sum += calculate_dept_cost(series, bay_index, dept_display_infos[i].departmentType);
            }

            for (int i=0;i< 2; ++i)
            {
                cost_sum += calculate_pit_crew_cost(series, bay_index, (PitCrewSkillType)i);
            }

            return cost_sum;
        }

        /// <summary>
        /// Pit-crew rows get a fixed name and text plus four rounded time values. Other rows take
        /// their name and description from the matching department.
        /// </summary>
        void update_description(LeagueType series, int bay_index)
        {
            ICareerProgress career_progress = get_career_progress();
            string selected_department = m_screen.GetValue<string>("GetSelectedDepartment");
            if(selected_department == "SPEED" || selected_department == "ACCURACY")
            {
                string description_text = "";
                string description_name = selected_department == "SPEED"? "Pit Crew Speed": "Pit Crew Accuracy";
                if(selected_department == "SPEED")
                {
                    description_text = "The speed of a pit crew is critical in minimizing pitting time. A crew's performance can be improved through practice and coordination, which saves valuable seconds during a race.";
                }
                else
                {
                    description_text = "The accuracy of a pit crew determines how consistent the pitting time is. Without proper training and focus, a pit stop can be sloppy and take longer than necessary. In a close race, every second counts.";
                }

                var max_range = career_progress.GetPitCrew4TireTimeRange(m_desired_series, m_speed_max, m_accuracy_max);

                // Index of the last quality level, passed as the speed level for the top-speed
                // range.
                int accuracy_max_max_table_index = career_progress.GetDepartmentQualityMaxTable(m_desired_series).Length - 1;
                var max_accuracy_range = career_progress.GetPitCrew4TireTimeRange(m_desired_series, accuracy_max_max_table_index, m_accuracy_max);

                int speed = m_screen.GetValue<int>("GetSpeedValue");
                int accuracy = m_screen.GetValue<int>("GetAccuracyValue");
                var current_range = career_progress.GetPitCrew4TireTimeRange(m_desired_series, speed, accuracy);

                // In order: the range for the chosen speed and accuracy, the minimum at the top
                // speed level, and the maximum from the range based on the max fields.
                m_screen.DoImmediateAction("UpdateDescription", new DescriptionDisplayInfo(
                    description_name, 
                    description_text,
                    UnityEngine.Mathf.Round(current_range.min),
                    UnityEngine.Mathf.Round(current_range.max),
                    UnityEngine.Mathf.Round(max_accuracy_range.min),
                    UnityEngine.Mathf.Round(max_range.max)));
            }
            else
            {
                // A selection that matches none of the three names falls back to the engine
                // department.
                TeamDepartmentType departmentType = TeamDepartmentType.TDT_ENGINE;
                if(selected_department == "ENGINE")
                {
                    departmentType = TeamDepartmentType.TDT_ENGINE;
                }
                else if(selected_department == "AERO")
                {
                    departmentType = TeamDepartmentType.TDT_AERODYNAMICS;
                }
                else if(selected_department == "SUSP")
                {
                    departmentType = TeamDepartmentType.TDT_SUSPENSION;
                }

                DepartmentDisplay dep_display_info = career_progress.GetDepartment(series, bay_index, departmentType);
                m_screen.DoImmediateAction("UpdateDescription", new DescriptionDisplayInfo(dep_display_info.name,dep_display_info.description));
            }
        }
        /// <summary>
        /// Sends the same four time values as the pit-crew description through UpdatePitRange,
        /// leaving the text empty.
        /// </summary>
        void update_time_range()
        {
            ICareerProgress career_progress = get_career_progress();
            var max_range = career_progress.GetPitCrew4TireTimeRange(m_desired_series, m_speed_max, m_accuracy_max);

            int accuracy_max_max_table_index = career_progress.GetDepartmentQualityMaxTable(m_desired_series).Length - 1;
            var max_accuracy_range = career_progress.GetPitCrew4TireTimeRange(m_desired_series, accuracy_max_max_table_index, m_accuracy_max);

            int speed = m_screen.GetValue<int>("GetSpeedValue");
            int accuracy = m_screen.GetValue<int>("GetAccuracyValue");
            var current_range = career_progress.GetPitCrew4TireTimeRange(m_desired_series, speed, accuracy);

            m_screen.DoImmediateAction("UpdatePitRange", new DescriptionDisplayInfo(
                "",
                "",
                UnityEngine.Mathf.Round(current_range.min),
                UnityEngine.Mathf.Round(current_range.max),
                UnityEngine.Mathf.Round(max_accuracy_range.min),
                UnityEngine.Mathf.Round(max_range.max)));
        }

        /**
         * Checks all department awards when finished
         */
        void check_for_awards(LeagueType series, int bay_index)
        {
            // The single-department award is reported once for each department at or above the top
            // level, so one call can report it several times. The all-departments award needs
            // every department maxed; with no departments, maxed stays true and it is reported.
            ICareerProgress career_progress = get_career_progress();
            DepartmentDisplay[] dept_display_infos = career_progress.GetAllDepartments(series, bay_index);

            int max_level = career_progress.GetDepartmentQualityMaxTable(m_desired_series).Length - 1;
            bool maxed = true;
            for (int i = 0; i < dept_display_infos.Length; ++i)
            {
                if(dept_display_infos[i].level >= max_level)
                {
                    AwardManager.NotifyAwardCompleted(AwardType.CAREER_SINGLE_DEPARTMENT_MAXED);
                }
                else
                {
                    maxed = false;
                }
            }

            if(maxed)
            {
                AwardManager.NotifyAwardCompleted(AwardType.CAREER_MAXED_DEPARTMENTS);
            }
        }
    }
}
