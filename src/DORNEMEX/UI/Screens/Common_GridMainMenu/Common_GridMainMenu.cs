/*
 * Builds the main menu grid of thirteen entries, each carrying a
 * Common_GridMainMenuReturn.ReturnValue name string as its payload. It fills the stat text on the
 * grid tiles and then sets every entry's enabled, selectable and visible state. mach_init
 * registers named message handlers, so other code drives navigation, news display, the
 * streaming-install lockout and career reset by message name rather than by calling methods
 * directly. Each navigation handler moves the grid and then re-evaluates the reset-career prompt.
 * Reads of career, challenge and championship data briefly switch GSProxy's current game mode to
 * that mode and always switch back to MAIN_MENU before returning.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.GameState;
using DORNEMEX.AudioSystem;
using DORNEMEX.UI.Elements;
using DORNEMEX.Types;
using DORNEMEX.UI.Attach;

namespace DORNEMEX.UI.Screens.Common_GridMainMenu
{

public class Common_GridMainMenu : AMachScreen
{
    [SerializeField]
    private GridMenuController m_main_menu;

    [SerializeField]
    private GameObject m_news_box;

    [SerializeField]
    private Animator m_news_box_animator;

    [SerializeField]
    private TextMeshProUGUI m_news_title;

    [SerializeField]
    private TextMeshProUGUI m_news_source;

    [SerializeField]
    private TextMeshProUGUI user_label;

    [SerializeField]
    private Image m_news_image;

    [SerializeField]
    private TextMeshProUGUI m_news_popout_label;
    /// <summary>
    /// m_darkener is not serialized. mach_init fetches it from the UI_Attach screen fader attach
    /// point, and mach_transition_on dereferences it, so mach_init has to have run first.
    /// </summary>
    private MUI_ScreenFader m_darkener;

    [SerializeField]
    private TextMeshProUGUI m_challenge_stats_text;

    [SerializeField]
    private RectTransform m_challenge_fillbar_background;

    [SerializeField]
    private RectTransform m_challenge_fillbar_fill;

    [SerializeField]
    private TextMeshProUGUI m_career_season_stats_text;

    [SerializeField]
    private TextMeshProUGUI m_career_up_next_stats_text;

    [SerializeField]
    private TextMeshProUGUI m_multiplayer_top_stats_text;

    [SerializeField]
    private TextMeshProUGUI m_multiplayer_bottom_stats_text;

    [SerializeField]
    private TextMeshProUGUI m_championship_stats_text;

    [SerializeField]
    private TextMeshProUGUI m_quick_race_stats_text;

    [SerializeField]
    private TextMeshProUGUI m_options_stats_text;

    [SerializeField]
    private GameObject m_reset_career_prompt;

    [SerializeField]
    private Animator m_anim;

    /// <summary>
    /// This flag is set from career_in_progress whenever the item states are rebuilt, and
    /// clear_career_button resets it to false. The reset prompt shows only when it is true.
    /// </summary>
    private bool m_can_clear_career;
    /// <summary>
    /// These three animators are built in mach_init on m_news_box_animator, and they are null until
    /// then.
    /// </summary>
    DORNEMEXAnimator news_story_transition_on;
    DORNEMEXAnimator news_story_transition_off;
    DORNEMEXAnimator news_story_transition_off_fast;

    /// <summary>
    /// fill_in_scenario_numbers zeroes and recounts these two fields on every call, so they never
    /// accumulate across calls.
    /// </summary>
    private int m_total_scenarios;
    private int m_completed_scenarios;

    /// <summary>
    /// The show and hide news handlers set and clear this flag. mach_transition_off reads it to
    /// decide whether the fast off animation is needed.
    /// </summary>
    private bool m_news_is_shown;

    /// <summary>
    /// As written this returns false, so every snapshot branch below takes its else path and Career
    /// is never hidden by it.
    /// </summary>
    bool making_snapshot_build()
    {
        return false;
    }

    bool is_store_enabled()
    {
        // Store availability comes from the platform's marketplace object at call time, so it is
        // not cached between rebuilds.
        IPlatformMarketplace marketplace_type = PlatformProxy.platformUserFeatures.GetMarketplace();
        return marketplace_type.MarketplaceIsEnabled();
    }

    void update_reset_career_prompt()
    {
        // The prompt shows only when both conditions hold. The selected payload is compared with
        // the enum name "CAREER", which is exactly the string that mach_init stored as the Career
        // payload.
        m_reset_career_prompt.SetActive(m_can_clear_career && 
                        m_main_menu.GetSelectedPayload<string>() == Common_GridMainMenuReturn.ReturnValue.CAREER.ToString());
    }

    /// <summary>
    /// Each of the four move helpers updates the prompt after the grid moves, so the prompt follows
    /// the new selection rather than the old one.
    /// </summary>
    void select_up()
    {
        m_main_menu.SelectUp();
        update_reset_career_prompt();
    }

    void select_down()
    {
        m_main_menu.SelectDown();
        update_reset_career_prompt();
    }

    void select_right()
    {
        m_main_menu.SelectRight();
        update_reset_career_prompt();
    }

    void select_left()
    {
        m_main_menu.SelectLeft();
        update_reset_career_prompt();
    }

    /// <summary>
    /// The handler fills the title, credit and sprite, activates the box and starts the on
    /// animation. It then ends at once, because yield break means the handler does not wait for the
    /// animation to finish.
    /// </summary>
    IEnumerator show_news_item(Common_GridMainMenuHandler.news_item item_to_display)
    {
        m_news_is_shown = true;

        m_news_box.SetActive(true);
        m_news_title.text = item_to_display.news_title;
        m_news_source.text = item_to_display.news_credit;
        m_news_image.sprite = item_to_display.news_pic;

        m_anim_system.PlayDecoration(news_story_transition_on);
        DORNEMEXAudio.PlayUISound(UISound.NewsTicker);
        yield break;
    }

    /// <summary>
    /// The handler clears the flag and plays the off animation. It does not deactivate m_news_box.
    /// </summary>
    IEnumerator hide_news_item()
    {
        m_news_is_shown = false;
        m_anim_system.PlayDecoration(news_story_transition_off);
        DORNEMEXAudio.PlayUISound(UISound.Unpresent);
        yield break;
    }

    string get_selected_payload()
    {
        return m_main_menu.GetSelectedPayload<string>();
    }

    void set_selection(string selection)
    {
        m_main_menu.SetSelected(selection);
    }

    /// <summary>
    /// This overload uses the same string for the ID and the label, so "Challenges" becomes both
    /// the item ID and its displayed label. Both short overloads create items that start enabled,
    /// selectable and visible.
    /// </summary>
    MachBasicMenuDataElement make_data_element(string id, string label, string payload)
    {
        return make_data_element(id, label, payload, true, true, true);
    }

    MachBasicMenuDataElement make_data_element(string label, string payload)
    {
        return make_data_element(label, label, payload, true, true, true);
    }

    /// <summary>
    /// The payload is stored as a string, and the menu later reads it back with
    /// GetSelectedPayload&lt;string&gt;.
    /// </summary>
    MachBasicMenuDataElement make_data_element(string id, string label, string payload, bool is_enabled, bool is_selectable, bool is_visible)
    {
        MachBasicMenuDataElement to_return = new MachBasicMenuDataElement(id, label, is_enabled, is_selectable, is_visible);
        to_return.SetPayload<string>(payload);
        return to_return;
    }

    //Crt Function - Plays when the menu first appears onscreen
    //(when the mach is reset-mode into transition_on)
    protected override IEnumerator mach_transition_on()
    {
        // Pops the fader entry keyed "Career_Exit" each time the menu appears.
        m_darkener.PopFader("Career_Exit");
        // Only on Xbox One does the label show "Profile - " followed by player 0's name. On other
        // platforms it is emptied, so no text is left over from earlier.
        if (PlatformProxy.platformFeatures.GetPlatformType().platform == PlatformType.Platform.XBOXONE)
        {
            string player_name = GSProxy.GetPlayerName(0);
            user_label.text = "Profile - " + player_name;
        }
        else
        {
            user_label.text = string.Empty;
        }
        yield break;
    }

    /// <summary>
    /// The fast off animation plays only if news is up. The flag is not cleared here.
    /// </summary>
    protected override IEnumerator mach_transition_off()
    {
        if (m_news_is_shown)
        {
            m_anim_system.PlayDecoration(news_story_transition_off_fast);
        }
        yield break;
    }

    /// <summary>
    /// Three state helpers follow. Active sets all three flags true. Disabled keeps the item
    /// visible but neither enabled nor selectable. Hidden sets all three false.
    /// </summary>
    void set_as_active(string id)
    {
        m_main_menu.SetIsEnabledById(id, true);
        m_main_menu.SetIsSelectableById(id, true);
        m_main_menu.SetIsVisibleById(id, true);
    }

    void set_as_disabled(string id)
    {
        m_main_menu.SetIsEnabledById(id, false);
        m_main_menu.SetIsSelectableById(id, false);
        m_main_menu.SetIsVisibleById(id, true);
    }

    void set_as_hidden(string id)
    {
        m_main_menu.SetIsEnabledById(id, false);
        m_main_menu.SetIsSelectableById(id, false);
        m_main_menu.SetIsVisibleById(id, false);
    }

    static bool is_future_year()
    {
        return LazySingleton<GameYearManager>.Instance.GetCurrentYear() == GameYearManager.GameYear.FUTURE;
    }

    void clear_career_button_strings()
    {
        m_career_season_stats_text.text = string.Empty;
        m_career_up_next_stats_text.text = string.Empty;
    }

    /// <summary>
    /// Relabels the Career item to "Start My Career" and blanks its stats. It then drops the flag
    /// and refreshes the prompt, which hides the prompt even while Career is selected.
    /// </summary>
    void clear_career_button()
    {
        m_main_menu.SetNewLabelSelected("Career", "Start My Career");
        clear_career_button_strings();
        m_can_clear_career = false;
        update_reset_career_prompt();
    }

    void activate_appropriate_menu_items()
    {
        bool demo_build = Policy.IsDemoBuild();
        bool future_year_is_available = GameYearManager.FutureYearIsAvailable();
        bool in_future_year = is_future_year();

        System.Action<string> set_as_on_or_off;
        // In a demo build, items routed through set_as_on_or_off stay visible but cannot be used.
        // In a full build they are active.
        if (demo_build)
        {
            set_as_on_or_off = set_as_disabled;
        }
        else
        {
            set_as_on_or_off = set_as_active;
        }

        System.Action<string> set_as_visible_if_not_future;
        // In the future year, items routed through this delegate are hidden entirely rather than
        // disabled. Here that applies only to Challenges.
        if (in_future_year)
        {
            set_as_visible_if_not_future = set_as_hidden;
        }
        else
        {
            set_as_visible_if_not_future = set_as_active;
        }

        //Do all the things that happen regardless of demo build or full build or snapshot build
        set_as_active("Quick Race");
        set_as_active("Split Screen");
        set_as_active("Championship");
        set_as_visible_if_not_future("Challenges");

        // The career flag is re-read on every rebuild, so the prompt reflects any save change
        // since mach_init.
        m_can_clear_career = career_in_progress();
        update_reset_career_prompt();

        //If we are doing a snapshot build, we cannot play the career
        if (making_snapshot_build())
        {
            set_as_hidden("Career");
        }
        else
        {
            set_as_active("Career");
        }

        //Depending on whether or not we are a demo build or not affects a number of options which
        //are either disabled or not
        set_as_on_or_off("Online Multiplayer");
        set_as_active("My Driver");
        set_as_active("My Cars");

        // Exactly one news feed tile is visible. The small one appears next to the Store, and the
        // large one appears when there is no store.
        if (is_store_enabled())
        {
            set_as_on_or_off("Store");
            set_as_active("News Feed Small");
            set_as_hidden("News Feed Large");
        }
        else
        {
            set_as_hidden("Store");
            set_as_hidden("News Feed Small");
            set_as_active("News Feed Large");
        }

        set_as_active("Options");

        // When a future year is available, "Switch To 2020" is treated the same in either year: it
        // is active, or disabled in a demo build. It is hidden only when no future year is
        // available.
        if (future_year_is_available)
        {
            if (in_future_year)
            {
                set_as_on_or_off("Switch To 2020");
            }
            else
            {
                set_as_on_or_off("Switch To 2020");
            }
        }
        else
        {
            set_as_hidden("Switch To 2020");
        }

        // This is called last so the grid's neighbour links are built from the final visibility
        // set above.
        m_main_menu.FindYourNeighbors();
    }

    //This is the function called when we have not finished installing the game
    void disable_menu_items_for_streaming_install()
    {
        // In this mode only Quick Race and Options stay usable. The other items are disabled,
        // except where the store or year rules hide them.
        bool future_year_is_available = GameYearManager.FutureYearIsAvailable();
        bool in_future_year = is_future_year();

        //Do enable quick race
        set_as_active("Quick Race");

        // Disable everything else that needs a full install
        set_as_disabled("Split Screen");
        set_as_disabled("Championship");
        set_as_disabled("Challenges");

        m_can_clear_career = career_in_progress();
        update_reset_career_prompt();

        //If we are doing a snapshot build, we cannot play the career
        if (making_snapshot_build())
        {
            set_as_hidden("Career");
        }
        else
        {
            set_as_disabled("Career");
        }

        // Disable the multiplayer menu
        set_as_disabled("Online Multiplayer");

        // Disable the driver and car config menus
        set_as_disabled("My Driver");
        set_as_disabled("My Cars");

        if (is_store_enabled())
        {
            set_as_disabled("Store");
            set_as_disabled("News Feed Small");
            set_as_hidden("News Feed Large");
        }
        else
        {
            set_as_hidden("Store");
            set_as_hidden("News Feed Small");
            set_as_disabled("News Feed Large");
        }

        set_as_active("Options");

        if (future_year_is_available)
        {
            if (in_future_year)
            {
                set_as_disabled("Switch To 2020");
            }
            else
            {
                set_as_disabled("Switch To 2020");
            }
        }
        else
        {
            set_as_hidden("Switch To 2020");
        }

        //We shouldn't need to call FindYourNeighbors since the geometry hasn't changed.
        //Enabling/Disabling items simply allows skipping those items when one navigates sideways
        //or up/down.  The exception is switching the "Switch To 2020" item, since that element is
        //removed from the geometry.
        m_main_menu.SetSelected("Quick Race");
        update_reset_career_prompt();
        m_main_menu.FindYourNeighbors();
    }

    /// <summary>
    /// Switches to CAREER mode so the career progress reads the right state, then restores
    /// MAIN_MENU. Later reads on this screen assume that main menu mode is back in place.
    /// </summary>
    bool career_in_progress()
    {
        GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
        ICareerProgress career = GSProxy.gameState.GetCareerProgress();
        bool to_return = career.IsCareerInProgress();
        GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
        return to_return;
    }

    CareerSummary get_career_summary()
    {
        GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
        ICareerProgress career = GSProxy.gameState.GetCareerProgress();
        CareerSummary return_value = career.GetSummary();
        GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
        return return_value;
    }

    /// <summary>
    /// The total counts only unlocked scenarios, but a completed scenario is counted whether or not
    /// it is unlocked. For example, a pack of 3 scenarios with 2 unlocked and 1 completed adds 1 to
    /// the completed count and 2 to the total.
    /// </summary>
    void fill_in_scenario_numbers()
    {
        m_total_scenarios = 0;
        m_completed_scenarios = 0;
        GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHALLENGES);
        for (int pack_index = 0; pack_index < ScenarioWarehouse.GetNumScenarioPacks(); ++pack_index)
        {
            IScenarioPack pack = ScenarioWarehouse.GetScenarioPack(pack_index);
            for (int scenario_index = 0; scenario_index < pack.GetNumberOfScenarios(); ++scenario_index)
            {
                if (pack.IsScenarioUnlocked(scenario_index))
                {
                    m_total_scenarios++;
                }
                if (GSProxy.gameState.GetScenarioManager().IsScenarioCompleted(pack.id, scenario_index))
                {
                    m_completed_scenarios++;
                }
            }
        }
        GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
    }

    /// <summary>
    /// Counts the slots in the default season slot list that have saved championship data. With 4
    /// slots and data in slots 0 and 2, the result is 2.
    /// </summary>
    int get_active_seasons()
    {
        GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
        IChampionship championship = GSProxy.gameState.GetChampionship();
        int to_return = 0;
        for (int i = 0; i < GSProxy.gameState.GetGameDataProvider().championshipDefaultSeasonSlotList.Count; ++i)
        {
            if (championship.SaveContainsDataForChampionship(i))
            {
                ++to_return;
            }
        }

        GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
        return to_return;
    }

    protected override void mach_init()
    {
        // Determine the set of values to show
        bool career_in_prog = career_in_progress();

        // Register message handlers
        m_msg_handler_registry.RegisterAction("OnInteract", m_main_menu.Interact);
        m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
        m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
        m_msg_handler_registry.RegisterImmediateAction("SelectRight", select_right);
        m_msg_handler_registry.RegisterImmediateAction("SelectLeft", select_left);
        m_msg_handler_registry.RegisterRequest<string>("GetSelectedPayload", get_selected_payload);
        m_msg_handler_registry.RegisterImmediateAction<string>("SetSelection", set_selection);
        m_msg_handler_registry.RegisterAction<Common_GridMainMenuHandler.news_item>("ShowNews", show_news_item);
        m_msg_handler_registry.RegisterAction("HideNews", hide_news_item);
        m_msg_handler_registry.RegisterImmediateAction("HideForStreamingInstall", disable_menu_items_for_streaming_install);
        m_msg_handler_registry.RegisterImmediateAction("StreamingInstallFinished", activate_appropriate_menu_items);
        m_msg_handler_registry.RegisterImmediateAction("ClearCareerButton", clear_career_button);

        //Data for the items in the main menu
        List<MachBasicMenuDataElement> menu_items = new List<MachBasicMenuDataElement>();
        menu_items.Add(make_data_element("Challenges", Common_GridMainMenuReturn.ReturnValue.CHALLENGES.ToString()));
        menu_items.Add(make_data_element("Career", career_in_prog ? "Continue My Career" : "Start My Career", Common_GridMainMenuReturn.ReturnValue.CAREER.ToString()));
        menu_items.Add(make_data_element("Online Multiplayer", Common_GridMainMenuReturn.ReturnValue.MULTIPLAYER.ToString()));
        menu_items.Add(make_data_element("Championship", Common_GridMainMenuReturn.ReturnValue.CHAMPIONSHIP.ToString()));
        menu_items.Add(make_data_element("Split Screen", Common_GridMainMenuReturn.ReturnValue.RACE_SPLITSCREEN.ToString()));
        menu_items.Add(make_data_element("Quick Race", Common_GridMainMenuReturn.ReturnValue.RACE.ToString()));
        menu_items.Add(make_data_element("My Driver", Common_GridMainMenuReturn.ReturnValue.MY_DRIVER.ToString()));
        menu_items.Add(make_data_element("My Cars", Common_GridMainMenuReturn.ReturnValue.MY_CARS.ToString()));
        menu_items.Add(make_data_element("Options", Common_GridMainMenuReturn.ReturnValue.OPTIONS.ToString()));
        menu_items.Add(make_data_element("Store", Common_GridMainMenuReturn.ReturnValue.DLC_PACKS.ToString()));
        menu_items.Add(make_data_element("News Feed Large", "News Feed", Common_GridMainMenuReturn.ReturnValue.NEWS_FEED.ToString()));
        menu_items.Add(make_data_element("News Feed Small", "News Feed", Common_GridMainMenuReturn.ReturnValue.NEWS_FEED.ToString()));
        menu_items.Add(make_data_element("Switch To 2020", Common_GridMainMenuReturn.ReturnValue.SWITCH_TO_FUTURE.ToString()));

        // Index 1 is Career, so the menu opens with Career selected. Reordering the list changes
        // which item starts selected.
        string initial_item_to_select_id = menu_items[1].GetId();
        m_main_menu.Initialize(menu_items, initial_item_to_select_id, m_anim_system);
        m_darkener = BaseMonoSingleton<UI_Attach, UI_Attach>.Instance.GetScreenFaderAttachPoint().GetComponent<MUI_ScreenFader>();

        news_story_transition_on = new DORNEMEXAnimator(m_news_box_animator, "NewsTopStories_TransitionOn", false);
        news_story_transition_off = new DORNEMEXAnimator(m_news_box_animator, "NewsTopStories_TransitionOff", false);
        news_story_transition_off_fast = new DORNEMEXAnimator(m_news_box_animator, "NewsTopStories_TransitionOffFast", false);

        m_news_box.SetActive(false);
        m_news_popout_label.text = MachStyleSupplier.gridStatAmountFont + "Recent News";

        //Start populating the challenge block
        fill_in_scenario_numbers();
        m_challenge_stats_text.text = MachStyleSupplier.gridStatAmountFont + m_completed_scenarios + MachStyleSupplier.gridStatLabelFont + " / " + m_total_scenarios + " COMPLETED";
        // The ratio falls back to 0 when there are no unlocked scenarios, which avoids dividing by
        // zero. With 3 of 12 completed, the ratio is 0.25, so the fill is a quarter of the
        // background width.
        float challenge_fill_ratio = (m_total_scenarios > 0) ? ((float)m_completed_scenarios / (float)m_total_scenarios) : 0f;
        m_challenge_fillbar_fill.sizeDelta = new Vector2(m_challenge_fillbar_background.sizeDelta.x * challenge_fill_ratio,
                                                              m_challenge_fillbar_fill.sizeDelta.y);

        //If there is an existing save game, we need to update our ux to show Continue as opposed to Start
        if (career_in_prog)
        {
            CareerSummary career_summary = get_career_summary();
            // A seasonCount of 0 shows "INTRO SEASON", and a count of 2 shows "SEASON 2".
            string season_label = (career_summary.seasonCount > 0) ? "SEASON " + career_summary.seasonCount : "INTRO SEASON";

            m_career_season_stats_text.text = MachStyleSupplier.gridStatLabelFont + season_label;
            m_career_up_next_stats_text.text = MachStyleSupplier.gridStatLabelFont + "UP NEXT\n" + MachStyleSupplier.gridStatAmountFont + career_summary.nextTrack;
        }
        else
        {
            clear_career_button_strings();
        }

        int player = 0; // interactive player
        int total_mp_races = GSProxy.playerState.GetPlayerTotalMultiplayerRaces(player);
        m_multiplayer_top_stats_text.text = MachStyleSupplier.gridStatLabelFont + "COMPETE WITH OTHER\nPLAYERS ONLINE";
        // Only a count of exactly 1 drops the plural, so 0 shows "0 RACES" and 1 shows "1 RACE".
        m_multiplayer_bottom_stats_text.text = MachStyleSupplier.gridStatAmountFont + total_mp_races + MachStyleSupplier.gridStatLabelFont
                                             + " RACE" + (total_mp_races == 1 ? string.Empty : "S");

        int seasons_in_progress = get_active_seasons();
        m_championship_stats_text.text = MachStyleSupplier.gridStatAmountFont + seasons_in_progress + MachStyleSupplier.gridStatLabelFont
                                       + " SEASON" + (seasons_in_progress == 1 ? string.Empty : "S") + "\nIN PROGRESS";

        int num_wins = GSProxy.playerState.GetPlayerTotalWinsAcrossLeagues(player);
        // The variable named wins holds the top-ten count. It is shown as "TOP 10", with a
        // lowercase "s" added when the count is not 1.
        int wins = GSProxy.playerState.GetPlayerTotalTopTensAcrossLeagues(player);
        int races = GSProxy.playerState.GetPlayerTotalRacesAcrossLeagues(player);
        m_quick_race_stats_text.text = MachStyleSupplier.gridStatAmountFont + num_wins + MachStyleSupplier.gridStatLabelFont
                                     + " WIN" + (num_wins == 1 ? string.Empty : "S") + "\n"
                                     + MachStyleSupplier.gridStatAmountFont + wins + MachStyleSupplier.gridStatLabelFont
                                     + " TOP 10" + (wins == 1 ? string.Empty : "s") + "\n"
                                     + MachStyleSupplier.gridStatAmountFont + races + MachStyleSupplier.gridStatLabelFont
                                     + " RACE" + (races == 1 ? string.Empty : "S") + "\n";

        // This fixed value is printed as-is above the "OVERALL DIFFICULTY" line. It is not read
        // from any setting.
        const int CURRENTLY_NO_MEANINGFUL_INFO_TO_SHOW_FOR_OPTIONS = 76;
        m_options_stats_text.text = MachStyleSupplier.gridStatAmountFont + CURRENTLY_NO_MEANINGFUL_INFO_TO_SHOW_FOR_OPTIONS + "\n"
                                  + MachStyleSupplier.gridStatLabelFont + "OVERALL DIFFICULTY";

        // Item states are applied last, after Initialize and after all stat text is filled. This
        // call also rebuilds the grid's neighbour links.
        activate_appropriate_menu_items();
    }
}

/// <summary>
/// This return object carries the chosen ReturnValue and a news article index back to whoever
/// handles the menu's exit.
/// </summary>
public class Common_GridMainMenuReturn : DORNEMEX.UI.MachUI.HandlerReturn
{
    /// <summary>
    /// Menu payloads are the ToString names of these members. Renaming a member changes its payload
    /// string and breaks the "CAREER" comparison in update_reset_career_prompt.
    /// </summary>
    public enum ReturnValue { NONE, RACE, RACE_SPLITSCREEN, CHAMPIONSHIP, CHALLENGES, CAREER, MULTIPLAYER,
                              NEWS_FEED, OPTIONS, MY_DRIVER, MY_CARS, DLC_PACKS, SWITCH_TO_PRESENT, SWITCH_TO_FUTURE };
    public ReturnValue selection;

    // news_article_highlighted initialized in case needed for new_story (which doesn't properly initialize it)
    public int news_article_highlighted = -1;

    /// <summary>
    /// The exit action goes straight to HandlerReturn, and selection starts as NONE, the enum's
    /// zero value.
    /// </summary>
    public Common_GridMainMenuReturn(HandlerAction action_to_exit) : base(action_to_exit) {}
}

} // namespace DORNEMEX.UI.Screens.Common_GridMainMenu
