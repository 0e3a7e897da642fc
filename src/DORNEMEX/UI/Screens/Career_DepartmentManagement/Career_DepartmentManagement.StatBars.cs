/*
 * Draws the career department upgrade screen, with five rows (engine, suspension, aero, pit crew
 * speed and pit crew accuracy), each made of a title that carries its cost, a current stat bar, a
 * preview bar, a value label, plus a shared cost panel, description panel and pit time bar.
 * mach_init connects named messages to private methods, so the handler drives the screen by
 * sending level lists, wallet, cost, description and pit range data and navigation actions, and it
 * reads the chosen levels back through requests. The selected row and the five selection indices
 * are shared by navigation, by the redraw in change_selected_department and by the request
 * delegates. InitializeButtons has to arrive before any navigation or value request, because those
 * read the level lists, which stay null until then. Three small structs carry the message
 * payloads, and a HandlerReturn subclass reports how the screen was left.
 */
using DORNEMEX.UI.Elements.MachElements;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using System.Collections.Generic;
using UnityEngine.Events;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;
using DORNEMEX.Utility;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_DepartmentManagement
{
    /// <summary>
    /// View for the department screen. It keeps one selection index per row into the level list the
    /// handler sent, and it answers the handler's value requests from those lists.
    /// </summary>
    public class Career_DepartmentManagement : AMachScreen
    {
        /// <summary>
        /// Engine row widgets: the title holds the cost label written by update_cost, the stat bar
        /// holds the current stats, the preview bar and value label show the chosen level.
        /// </summary>
        [SerializeField] TextMeshProUGUI m_engine_title;
        [SerializeField] BasicStatBar m_engine_bar;
        [SerializeField] FillBar m_engine_bar_max_preview; 
        [SerializeField] TextMeshProUGUI m_engine_value;

        /// <summary>
        /// Suspension row, laid out like the engine row; its preview colour also depends on
        /// m_aero_enabled.
        /// </summary>
        [SerializeField] TextMeshProUGUI m_suspension_title;
        [SerializeField] BasicStatBar m_suspension_bar;
        [SerializeField] FillBar m_suspension_bar_max_preview;
        [SerializeField] TextMeshProUGUI m_suspension_value;

        /// <summary>
        /// Aero row; its preview always uses the standard selected colour, whatever the series.
        /// </summary>
        [SerializeField] TextMeshProUGUI m_aero_title;
        [SerializeField] BasicStatBar m_aero_bar;
        [SerializeField] FillBar m_aero_bar_max_preview;
        [SerializeField] TextMeshProUGUI m_aero_value;

        /// <summary>
        /// Pit crew speed row; its title is written by update_cost without a position check.
        /// </summary>
        [SerializeField] TextMeshProUGUI m_speed_title;
        [SerializeField] BasicStatBar m_speed_bar;
        [SerializeField] FillBar m_speed_bar_max_preview;
        [SerializeField] TextMeshProUGUI m_speed_value;

        /// <summary>
        /// Pit crew accuracy row, handled like the speed row.
        /// </summary>
        [SerializeField] TextMeshProUGUI m_accuracy_title;
        [SerializeField] BasicStatBar m_accuracy_bar;
        [SerializeField] FillBar m_accuracy_bar_max_preview;
        [SerializeField] TextMeshProUGUI m_accuracy_value;
        /// <summary>
        /// Range bar for pit time, filled by update_pit_range from the low and high pit values.
        /// </summary>
        [SerializeField] FillRangeBar m_pit_time;

        /// <summary>
        /// Wallet text: update_cost writes it with a "/ " prefix, while update_wallet writes the
        /// bare number.
        /// </summary>
        [SerializeField] TextMeshProUGUI m_wallets;
        /// <summary>
        /// Total cost text, reset by update_wallet and rewritten by update_cost.
        /// </summary>
        [SerializeField] TextMeshProUGUI m_total;

        /// <summary>
        /// Caption and body of the description panel, written both by change_selected_department
        /// and by update_description; whichever runs last wins.
        /// </summary>
        [SerializeField] TextMeshProUGUI m_description_caption;
        [SerializeField] TextMeshProUGUI m_description_text;

        /// <summary>
        /// Purchase prompt, shown or hidden only through the ShowPurchaseButton message.
        /// </summary>
        [SerializeField] MUI_ButtonPrompt m_purchase_button;

        /// <summary>
        /// Used only by select_up and select_down to play named states.
        /// </summary>
        [SerializeField] UnityEngine.Animator m_animator;

        /// <summary>
        /// Background of the cost panel, tinted by update_cost according to total and wallet.
        /// </summary>
        [SerializeField] Image m_cost_background;
        /// <summary>
        /// Unity creates MonoBehaviours itself, so this constructor does no setup; registration
        /// happens in mach_init.
        /// </summary>
        public Career_DepartmentManagement()
        {

        }

        /// <summary>
        /// Up and Down only play the animator states; the selected row itself does not change in
        /// this code.
        /// </summary>
        void select_up() { m_animator.Play("Menu_Selected"); }
        /// <summary>
        /// Plays a different state from select_up; neither touches any selection index or redraws.
        /// </summary>
        void select_down() { m_animator.Play("Submenu_Selected"); }
        /// <summary>
        /// Moves the chosen level one step down, clamped at index 0, which is the current owned
        /// level, so the player can never choose to go below what is owned.
        /// </summary>
        void select_left()
        {
            // Only the index of the selected row moves. Example: an engine index of 2 becomes
            // iMax(1, 0) = 1, and an index of 0 stays at iMax(-1, 0) = 0.
            if (m_selected_department == DepartmentType.DT_ENGINE)
            {
                m_selected_engine_index = DORNEMEXMath.iMax(m_selected_engine_index - 1, 0);
            }
            else if (m_selected_department == DepartmentType.DT_SUSPENSION)
            {
                // Same clamp as the engine branch, applied to the suspension index.
                m_selected_suspension_index = DORNEMEXMath.iMax(m_selected_suspension_index - 1, 0);
            }
            else if (m_selected_department == DepartmentType.DT_AERO)
            {
                //Make sure that the selected aero is higher than the current aero
                m_selected_aero_index = DORNEMEXMath.iMax(m_selected_aero_index - 1, 0);
            }
            else if (m_selected_department == DepartmentType.DT_SPEED)
            {
                //Make sure that the selected speed rating is higher than the current speed rating
                m_selected_speed_index = DORNEMEXMath.iMax(m_selected_speed_index - 1, 0);
            }
            else if (m_selected_department == DepartmentType.DT_ACCURACY)
            {
                //Make sure that the selected accuracy rating is higher than the current accuracy rating
                m_selected_accuracy_index = DORNEMEXMath.iMax(m_selected_accuracy_index - 1, 0);
            }
            // Redraws the selected row so the preview bar, value label and description follow the
            // new index.
            change_selected_department(m_selected_department);
        }
        /// <summary>
        /// Moves the chosen level one step up, clamped at the last list entry. An empty list would
        /// give a bound of -1 and then fail when indexed.
        /// </summary>
        void select_right()
        {
            // Each branch reads its list's Count, so this needs InitializeButtons to have filled
            // the lists first. Example: with four engine entries and index 3, iMin(4, 3) keeps the
            // index at 3.
            if (m_selected_department == DepartmentType.DT_ENGINE)
            {
                m_selected_engine_index = DORNEMEXMath.iMin(m_selected_engine_index + 1, m_engine_level_maxes.Count - 1);
            }
            else if (m_selected_department == DepartmentType.DT_SUSPENSION)
            {
                // Upper bound for suspension is its own list's last entry, independent of the
                // other rows.
                m_selected_suspension_index = DORNEMEXMath.iMin(m_selected_suspension_index + 1, m_suspension_level_maxes.Count - 1);
            }
            else if (m_selected_department == DepartmentType.DT_AERO)
            {
                // The aero index moves with the aero list, whether or not the series is an aero
                // series.
                m_selected_aero_index = DORNEMEXMath.iMin(m_selected_aero_index + 1, m_aero_level_maxes.Count - 1);
            }
            else if (m_selected_department == DepartmentType.DT_SPEED)
            {
                // Speed index, clamped to the speed list.
                m_selected_speed_index = DORNEMEXMath.iMin(m_selected_speed_index + 1, m_speed_level_maxes.Count - 1);
            }
            else if (m_selected_department == DepartmentType.DT_ACCURACY)
            {
                // Accuracy index, clamped to the accuracy list.
                m_selected_accuracy_index = DORNEMEXMath.iMin(m_selected_accuracy_index + 1, m_accuracy_level_maxes.Count - 1);
            }
            // Same redraw as select_left, so both directions leave the screen showing the current
            // index.
            change_selected_department(m_selected_department);
        }

        /// <summary>
        /// These indices are kept when the lists are rebuilt after a purchase, so they can point
        /// past the end of a now shorter list.
        /// </summary>
        int m_selected_engine_index = 0;
        /// <summary>
        /// Each row keeps its own index, so moving in one row leaves the others' chosen levels in
        /// place.
        /// </summary>
        int m_selected_suspension_index = 0;
        int m_selected_aero_index = 0;
        int m_selected_speed_index = 0;
        int m_selected_accuracy_index = 0;

        /// <summary>
        /// Starts on the engine row, so the first redraw after InitializeButtons highlights the
        /// engine.
        /// </summary>
        DepartmentType m_selected_department = DepartmentType.DT_ENGINE;
        /// <summary>
        /// Mapped to the strings returned by GetSelectedDepartment; the switches match by name, not
        /// by numeric value.
        /// </summary>
        enum DepartmentType
        {
            DT_ENGINE,
            DT_SUSPENSION,
            DT_AERO,
            DT_SPEED,
            DT_ACCURACY
        }

        /// <summary>
        /// The lists are copied so that later changes to the handler's lists do not affect this
        /// screen.
        /// </summary>
        void initialize_buttons(AllDepartmentInfo departmentInfo)
        {
            // Chooses the preview colour for the engine and suspension rows only; the other three
            // rows use the same colour in both modes.
            m_aero_enabled = departmentInfo.isAeroSeries;

            // new List copies the entries of the given list, so adding or removing entries later
            // in the handler's list does not change these; a null list here throws
            // ArgumentNullException.
            m_aero_level_maxes = new List<LevelMaxCombo>(departmentInfo.aeroLevelMaxes);
            m_engine_level_maxes = new List<LevelMaxCombo>(departmentInfo.engineLevelMaxes);
            m_suspension_level_maxes = new List<LevelMaxCombo>(departmentInfo.suspensionLevelMaxes);
            m_speed_level_maxes = new List<LevelMaxCombo>(departmentInfo.speedLevelMaxes);
            m_accuracy_level_maxes = new List<LevelMaxCombo>(departmentInfo.accuracyLevelMaxes);

            // Called again to redraw the selected row with the new lists in place.
            change_selected_department(m_selected_department);
        }
        /// <summary>
        /// Clears the styling on every row first, then highlights only the selected one, so exactly
        /// one row appears selected. It also writes the description text locally, which later
        /// UpdateDescription calls may overwrite.
        /// </summary>
        void change_selected_department(DepartmentType selected)
        {
            // Stored first, because the switch below reads the field and not the parameter.
            m_selected_department = selected;
            //Unselect Everything
            m_engine_title.color = MachStyleSupplier.notSelectedFontColor;
            m_engine_bar.updateSelectionState(m_engine_title.color);
            m_engine_title.fontMaterial = MachStyleSupplier.unselectedItemDropShadow;
            m_engine_value.color = MachStyleSupplier.notSelectedFontColor;
            m_engine_value.fontMaterial = MachStyleSupplier.unselectedItemDropShadow;

            // Same unselect steps for aero as for the engine above.
            m_aero_title.color = MachStyleSupplier.notSelectedFontColor;
            m_aero_bar.updateSelectionState(m_aero_title.color);
            m_aero_title.fontMaterial = MachStyleSupplier.unselectedItemDropShadow;
            m_aero_value.color = MachStyleSupplier.notSelectedFontColor;
            m_aero_value.fontMaterial = MachStyleSupplier.unselectedItemDropShadow;

            // Same unselect steps for suspension.
            m_suspension_title.color = MachStyleSupplier.notSelectedFontColor;
            m_suspension_bar.updateSelectionState(m_suspension_title.color);
            m_suspension_title.fontMaterial = MachStyleSupplier.unselectedItemDropShadow;
            m_suspension_value.color = MachStyleSupplier.notSelectedFontColor;
            m_suspension_value.fontMaterial = MachStyleSupplier.unselectedItemDropShadow;
            
            // Same unselect steps for pit crew speed.
            m_speed_title.color = MachStyleSupplier.notSelectedFontColor;
            m_speed_bar.updateSelectionState(m_speed_title.color);
            m_speed_title.fontMaterial = MachStyleSupplier.unselectedItemDropShadow;
            m_speed_value.color = MachStyleSupplier.notSelectedFontColor;
            m_speed_value.fontMaterial = MachStyleSupplier.unselectedItemDropShadow;
            
            // Same unselect steps for pit crew accuracy.
            m_accuracy_title.color = MachStyleSupplier.notSelectedFontColor;
            m_accuracy_bar.updateSelectionState(m_accuracy_title.color);
            m_accuracy_title.fontMaterial = MachStyleSupplier.unselectedItemDropShadow;
            m_accuracy_value.color = MachStyleSupplier.notSelectedFontColor;
            m_accuracy_value.fontMaterial = MachStyleSupplier.unselectedItemDropShadow;

            // The description panel is blanked before the switch, so an unmatched department
            // leaves it empty.
            m_description_caption.text = "";
            m_description_caption.fontMaterial = MachStyleSupplier.unselectedItemDropShadow;
            m_description_text.text = "";
            
            // Only one case runs, so exactly the chosen row gets the selected colours, preview and
            // text.
            switch (m_selected_department)
            {
                case DepartmentType.DT_ENGINE:
                    {
                        //Change the engine to be selected
                        m_engine_title.color = MachStyleSupplier.footerSelectedColor;
                        m_engine_bar.updateSelectionState(m_engine_title.color);
                        m_engine_title.fontMaterial = MachStyleSupplier.selectedItemDropShadow;
                        m_engine_value.color = MachStyleSupplier.footerSelectedColor;
                        m_engine_value.fontMaterial = MachStyleSupplier.selectedItemDropShadow;

                        // The preview bar gets the chosen level as both its first and second
                        // value, along with the filled and total bar counts read from the row's
                        // current stat bar.
                        FillBar fill_bar = m_engine_bar_max_preview;
                        // Read after updateSelectionState, so the counts come from the bar in its
                        // selected state.
                        BasicStatBar.BarValues bar_values = m_engine_bar.getBarValues();
                        // In aero series the preview uses the standard selected colour; in other
                        // series it uses the engine chassis colour.
                        if(m_aero_enabled)
                        {
                            // Indexing throws if the engine index is at or past the list's Count,
                            // so the index must stay within the current list.
                            fill_bar.UpdateValues(m_engine_level_maxes[m_selected_engine_index].level,
                                m_engine_level_maxes[m_selected_engine_index].level,
                                bar_values.filledBars, bar_values.barCount,
                                MachStyleSupplier.footerSelectedColor, MachStyleSupplier.loweredStatColor, false);
                        }
                        else
                        {
                            fill_bar.UpdateValues(m_engine_level_maxes[m_selected_engine_index].level,
                                m_engine_level_maxes[m_selected_engine_index].level,
                                bar_values.filledBars, bar_values.barCount,
                                MachStyleSupplier.chassisEngineColor, MachStyleSupplier.loweredStatColor, false);
                        }

                        // The value label shows the chosen level, not the owned one; at index 0
                        // the two are the same.
                        m_engine_value.text = m_engine_level_maxes[m_selected_engine_index].level.ToString();

                        m_description_caption.text = "Engine";
                        m_description_caption.fontMaterial = MachStyleSupplier.selectedItemDropShadow;
                        // Fixed text; a later UpdateDescription message replaces it.
                        m_description_text.text = "Upgrading the team's engine increases top speed, which is helpful at tracks with lots of straightaways.";
                        break;
                    }
                case DepartmentType.DT_SUSPENSION:
                    {
                        //Change the suspension to be selected
                        m_suspension_title.color = MachStyleSupplier.footerSelectedColor;
                        m_suspension_bar.updateSelectionState(m_suspension_title.color);
                        m_suspension_title.fontMaterial = MachStyleSupplier.selectedItemDropShadow;
                        m_suspension_value.color = MachStyleSupplier.footerSelectedColor;
                        m_suspension_value.fontMaterial = MachStyleSupplier.selectedItemDropShadow;

                        // Same steps as the engine case, using the suspension list, index and
                        // chassis suspension colour.
                        FillBar fill_bar = m_suspension_bar_max_preview;
                        BasicStatBar.BarValues bar_values = m_suspension_bar.getBarValues();
                        if (m_aero_enabled)
                        {
                            fill_bar.UpdateValues(m_suspension_level_maxes[m_selected_suspension_index].level,
                                m_suspension_level_maxes[m_selected_suspension_index].level,
                                bar_values.filledBars, bar_values.barCount,
                                MachStyleSupplier.footerSelectedColor, MachStyleSupplier.loweredStatColor, false);
                        }
                        else
                        {
                            fill_bar.UpdateValues(m_suspension_level_maxes[m_selected_suspension_index].level,
                                m_suspension_level_maxes[m_selected_suspension_index].level,
                                bar_values.filledBars, bar_values.barCount,
                                MachStyleSupplier.chassisSuspensionColor, MachStyleSupplier.loweredStatColor, false);
                        }

                        // The suspension value label follows the suspension index.
                        m_suspension_value.text = m_suspension_level_maxes[m_selected_suspension_index].level.ToString();

                        m_description_caption.text = "Suspension";
                        m_description_caption.fontMaterial = MachStyleSupplier.selectedItemDropShadow;
                        m_description_text.text = "Upgrading the team's suspension increases top racing line, which is helpful at tracks with sharp turns.";
                        break;
                    }
                case DepartmentType.DT_AERO:
                    {
                        //Change the aero to be selected
                        m_aero_title.color = MachStyleSupplier.footerSelectedColor;
                        m_aero_bar.updateSelectionState(m_aero_title.color);
                        m_aero_title.fontMaterial = MachStyleSupplier.selectedItemDropShadow;
                        m_aero_value.color = MachStyleSupplier.footerSelectedColor;
                        m_aero_value.fontMaterial = MachStyleSupplier.selectedItemDropShadow;

                        // Aero has no series check; its preview always uses the selected colour.
                        FillBar fill_bar = m_aero_bar_max_preview;
                        BasicStatBar.BarValues bar_values = m_aero_bar.getBarValues();
                        fill_bar.UpdateValues(m_aero_level_maxes[m_selected_aero_index].level,
                            m_aero_level_maxes[m_selected_aero_index].level,
                            bar_values.filledBars, bar_values.barCount,
                            MachStyleSupplier.footerSelectedColor, MachStyleSupplier.loweredStatColor, false);

                        m_aero_value.text = m_aero_level_maxes[m_selected_aero_index].level.ToString();

                        m_description_caption.text = "Aero";
                        m_description_caption.fontMaterial = MachStyleSupplier.selectedItemDropShadow;
                        m_description_text.text = "Upgrading the team's aero improves handling, which is useful at venues with complex track surfaces.";
                        break;
                    }
                case DepartmentType.DT_SPEED:
                    {
                        //Change the speed to be selected
                        m_speed_title.color = MachStyleSupplier.footerSelectedColor;
                        m_speed_bar.updateSelectionState(m_speed_title.color);
                        m_speed_title.fontMaterial = MachStyleSupplier.selectedItemDropShadow;
                        m_speed_value.color = MachStyleSupplier.footerSelectedColor;
                        m_speed_value.fontMaterial = MachStyleSupplier.selectedItemDropShadow;

                        // Speed preview, drawn like aero with the speed list and index.
                        FillBar fill_bar = m_speed_bar_max_preview;
                        BasicStatBar.BarValues bar_values = m_speed_bar.getBarValues();
                        fill_bar.UpdateValues(m_speed_level_maxes[m_selected_speed_index].level,
                            m_speed_level_maxes[m_selected_speed_index].level,
                            bar_values.filledBars, bar_values.barCount,
                            MachStyleSupplier.footerSelectedColor, MachStyleSupplier.loweredStatColor, false);

                        m_speed_value.text = m_speed_level_maxes[m_selected_speed_index].level.ToString();

                        // The caption is written out here rather than taken from the row title,
                        // which holds the cost label.
                        m_description_caption.text = "Pit Crew Speed";
                        m_description_caption.fontMaterial = MachStyleSupplier.selectedItemDropShadow;
                        m_description_text.text = "The speed of a pit crew is critical in minimizing pitting time. A crew's performance can be improved through practice and coordination, which saves valuable seconds during a race.";
                        break;
                    }
                case DepartmentType.DT_ACCURACY:
                    {
                        //Change the accuracy to be selected
                        m_accuracy_title.color = MachStyleSupplier.footerSelectedColor;
                        m_accuracy_bar.updateSelectionState(m_accuracy_title.color);
                        m_accuracy_title.fontMaterial = MachStyleSupplier.selectedItemDropShadow;
                        m_accuracy_value.color = MachStyleSupplier.footerSelectedColor;
                        m_accuracy_value.fontMaterial = MachStyleSupplier.selectedItemDropShadow;

                        // Accuracy preview, drawn like speed with the accuracy list and index.
                        FillBar fill_bar = m_accuracy_bar_max_preview;
                        BasicStatBar.BarValues bar_values = m_accuracy_bar.getBarValues();
                        fill_bar.UpdateValues(m_accuracy_level_maxes[m_selected_accuracy_index].level,
                            m_accuracy_level_maxes[m_selected_accuracy_index].level,
                            bar_values.filledBars, bar_values.barCount,
                            MachStyleSupplier.footerSelectedColor, MachStyleSupplier.loweredStatColor, false);


                        m_accuracy_value.text = m_accuracy_level_maxes[m_selected_accuracy_index].level.ToString();

                        m_description_caption.text = "Pit Crew Accuracy";
                        m_description_caption.fontMaterial = MachStyleSupplier.selectedItemDropShadow;
                        m_description_text.text = "The accuracy of a pit crew determines how consistent the pitting time is. Without proper training and focus, a pit stop can be sloppy and take longer than necessary. In a close race, every second counts.";
                        break;
                    }
                // Not reached for the five defined values; it would leave every row unselected and
                // the description blank.
                default:
                    break;
            }
        }
        /// <summary>
        /// The cost panel is dim when nothing is chosen, uses the lowered colour when the total
        /// exceeds the wallet, and uses the attention colour otherwise.
        /// </summary>
        void update_cost(CostDisplay cost_display)
        {
            // Any total of zero or less, including the -1 used for a viewer who is not the owner,
            // prints "$0"; larger totals go through MakeCashString.
            m_total.text = cost_display.total <= 0 ? "$0" : StringUtil.MakeCashString(cost_display.total);
            // Example: total 5000 with wallet 3000 gives costLoweredColor; total 3000 with wallet
            // 3000 gives attentionColor, since the test is strictly greater; total 0 gives
            // loweredStatColor.
            m_cost_background.color = cost_display.total <=0 ? MachStyleSupplier.loweredStatColor : 
                                                               cost_display.total > cost_display.wallet? MachStyleSupplier.costLoweredColor: 
                                                                                                         MachStyleSupplier.attentionColor;

            // The wallet text is hidden while m_wallet_value is -1, meaning SetWallet has not been
            // received yet.
            m_wallets.text = m_wallet_value != -1 ? "/ " + StringUtil.AddCommasToString(cost_display.wallet.ToString()) : "";
            // The handler never passes positions, so they default to LastOwned and the cost labels
            // are always shown.
            m_engine_title.text = cost_display.enginePosition == DepartmentDisplay.Position.FirstOwned
                ? string.Empty
                : "Engine - $" + (cost_display.engine == 0 ? 0.ToString() : cost_display.engine.ToString());
            // Aero and suspension titles clear when their position is FirstOwned, just as the
            // engine title does.
            m_aero_title.text = cost_display.aeroPosition == DepartmentDisplay.Position.FirstOwned
                ? string.Empty
                : "Aero - $" + (cost_display.aero == 0 ? 0.ToString() : cost_display.aero.ToString());
            m_suspension_title.text = cost_display.suspensionPosition == DepartmentDisplay.Position.FirstOwned
                ? string.Empty
                : "Susp - $" + (cost_display.suspension == 0 ? 0.ToString() : cost_display.suspension.ToString());
            // Speed and accuracy have no position fields, so their cost labels are written on
            // every call.
            m_speed_title.text = "Speed - $" + (cost_display.speed == 0 ? 0.ToString() : cost_display.speed.ToString());
            m_accuracy_title.text = "Accuracy - $" + (cost_display.accuracy == 0 ? 0.ToString() : cost_display.accuracy.ToString());

        }
        /// <summary>
        /// The total is reset to "0" here; UpdateCost normally follows and replaces it.
        /// </summary>
        void update_wallet(int wallet)
        {
            // Writes "0" with no dollar sign, unlike the "$0" that update_cost uses.
            m_total.text = "0";
            // Setting this lifts the -1 marker, so later update_cost calls show the wallet text.
            m_wallet_value = wallet;
            // Written without the "/ " prefix; the next UpdateCost adds it.
            m_wallets.text = StringUtil.AddCommasToString(wallet.ToString());
        }

        /// <summary>
        /// Takes only the caption and text; the pit fields of the payload are ignored here.
        /// </summary>
        void update_description(DescriptionDisplayInfo display_info)
        {
            m_description_caption.text = display_info.name;
            m_description_text.text = display_info.description;
        }
        /// <summary>
        /// These fields are written here but never read in this class. Only the current pit range
        /// drives the bar, and its min and max stay those from the last SetFillBar call.
        /// </summary>
        void update_pit_range(DescriptionDisplayInfo display_info)
        {
            // The float to int cast drops the fraction, so a pitHigh of 12.7 is stored as 12.
            m_speed_max = (int)display_info.pitHigh;
            m_accuracy_max = (int)display_info.pitLow;
            // The bar gets the current pit range in low, high order.
            m_pit_time.UpdateFillBar(display_info.pitLow, display_info.pitHigh);
        }

        void show_purchase_button(bool show_button)
        {
            // Toggles the whole prompt GameObject, which also hides its children.
            m_purchase_button.gameObject.SetActive(show_button);
        }
        /// <summary>
        /// -1 means no wallet has been set yet.
        /// </summary>
        int m_wallet_value = -1;
        /// <summary>
        /// Runs once per screen through the AMachScreen hook; each message name links to a private
        /// method or delegate, and the handler must use these exact strings.
        /// </summary>
        protected override void mach_init()
        {
            // Sets the level lists and redraws the selected row; this is the message that makes
            // the lists non-null.
            m_msg_handler_registry.RegisterImmediateAction<AllDepartmentInfo>("InitializeButtons", initialize_buttons);
            // These requests index with the row's selection index, so InitializeButtons must come
            // before any Get*Value request, or the lists will still be null.
            m_msg_handler_registry.RegisterRequest("GetEngineValue", delegate { return m_engine_level_maxes[m_selected_engine_index].level; });
            // Each Get*Value request returns the level at that row's own index, whichever row is
            // selected.
            m_msg_handler_registry.RegisterRequest("GetSuspensionValue", delegate { return m_suspension_level_maxes[m_selected_suspension_index].level; });
            m_msg_handler_registry.RegisterRequest("GetAeroValue", delegate { return m_aero_level_maxes[m_selected_aero_index].level; });
            m_msg_handler_registry.RegisterRequest("GetSpeedValue", delegate { return m_speed_level_maxes[m_selected_speed_index].level; });
            m_msg_handler_registry.RegisterRequest("GetAccuracyValue", delegate { return m_accuracy_level_maxes[m_selected_accuracy_index].level; });
            // Answers with a short name for the selected row, such as "SUSP" for suspension.
            m_msg_handler_registry.RegisterRequest<string>("GetSelectedDepartment", delegate
            {
                switch(m_selected_department)
                {
                    case DepartmentType.DT_ENGINE:
                        return "ENGINE";
                    case DepartmentType.DT_SUSPENSION:
                        return "SUSP";
                    case DepartmentType.DT_AERO:
                        return "AERO";
                    case DepartmentType.DT_SPEED:
                        return "SPEED";
                    case DepartmentType.DT_ACCURACY:
                        return "ACCURACY";
                    // Any unknown state is reported as the engine, which matches how the handler
                    // defaults.
                    default:
                        return "ENGINE";

                }
            });

            // The cost, description and pit range messages update display only and leave the
            // selection untouched.
            m_msg_handler_registry.RegisterImmediateAction<int>("SetWallet", update_wallet);
            m_msg_handler_registry.RegisterImmediateAction<CostDisplay>("UpdateCost", update_cost);

            m_msg_handler_registry.RegisterImmediateAction<DescriptionDisplayInfo>("UpdateDescription", update_description);
            // Shares a payload type with UpdateDescription, but only its pit values are used here.
            m_msg_handler_registry.RegisterImmediateAction<DescriptionDisplayInfo>("UpdatePitRange", update_pit_range);
            // The screen does not decide when a purchase is possible; the handler sends this flag.
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowPurchaseButton", show_purchase_button);
            

            // Navigation is sent by the handler as messages; these do not read input themselves.
            m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);



        }

        /// <summary>
        /// Null until InitializeButtons, and replaced by new copies on every later
        /// InitializeButtons.
        /// </summary>
        List<LevelMaxCombo> m_aero_level_maxes;
        List<LevelMaxCombo> m_engine_level_maxes;
        List<LevelMaxCombo> m_suspension_level_maxes;
        List<LevelMaxCombo> m_speed_level_maxes;
        List<LevelMaxCombo> m_accuracy_level_maxes;

        /// <summary>
        /// Written by update_pit_range, from pitHigh and pitLow respectively.
        /// </summary>
        int m_speed_max = 0;
        int m_accuracy_max = 0;

        /// <summary>
        /// Set from isAeroSeries; false until InitializeButtons arrives.
        /// </summary>
        bool m_aero_enabled = false;
    }

    /// <summary>
    /// Return value for the department screen. accept is set only when a purchase was made.
    /// </summary>
    public class Career_DepartmentManagementReturn : HandlerReturn
    {
        /// <summary>
        /// Left false unless the code that builds this return sets it.
        /// </summary>
        public bool accept;
        /// <summary>
        /// The exit action goes to the HandlerReturn base.
        /// </summary>
        public Career_DepartmentManagementReturn(HandlerAction action_to_exit) : base(action_to_exit) { }
    }

    /// <summary>
    /// Level lists for each row, each starting at the current level; isAeroSeries picks the preview
    /// colours.
    /// </summary>
    public struct AllDepartmentInfo
    {
        /// <summary>
        /// Copied into m_aero_enabled, which picks the engine and suspension preview colours.
        /// </summary>
        public bool isAeroSeries;

        /// <summary>
        /// Each list is indexed by a row's selection index, with entry 0 for the current level and
        /// higher entries for later levels.
        /// </summary>
        public List<LevelMaxCombo> aeroLevelMaxes;
        public List<LevelMaxCombo> engineLevelMaxes;
        public List<LevelMaxCombo> suspensionLevelMaxes;
        public List<LevelMaxCombo> speedLevelMaxes;
        public List<LevelMaxCombo> accuracyLevelMaxes;

        /// <summary>
        /// The parameter order is aero, engine, suspension, speed, accuracy; the lists are stored
        /// as given, and the screen makes its own copies when it receives them.
        /// </summary>
        public AllDepartmentInfo(bool aero_series,
            List<LevelMaxCombo> aero_level_maxes, List<LevelMaxCombo> engine_level_maxes, List<LevelMaxCombo> susp_level_maxes,
            List<LevelMaxCombo> speed_level_maxes, List<LevelMaxCombo> accuracy_level_maxes)
        {
            isAeroSeries = aero_series;
            aeroLevelMaxes = aero_level_maxes;
            engineLevelMaxes = engine_level_maxes;
            suspensionLevelMaxes = susp_level_maxes;
            speedLevelMaxes = speed_level_maxes;
            accuracyLevelMaxes = accuracy_level_maxes;

        }
    }
    /// <summary>
    /// The two-argument form zeroes every pit-time value, for rows that have no pit range.
    /// </summary>
    public struct DescriptionDisplayInfo
    {
        /// <summary>
        /// name becomes the description caption and description its body.
        /// </summary>
        public string name;
        public string description;
        public float pitLow;
        public float pitHigh;
        /// <summary>
        /// The two max fields are filled by the constructors but not read by the screen here.
        /// </summary>
        public float pitLowMax;
        public float pitHighMax;
        public DescriptionDisplayInfo(string caption, string description)
        {
            // One chained assignment zeroes all four pit values, since a struct constructor has to
            // assign every field.
            pitHighMax = pitHigh = pitLowMax = pitLow = 0f;
            name = caption;
            this.description = description;
        }
        /// <summary>
        /// Arguments come in pit_low, pit_high, max_low, max_high order; callers must keep low
        /// before high.
        /// </summary>
        public DescriptionDisplayInfo(string caption, string description, float pit_low, float pit_high, float max_low, float max_high)
        {
            pitHigh = pit_high;
            pitLow = pit_low;
            pitHighMax = max_high;
            pitLowMax = max_low;
            name = caption;
            this.description = description;
        }
    }
    /// <summary>
    /// A total of -1 marks a viewer who is not the owner. Positions default to LastOwned, which
    /// keeps the cost labels visible.
    /// </summary>
    public struct CostDisplay
    {
        /// <summary>
        /// Drives the "$0" text and colour choice in update_cost when zero or less.
        /// </summary>
        public int total;
        /// <summary>
        /// Compared with total to pick the cost colour, and printed after the total.
        /// </summary>
        public int wallet;
        public int aero;
        /// <summary>
        /// Each per-row cost is printed after a "$" in that row's title.
        /// </summary>
        public int engine;
        public int suspension;
        public int speed;
        public int accuracy;
        /// <summary>
        /// Only aero, engine and suspension carry a position; FirstOwned blanks that row's title.
        /// </summary>
        public GameState.DepartmentDisplay.Position aeroPosition;
        public GameState.DepartmentDisplay.Position enginePosition;
        public GameState.DepartmentDisplay.Position suspensionPosition;

        /// <summary>
        /// Engine comes before aero in the arguments, but the positions run engine, aero,
        /// suspension, so callers must keep this order.
        /// </summary>
        public CostDisplay(int cost, int wallet, int engine, int aero, int suspension, int speed, int accuracy,
            GameState.DepartmentDisplay.Position engine_pos = GameState.DepartmentDisplay.Position.LastOwned,
            GameState.DepartmentDisplay.Position aero_pos = GameState.DepartmentDisplay.Position.LastOwned,
            GameState.DepartmentDisplay.Position susp_pos = GameState.DepartmentDisplay.Position.LastOwned)
        {
            // The cost argument is stored as total, the field update_cost tests and prints.
            total = cost;
            this.wallet = wallet;
            this.engine = engine;
            this.aero = aero;
            this.suspension = suspension;
            this.speed = speed;
            this.accuracy = accuracy;
            enginePosition = engine_pos;
            aeroPosition = aero_pos;
            suspensionPosition = susp_pos;
        }
    }
}
