/*
 * Drives a season standings screen that pairs a race schedule selector with a vertical results
 * list and a side event box. Messages registered in mach_init deliver the league logo, our
 * participant id and the season display data. set_displays then sets up the schedule and calls
 * hide_or_show_lists, which fills m_screen_views with up to three views allowed for the selected
 * race. toggle_view cycles through those views, and each switch_to_* method retitles the list and
 * rebuilds its rows from the season view model before passing them to the list controller. Left
 * and right navigation recompute the views and play a fade that refreshes the event box.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.AudioSystem;
using DORNEMEX.GameState;
using TMPro;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Common_SeasonStandings
{
    /// <summary>
    /// Every list rebuild reads m_season_display_info, so nothing list-related works until a
    /// SetDisplay message has arrived.
    /// </summary>
    public class Common_SeasonStandings : AMachScreen
    {
        [SerializeField] private Image m_league_logo = null;
        [SerializeField] private MachResultsVerticalMenuController m_list_controller = null;
        [SerializeField] private MachVerticalResultsVisualElement m_button_prefab = null;
        [SerializeField] private Transform m_button_attach_point = null;
        [SerializeField] private MachVerticalResultsVisualElement_Short[] m_needs_wins = null;
        [SerializeField] private MachVerticalResultsVisualElement_Short[] m_needs_points = null;
        [SerializeField] private MUI_ButtonPrompt m_chase_standings_button = null;
        [SerializeField] private MUI_ButtonPrompt m_league_toggle_button = null;
        [SerializeField] private ChampionshipRaceSelectorController m_race_list_controller = null;
        [SerializeField] private TextMeshProUGUI m_playoff_standings_title = null;
        [SerializeField] private TextMeshProUGUI m_season_type = null;
        [SerializeField] private TextMeshProUGUI m_place_text = null;
        [SerializeField] private Image m_event_logo = null;
        [SerializeField] private TextMeshProUGUI m_race_number_text = null;
        [SerializeField] private TextMeshProUGUI m_race_type_text = null;
        [SerializeField] private TextMeshProUGUI m_track_type_text = null;
        [SerializeField] private TextMeshProUGUI m_track_name_text = null;
        [SerializeField] private TextMeshProUGUI m_event_purse_text = null;
        [SerializeField] private GameObject m_purse_object = null;
        [SerializeField] private Animator m_event_box_animator = null;
        [SerializeField] private Image[] m_header_box_for_race = null;
        [SerializeField] private TextMeshProUGUI m_wins_label_text = null;
        [SerializeField] private TextMeshProUGUI m_po_pts_label_text = null;
        [SerializeField] private Animator m_list_box_animator = null;
        [SerializeField] private Animator m_exceptions_animator = null;

        /// <summary>
        /// Name hashes of every Trigger parameter on each animator, gathered in mach_init. All of
        /// them are reset before a new trigger is set, because an unconsumed trigger stays set in
        /// Unity and could fire a later transition.
        /// </summary>
        private List<int> m_list_box_animator_triggers = new List<int>();
        private List<int> m_exceptions_animator_triggers = new List<int>();

        /// <summary>
        /// Tracks whether the needs-wins/needs-points panel is shown. Because it starts false, an
        /// early hide request plays no animation.
        /// </summary>
        private bool showing_exceptions = false;
        /// <summary>
        /// Index into m_screen_views of the view on show. It is not reset when the views are
        /// recomputed, so the same slot keeps being shown after navigation.
        /// </summary>
        private int m_current_screen_view_idx = 0;
        private ParticipantId m_our_participant_id;

        /// <summary>
        /// Starts at ALL, so the first request for ALL sets no trigger.
        /// </summary>
        private ListDisplayMode m_list_state = ListDisplayMode.ALL;
        /// <summary>
        /// Views the toggle button cycles through for the selected race. hide_or_show_lists copies
        /// each filled slot into the empty ones after it, so a single available view repeats in all
        /// three slots.
        /// </summary>
        private ScreenViews[] m_screen_views = new ScreenViews[3];

        /// <summary>
        /// Upper limit on rows the playoff standings list shows at once.
        /// </summary>
        const int MAX_VIEWABLE_SIZE = 8;

        enum ListDisplayMode
        {
            NONE,
            SHOW_UP_TO_POINTS,
            ALL
        }

        enum ScreenViews
        {
            NONE,
            RACE_RESULTS,
            POINTS,
            CHASE_POINTS,
            LADDER,
            EVENT_ONLY
        }

        /// <summary>
        /// Row visuals reused across views. The points and race result views create them once at
        /// the list controller's visible size, and the chase view grows or trims them to its own
        /// size.
        /// </summary>
        private List<MachVerticalResultsVisualElement> m_list_of_visuals = new List<MachVerticalResultsVisualElement>();
        private SeasonDisplayInfo m_season_display_info;
        /// <summary>
        /// get_season_progress uses this in career mode to pick the season, which is why
        /// set_displays assigns it first.
        /// </summary>
        private LeagueType m_league_type = LeagueType.MAX;
        /// <summary>
        /// Schedule index of the next race to run: selected races below it are past races and races
        /// above it are future ones.
        /// </summary>
        private int m_next_event_idx = 0;
        /// <summary>
        /// Copied from the display info; when true, the next race opens on playoff standings with
        /// the needs panel shown.
        /// </summary>
        private bool m_start_in_chase_view = true;
        /// <summary>
        /// Set by set_displays from whether our participant is in the playoffs; it decides whether
        /// playoff races lead with the grid or with race results.
        /// </summary>
        private bool m_playoff_grid_view = true;

        /// <summary>
        /// Event box transitions played on left/right navigation: fade out on one side, refill the
        /// box, then fade in on the other side.
        /// </summary>
        private DORNEMEXAnimSequence right_box_goes_left;
        private DORNEMEXAnimSequence right_box_goes_right;

        private MachVerticalResultsVisualElement instantiate_vertical_button()
        {
            MachVerticalResultsVisualElement ret = Instantiate(m_button_prefab);
            // SetParent keeps the world position by default, so local position and scale are reset
            // to place the copy at the attach point at prefab size.
            ret.transform.SetParent(m_button_attach_point);
            ret.transform.localPosition = Vector3.zero;
            ret.transform.localScale = Vector3.one;
            return ret;
        }

        /// <summary>
        /// Builds a standings row. The position is pointsPos or bracketPos plus one, since both are
        /// zero-based; for example, pointsPos 0 shows "1". The third and fourth slots carry
        /// championship points and wins.
        /// </summary>
        private MachResultsDataElement create_data_element(SPParticipantStandingsDisplayRow result_info, bool use_points_pos)
        {
            int points_string = use_points_pos ? result_info.pointsPos + 1 : result_info.bracketPos + 1;
            // Shows "--" only when the driver is not playoff eligible and also has zero playoff
            // points; an eligible driver with 0 points shows "0".
            bool noPingInfo = !result_info.playoffPointEligible && result_info.playoffPoints == 0;
            string playoff_points_string = noPingInfo ? "--" : result_info.playoffPoints.ToString();

            MachResultsDataElement entry = new MachResultsDataElement(result_info.driverName,
                points_string.ToString(),
                result_info.championshipPoints.ToString(),
                result_info.winTotal.ToString(),
                playoff_points_string,
                false, //was_in_wreck
                false,//is_in_eliminating_position
                result_info.driverNumberImg, 
                result_info.participantId == m_our_participant_id);

            return entry;
        }

        /// <summary>
        /// A race result row carries only the finish place, finishPos + 1, with the points, wins
        /// and playoff columns left blank.
        /// </summary>
        private MachResultsDataElement create_data_element(SPParticipantResultDisplayRow result_info)
        {
            int place_string = result_info.finishPos + 1;

            MachResultsDataElement entry = new MachResultsDataElement(result_info.driverName,
                place_string.ToString(),
                string.Empty,
                string.Empty,
                string.Empty,
                false, //was_in_wreck
                false,//is_in_eliminating_position
                result_info.driverNumberImg,
                result_info.participantId == m_our_participant_id);

            return entry;
        }

        /// <summary>
        /// Creates one visual per slot the list controller reports as visible.
        /// </summary>
        private void create_points_visual_elements()
        {
            for (int i = 0; i < m_list_controller.GetVisibleListSize(); i++)
            {
                m_list_of_visuals.Add(instantiate_vertical_button());
            }
        }

        /// <summary>
        /// Repeated requests for the current state do nothing. Otherwise every known trigger is
        /// reset, so SHOW or HIDE is the only one pending.
        /// </summary>
        private void show_exception_view(bool show)
        {
            if (showing_exceptions != show)
            {
                if (m_exceptions_animator != null)
                {
                    for (int i = 0; i < m_exceptions_animator_triggers.Count; i++)
                    {
                        m_exceptions_animator.ResetTrigger(m_exceptions_animator_triggers[i]);
                    }
                }

                if (show)
                {
                    m_exceptions_animator.SetTrigger("SHOW");
                }

                else
                {
                    m_exceptions_animator.SetTrigger("HIDE");
                }

                showing_exceptions = show;
            }
        }

        /// <summary>
        /// Same pattern as the exceptions panel: the trigger is named after the mode, and any value
        /// other than ALL or SHOW_UP_TO_POINTS maps to NONE.
        /// </summary>
        private void change_list_state(ListDisplayMode new_mode)
        {
            if (new_mode != m_list_state)
            {
                if (m_list_box_animator != null)
                {
                    for (int i = 0; i < m_list_box_animator_triggers.Count; i++)
                    {
                        m_list_box_animator.ResetTrigger(m_list_box_animator_triggers[i]);
                    }
                }

                switch (new_mode)
                {
                    case ListDisplayMode.ALL:
                        m_list_box_animator.SetTrigger("ALL");
                        break;
                    case ListDisplayMode.SHOW_UP_TO_POINTS:
                        m_list_box_animator.SetTrigger("SHOW_UP_TO_POINTS");
                        break;
                    default:
                        m_list_box_animator.SetTrigger("NONE");
                        break;
                }

                m_list_state = new_mode;
            }
        }

        /// <summary>
        /// Rebuilds the list from one event's results. The list starts on our row, or on the first
        /// row if we are not among the results.
        /// </summary>
        private void initialize_controller_race_results(ISeasonProgressViewModel sp_view_model, int event_idx)
        {
            change_list_state(ListDisplayMode.ALL);

            List<MachResultsDataElement> header_info = new List<MachResultsDataElement>();
            SPParticipantResultDisplayRow[] standings_info = sp_view_model.GetEventResults(event_idx);

            // Visuals are created lazily, only on the first use of the list.
            if (m_list_of_visuals.Count < 1)
            {
                create_points_visual_elements();
            }

            int our_index = 0;

            for (int i = 0; i < standings_info.Length; i++)
            {
                header_info.Add(create_data_element(standings_info[i]));
                if (standings_info[i].participantId == m_our_participant_id) our_index = i;
            }

            IMachMenuButtonDisplayable starter = header_info[our_index];
            string starter_id = starter.GetId();

            m_list_controller.Initialize(header_info, m_list_of_visuals, starter_id, m_anim_system);
        }
        /// <summary>
        /// The arguments are passed in a different order: score_string goes third and
        /// plus_minus_string fourth. These are the slots standings rows use for championship points
        /// and wins, which is why the grid view relabels the wins column to "+ / -".
        /// </summary>
        private MachResultsDataElement create_data_element(string driverName, string finish_place, string plus_minus_string, string playoff_points, string score_string, bool is_red_bar, bool is_green_bar, Sprite driverNumberImg, bool is_our_driver)
        {
            return new MachResultsDataElement(driverName, finish_place, score_string, plus_minus_string, playoff_points, is_red_bar, is_green_bar, driverNumberImg, is_our_driver);
        }
        /// <summary>
        /// Builds playoff grid rows for the bracket of the race chosen in the schedule. Missing
        /// rows are padded with blank rows up to the visible list size.
        /// </summary>
        private void initialize_controller_playoff_grid(ISeasonProgressViewModel sp_view_model)
        {
            ISeasonProgress sp = get_season_progress();
            ISeasonInfo season_info = sp.GetSeasonInfo();
            change_list_state(ListDisplayMode.ALL);
            List<MachResultsDataElement> header_info = new List<MachResultsDataElement>();

            int event_idx_in_playoffs = m_race_list_controller.GetSelectedPayload<int>();
            // Bracket positions count from the first chase bracket. For example, a first chase
            // bracket of 2 and an event in bracket 4 give position 2.
            int selected_bracket_pos = m_season_display_info.seasonInfo.seasonEventList[event_idx_in_playoffs].seasonBracketIdx - sp_view_model.GetFirstChaseBracketIdx();
            int next_race_bracket_pos = m_season_display_info.seasonInfo.seasonEventList[m_next_event_idx].seasonBracketIdx - sp_view_model.GetFirstChaseBracketIdx();
            // A bracket later than the next race's bracket has not started, so its plus/minus,
            // points and playoff points are blanked below.
            bool event_choice_in_future = selected_bracket_pos > next_race_bracket_pos;
            BracketSnapshot shot = sp_view_model.GetPlayoffBracketStandings(selected_bracket_pos);
            int total_size = shot.standings.Count;
            int our_idx = 0;
            if (selected_bracket_pos < season_info.seasonBracketList.Count)
            {
                // For example, 6 standings and 8 visible rows give 6 driver rows and 2 blank rows.
                for (int i = 0; i < Mathf.Max(total_size, m_list_controller.GetVisibleListSize()); i++)
                {
                    if (i >= total_size)
                    {
                        header_info.Add(create_data_element(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false, null, false));
                    }
                    else
                    {
                        bool is_eliminated = false;
                        bool is_advancing = false;

                        // Red and green bars appear only with more than four drivers. For example,
                        // with 12 drivers and elimination_count 4, rows 0 to 7 are green and rows
                        // 8 to 11 are red; with four or fewer drivers, no bars are drawn.
                        if (total_size > 4)
                        {
                            if (i >= total_size - shot.elimination_count)
                            {
                                is_eliminated = true;
                            }
                            else if (i < total_size - shot.elimination_count)
                            {
                                is_advancing = true;
                            }
                        }

                        int plus_minus_int = shot.standings[i].plusMinus;
                        string plus_minus_string = string.Empty;
                        // Only positive values get a sign added, so 5 shows "+5", -3 shows "-3"
                        // and 0 shows "0".
                        if (plus_minus_int > 0) plus_minus_string = "+";
                        plus_minus_string += plus_minus_int.ToString();

                        // True when the selected bracket is the last one in the season's bracket
                        // list. An advancing driver then reads "CHAMPION" if the season is also
                        // finished, and "ADV." otherwise.
                        bool playoff_complete = (selected_bracket_pos + sp_view_model.GetFirstChaseBracketIdx() == (season_info.seasonBracketList.Count - 1));
                        if (shot.standings[i].advancing == true)
                        {
                            plus_minus_string = playoff_complete && sp.IsSeasonFinished() ? "CHAMPION" : "ADV.";
                        }

                        string points_string = shot.standings[i].championshipPoints.ToString();
                        string playoff_pts_string = shot.standings[i].playoffPoints.ToString();
                        if (event_choice_in_future)
                        {
                            plus_minus_string = string.Empty;
                            points_string = string.Empty;
                            playoff_pts_string = string.Empty;
                        }

                        if (shot.standings[i].participantId == m_our_participant_id) our_idx = i;

                        header_info.Add(create_data_element(shot.standings[i].driverName,
                            (i + 1).ToString(),
                            plus_minus_string,
                            playoff_pts_string,
                            points_string,
                            is_eliminated,
                            is_advancing,
                            shot.standings[i].driverNumberImg,
                            shot.standings[i].participantId == m_our_participant_id));
                    }
                }
            }

            IMachMenuButtonDisplayable starter = header_info[our_idx];
            string starter_id = starter.GetId();

            m_list_controller.Initialize(header_info, m_list_of_visuals, starter_id, m_anim_system);
        }

        /// <summary>
        /// Full points standings, numbered by points position and starting on our row.
        /// </summary>
        private void initialize_controller_points(ISeasonProgressViewModel sp_view_model)
        {
            change_list_state(ListDisplayMode.ALL);

            List<MachResultsDataElement> header_info = new List<MachResultsDataElement>();
            SPParticipantStandingsDisplayRow[] standings_info = sp_view_model.GetPointsSortedStandings();

            if (m_list_of_visuals.Count < 1)
            {
                create_points_visual_elements();
            }

            int our_index = 0;

            for (int i = 0; i < standings_info.Length; i++)
            {
                header_info.Add(create_data_element(standings_info[i], true));
                if (standings_info[i].participantId == m_our_participant_id) our_index = i;
            }

            IMachMenuButtonDisplayable starter = header_info[our_index];
            string starter_id = starter.GetId();

            m_list_controller.Initialize(header_info, m_list_of_visuals, starter_id, m_anim_system);
        }

        /// <summary>
        /// Playoff standings numbered by bracket position, limited to the drivers of one bracket
        /// and shown through a list sized to that count.
        /// </summary>
        private void initialize_controller_chase(ISeasonProgressViewModel sp_vm, ISeasonInfo season_info, int selected_event, int next_event)
        {
            change_list_state(ListDisplayMode.ALL);

            List<MachResultsDataElement> header_info = new List<MachResultsDataElement>();
            SPParticipantStandingsDisplayRow[] standings_info = sp_vm.GetChaseSortedStandings();

            // Uses the bracket after the selected event's bracket, clamped to the last one. For
            // example, with 4 brackets and an event in bracket 3, 4 becomes 3.
            int current_bracket = season_info.seasonEventList[selected_event].seasonBracketIdx + 1;
            //Current bracket can be out of bounds during return to season flow
            while (current_bracket >= season_info.seasonBracketList.Count)
                --current_bracket;
            int num_drivers = season_info.seasonBracketList[current_bracket].numChaseDrivers;

            int our_idx = 0;
            for (int i = 0; i < num_drivers; i++)
            {
                header_info.Add(create_data_element(standings_info[i], false));
                if (standings_info[i].participantId == m_our_participant_id) our_idx = i;
            }

            // For example, 16 drivers give 8 visible rows and 4 drivers give 4. Extra visuals are
            // destroyed from the end, and then the list is trimmed to match.
            int max_viewable_change = DORNEMEXMath.iMin(MAX_VIEWABLE_SIZE, header_info.Count);
            m_list_controller.SetVisibleListSize(max_viewable_change);
            if (m_list_of_visuals.Count < max_viewable_change)
            {
                for (int i = m_list_of_visuals.Count; i < max_viewable_change; i++)
                {
                    m_list_of_visuals.Add(instantiate_vertical_button());
                }
            }
            else if (m_list_of_visuals.Count > max_viewable_change)
            {
                for (int i = m_list_of_visuals.Count - 1; i >= max_viewable_change; i--)
                {
                    Destroy(m_list_of_visuals[i].gameObject);
                }
                m_list_of_visuals.RemoveRange(max_viewable_change, m_list_of_visuals.Count - max_viewable_change);
            }

            IMachMenuButtonDisplayable starter = header_info[our_idx];
            string starter_id = starter.GetId();

            m_list_controller.Initialize(header_info, m_list_of_visuals, starter_id, m_anim_system);
        }

        /// <summary>
        /// Fills the needs-points or needs-wins slots in list order, using as many slots as there
        /// are rows, up to the number of slots. If our driver was not among the rows placed when
        /// the last slot is reached, the rest of the list is searched and our row overwrites that
        /// slot. For example, with 3 slots and us 6th, the slots show the rows for 1st, 2nd and us.
        /// </summary>
        private void fill_in_displays(SPParticipantCriteriaNeededDisplayRow[] standings_display_info, bool is_points)
        {
            int size = DORNEMEXMath.iMin(standings_display_info.Length, is_points ? m_needs_points.Length : m_needs_wins.Length);

            bool found_player = false;

            for (int i = 0; i < size; i++)
            {
                bool is_our_player = standings_display_info[i].participantId == m_our_participant_id;
                IMachMenuButtonDisplayable setup = new MachResultsDataElement(standings_display_info[i].driverName,
                    is_points ? standings_display_info[i].pointsNeeded.ToString() : standings_display_info[i].winsNeeded.ToString(),
                    standings_display_info[i].driverNumberImg,
                    is_our_player);

                if (is_points)
                {
                    m_needs_points[i].SetData(setup);
                }

                else
                {
                    m_needs_wins[i].SetData(setup);
                }

                found_player |= is_our_player;

                if (!found_player && ((is_points && i == m_needs_points.Length - 1) || (!is_points && i == m_needs_wins.Length - 1)))
                {
                    for (int j = i; j < standings_display_info.Length; j++)
                    {
                        if (standings_display_info[j].participantId == m_our_participant_id)
                        {
                            setup = new MachResultsDataElement(standings_display_info[j].driverName,
                                is_points ? standings_display_info[j].pointsNeeded.ToString() : standings_display_info[j].winsNeeded.ToString(),
                                standings_display_info[j].driverNumberImg,
                                true);

                            if (is_points)
                            {
                                m_needs_points[i].SetData(setup);
                            }

                            else
                            {
                                m_needs_wins[i].SetData(setup);
                            }

                            found_player = true;
                            break;
                        }
                    }
                }
            }
        }

        private void initialize_all_needs_displays(ISeasonProgressViewModel sp_vm)
        {
            // Both panels draw from the view model's current needs lists, points first and then
            // wins.
            fill_in_displays(sp_vm.GetCurrentNeedPointsList(), true);
            fill_in_displays(sp_vm.GetCurrentNeedWinsList(), false);
        }

        /// <summary>
        /// Caches trigger hashes, registers message handlers and builds the two event box
        /// sequences. Both animators must be assigned, since their parameters are read here.
        /// </summary>
        protected override void mach_init()
        {
            m_list_box_animator_triggers.Clear();
            for (int i = 0; i < m_list_box_animator.parameterCount; i++)
            {
                if (m_list_box_animator.parameters[i].type == AnimatorControllerParameterType.Trigger)
                {
                    m_list_box_animator_triggers.Add(m_list_box_animator.parameters[i].nameHash);
                }
            }

            m_exceptions_animator_triggers.Clear();
            for (int i = 0; i < m_exceptions_animator.parameterCount; i++)
            {
                if (m_exceptions_animator.parameters[i].type == AnimatorControllerParameterType.Trigger)
                {
                    m_exceptions_animator_triggers.Add(m_exceptions_animator.parameters[i].nameHash);
                }
            }

            // Handlers run immediately on message. SetPlayer must come before SetDisplay, because
            // set_displays checks playoff membership with the stored id.
            m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetLeagueLogo", set_league_logo);
            m_msg_handler_registry.RegisterImmediateAction<ParticipantId>("SetPlayer", set_player_participant_id);
            m_msg_handler_registry.RegisterImmediateAction<SeasonDisplayInfo>("SetDisplay", set_displays);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowLeagueButton", show_toggle_league_button);
            m_msg_handler_registry.RegisterImmediateAction("ToggleView", toggle_view);
            m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);

            // Blocks run in order, and the action block refills the event box between fade off and
            // fade on, so the text changes while the box is hidden.
            List<IAnimatableSequenceBlock> right_to_left = new List<IAnimatableSequenceBlock>();
            right_to_left.Add(new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_event_box_animator, "Championship_EventBox_Left_FadeOff", false), true));
            right_to_left.Add(new DORNEMEXAnimSequenceAction(fill_in_event_display));
            right_to_left.Add(new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_event_box_animator, "Championship_EventBox_Right_FadeOn", false), true));
            right_box_goes_right = new DORNEMEXAnimSequence(right_to_left, false);

            List<IAnimatableSequenceBlock> left_to_right = new List<IAnimatableSequenceBlock>();
            left_to_right.Add(new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_event_box_animator, "Championship_EventBox_Right_FadeOff", false), true));
            left_to_right.Add(new DORNEMEXAnimSequenceAction(fill_in_event_display));
            left_to_right.Add(new DORNEMEXAnimSequenceAnimator(new DORNEMEXAnimator(m_event_box_animator, "Championship_EventBox_Left_FadeOn", false), true));
            right_box_goes_left = new DORNEMEXAnimSequence(left_to_right, false);
        }

        private void select_up()
        {
            m_list_controller.ShiftWindowUp();
        }

        private void select_down()
        {
            m_list_controller.ShiftWindowDown();
        }

        /// <summary>
        /// The payload is compared before and after moving, so at either end of the schedule, where
        /// nothing changes, no animation plays. The views are still recomputed every time.
        /// </summary>
        private void select_left()
        {
            //Get previously selected idx (before navigation)
            int selected_event_idx = m_race_list_controller.GetSelectedPayload<int>();

            //Execute navigation
            m_race_list_controller.SelectLeft();

            hide_or_show_lists();

            //Get currently selected idx (after navigation)

            //if item actually changed then play animation
            var newSelectedIndex = m_race_list_controller.GetSelectedPayload<int>();
            if (selected_event_idx != newSelectedIndex)
            {
                m_anim_system.PlayDecoration(right_box_goes_left);
            }
        }

        private void select_right()
        {
            int selected_event_idx = m_race_list_controller.GetSelectedPayload<int>();
            m_race_list_controller.SelectRight();
            hide_or_show_lists();

            var newSelectedIndex = m_race_list_controller.GetSelectedPayload<int>();

            if (selected_event_idx != newSelectedIndex)
            {
                m_anim_system.PlayDecoration(right_box_goes_right);
            }
        }


        /// <summary>
        /// Recomputes the available views for the selected race. A playoff race while the chase is
        /// active leads with the grid or with results, depending on m_playoff_grid_view. Otherwise
        /// the next race offers points, plus chase points when there is a chase. A past race offers
        /// only results, and a future race shows the event box alone.
        /// </summary>
        private void hide_or_show_lists()
        {
            int selected_event_idx = m_race_list_controller.GetSelectedPayload<int>();
            update_race_number();

            ISeasonProgress sp = get_season_progress();

            for (int i = 0; i < m_screen_views.Length; i++)
            {
                m_screen_views[i] = ScreenViews.NONE;
            }

            // This branch needs both an active chase and a selected race whose bracket is a chase
            // bracket.
            if (m_season_display_info.viewModel.IsChaseActive() &&
                m_season_display_info.seasonInfo.seasonBracketList[m_season_display_info.seasonInfo.seasonEventList[selected_event_idx].seasonBracketIdx].isChase)
            {
                change_list_state(ListDisplayMode.SHOW_UP_TO_POINTS);
                show_exception_view(false);
                if (m_playoff_grid_view)
                {
                    if (selected_event_idx < m_next_event_idx)
                    {
                        m_screen_views[0] = ScreenViews.LADDER;
                        m_screen_views[1] = ScreenViews.RACE_RESULTS;
                    }
                    else
                    {
                        if (sp.IsSeasonFinished())
                        {
                            m_screen_views[0] = ScreenViews.LADDER;
                            m_screen_views[1] = ScreenViews.RACE_RESULTS;
                            m_screen_views[2] = ScreenViews.POINTS;
                        }
                        else
                        {
                            m_screen_views[0] = ScreenViews.LADDER;
                            // Before the season ends, only the next race adds POINTS; later
                            // playoff races show just the grid.
                            if (selected_event_idx == m_next_event_idx) m_screen_views[1] = ScreenViews.POINTS;
                        }
                    }
                }
                else
                {
                    if (selected_event_idx < m_next_event_idx) //RACE RESULTS VIEW
                    {
                        m_screen_views[0] = ScreenViews.RACE_RESULTS;
                        m_screen_views[1] = ScreenViews.LADDER;
                    }
                    else if (selected_event_idx == m_next_event_idx)
                    {
                        if (sp.IsSeasonFinished())
                        {
                            m_screen_views[0] = ScreenViews.RACE_RESULTS;
                            m_screen_views[1] = ScreenViews.LADDER;
                            m_screen_views[2] = ScreenViews.POINTS;
                        }
                        else
                        {
                            m_screen_views[0] = ScreenViews.POINTS;
                            m_screen_views[1] = ScreenViews.LADDER;
                        }
                    }
                    else //going to have to wait for the next season event results by now
                    {
                        m_screen_views[0] = ScreenViews.LADDER;
                    }
                }
            } //POINTS VIEW
            else if(selected_event_idx == m_next_event_idx)
            {
                if (m_start_in_chase_view)
                {
                    m_screen_views[0] = ScreenViews.CHASE_POINTS;
                    m_screen_views[1] = ScreenViews.POINTS;
                }
                else if(m_season_display_info.hasChase)
                {
                    m_screen_views[0] = ScreenViews.POINTS;
                    m_screen_views[1] = ScreenViews.CHASE_POINTS;
                }
                else
                {
                    m_screen_views[0] = ScreenViews.POINTS;
                }
                
                change_list_state(ListDisplayMode.ALL);
                // The needs panel is shown only when this race opens on playoff standings.
                show_exception_view(m_start_in_chase_view);
            } 
            else if(selected_event_idx < m_next_event_idx)
            {
                m_screen_views[0] = ScreenViews.RACE_RESULTS;
                change_list_state(ListDisplayMode.SHOW_UP_TO_POINTS);
                show_exception_view(false);
            }
            else
            {
                m_screen_views[0] = ScreenViews.EVENT_ONLY;
            }

            // Fills each empty slot with the last filled one. For example, [POINTS, NONE, NONE]
            // becomes [POINTS, POINTS, POINTS]. Every branch sets slot 0, so no NONE remains.
            ScreenViews screen_view_placeholder = ScreenViews.NONE;
            for(int i = 0; i < m_screen_views.Length; i++)
            {
                if (m_screen_views[i] != ScreenViews.NONE)
                {
                    screen_view_placeholder = m_screen_views[i];
                }
                else
                {
                    m_screen_views[i] = screen_view_placeholder;
                }
            }

            // Renders the view at the current index, and that index is kept across recomputes.
            update_screen_view();

            // For past races, the second slot is made race results whenever the first is not, and
            // the toggle prompt is refreshed afterwards.
            if (selected_event_idx < m_next_event_idx && m_screen_views[0] != ScreenViews.RACE_RESULTS)
            {
                m_screen_views[1] = ScreenViews.RACE_RESULTS;
            }

            update_chase_toggle_button();
        }

        /// <summary>
        /// Refreshes the event box from the schedule race selected now. Animated navigation calls
        /// it mid-sequence, and set_displays calls it once directly.
        /// </summary>
        private void fill_in_event_display()
        {
            ISeasonProgress season_progress = get_season_progress();
            ISeasonInfo season_info = season_progress.GetSeasonInfo();

            int race_idx = m_race_list_controller.GetSelectedPayload<int>();

            SeasonEvent seasonEvent = season_info.seasonEventList[race_idx];
            IEventInfo eventInfo = seasonEvent.eventInfo;

            //show the displays
            m_event_logo.sprite = eventInfo.eventLogo;
            m_track_type_text.text = TrackDataUtil.GetTrackTypeNameForTrackAndLeague(eventInfo.track, m_league_type).ToUpper();
            m_track_name_text.text = eventInfo.track.trackName;
            m_event_purse_text.text = StringUtil.MakeCashString(eventInfo.winningsValue);
        }

        /// <summary>
        /// Index 0 shows "Race 1". Header bars take the previous-race colour once the season is
        /// finished or for races before the next one, and chase brackets prefix "Playoff " to the
        /// race type.
        /// </summary>
        private void update_race_number()
        {
            int race_idx = m_race_list_controller.GetSelectedPayload<int>();

            ISeasonProgress season_progress = get_season_progress();
            ISeasonInfo season_info = season_progress.GetSeasonInfo();
            var isSeasonFinished = season_progress.IsSeasonFinished();
            bool prev_race = isSeasonFinished || race_idx < m_next_event_idx;
            bool is_chase = season_info.seasonBracketList[season_info.seasonEventList[race_idx].seasonBracketIdx].isChase;

            m_race_number_text.text = "Race " + (race_idx + 1);
            m_race_type_text.text = (is_chase ? "Playoff " : string.Empty) + "Event Info";

            for (int i = 0; i < m_header_box_for_race.Length; i++)
            {
                m_header_box_for_race[i].color = prev_race ? MachStyleSupplier.ChampionshipSubTopBarColorPrevRace : MachStyleSupplier.ChampionshipSubTopBarColorNewRace;
            }
        }

        private void set_league_logo(Sprite logo)
        {
            m_league_logo.sprite = logo;
        }

        private void show_toggle_league_button(bool show)
        {
            m_league_toggle_button.gameObject.SetActive(show);
        }

        private void set_player_participant_id(ParticipantId player)
        {
            m_our_participant_id = player;
        }

        /// <summary>
        /// Walks forward cyclically to the first slot whose view differs from the current one. For
        /// example, [LADDER, POINTS, POINTS] from index 0 returns 1, and from index 1 skips 2 and
        /// returns 0. If all slots match, it returns the current index.
        /// </summary>
        private int next_screen_idx()
        {
            ScreenViews current_view = m_screen_views[m_current_screen_view_idx];

            for (int i = 0; i < m_screen_views.Length; i++)
            {
                int mod = (m_current_screen_view_idx + 1 + i) % m_screen_views.Length;
                if (m_screen_views[mod] != current_view)
                {
                    return mod;
                }
            }

            return m_current_screen_view_idx;
        }

        /// <summary>
        /// The prompt names the view a toggle would show. The button is hidden when that view is
        /// NONE or EVENT_ONLY, or when no other view exists.
        /// </summary>
        private void update_chase_toggle_button()
        {
            ScreenViews toggle_button_view = m_screen_views[next_screen_idx()];
            bool enabled = true;

            if (toggle_button_view == ScreenViews.CHASE_POINTS)
            {
                m_chase_standings_button.SetButtonPromptText("Switch to Playoff Standings");
            }
            else if (toggle_button_view == ScreenViews.LADDER)
            {
                m_chase_standings_button.SetButtonPromptText("Switch to Playoff Grid");
            }
            else if (toggle_button_view == ScreenViews.POINTS)
            {
                m_chase_standings_button.SetButtonPromptText("Switch to Points Standings");
            }
            else if (toggle_button_view == ScreenViews.RACE_RESULTS)
            {
                m_chase_standings_button.SetButtonPromptText("Switch to Race Results");
            }
            else
            {
                m_chase_standings_button.SetButtonPromptText(string.Empty);
                enabled = false;
            }

            if (m_current_screen_view_idx == next_screen_idx())
            {
                m_chase_standings_button.SetButtonPromptText(string.Empty);
                enabled = false;
            }

            m_chase_standings_button.gameObject.SetActive(enabled);
        }

        /// <summary>
        /// Race results force SHOW_UP_TO_POINTS after the rebuild, replacing the ALL set inside it.
        /// EVENT_ONLY hides both the list and the needs panel.
        /// </summary>
        private void update_screen_view()
        {
            update_chase_toggle_button();

            if (m_screen_views[m_current_screen_view_idx] == ScreenViews.CHASE_POINTS)
            {
                switch_to_chase_view();
            }
            else if (m_screen_views[m_current_screen_view_idx] == ScreenViews.POINTS)
            {
                switch_to_points_view();
            }
            else if (m_screen_views[m_current_screen_view_idx] == ScreenViews.RACE_RESULTS)
            {
                switch_to_race_results_view();
                change_list_state(ListDisplayMode.SHOW_UP_TO_POINTS);
            }
            else if (m_screen_views[m_current_screen_view_idx] == ScreenViews.LADDER)
            {
                switch_to_playoff_grid_view();
            }
            else if (m_screen_views[m_current_screen_view_idx] == ScreenViews.EVENT_ONLY)
            {
                change_list_state(ListDisplayMode.NONE);
                show_exception_view(false);
            }
        }

        /// <summary>
        /// Acts only when a different view exists, playing the page sound and then rendering that
        /// view.
        /// </summary>
        private void toggle_view()
        {
            if (m_current_screen_view_idx != next_screen_idx())
            {
                DORNEMEXAudio.PlayUISound(UISound.PageFlipRight);
                m_current_screen_view_idx = next_screen_idx();
                update_screen_view();
            }
        }

        /// <summary>
        /// The title gains the bracket's display name only when the selected race is in a chase
        /// bracket.
        /// </summary>
        private void switch_to_race_results_view()
        {
            int selected_event_idx = m_race_list_controller.GetSelectedPayload<int>();

            m_playoff_standings_title.text = "Results";
            if (m_season_display_info.seasonInfo.seasonBracketList[m_season_display_info.seasonInfo.seasonEventList[selected_event_idx].seasonBracketIdx].isChase)
            {
                m_playoff_standings_title.text += " - " + m_season_display_info.seasonInfo.seasonBracketList[m_season_display_info.seasonInfo.seasonEventList[selected_event_idx].seasonBracketIdx].displayName;
            }

            initialize_controller_race_results(m_season_display_info.viewModel, selected_event_idx);
        }

        private void switch_to_playoff_grid_view()
        {
            int selected_event_idx = m_race_list_controller.GetSelectedPayload<int>();

            // The wins column is relabelled because the grid rows put plus/minus into that slot.
            m_playoff_standings_title.text = "Playoff Grid - " + m_season_display_info.seasonInfo.seasonBracketList[m_season_display_info.seasonInfo.seasonEventList[selected_event_idx].seasonBracketIdx].displayName;
            m_wins_label_text.text = "+ / -";
            m_po_pts_label_text.text = "PO PTS";
            show_exception_view(false);
            initialize_controller_playoff_grid(m_season_display_info.viewModel);
        }

        private void switch_to_points_view()
        {
            m_playoff_standings_title.text = "Points Standings";
            m_wins_label_text.text = "WINS";
            m_po_pts_label_text.text = "PO PTS";
            show_exception_view(false);
            initialize_controller_points(m_season_display_info.viewModel);
        }

        /// <summary>
        /// Builds the chase list from prevSelectedEventIndex in the display info rather than from
        /// the schedule selection, then fills both needs panels.
        /// </summary>
        private void switch_to_chase_view()
        {
            m_playoff_standings_title.text = "Playoff Standings";
            m_wins_label_text.text = "WINS";
            m_po_pts_label_text.text = "PO PTS";
            show_exception_view(true);
            initialize_controller_chase(m_season_display_info.viewModel, m_season_display_info.seasonInfo, m_season_display_info.prevSelectedEventIndex, m_season_display_info.nextEventIndex);
            initialize_all_needs_displays(m_season_display_info.viewModel);
        }

        private ICareerProgress get_career_progress()
        {
            ICareerProgress ret = GSProxy.gameState.GetCareerProgress();
            return ret;
        }

        /// <summary>
        /// In career mode the season comes from the career progress for m_league_type; otherwise
        /// the game state's single season progress is used.
        /// </summary>
        private ISeasonProgress get_season_progress()
        {
            ISeasonProgress ret = (GSProxy.IsCareerMode()) ?
                get_career_progress().GetSeasonProgressByLeague(m_league_type) : GSProxy.gameState.GetSeasonProgress();
            return ret;
        }

        /// <summary>
        /// League type is set before get_season_progress is called, and the next event index before
        /// hide_or_show_lists, which compares against it.
        /// </summary>
        private void set_displays(SeasonDisplayInfo display_info)
        {
            m_league_type = display_info.seasonInfo.leagueType;
            m_season_display_info = display_info;
            m_playoff_grid_view = m_season_display_info.viewModel.IsParticipantInPlayoffs(m_our_participant_id);

            ISeasonProgress season_progress = get_season_progress();
            m_next_event_idx = display_info.nextEventIndex;
            m_race_list_controller.InitSeasonSchedule(display_info.seasonInfo, display_info.nextEventIndex, display_info.prevSelectedEventIndex, season_progress.IsSeasonFinished(), m_anim_system);

            // The bracket position is zero-based, so one is added before it is shown as an
            // ordinal.
            int bracket_pos = display_info.season_player_progress.GetBracketPos();
            string placeColor = GSProxy.IsCareerMode() ? MachStyleSupplier.modeColorCareerFont : MachStyleSupplier.modeColorLocalFont;

            m_season_type.text = GSProxy.IsCareerMode() ? "Season Schedule" : display_info.seasonInfo.seasonName;
            m_place_text.text = MachStyleSupplier.gridStatLabelFont + "MY STANDING" + MachStyleSupplier.gridStatAmountFont + "<size=36> " + placeColor + StringUtil.MakeOrdinalString(bracket_pos + 1);

            m_start_in_chase_view = display_info.startInChaseView;
            m_purse_object.SetActive(display_info.isCareer);
            // The points list is built first; hide_or_show_lists then chooses the views and
            // re-renders the current one.
            switch_to_points_view();
            fill_in_event_display();
            hide_or_show_lists();
        }
    }
}
