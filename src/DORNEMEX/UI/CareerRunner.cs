/*
 * Runs career mode as one coroutine. Run saves the previous game mode and league, then loops a
 * state machine over STATE until EXIT. On the way out it saves, deactivates the career, rebuilds
 * the singleplayer paint kit textures, and restores the league and game mode. Each state shows a
 * screen through MachUIWindowManager.DoScreen, reads the handler's return value and picks the next
 * state. The post-season states hand that choice to determine_post_season_state, which maps the
 * state just left plus a forward/back flag to the next screen. Fields shared across states record
 * whether the loading indicator is up and when it started, and hold the last race results read by
 * HOME and update_rewards.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using DORNEMEX.AudioSystem;
using DORNEMEX.CarManager;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens;
using DORNEMEX.UI.Screens.Career_Agent;
using DORNEMEX.UI.Screens.Career_CarPreview;
using DORNEMEX.UI.Screens.Career_ContractCommitment;
using DORNEMEX.UI.Screens.Career_CustomStartSelect;
using DORNEMEX.UI.Screens.Career_EmployeeHire;
using DORNEMEX.UI.Screens.Career_IntroHub;
using DORNEMEX.UI.Screens.Career_JoinOrOwn;
using DORNEMEX.UI.Screens.Career_LogoSelection;
using DORNEMEX.UI.Screens.Career_NewsHeadlines;
using DORNEMEX.UI.Screens.Career_PostSeasonConfirm;
using DORNEMEX.UI.Screens.Career_PostSeasonSplash;
using DORNEMEX.UI.Screens.Career_PurchaseChassis;
using DORNEMEX.UI.Screens.Career_SeriesInvolvementSelection;
using DORNEMEX.UI.Screens.Career_SponsorSelection;
using DORNEMEX.UI.Screens.Career_Stats;
using DORNEMEX.UI.Screens.Career_TabRoot;
using DORNEMEX.UI.Screens.Career_TeamMemberReplacementSelection;
using DORNEMEX.UI.Screens.Career_WorkPlanAssignment;
using DORNEMEX.UI.Screens.Common_CharacterCreator;
using DORNEMEX.UI.Screens.Common_PaintKit;
using DORNEMEX.UI.Screens.Common_SeasonStandings;
using DORNEMEX.UI.Screens.Options_TabRoot;
using DORNEMEX.UI.Screens.Popups.Career_EmployeeTraining_Popup;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI
{

  /// <summary>
  /// Career mode runner. All of its work happens inside Run and the private coroutines Run yields
  /// to; the only public entry point besides the constructor is Run.
  /// </summary>
  public class CareerRunner : AModeRunner
  {
    /// <summary>
    /// In this class LeagueType.MAX is the "no league chosen" value as well as the loop bound over
    /// leagues. start_league stays MAX unless a start series is picked, and update_paint_job treats
    /// MAX as "use the career's current league".
    /// </summary>
    public const LeagueType DEMO_START_LEAGUE = LeagueType.MAX;

    /// <summary>
    /// Seconds the loading indicator must stay up, measured from m_loading_screen_timer, before
    /// stop_loading_indicator_in_transition pops it. For example, an indicator pushed at t = 10.2
    /// is not popped by that helper before t = 10.95.
    /// </summary>
    private const float LOADING_SCREEN_MIN_DURATION = 0.75f;

    /// <summary>
    /// Game mode that was active when Run switched to CAREER. It is put back near the end of Run,
    /// after the league has been restored.
    /// </summary>
    private GSProxy.GameMode m_previous_game_mode;
    /// <summary>
    /// Results of the latest real or faked race. RACE fills it from the race handler or from
    /// create_fake_race_return, and update_rewards reads it. HOME uses its null-ness to decide
    /// whether to show the real car, then clears it after the tab screen closes.
    /// </summary>
    private RaceResultsHandler m_race_return;
    /// <summary>
    /// True between start_loading_indicator and stop_loading_indicator;
    /// maybe_stop_loading_in_transition checks it to decide whether a pop is needed at all.
    /// </summary>
    private bool m_loading_screen_is_up;
    /// <summary>
    /// Time.time of the latest start_loading_indicator call. Each push restarts the
    /// minimum-duration window.
    /// </summary>
    private float m_loading_screen_timer;
    /// <summary>
    /// Current outer state. Besides Run, do_series_intro writes EXIT here when the player backs
    /// out, which is why START checks m_state right after a series intro. HandleScreen also writes
    /// it.
    /// </summary>
    private STATE m_state = STATE.START;

    public CareerRunner()
    {
    }


    /// <summary>
    /// Inner states of the START setup loop. START_SETTINGS_MENU_FROM_END shares its case with
    /// FROM_BEGINNING, so both show the intro hub.
    /// </summary>
    private enum START_STATE
    {
      START_SETTINGS_MENU_FROM_BEGINNING,
      START_SETTINGS_MENU_FROM_END,
      ADJUST_SETTINGS,
      LOAD_CAREER,
      CHARACTER_CREATOR,
      CLEAN_UP_AND_PROCEED,
      START_SERIES,
      BACK_OUT
    }

    /// <summary>
    /// Inner states of CONTRACT_COMMITMENT: pick a contract, then pick the driver to replace.
    /// Declining the replacement goes back to selection, and EXIT ends the inner loop.
    /// </summary>
    private enum CONTRACT_COMMITMENT_STATE
    {
      CONTRACT_SELECTION,
      DRIVER_REPLACE,
      EXIT
    };

    enum CUSTOM_CREATION_STATE
    {
      NAME,
      LOGO,
      SPONSOR
    };

    /// <summary>
    /// Outer states of Run. The post-season screens (PS_*, JOIN_OR_OWN, LOGO_SELECTION,
    /// SPONSOR_SELECTION, CONTRACT_COMMITMENT, EDIT_WORK_PLAN, POST_SEASON_CONFIRM) are chained
    /// through determine_post_season_state, not by direct assignment.
    /// </summary>
    private enum STATE
    {
      HOME,
      START,
      RACE,
      CONTRACTS_MENU,
      CONTRACT_COMMITMENT,
      STATS,
      ALL_TEAMS,
      EDIT_WORK_PLAN,
      PAINT_KIT,
      PAINT_SCHEME_SELECTION,
      PURCHASE_CHASSIS,
      PS_SERIES_INVOLVEMENT,
      JOIN_OR_OWN,
      LOGO_SELECTION,
      SPONSOR_SELECTION,
      PS_CHASSIS_BUY,
      PS_EMPLOYEE_BUY,
      PS_EMPLOYEE_TRAINING,
      PS_CAR_PREVIEW,
      PS_SPLASH,
      POST_SEASON_CONFIRM,
      CHARACTER_CREATOR,
      OPTIONS,
      EXIT
    };

    /// <summary>
    /// Main career coroutine. It stays inside the while loop until some state sets m_state to EXIT,
    /// then runs the shared teardown: save, deactivate, rebuild textures, unload assets, restore
    /// league and mode. Every screen is awaited with yield return, so states run strictly one after
    /// another.
    /// </summary>
    public override IEnumerator Run()
    {
      bool sim_race = false;

      // The mode is read before it is overwritten so the teardown can restore it.
      m_previous_game_mode = GSProxy.GetCurrentGameMode();
      GSProxy.SetCurrentGameMode(GSProxy.GameMode.CAREER);
      // Custom driver names are switched on for the whole career session and switched off again at
      // the end of Run.
      UICar.Instance.SetCustomDriverNamesEnabled(true);

      // The reset matters because m_state is a field: a second Run on the same instance would
      // otherwise start from a leftover EXIT and skip the loop.
      m_state = STATE.START;

      // Store the current league so that we can put it back when we exit.
      LeagueType old_league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;

      // Post season stuff.
      string custom_team_name = string.Empty;
      // The custom-team values are gathered one screen at a time by LOGO_SELECTION,
      // SPONSOR_SELECTION, PS_CHASSIS_BUY and PS_EMPLOYEE_BUY, and consumed together by
      // StartPlayerOwnedTeam. Keeping them as Run locals means moving back and forth between those
      // screens keeps the earlier choices.
      CustomTeamLogoId custom_team_logo = null;
      TeamChassisType custom_team_starter_chassis = TeamChassisType.TCT_SPEEDWAY;
      EmployeeId custom_team_starter_employee = null;
      SponsorId custom_team_sponsor = null;

      // Post Season Progress
      float ps_percent_complete = 0f;

      // Home screen.
      CareerTabStartScreen tab_start_screen = CareerTabStartScreen.DEFAULT;

      // Set only by JOIN_OR_OWN and POST_SEASON_CONFIRM, and read only by PS_SPLASH to pick its
      // progress-bar animation. Starting at START gives the first splash of a session the fade-in
      // animation.
      STATE previous_state = STATE.START;

      // Each pass runs exactly one outer state. The state body sets m_state for the next pass, or
      // leaves it unchanged, as the HOME tab choices WORKPLAN, TEAM_PICKS and EVENT do, which
      // redisplays that state.
      while (m_state != STATE.EXIT)
      {
        switch (m_state)
        {
          case STATE.START:
            {
              // The career-in-progress check decides whether setup starts at the intro hub or goes
              // straight to loading the saved career.
              ICareerProgress career_progress = get_career_progress();
              bool              has_a_career = career_progress.IsCareerInProgress();

              bool exit_start_loop = false;
              // Stays MAX unless START_SERIES picks a league. MAX later means "no custom start
              // series" in CLEAN_UP_AND_PROCEED.
              LeagueType start_league = LeagueType.MAX;

              // The top bar is removed entirely during setup. Later setup states switch it to the
              // modes their screens need.
              ModeTopBar.Instance.SetMode(
                  ModeTopBar.BarMode.OFF_AND_REMOVE_BUTTON_BAR_BLUR,
                  ModeTopBar.BlurMode.OFF);


              if (Policy.IsDemoBuild())
              {
                start_league = LeagueType.MAX;
              }

              // An existing career skips the hub and the character creator. A new career starts at
              // the hub, which loops back to itself until the player starts, picks a series or
              // exits.
              START_STATE start_state =
                  (has_a_career) ? START_STATE.LOAD_CAREER
                                 : START_STATE.START_SETTINGS_MENU_FROM_BEGINNING;

              // Started without waiting. This hides the post-season progress bar and resets it to
              // 0 in case a previous session left it visible.
              DORNEMEXCoroutine.StartCoroutine(
                  set_post_season_progress_bar(false, 0f, LeagueType.MAX));
              // Each pass handles one setup sub-state. exit_start_loop is set only by
              // CLEAN_UP_AND_PROCEED and BACK_OUT, or by an intro back-out that sets m_state to
              // EXIT.
              while (!exit_start_loop)
              {
                switch (start_state)
                {
                  case START_STATE.START_SETTINGS_MENU_FROM_BEGINNING:
                  case START_STATE.START_SETTINGS_MENU_FROM_END:
                    ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF,
                                                ModeTopBar.BlurMode.ON);

                    // The hub is rebuilt with the current start_league, so a series chosen in
                    // START_SERIES is reflected when the hub comes back.
                    Career_IntroHubHandler intro_hub_handler =
                        new Career_IntroHubHandler(start_league);

                    yield return MachUIWindowManager.DoScreen(intro_hub_handler);

                    // Any unlisted selection leaves start_state unchanged, so the hub is shown
                    // again on the next pass.
                    switch (intro_hub_handler.GetReturnValue().selection)
                    {
                      case Career_IntroHubReturn.ReturnValue.START:
                        start_state = START_STATE.LOAD_CAREER;
                        break;
                      case Career_IntroHubReturn.ReturnValue.OPTIONS:
                        start_state = START_STATE.ADJUST_SETTINGS;
                        break;
                      case Career_IntroHubReturn.ReturnValue.STARTING_SERIES:
                        start_state = START_STATE.START_SERIES;
                        break;
                      case Career_IntroHubReturn.ReturnValue.EXIT:
                        start_state = START_STATE.BACK_OUT;
                        break;
                      default:
                        break;
                    }

                    break;
                  // Options opened from the intro use the career top bar. Afterwards the bar is
                  // turned off and control returns to the hub.
                  case START_STATE.ADJUST_SETTINGS:
                    ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.CAREER,
                                                ModeTopBar.BlurMode.ON);

                    Options_TabRootHandler intro_adjust_settings =
                        new Options_TabRootHandler(
                            Screens.Options_MachAdjustSettings.ScreenSource.CAREER_INTRO);

                    yield return MachUIWindowManager.DoScreen(intro_adjust_settings);

                    ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF,
                                                ModeTopBar.BlurMode.OFF);

                    start_state = START_STATE.START_SETTINGS_MENU_FROM_BEGINNING;

                    break;
                  // The loading indicator is pushed here. A saved career also has its paint kit
                  // textures prepared here, and prepare_career_cars runs again in
                  // CLEAN_UP_AND_PROCEED.
                  case START_STATE.LOAD_CAREER:
                    start_loading_indicator();

                    if (has_a_career)
                    {
                      // start_state is assigned before the yield, so the next pass reaches
                      // CLEAN_UP_AND_PROCEED once the car preparation finishes.
                      start_state = START_STATE.CLEAN_UP_AND_PROCEED;
                      yield return prepare_career_cars();
                    }
                    else
                    {
                      start_state = START_STATE.CHARACTER_CREATOR;
                      break;
                    }

                    break;
                  case START_STATE.CHARACTER_CREATOR:
                    {
                      ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.CHARACTER_CREATOR,
                                                  ModeTopBar.BlurMode.QUICK_OFF);

                      // The same handler type is built with true here, for a new career during
                      // setup, and with false in the in-career CHARACTER_CREATOR state.
                      Common_CharacterCreatorHandler character_creator_handler =
                          new Common_CharacterCreatorHandler(true);

                      yield return MachUIWindowManager.DoScreen(character_creator_handler);

                      // The indicator goes back up right after the creator closes because
                      // CLEAN_UP_AND_PROCEED does long loads next.
                      start_loading_indicator();

                      start_state = START_STATE.CLEAN_UP_AND_PROCEED;

                      ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF,
                                                  ModeTopBar.BlurMode.QUICK_OFF);
                    }
                    break;
                  // Demo builds skip the selector and go straight back to the hub with
                  // start_league unchanged. Otherwise TRADITIONAL resets start_league to MAX, and
                  // each other selection maps to its league. Any other value leaves the previous
                  // choice in place.
                  case START_STATE.START_SERIES:
                    if (!Policy.IsDemoBuild())
                    {
                      var league_select_handler =
                        new Career_CustomStartSelectHandler(
                          HandlerAction.HA_PRESENT);

                      yield return MachUIWindowManager.DoScreen(league_select_handler);

                      var ret_val = league_select_handler.GetReturnValue();

                      switch (ret_val.selection)
                      {
                        case Career_CustomStartSelectReturnValue.TRADITIONAL:
                          start_league = LeagueType.MAX;
                          break;
                        case Career_CustomStartSelectReturnValue.DIRT:
                          start_league = LeagueType.DIRT;
                          break;
                        case Career_CustomStartSelectReturnValue.TRUCK:
                          start_league = LeagueType.TRUCK;
                          break;
                        case Career_CustomStartSelectReturnValue.XFINITY:
                          start_league = LeagueType.XFINITY;
                          break;
                        case Career_CustomStartSelectReturnValue.CUP:
                          start_league = LeagueType.CUP;
                          break;
                      }
                    }
                    start_state = START_STATE.START_SETTINGS_MENU_FROM_BEGINNING;
                    break;
                  // m_state is set to HOME first so that the later intro and post-season branches
                  // can overwrite it. Textures are built before Activate, which receives
                  // start_league. The garage view is loaded without a car because the paint job is
                  // applied later by HOME or the post-season path.
                  case START_STATE.CLEAN_UP_AND_PROCEED:
                    m_state = STATE.HOME;
                    yield return prepare_career_cars();
                    yield return prepare_for_career(start_league);

                    if (BaseMonoSingleton<CustomDriverNameBuilder, CustomDriverNameBuilder>.isInstantiated)
                    {
                       yield return CustomDriverNameBuilder.Instance.MaybeUpdateDriverName();
                    }

                    yield return load_office_garage_view(false);

                    // Fresh career with a chosen start series, for example start_league = DIRT
                    // with no saved career: save, play every pending series intro, then the
                    // agent's call to action for that league. m_state stays HOME. Otherwise, a
                    // career on the intro path plays the DIRT intro and goes straight to RACE.
                    if (!has_a_career && start_league != LeagueType.MAX)
                    {
                      yield return MemCardSystem.Save();
                      yield return maybe_do_series_intros();
                      yield return run_agent_series_intro(start_league);
                    }
                    else if (career_progress.ShouldTakeIntroPath())
                    {
                      if (career_progress.ShouldStartSeriesIntro(LeagueType.DIRT))
                      {
                        yield return MemCardSystem.Save();
                        stop_loading_indicator();
                        yield return do_series_intro(LeagueType.DIRT, career_progress);
                        // do_series_intro sets m_state to EXIT when the player backs out of the
                        // headlines. Ending the setup loop here lets the outer loop exit instead
                        // of continuing the intro path.
                        if (m_state == STATE.EXIT)
                        {
                          exit_start_loop = true;
                          break;
                        }
                      }

                      stop_loading_indicator();

                      yield return run_agent_series_intro(LeagueType.DIRT);

                      // Both notifications are sent before the first race so the career state
                      // matches the jump straight to RACE.
                      career_progress.NotifyPreSeasonComplete();
                      career_progress.NotifyReadyToRace();

                      m_state = STATE.RACE;
                    }

                    // Resuming a career saved mid post-season. determine_post_season_state(START)
                    // raises the post-season top bar and maps the saved plan to the screen to
                    // resume at. Two of those screens need their car rebuilt before they show.
                    if (is_in_post_season())
                    {
                      m_state = determine_post_season_state(STATE.START);
                      switch (m_state)
                      {
                        case STATE.POST_SEASON_CONFIRM:
                          {
                            // The confirm screen is shown in the league of the player's highest
                            // joined team. The league is switched only if it differs, and that
                            // league's career car is rebuilt.
                            LeagueType highest_league =
                                get_career_progress().GetLeagueTypeForHighestJoinedTeam();
                            if (!LeagueManager.Instance.CurrentLeagueMatches(highest_league))
                            {
                              yield return LeagueManager.Instance.SetCurrentLeague(highest_league);
                            }
                            yield return prepare_career_car(highest_league);
                            yield return update_paint_job(true, LeagueType.MAX);
                          }
                          break;
                        case STATE.EDIT_WORK_PLAN:
                          {
                            LeagueType current_league =
                                LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
                            yield return prepare_career_car(current_league);
                          }
                          break;
                      }
                    }
                    exit_start_loop = true;
                    break;

                  // Backing out of the intro hub ends career mode without activating the career.
                  case START_STATE.BACK_OUT:
                    m_state = STATE.EXIT;
                    exit_start_loop = true;
                    break;
                }
              }
            }
            break;
          case STATE.HOME:
            {
              ICareerProgress cp = get_career_progress();

              // The real car is shown when the player is in a race, except in the default intro
              // season before any race result exists. For example, on entering career in the intro
              // season m_race_return is null, so the value is false; after the first race there it
              // becomes true.
              bool show_real_car =
                  cp.IsPlayerInRace() == true &&
                  !(
                      CareerProgressUtil.IsInDefaultIntroSeason(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType) &&
                      m_race_return == null);

              yield return update_paint_job(show_real_car);
              // Hides the post-season bar in the background whenever the home screen is entered.
              DORNEMEXCoroutine.StartCoroutine(
                  set_post_season_progress_bar(false, 0f, LeagueType.MAX));

              // The hot-seat completion agent screen is shown once. NotifyTutorialShown records it
              // so later HOME visits skip it.
              if (cp.ShouldTakeIntroPath() &&
                  cp.ShouldShowTutorial(TutorialType.HOT_SEAT_COMPLETE))
              {
                Career_AgentParams agent_params = new Career_AgentParams();
                agent_params.agentState = Career_AgentHandler.AgentState.FIRST_HOT_SEAT_FINISH;
                agent_params.league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;

                Career_AgentHandler agent_handler =
                    new Career_AgentHandler(HandlerAction.HA_PRESENT, agent_params, false);
                yield return MachUIWindowManager.DoScreen(agent_handler, maybe_stop_loading_in_transition());

                cp.NotifyTutorialShown(TutorialType.HOT_SEAT_COMPLETE);
              }

              // Pending agent messages are shown before the tab root, each one in turn.
              yield return check_for_agent_tweet_messages();

              ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.CAREER,
                                          ModeTopBar.BlurMode.OFF);

              // tab_start_screen is consumed here and reset to DEFAULT below. Only the HOME visit
              // right after the character creator or paint kit opens on the ABOUT tab.
              var tabRootHandler = new Career_TabRootHandler(tab_start_screen);
              yield return MachUIWindowManager.DoScreen(tabRootHandler, maybe_stop_loading_in_transition());

              // Results are cleared once the home screen has used them, so later visits in the
              // intro season fall back to the non-race car.
              m_race_return = null;
              tab_start_screen = CareerTabStartScreen.DEFAULT;

              var tab_return = tabRootHandler.GetReturnValue();

              switch (tab_return.selection)
              {
                // NONE is handled like EXIT, so a tab root closed without a choice leaves career
                // mode.
                case Career_TabRootReturn.ReturnValue.EXIT:
                case Career_TabRootReturn.ReturnValue.NONE:
                  m_state = STATE.EXIT;
                  break;

                case Career_TabRootReturn.ReturnValue.RACE:
                // Both choices go to RACE. sim_race tells RACE whether to fake the result, and
                // RACE resets it afterwards. When the joined team is missing or not player-owned,
                // a race chassis is auto-picked first.
                case Career_TabRootReturn.ReturnValue.SIM_RACE:
                {
                  sim_race = (tab_return.selection == Career_TabRootReturn.ReturnValue.SIM_RACE);
                  var team = get_career_player_progress().GetJoinedTeamByLeague(
                          LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);
                  if (team != null && team.isPlayerOwned)
                  {
                    m_state = STATE.RACE;
                  }
                  else
                  {
                    // Since we have requested chassis equip anyway, pass ownIndex as 0.
                    cp.AutoPickRaceChassis(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType, 0);
                    m_state = STATE.RACE;
                  }
                }
                  break;

                // WORKPLAN, TEAM_PICKS and EVENT leave m_state at HOME, so the tab root is shown
                // again on the next pass.
                case Career_TabRootReturn.ReturnValue.WORKPLAN:
                  break;

                case Career_TabRootReturn.ReturnValue.TEAM_PICKS:
                  break;

                // The end-of-season agent screen and a save come before the post-season flow.
                // determine_post_season_state(HOME) returns PS_SERIES_INVOLVEMENT only when no
                // league has a plan; otherwise it returns HOME.
                case Career_TabRootReturn.ReturnValue.POST_SEASON:
                  {
                    Career_AgentParams agent_params = new Career_AgentParams();
                    agent_params.agentState = Career_AgentHandler.AgentState.END_OF_SEASON;
                    Career_AgentHandler agentHandler = new Career_AgentHandler(HandlerAction.HA_PRESENT, agent_params, false);
                    yield return MachUIWindowManager.DoScreen(agentHandler);
                    yield return MemCardSystem.Save();

                    m_state = determine_post_season_state(STATE.HOME);
                  }

                  break;

                case Career_TabRootReturn.ReturnValue.EVENT:
                  break;

                // The indicator is pushed here and popped once CHARACTER_CREATOR shows the garage
                // again. The ABOUT tab is queued for the return visit.
                case Career_TabRootReturn.ReturnValue.CHARACTER_CREATOR:
                  start_loading_indicator();
                  tab_start_screen = CareerTabStartScreen.ABOUT;
                  m_state = STATE.CHARACTER_CREATOR;
                  break;

                // Leagues with more than one paint job go to the scheme picker instead of straight
                // into the paint kit. The return visit opens on ABOUT.
                case Career_TabRootReturn.ReturnValue.PAINTKIT:
                  {
                    tab_start_screen = CareerTabStartScreen.ABOUT;
                    LeagueType league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
                    if(CareerProgressUtil.HasMultiplePaintjobs(league))
                    {
                      m_state = STATE.PAINT_SCHEME_SELECTION;
                    }
                    else
                    {
                      m_state = STATE.PAINT_KIT;
                    }
                    break;
                  }

                case Career_TabRootReturn.ReturnValue.OPTIONS:
                  m_state = STATE.OPTIONS;
                  break;
              }

              // OPTIONS and PS_SERIES_INVOLVEMENT keep the current top bar; for
              // PS_SERIES_INVOLVEMENT, determine_post_season_state has just set the post-season
              // bar. Every other exit from HOME blanks the bar.
              if (m_state != STATE.OPTIONS && 
                  m_state != STATE.PS_SERIES_INVOLVEMENT)
              {
                ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF,
                                            ModeTopBar.BlurMode.QUICK_OFF);
              }
            }
            break;
          // Save before the race so the pre-race state is on disk. The chassis for this event is
          // then updated.
          case STATE.RACE:
            start_loading_indicator();

            yield return MemCardSystem.Save();

            {
              var career_progress = get_career_progress();
              career_progress.UpdateChassisForRace();

              {
                var current_league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
                ICareerPlayerState player = career_progress.GetCareerPlayerState();
                int ranking = -1;
                // The ranking comes from the active hot-seat team when the current league is the
                // player's hot-seat league, and from the joined team in that league otherwise.
                if (player.PlayerIsInHotSeatLeague() && player.GetHotSeatLeague() == current_league)
                {
                  ranking = player.GetActiveHotSeat().team.ranking;
                }
                else
                {
                  ranking = player.GetJoinedTeamByLeague(current_league).ranking;
                }

                SpotterPhraseOverride spot_over = SpotterPhraseOverride.NONE;

                // Rankings 3 and 4 each select a spotter phrase override, and every other ranking
                // uses NONE. The override is reset to NONE after the race.
                if (ranking == 3)
                {
                  spot_over = SpotterPhraseOverride.CC_C;
                }
                else if (ranking == 4)
                {
                  spot_over = SpotterPhraseOverride.CC_B;
                }

                DORNEMEXAudio.spotterPlayer.phraseOverride = spot_over;
              }

              // Event index before the race. Comparing it with the index afterwards tells whether
              // the event advanced, which controls result commits, videos and the save below.
              int tempSeasonIndex = SeasonProgressUtil.GetValidCurrentEventIndex();
              // Exactly one of three paths runs. should_fake_season returns false, so the skip
              // path is not taken. A sim race runs only while the season is unfinished; otherwise
              // the race is actually driven.
              if (should_fake_season())
              {
                create_fake_race_return();
                yield return GSProxy.gameState.GetCareerProgress().SkipToPostSeason();
              }
              else if (sim_race && !GSProxy.gameState.GetSeasonProgress().IsSeasonFinished())
              {
                // The sim path builds a results object first, so update_rewards has data, then
                // lets the career simulate the race.
                create_fake_race_return();
                career_progress.FakeRace();
              }
              else
              {
                var race_handler = new SimpleUIRaceEntryHandler();
                // The event to race is the one at the season's current event index.
                IEventInfo nextEvent = GSProxy.gameState.GetSeasonProgress().GetSeasonInfo().seasonEventList[GSProxy.gameState.GetSeasonProgress().GetCurrentEventIdx()].eventInfo;

                UICar.Instance.LeaveChampionshipView();

                stop_loading_indicator();

                yield return UIRaceEntryPoint.DoRace(race_handler, nextEvent);

                // Results are kept in the field so update_rewards and the next HOME visit can read
                // them.
                m_race_return = race_handler.results;

                start_loading_indicator();

                int current_evt_idx = SeasonProgressUtil.GetValidCurrentEventIndex();
                // If this is a sim race or an exit from a race where the player was so woefully behind and
                // and ended without finishing and the event stayed the same, then skip committing the 
                // race results so as not to count off a bad lap.  Also, the event could be the same if the
                // season finished out.  When the sim race is selected, the whole team does not finish 
                // finish on the lead lap so if the requirements state that this is a forced quit, just treat
                // is like a race.
                if (tempSeasonIndex != current_evt_idx ||
                   (tempSeasonIndex == current_evt_idx && GSProxy.gameState.GetSeasonProgress().IsSeasonFinished()))
                {
                  IStandingsResultsHandler standings =
                    GSProxy.gameState.GetStandingsResultsHandler();

                  // This is done once for each completed race regardless of the 
                  // player lap status.
                  standings.CommitRaceResults(m_race_return);
                }
                else
                {
                  // This is an exit race where the player was not on the lead lap, but since the race was not count as
                  // a completed race, we need to give back the practice fee.
                  get_career_player_progress().CancelPracticePayout();
                }

                // Back from the race scene: the garage view with the car, then the non-career UI
                // is hidden again.
                yield return load_office_garage_view(true);

                UISceneWrangler.Instance.TurnOffNonCareerUIObjects();
              }

              sim_race = false;

              // Post-event videos play when the event advanced or the final event finished the
              // season. For example, with 20 events, tempSeasonIndex 19 and a finished season,
              // videos play even though the index did not change.
              bool previous_event_is_current_event = tempSeasonIndex == SeasonProgressUtil.GetValidCurrentEventIndex();
              ISeasonProgress sp = GSProxy.gameState.GetSeasonProgress();
              bool previous_event_was_last_event = tempSeasonIndex == 
                sp.GetSeasonInfo().seasonEventList.Count - 1;

              // Handle various post event video game of the day videos
              if(!previous_event_is_current_event ||
                  (previous_event_was_last_event && sp.IsSeasonFinished()))
              {
                yield return show_post_event_videos();
              }
              DORNEMEXAudio.spotterPlayer.phraseOverride = SpotterPhraseOverride.NONE;
              
              // Rewards are processed on every RACE pass, including abandoned races, using
              // m_race_return.
              update_rewards();

              int currentSeasonIndex = SeasonProgressUtil.GetValidCurrentEventIndex();
              m_state = STATE.HOME;
              // An advanced event or finished season is saved, and play returns to HOME. Otherwise
              // the race did not count: the results are dropped, and a career on the intro path
              // leaves career mode with the indicator popped.
              if (tempSeasonIndex != currentSeasonIndex ||
                   (tempSeasonIndex == currentSeasonIndex &&
                   GSProxy.gameState.GetSeasonProgress().IsSeasonFinished()))
              {
                yield return MemCardSystem.Save();
              }
              else
              {
                if (career_progress.ShouldTakeIntroPath())
                {
                  m_state = STATE.EXIT;
                  stop_loading_indicator();
                }

                m_race_return = null;
              }
            }
            break;
          case STATE.CONTRACT_COMMITMENT:
            {
              // Inner loop for joining an AI team: choose a contract, then choose whom to replace.
              // It runs until a replacement is accepted or contract selection is backed out of.
              CONTRACT_COMMITMENT_STATE contract_state = CONTRACT_COMMITMENT_STATE.CONTRACT_SELECTION;

              Career_ContractCommitmentReturn selection_return = null;

              bool move_forward = true;
              while(contract_state != CONTRACT_COMMITMENT_STATE.EXIT)
              {
                switch(contract_state)
                {
                  case CONTRACT_COMMITMENT_STATE.CONTRACT_SELECTION:
                  {
                    ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.CAREER, ModeTopBar.BlurMode.ON_AND_DARK);
                    var contractSelection = new Career_ContractCommitmentHandler();

                    // Each post-season screen sets a fixed bar fill: 0.2 join or own, 0.3 logo,
                    // 0.4 sponsor or contract, 0.5 chassis, 0.6 employee or driver replace, 0.65
                    // training, 0.7 work plan, 1 car preview and confirm.
                    ps_percent_complete = .4f;
                    {
                        List<IEnumerator> extra_work = new List<IEnumerator>();
                        extra_work.Add(maybe_stop_loading_in_transition());
                        extra_work.Add(update_post_season_progress_bar(ps_percent_complete));

                        // The parallel coroutine drops the loading indicator and animates the bar
                        // while the contract screen runs.
                        yield return MachUIWindowManager.DoScreen(
                            contractSelection,
                            ParallelCoroutine.StartCoroutine(extra_work));
                    }

                    selection_return = contractSelection.GetReturnValue();
                    // Only FORWARD continues to driver replacement. Any other return ends the
                    // inner loop with move_forward false.
                    move_forward = selection_return.selection ==
                                   Career_ContractCommitmentReturn.ReturnValue.FORWARD;

                    if(move_forward)
                    {
                      contract_state = CONTRACT_COMMITMENT_STATE.DRIVER_REPLACE;
                    }
                    else
                    {
                      contract_state = CONTRACT_COMMITMENT_STATE.EXIT;
                    }
                  }
                  break;

                  case CONTRACT_COMMITMENT_STATE.DRIVER_REPLACE:
                  {
                    ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.CAREER, ModeTopBar.BlurMode.QUICK_OFF);
                    var team_member_replacement_select =
                        new Career_TeamMemberReplacementSelectionHandler(
                            selection_return.selectedTeam,
                            HandlerAction.HA_PRESENT);

                    ps_percent_complete = .6f;
                    yield return MachUIWindowManager.DoScreen(team_member_replacement_select, update_post_season_progress_bar(ps_percent_complete));

                    Career_TeamMemberReplacementSelectionReturn replacement_return = team_member_replacement_select.GetReturnValue();

                    // Without the custom car, the team's default appearance for the replaced
                    // driver is used. With the custom car, a driver is replaced only when the team
                    // has at least 4 members; for example, a 3-member team joins with
                    // driver_to_replace null.
                    if (replacement_return.accept)
                    {
                      if(!replacement_return.drivingCustomCar)
                      {
                        selection_return.selectedCarAppearance = CarAppearanceManager.GetDefaultCarAppearanceForPersona(replacement_return.selectedDriver);
                        selection_return.selectedTeamJoinParams.driver_to_replace = replacement_return.selectedDriver;
                      }
                      else
                      {
                        if(selection_return.selectedTeam.members.Count >= 4)
                        {
                          selection_return.selectedTeamJoinParams.driver_to_replace = replacement_return.selectedDriver;
                        }
                        else
                        {
                          selection_return.selectedTeamJoinParams.driver_to_replace = null;
                        }
                      }
                      // The custom player ID is turned into null, so JoinTeam is never asked to
                      // replace the player's own persona.
                      PersonaId persona_to_replace = selection_return.selectedTeamJoinParams.driver_to_replace != PersonaId.CUSTOM_PLAYER_ID
                                                     ? selection_return.selectedTeamJoinParams.driver_to_replace
                                                     : null;
                      get_career_progress().JoinTeam(selection_return.selectedTeam.id,
                          persona_to_replace,
                          selection_return.selectedCarAppearance);

                      LeagueType series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
                      // The career car for the current league is rebuilt with the new team's
                      // sponsor before leaving.
                      yield return prepare_career_car(series);

                      contract_state = CONTRACT_COMMITMENT_STATE.EXIT;
                    }
                    else
                    {
                      contract_state = CONTRACT_COMMITMENT_STATE.CONTRACT_SELECTION;
                    }
                  }
                  break;
                  case CONTRACT_COMMITMENT_STATE.EXIT: break;
                }
              }

              // Forward goes to PS_CAR_PREVIEW. Backing out goes to JOIN_OR_OWN when the player
              // may own a team, and to EXIT otherwise.
              m_state = determine_post_season_state(m_state, move_forward);
            }
            break;
          case STATE.CHARACTER_CREATOR:
            {
              ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.CHARACTER_CREATOR,
                                          ModeTopBar.BlurMode.QUICK_OFF);

              Common_CharacterCreatorHandler characterCreatorHandler =
                  new Common_CharacterCreatorHandler(false);

              // Non-career scene objects are turned on only while the creator is open;
              // cleanup_after_character_creator turns them off again.
              yield return prepare_background_for_character_creator();
              yield return MachUIWindowManager.DoScreen(characterCreatorHandler);

              start_loading_indicator();

              cleanup_after_character_creator();

              UICar.Instance.LeavePaintKitOrCharacterCreatorView();

              yield return load_office_garage_view(true);

              m_state = STATE.HOME;
            }
            break;
          case STATE.EDIT_WORK_PLAN:
            {
              // Starts, without waiting, a switch to the league of the current planned post-season
              // status when it differs from the active one.
              test_proper_post_season_league(get_post_season_planned_status());

              LeagueType current_league =
                  LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
              yield return update_paint_job(true, current_league);

              Career_WorkPlanAssignmentHandler workPlanAssignmentHandler =
                new Career_WorkPlanAssignmentHandler(true, HandlerAction.HA_PRESENT);

              // The parallel work pops the loading indicator and moves the bar to 0.7 while the
              // work plan screen runs.
              ps_percent_complete = .7f;
              {
                  List<IEnumerator> extra_work = new List<IEnumerator>();
                  extra_work.Add(maybe_stop_loading_in_transition());
                  extra_work.Add(update_post_season_progress_bar(ps_percent_complete));
                  yield return MachUIWindowManager.DoScreen(
                      workPlanAssignmentHandler,
                      ParallelCoroutine.StartCoroutine(extra_work));
              }

              Career_TabRootReturn retval = workPlanAssignmentHandler.GetReturnValue();

              // Only a POST_SEASON selection counts as moving forward. Forward marks the league's
              // post-season work done and goes to PS_CAR_PREVIEW; anything else exits career mode.
              m_state = determine_post_season_state(m_state, retval.selection == Career_TabRootReturn.ReturnValue.POST_SEASON);
              yield return check_if_post_season_save_needed(m_state);
            }
            break;
          // Options from inside the career always return to HOME.
          case STATE.OPTIONS:
            Options_TabRootHandler optionsHandler = new Options_TabRootHandler(Screens.Options_MachAdjustSettings.ScreenSource.CAREER);
            yield return MachUIWindowManager.DoScreen(optionsHandler);
            m_state = STATE.HOME;
            break;
          case STATE.PS_SPLASH:
            {
              // The splash starts a league's post-season setup. The bar is reset to 0 with an
              // animation chosen by where the flow came from.
              yield return update_paint_job(false);
              ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.CAREER,
                  ModeTopBar.BlurMode.ON_AND_DARK);

              Career_PostSeasonSplashHandler ps_splash = new Career_PostSeasonSplashHandler(null);

              ps_percent_complete = 0f;

              List<IEnumerator> extra_work = new List<IEnumerator>();
              // From START the bar fades in. Coming back from series involvement or the confirm
              // screen, it uses the cross-fade helper. Any other origin only animates the fill.
              if(previous_state == STATE.START)
              {
                extra_work.Add(fade_to_progress_bar(ps_percent_complete));
              }
              else if(previous_state == STATE.PS_SERIES_INVOLVEMENT ||
                  previous_state == STATE.POST_SEASON_CONFIRM)
              {
                extra_work.Add(cross_fade_to_progress_bar(ps_percent_complete));
              }
              else
              {
                extra_work.Add(update_post_season_progress_bar(ps_percent_complete));
              }

              extra_work.Add(maybe_stop_loading_in_transition());
              yield return MachUIWindowManager.DoScreen(
                  ps_splash,
                  ParallelCoroutine.StartCoroutine(extra_work));

              var ps_return = ps_splash.GetReturnValue();

              // Only an exit action of HA_ACCEPT_NO_ANIM counts as forward. Forward goes to
              // JOIN_OR_OWN or CONTRACT_COMMITMENT; backing out exits career mode.
              m_state = determine_post_season_state(m_state, (ps_return.actionToExit == HandlerAction.HA_ACCEPT_NO_ANIM));
            }
            break;

          case STATE.PS_CAR_PREVIEW:
            {
              ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.CAREER,
                  ModeTopBar.BlurMode.QUICK_OFF);

              {
                LeagueType league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
                CarAppearanceId replacement_car = get_career_progress().GetPlayerCarAppearance(league);

                ps_percent_complete = 1f;

                var car_preview_return = new Career_CarPreviewReturn(HandlerAction.HA_ACCEPT);

                // The preview screen appears only for the career livery or for appearances with
                // several paint jobs. Any other appearance is treated as FORWARD without showing a
                // screen.
                if (replacement_car == CarAppearanceId.CAREER_ID ||
                    CareerProgressUtil.CarAppearanceHasMultiplePaintJobs(replacement_car))
                {
                  yield return update_career_car(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);

                  {
                      List<IEnumerator> extra_work = new List<IEnumerator>();
                      extra_work.Add(maybe_stop_loading_in_transition());
                      extra_work.Add(update_post_season_progress_bar(ps_percent_complete));

                      Career_CarPreviewHandler car_preview = new Career_CarPreviewHandler(HandlerAction.HA_ACCEPT);
                      yield return MachUIWindowManager.DoScreen(
                          car_preview,
                          ParallelCoroutine.StartCoroutine(extra_work));

                      car_preview_return = car_preview.GetReturnValue();
                  }
                }
                else
                {
                  car_preview_return.returnValue = Career_CarPreviewReturn.ReturnValue.FORWARD;
                }

                // Everything except BACK counts as forward, so EDIT also reaches
                // determine_post_season_state as forward and is routed to PAINT_KIT there.
                bool forward = (car_preview_return.returnValue == Career_CarPreviewReturn.ReturnValue.BACK) ? false : true;

                // The car number is updated for the series whichever choice was made.
                yield return get_career_progress().UpdatePlayerCarNumForSeries();

                m_state = determine_post_season_state(m_state, forward, car_preview_return);

                // Entering the paint kit blanks the top bar. Other non-exit results save in the
                // background, without waiting, so the accepted paint job is stored.
                if(m_state == STATE.PAINT_KIT)
                {
                  ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.OFF,
                          ModeTopBar.BlurMode.OFF);
                }
                else if(m_state != STATE.EXIT)
                {
                  DORNEMEXCoroutine.StartCoroutine(MemCardSystem.Save());
                }

                if (car_preview_return.returnValue == Career_CarPreviewReturn.ReturnValue.EDIT)
                {
                  yield return load_office_garage_view(true);
                }
              }
            }
            break;
          case STATE.PAINT_KIT:
            {
              start_loading_indicator();

              // The model comes from the joined team's sponsor for CUP, the second sponsor-based
              // league and TRUCK. DIRT and any other league keep the default model set here.
              CarModel car_model = CarModel.FORD;
              LeagueType current_series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;

              ICareerPlayerState cps = get_career_player_progress();
              SponsorDisplay sd = cps.GetJoinedTeamByLeague(current_series).sponsor;

              switch(current_series)
              {
                  case LeagueType.CUP:
                  case LeagueType.XFINITY:
                  case LeagueType.TRUCK:
                      car_model = sd.model;
                      break;
                  case LeagueType.DIRT:
                      car_model = CarModel.FORD;
                      break;
              }

              UICar.Instance.LeaveChampionshipView();

              Common_PaintKitHandler paintKitHandler = new Common_PaintKitHandler(current_series,
                                                                                  car_model,
                                                                                  sd.paintKitSkinIdx,
                                                                                  true,
                                                                                  false);

              // prepare_background_for_paint_kit runs with the screen and turns the non-career
              // objects on for the editor.
              yield return MachUIWindowManager.DoScreen(paintKitHandler, prepare_background_for_paint_kit());

              start_loading_indicator();
              // After editing, the career appearance is reapplied and textures are rebuilt with
              // prepare_career_cars, so the garage shows the edited paint.
              yield return UICar.SetCarAppearance(CarAppearanceId.CAREER_ID);
              
              yield return cleanup_after_paint_kit();

              bool backed_out = paintKitHandler.GetReturnValue().selection ==
                  Common_PaintKitReturn.ReturnValue.EXIT;

              // Outside the post-season, the paint kit returns to HOME. Inside it, an accepted
              // paint job is stored with a new car number. determine_post_season_state then moves
              // to the next series or confirm, or back to PS_CAR_PREVIEW if the player backed out.
              m_state = STATE.HOME;
              yield return prepare_career_cars();

              UICar.Instance.LeavePaintKitOrCharacterCreatorView();
              yield return load_office_garage_view(true);

              if (is_in_post_season())
              {
                if (!backed_out)
                {
                  get_career_progress().AcceptPaintJob(
                      LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);

                  yield return get_career_progress().UpdatePlayerCarNumForSeries();
                }

                m_state = determine_post_season_state(STATE.PAINT_KIT, !backed_out);
                yield return check_if_post_season_save_needed(m_state);
              }
            }
            break;
          case STATE.PAINT_SCHEME_SELECTION:
          {
            // The scheme picker reuses the car preview screen in present mode and then returns to
            // HOME.
            Career_CarPreviewHandler handlr = new Career_CarPreviewHandler(HandlerAction.HA_PRESENT);
            yield return MachUIWindowManager.DoScreen(handlr);
            m_state = STATE.HOME;
          }
            break;
          case STATE.STATS:
            {
              // Stats is a plain screen that returns to HOME.
              Career_StatsHandler stats_handler = new Career_StatsHandler();
              yield return MachUIWindowManager.DoScreen(stats_handler);
              m_state = STATE.HOME;
            }
            break;
          case STATE.PS_SERIES_INVOLVEMENT:
            {
              ICareerProgress cp = get_career_progress();
              // A league counts as possible when it offers at least one team contract. With more
              // than one such league the player picks on a screen. With one or none, the plan is
              // set directly: for example, only DIRT offering contracts gives a plan with DIRT
              // true and all others false.
              int possible_series_participation_count = 0;

              LeagueBundle<bool> possible_plan = new LeagueBundle<bool>();
              for(int i = 0; i < (int)(LeagueType.MAX); ++i)
              {
                LeagueType league_index = (LeagueType)(i);

                int team_contract_size = cp.GetTeamContracts(league_index).Count;
                bool possible = (team_contract_size > 0);

                if(possible)
                {
                  ++possible_series_participation_count;
                }

                possible_plan.SetByLeague(league_index, possible);
              }

              if(possible_series_participation_count > 1)
              {
                // The title is shown without the bar while the player chooses series.
                List<IEnumerator> extra_work = new List<IEnumerator>();
                extra_work.Add(show_title());
                extra_work.Add(maybe_stop_loading_in_transition());

                Career_SeriesInvolvementSelectionHandler seriesInvolvement = new Career_SeriesInvolvementSelectionHandler();
                yield return MachUIWindowManager.DoScreen(
                    seriesInvolvement,
                    ParallelCoroutine.StartCoroutine(extra_work));

                m_state = determine_post_season_state(m_state, seriesInvolvement.GetReturnValue().accept);

                // The indicator is pushed again for the league setup that follows, unless the
                // player backed out.
                if (m_state != STATE.EXIT)
                {
                  start_loading_indicator();
                }
              }
              else
              {
                cp.SetPostSeasonStatusPlan(possible_plan);
                // No screen ran here, so move_forward takes its default of true.
                m_state = determine_post_season_state(m_state);
              }
            }
            break;
          case STATE.JOIN_OR_OWN:
            // Recorded for PS_SPLASH, although only POST_SEASON_CONFIRM and series involvement
            // select its cross-fade.
            previous_state = m_state;
            Career_JoinOrOwnHandler joinHandler = new Career_JoinOrOwnHandler();

            ps_percent_complete = .2f;
            yield return MachUIWindowManager.DoScreen(joinHandler, update_post_season_progress_bar(ps_percent_complete));

            Career_JoinOrOwnReturn joRet = joinHandler.GetReturnValue();

            // The return object is passed on because the join or own choice decides the next
            // state. Backing out returns to PS_SPLASH.
            m_state = determine_post_season_state(m_state, joRet.accept, joRet);
            break;
          case STATE.LOGO_SELECTION:
            {
              // The team name collected so far is passed in, so returning to this screen shows the
              // earlier name.
              Career_LogoSelectionHandler logoHandler = new Career_LogoSelectionHandler(custom_team_name);

              ps_percent_complete = .3f;
              yield return MachUIWindowManager.DoScreen(logoHandler, update_post_season_progress_bar(ps_percent_complete));

              Career_LogoSelectionReturn lg_ret = logoHandler.GetReturnValue();

              // Only accepted values overwrite the stored logo and name. Backing out keeps the
              // earlier choices and returns to JOIN_OR_OWN.
              if(lg_ret.accept)
              {
                custom_team_logo = lg_ret.selectedLogo;
                custom_team_name = lg_ret.teamName;
              }

              m_state = determine_post_season_state(m_state, lg_ret.accept);

            }
            break;
          case STATE.SPONSOR_SELECTION:
            {

              LeagueType lt = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;

              // A league where the player already owns a team continues that team. Only a new
              // sponsor is needed, and the chassis and employee screens are skipped.
              bool is_continuing = get_career_progress().HasPlayerOwnedTeamInLeague(lt);

              Career_SponsorSelectionHandler sponsorHandler = new Career_SponsorSelectionHandler(is_continuing);

              ps_percent_complete = .4f;
              yield return MachUIWindowManager.DoScreen(sponsorHandler, update_post_season_progress_bar(ps_percent_complete));

              Career_SponsorSelectionReturn shr = sponsorHandler.GetReturnValue();

              if(shr.accept)
              {
                custom_team_sponsor = shr.selectedSponsor;

                // A continuing team receives the sponsor at once and has its car rebuilt.
                // determine_post_season_state then sends it to PS_CAR_PREVIEW instead of
                // PS_CHASSIS_BUY.
                if (is_continuing)
                {
                  // if we're continuing we don't need to do another facility or hire chassis 
                  // we can just assign the sponsor and be done
                  get_career_progress().ContinuePlayerOwnedTeam(LeagueManager.Instance.GetCurrentLeagueInfo().leagueType, custom_team_sponsor);
                  LeagueType series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
                  yield return prepare_career_car(series);
                }
              }

              m_state = determine_post_season_state(m_state, shr.accept);

            }

            break;
          case STATE.PS_CHASSIS_BUY:
            {
              // The team cost so far is passed in, so the chassis screen can show spending against
              // the budget.
              int spent_on_team_so_far =
                  get_career_progress().GetPlayerOwnedTeamCost(
                        LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);

              Career_PurchaseChassisHandler purchaseHandler =
                  new Career_PurchaseChassisHandler(spent_on_team_so_far, false);

              ps_percent_complete = .5f;
              yield return MachUIWindowManager.DoScreen(purchaseHandler, update_post_season_progress_bar(ps_percent_complete));

              Career_PurchaseChassisReturn purchase_retval = purchaseHandler.GetReturnValue();

              if (purchase_retval.accept)
              {
                custom_team_starter_chassis = purchase_retval.desired_chassis;
              }

              m_state = determine_post_season_state(m_state, purchase_retval.accept);
            }
            break;
          case STATE.PS_EMPLOYEE_BUY:
            {
              ICareerProgress cp = get_career_progress();
              LeagueType league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;

              // The employee screen's starting cost is the team cost plus the initial facility
              // upgrade for this league.
              int cost = cp.GetPlayerOwnedTeamCost(league);
              
              cost += cp.GetInitialFacilityUgradeCost(league);
              
              Career_EmployeeHireHandler hireHandler = new Career_EmployeeHireHandler(
                  cost, false);

              ps_percent_complete = .6f;
              yield return MachUIWindowManager.DoScreen(hireHandler, update_post_season_progress_bar(ps_percent_complete));

              Career_EmployeeHireReturn hire_retval = hireHandler.GetReturnValue();

              if (hire_retval.accept)
              {
                custom_team_starter_employee = hire_retval.selectedEmployee;

                // Now that we have starting info, we can make the custom team.
                LeagueType series = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;

                // The team is created only here, once every earlier screen has been accepted,
                // using the name, logo, chassis, employee and sponsor kept in Run's locals.
                cp.StartPlayerOwnedTeam(custom_team_name,
                                        custom_team_logo,
                                        series,
                                        custom_team_starter_chassis,
                                        custom_team_starter_employee,
                                        custom_team_sponsor);

                start_loading_indicator();

                // The loading indicator is pushed, then the new team's paint is built and the
                // career car is swapped to its appearance.
                yield return prepare_career_car(series);
                yield return update_career_car(series);
              }

              m_state = determine_post_season_state(m_state, hire_retval.accept);
            }

            break;

          case STATE.PS_EMPLOYEE_TRAINING:
            {
              ICareerProgress cp = get_career_progress();

              LeagueType current_league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
              yield return update_paint_job(true, current_league);

              int player_bay_index = cp.GetPlayerBayIndex(current_league);
              // Only the first employee in the player's bay is offered for training.
              EmployeeDisplay[] employees_to_train = cp.GetAllEmployees(
                  current_league, player_bay_index);

              Career_EmployeeTraining_PopupHandler employee_training_handler =
                  new Career_EmployeeTraining_PopupHandler(
                      false, employees_to_train[0], player_bay_index, HandlerAction.HA_PRESENT);

              ps_percent_complete = .65f;
              {
                  List<IEnumerator> extra_work = new List<IEnumerator>();
                  extra_work.Add(maybe_stop_loading_in_transition());
                  extra_work.Add(update_post_season_progress_bar(ps_percent_complete));

                  yield return MachUIWindowManager.DoScreen(
                      employee_training_handler,
                      ParallelCoroutine.StartCoroutine(extra_work));
              }

              // Training is marked done however the popup closed, and PS_EMPLOYEE_TRAINING always
              // continues to EDIT_WORK_PLAN.
              cp.NotifyPostSeasonTrainingDone(current_league);
            }
            m_state = determine_post_season_state(m_state);
            break;

          case STATE.POST_SEASON_CONFIRM:
            ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.CAREER,
                ModeTopBar.BlurMode.ON_AND_DARK);

            // This needs to happen here since POST_SEASON_CONFIRM could come directly from START and
            // if there were no more series to enact.
            ModeTopBar.Instance.AddNewSubHeading("SUMMARY");

            // Recorded so that a return to PS_SPLASH through series involvement uses the
            // cross-fade.
            previous_state = m_state;

            {
              ICareerProgress cp = get_career_progress();
              // The regular confirm handler is used when series are available to race, or in demo
              // builds. It allows confirm or exit.
              if (cp.AreSeriesAvailableToRace() || Policy.IsDemoBuild())
              {
                var post_season_confirm_handler = new Career_PostSeasonConfirmHandler(
                  HandlerAction.HA_PRESENT, false);

                ps_percent_complete = 1f;

                List<IEnumerator> extra_work = new List<IEnumerator>();
                extra_work.Add(maybe_stop_loading_in_transition());

                // The bar is filled to 1 and then faded out while the confirm screen runs.
                extra_work.Add(hide_post_season_progress_bar(ps_percent_complete));

                yield return MachUIWindowManager.DoScreen(
                    post_season_confirm_handler,
                    ParallelCoroutine.StartCoroutine(extra_work));


                ModeTopBar.Instance.RemoveAllHeadings();

                if (post_season_confirm_handler.GetReturnValue().returnValue ==
                    Career_PostSeasonConfirmReturn.ReturnValue.CONFIRM)
                {
                  // Confirming starts the next season and returns to HOME. Any other answer exits
                  // career mode.
                  yield return start_new_season();
                  m_state = STATE.HOME;
                }
                else
                {
                  m_state = STATE.EXIT;
                }
              }
              else
              {
                // With nothing available to race, the handler is built with true, and ADD_SERIES
                // goes back to series involvement to plan another league.
                var post_season_confirm_handler = new Career_PostSeasonConfirmHandler(
                  HandlerAction.HA_PRESENT, true);

                ps_percent_complete = 1f;

                List<IEnumerator> extra_work = new List<IEnumerator>();
                extra_work.Add(maybe_stop_loading_in_transition());

                extra_work.Add(hide_post_season_progress_bar(ps_percent_complete));

                yield return MachUIWindowManager.DoScreen(
                    post_season_confirm_handler,
                    ParallelCoroutine.StartCoroutine(extra_work));

                if (post_season_confirm_handler.GetReturnValue().returnValue ==
                    Career_PostSeasonConfirmReturn.ReturnValue.CONFIRM)
                {
                  ModeTopBar.Instance.RemoveAllHeadings();
                  yield return start_new_season();
                  m_state = STATE.HOME;
                }
                else if(post_season_confirm_handler.GetReturnValue().returnValue ==
                    Career_PostSeasonConfirmReturn.ReturnValue.ADD_SERIES)
                {
                    // The top bar drops the "SUMMARY" sub-heading added on entry, leaving the
                    // post-season heading for the involvement screen.
                    yield return update_paint_job(true);

                    ModeTopBar.Instance.RemoveLatestSubHeading();
                    m_state = STATE.PS_SERIES_INVOLVEMENT;
                }
                else
                {
                  ModeTopBar.Instance.RemoveAllHeadings();
                  m_state = STATE.EXIT;
                }
              }
            }

            break;
        }
      }

      // Teardown runs on every exit from the loop, whichever state chose EXIT.
      start_loading_indicator();

      // Always save before exiting.
      yield return MemCardSystem.Save();

      // Take down the car appearances.
      if (get_career_progress().IsActivated())
      {
        // Only an activated career is deactivated and has its singleplayer paint kits restored.
        get_career_progress().Deactivate();

        UICar.Instance.LeaveChampionshipView();

        UISceneWrangler.Instance.TurnOnNonCareerUIObjects();

        PaintKitTextureBuilder.PaintKitCarTextureBuilder pkb =
              BaseMonoSingleton<PaintKitTextureBuilder.PaintKitCarTextureBuilder, PaintKitTextureBuilder.PaintKitCarTextureBuilder>.Instance;

        // The texture builder leaves career mode before the singleplayer textures are rebuilt.
        pkb.SwitchToCareerMode(false);

        var pkb_inst = BaseMonoSingleton<DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder, DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder>.Instance;
        // Mirrors prepare_career_cars in Singleplayer mode. Each league uses its cached texture
        // when one loads, and otherwise builds one from saved paint kits.
        for (int i = 0; i < (int)LeagueType.MAX; ++i)
        {
            LeagueType l = (LeagueType)i;
            if (!pkb_inst.LoadCachedPaintKitTexture(l, PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintkitMode.Singleplayer))
            {
                yield return pkb_inst.EnablePaintKit(l, 
                                        pkb_inst.AllCarModels(), 
                                        PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintkitMode.Singleplayer);

                yield return pkb_inst.LoadSavedPaintKits(l, PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintkitMode.Singleplayer);
                yield return pkb_inst.DisablePaintKit();
            }
        }
      }

      // Hides the post-season bar and resets it to 0 before leaving.
      yield return set_post_season_progress_bar(false, 0f, LeagueType.MAX);
      
      // force unload all unused assets
      yield return Resources.UnloadUnusedAssets();

      // Reset the league to what it was before.
      yield return LeagueManager.Instance.SetCurrentLeague(old_league);
      GSProxy.SetCurrentGameMode(m_previous_game_mode);

      UICar.Instance.SetCustomDriverNamesEnabled(false);
      if (BaseMonoSingleton<CustomDriverNameBuilder, CustomDriverNameBuilder>.isInstantiated)
      {
          yield return CustomDriverNameBuilder.Instance.MaybeUpdateDriverName();
      }
    }

    /// <summary>
    /// Shorthand that shows the post-season bar for the current league and animates it to the given
    /// fill.
    /// </summary>
    IEnumerator update_post_season_progress_bar(float percent_complete)
    {
      LeagueType league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
      yield return update_post_season_progress_bar(true, percent_complete, league);
    }

    /// <summary>
    /// The agent screens come in two parts around the season change. NotifyStartNewSeason and a
    /// save run between them under the loading indicator. The indicator is pushed again at the end
    /// and left up for the next HOME screen to drop.
    /// </summary>
    IEnumerator start_new_season()
    {

      ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.CAREER,
          ModeTopBar.BlurMode.OFF);

      Career_AgentParams agent_params = new Career_AgentParams();
      agent_params.agentState = Career_AgentHandler.AgentState.POST_SEASON_END;
      Career_AgentHandler agentHandler = new Career_AgentHandler(HandlerAction.HA_PRESENT, agent_params, false);
      yield return MachUIWindowManager.DoScreen(agentHandler);
      start_loading_indicator();

      yield return get_career_progress().NotifyStartNewSeason();
      yield return MemCardSystem.Save();

      agent_params.agentState = Career_AgentHandler.AgentState.POST_SEASON_END_2;
      agentHandler = new Career_AgentHandler(HandlerAction.HA_PRESENT, agent_params, false);
      
      yield return MachUIWindowManager.DoScreen(agentHandler, maybe_stop_loading_in_transition());
      start_loading_indicator();
    }

    /// <summary>
    /// Sets visibility and series, then starts the fill animation without waiting. The coroutine
    /// finishes at once, so a screen run with it opens right away.
    /// </summary>
    private IEnumerator update_post_season_progress_bar(bool show, float percent_complete, LeagueType league)
    {
      CareerPostSeasonProgressBar progress_bar =
          ModeTopBar.Instance.GetCareerPostSeasonProgressBar();

      progress_bar.SetVisiblity(show);
      progress_bar.SetSeries(league);
      DORNEMEXCoroutine.StartCoroutine(progress_bar.AnimatePercentComplete(percent_complete));
      yield break;
    }
    /// <summary>
    /// Same as update_post_season_progress_bar but sets the fill immediately with no animation.
    /// </summary>
    private IEnumerator set_post_season_progress_bar(bool show, float percent_complete, LeagueType league)
    {
      CareerPostSeasonProgressBar progress_bar =
          ModeTopBar.Instance.GetCareerPostSeasonProgressBar();

      progress_bar.SetVisiblity(show);
      progress_bar.SetSeries(league);
      progress_bar.SetPercentComplete(percent_complete);
      yield break;
    }

    /// <summary>
    /// Fades the progress bar out; the fade is awaited.
    /// </summary>
    private IEnumerator show_post_season_title()
    {
       CareerPostSeasonProgressBar ps_progress_bar =
          ModeTopBar.Instance.GetCareerPostSeasonProgressBar();

      yield return ps_progress_bar.FadeProgressBar(false);
    }

    /// <summary>
    /// Resets the bar to 0 for the current league, waits for the fade-in, then starts the animation
    /// to percent_complete.
    /// </summary>
    private IEnumerator show_post_season_progress_bar(
        float percent_complete,
        bool cross_fade)
    {
      CareerPostSeasonProgressBar ps_progress_bar =
          ModeTopBar.Instance.GetCareerPostSeasonProgressBar();

      LeagueType league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
      yield return set_post_season_progress_bar(true, 0f, league);

      yield return ps_progress_bar.FadeProgressBar(true);
      yield return update_post_season_progress_bar(percent_complete);
    }

    /// <summary>
    /// Starts the fill animation, then waits for the fade-out.
    /// </summary>
    private IEnumerator hide_post_season_progress_bar(float percent_complete)
    {
      CareerPostSeasonProgressBar ps_progress_bar =
          ModeTopBar.Instance.GetCareerPostSeasonProgressBar();

      yield return update_post_season_progress_bar(percent_complete);

      yield return ps_progress_bar.FadeProgressBar(false);
    }

    /// <summary>
    /// Shows the title area of the post-season bar with the progress bar itself hidden.
    /// </summary>
    private IEnumerator show_title()
    {
      CareerPostSeasonProgressBar progress_bar =
          ModeTopBar.Instance.GetCareerPostSeasonProgressBar();

      progress_bar.SetProgressBarVisibility(false);
      progress_bar.SetVisiblity(true);

      yield break;
    }

    /// <summary>
    /// Starts show_post_season_progress_bar in the background and returns at once.
    /// </summary>
    private IEnumerator cross_fade_to_progress_bar(float percent_complete)
    {
      DORNEMEXCoroutine.StartCoroutine(show_post_season_progress_bar(percent_complete, true));
      yield break;
    }

    private IEnumerator fade_to_progress_bar(float percent_complete)
    {
      DORNEMEXCoroutine.StartCoroutine(show_post_season_progress_bar(percent_complete, true));
      yield break;
    }

    /// <summary>
    /// Starts the title fade in the background and returns at once.
    /// </summary>
    private IEnumerator cross_fade_to_title()
    {
      DORNEMEXCoroutine.StartCoroutine(show_post_season_title());
      yield break;
    }

    /// <summary>
    /// The career car camera is faded out while the appearance is loaded and applied. Every other
    /// loaded appearance is then unloaded, so only the replacement car stays in memory.
    /// </summary>
    private IEnumerator update_career_car(LeagueType league)
    {
      UICar.FadeCareerCarCamera(true);

      CarAppearanceId replacement_car = get_career_progress().GetPlayerCarAppearance(league);
      yield return CarAppearanceManager.LoadCarAppearance(replacement_car, false);
      yield return UICar.SetCarAppearance(replacement_car);

      CarAppearanceId[] keep_loaded = {replacement_car};

      CarAppearanceManager.UnloadCarAppearancesWithExceptions(keep_loaded);

      UICar.FadeCareerCarCamera(false);
    }

    /// <summary>
    /// Pushes the race data into the game state, then clears the wins-at-track cache that this
    /// update fills, so the next read is rebuilt. A RecentFinishPlace of 0 counts as a win and
    /// completes the first-win award.
    /// </summary>
    private void update_rewards()
    {
      GSProxy.UpdateRaceCompleteData(m_race_return);

      // We need to clear this cache here since the above update causes an event cache to be created
      // and we want to ensure that the next request for the cache is up to date with the current 
      // state of the data.
      GSProxy.ClearCacheWinsAtCurrentTrack();

      AwardManager.CheckForGenericAwards(m_race_return.GetPlayerResult());

      if (m_race_return.GetPlayerResult().RecentFinishPlace == 0)
      {
        AwardManager.NotifyAwardCompleted(AwardType.FIRST_CAREER_WIN);
      }
    }

    /// <summary>
    /// Builds an empty results object for the current event, so sim and skipped races pass through
    /// update_rewards like real ones. It pops the named screen fader.
    /// </summary>
    void create_fake_race_return()
    {
      int currentEvtIndex = SeasonProgressUtil.GetValidCurrentEventIndex();
      // A negative index falls back to the first event.
      IEventInfo nextEvent = GSProxy.gameState.GetSeasonProgress().GetSeasonInfo().seasonEventList[currentEvtIndex < 0 ? 0 : currentEvtIndex].eventInfo;
      TrackId trackId = nextEvent.track.id;

      LeagueType league =
          LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;

      TrackRecord trackRecord = GSProxy.playerState.GetTrackRecord(league, trackId, 0);
      m_race_return = new RaceResultsHandler(trackId, nextEvent.id, trackRecord);

      MUI_ScreenFader fader = BaseMonoSingleton<UI_Attach, UI_Attach>.Instance
              .GetScreenFaderAttachPoint().GetComponent<MUI_ScreenFader>();
      fader.PopFader("PreRace_Fade");
    }

    /// <summary>
    /// Sets the next state before showing the screen.
    /// </summary>
    private Coroutine HandleScreen(IScreenHandler handler, STATE nextState)
    {
        m_state = nextState;
        return DoScreen(handler);
    }

    /// <summary>
    /// DLC is updated before the career is activated for the given starting series.
    /// </summary>
    private IEnumerator prepare_for_career(LeagueType starting_series)
    {
      yield return DLCManager.UpdateDLC();
      yield return get_career_progress().Activate(GSProxy.gameState.GetGameDataProvider(), starting_series);
    }

    /// <summary>
    /// Switches the builder to career mode. Each league uses its cached texture when one loads, and
    /// otherwise enables the paint kit for all models, loads the saved kits and disables it again.
    /// </summary>
    private IEnumerator prepare_career_cars()
    {
      // First thing first, load up any car textures
      PaintKitTextureBuilder.PaintKitCarTextureBuilder pkb =
              BaseMonoSingleton<PaintKitTextureBuilder.PaintKitCarTextureBuilder, PaintKitTextureBuilder.PaintKitCarTextureBuilder>.Instance;

      pkb.SwitchToCareerMode(true);

      for (int i = 0; i < (int)LeagueType.MAX; ++i)
      {
        LeagueType l = (LeagueType)i;
        if (!pkb.LoadCachedPaintKitTexture(l, PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintkitMode.CareerSinglePlayer))
        {
          yield return pkb.EnablePaintKit(l, 
                                         pkb.AllCarModels(), 
                                         PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintkitMode.CareerSinglePlayer);
          yield return pkb.LoadSavedPaintKits(l, PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintkitMode.CareerSinglePlayer);
          yield return pkb.DisablePaintKit();
        }
      }
    }

    /// <summary>
    /// Copies the player's paint kit for the league and overrides the model, decal slot 0 and
    /// pinstripe with the joined team's sponsor skin set. It saves, then rebuilds that league's
    /// textures. The sponsor's team must exist in that league, because team is used without a null
    /// check.
    /// </summary>
    private IEnumerator prepare_career_car(LeagueType league)
    {
      PaintKitTextureBuilder.PaintKitCarTextureBuilder pkb =
              BaseMonoSingleton<PaintKitTextureBuilder.PaintKitCarTextureBuilder, PaintKitTextureBuilder.PaintKitCarTextureBuilder>.Instance;

      pkb.SwitchToCareerMode(true);

      // Top 3 complete event expands the user owned team to expect the user to update the chassis.
      // Since the user did not update the chassis, it's going to look weird. We need to override it 
      // with a temporary paint job. This needs to be done at both a post-race and when the 
      // Career Playoff State POST_SEASON_IN_PROGRESS state is reached in the post-season.
      ITeamDisplay team = get_career_player_progress().GetJoinedTeamByLeague(league);
      PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintKitDefinition paint_kit_def =
          new PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintKitDefinition(
              team.sponsor.model, league);

      paint_kit_def.CopyPaintKitDefinition(GSProxy.playerState.GetPaintKitDefinition(league));
      paint_kit_def.model = team.sponsor.model;

      int slot_to_fill = 0;

      // The decal and pinstripe take the same per-league bundle index, derived from the league's
      // integer value, with the sponsor's skin index as the set and entry 0.
      int paint_scheme_asset_bundle_idx = 10 + (int)league;

      // Decal
      paint_kit_def.decals[slot_to_fill].asset_bundle_idx = paint_scheme_asset_bundle_idx;
      paint_kit_def.decals[slot_to_fill].set = team.sponsor.paintKitSkinIdx;
      paint_kit_def.decals[slot_to_fill].idx_in_set = 0;


      // Pinstripe
      paint_kit_def.pinstripe.asset_bundle_idx = paint_scheme_asset_bundle_idx;
      paint_kit_def.pinstripe.set = team.sponsor.paintKitSkinIdx;
      paint_kit_def.pinstripe.idx_in_set = 0;

      GSProxy.playerState.SetPaintKitDefinition(paint_kit_def);

      yield return MemCardSystem.Save();

      yield return pkb.EnablePaintKit(
              league, 
              pkb.AllCarModels(),
              PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintkitMode.CareerSinglePlayer);

      yield return pkb.LoadSavedPaintKits(
              league, 
              PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintkitMode.CareerSinglePlayer);

      yield return pkb.DisablePaintKit();
    }

    private ICareerProgress get_career_progress()
    {
      ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();

      return career_progress;
    }

    /// <summary>
    /// Pushes a load tag and restarts the minimum-duration timer.
    /// </summary>
    private void start_loading_indicator()
    { 
      LoadingIndicator.PushLoad("CareerSetup");
      m_loading_screen_is_up = true;
      m_loading_screen_timer = Time.time;
    }

    /// <summary>
    /// Pops every pending load, not just the one pushed here, and marks the indicator down.
    /// </summary>
    private void stop_loading_indicator()
    { 
      LoadingIndicator.PopAllLoad();
      m_loading_screen_is_up = false;
    }

    /// <summary>
    /// Waits frame by frame until LOADING_SCREEN_MIN_DURATION has passed since the last push. For
    /// example, pushed at t = 3.0, it pops at the first frame at or after t = 3.75.
    /// </summary>
    private IEnumerator stop_loading_indicator_in_transition()
    {
      while((Time.time - m_loading_screen_timer) < LOADING_SCREEN_MIN_DURATION)
      {
        yield return null;
      }

      stop_loading_indicator();
    }

    /// <summary>
    /// Returns null instead of a coroutine when the indicator is already down, so no wait or pop is
    /// queued.
    /// </summary>
    private IEnumerator maybe_stop_loading_in_transition()
    {
      return m_loading_screen_is_up ? stop_loading_indicator_in_transition() : null;
    }

    private ICareerPlayerState get_career_player_progress()
    {
      ICareerPlayerState career_player_state = get_career_progress().GetCareerPlayerState();

      return career_player_state;
    }

    /// <summary>
    /// MAX is resolved to the next event's league outside the post-season. Inside it, MAX becomes
    /// the first league with at least one contract or a joined team. The result then advances
    /// cyclically through values 0 to 3 until the player is involved; for example, value 3 wraps to
    /// 0.
    /// </summary>
    LeagueType validate_and_retrieve_current_league(LeagueType current_league)
    {
      // This maybe should be returned to the start state.
      if(current_league == LeagueType.MAX)
      {
        if(!is_in_post_season())
        {
          current_league = get_career_progress().GetLeagueTypeForNextEvent();
        }
        else
        {
          for(int i = 0; i < (int)LeagueType.MAX; ++i)
          {
            List<TeamContractDisplay> contracts =
                get_career_progress().GetTeamContracts((LeagueType)i);
            ITeamDisplay player_team =
                get_career_progress().GetCareerPlayerState().GetJoinedTeamByLeague((LeagueType)i);

            if((contracts != null && contracts.Count >= 1) || player_team != null)
            {
              return (LeagueType)i;
            }
          }
        }
      }

      while(!SeasonStandingsUtil.IsPlayerInvolvedInLeague(current_league))
      {
        int league = (int)current_league;
        league = (league + 1) % 4;
        current_league = (LeagueType)league;
      }

      return current_league;
    }

    /// <summary>
    /// At most one video plays. Championship wins are checked for four leagues in a fixed order,
    /// then championship-race qualification, playoffs, and brackets of 12, 8 and 6. DIRT uses its
    /// own movie for the qualification and playoff cases.
    /// </summary>
    IEnumerator show_post_event_videos()
    {
      ICareerProgress career_progress = get_career_progress();
      LeagueType league = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;

      ISeasonProgressPlayerViewModel player_vm = GSProxy.gameState.GetSeasonProgressPlayerViewModel();
      
      if (player_vm.JustWonChampionship(LeagueType.CUP))
      {
        yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_MonsterChampionCongrats",
            MoviePlayer.PlaybackFlags.ALLOW_SKIP);
      }
      else if(player_vm.JustWonChampionship(LeagueType.XFINITY))
      {
        yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_NXSChampionCongrats",
            MoviePlayer.PlaybackFlags.ALLOW_SKIP);
      }
      else if(player_vm.JustWonChampionship(LeagueType.TRUCK))
      {
        yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_TruckChampionCongrats",
            MoviePlayer.PlaybackFlags.ALLOW_SKIP);
      }
      else if(player_vm.JustWonChampionship(LeagueType.DIRT))
      {
        yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_DirtChampionCongrats",
            MoviePlayer.PlaybackFlags.ALLOW_SKIP);
      }
      else if (player_vm.JustMadeChampionshipRace())
      {
        string movie_name = league == LeagueType.DIRT ? 
          "Season/Season_SizzlerVideo_MadeDirtFinals" : 
          "Season/Season_SizzlerVideo_AdvancedToChampionship";

        yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie(movie_name,
            MoviePlayer.PlaybackFlags.ALLOW_SKIP);
      }
      else if (career_progress.JustMadeThePlayoffs())
      {
        string movie_name = league == LeagueType.DIRT ?
          "Season/Season_SizzlerVideo_MadeDirtPlayoffs" :
          "Season/Season_SizzlerVideo_MadePlayoffs";

        yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie(movie_name,
            MoviePlayer.PlaybackFlags.ALLOW_SKIP);
      }
      else if (career_progress.JustMadeBracketX(12))
      {
        yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_AdvancedToRoundOf12",
            MoviePlayer.PlaybackFlags.ALLOW_SKIP);
      }
      else if (career_progress.JustMadeBracketX(8))
      {
        yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_AdvancedToRoundOf8",
            MoviePlayer.PlaybackFlags.ALLOW_SKIP);
      }
      else if (career_progress.JustMadeBracketX(6))
      {
        yield return BaseSingleton<MoviePlayer>.Instance.PlayFullscreenMovie("Season/Season_SizzlerVideo_AdvancedToRoundOf6",
            MoviePlayer.PlaybackFlags.ALLOW_SKIP);
      }
      yield break;
    }

    /// <summary>
    /// MAX means the league from the career status packet is used.
    /// </summary>
    private IEnumerator update_paint_job(bool show_real_car, LeagueType league_override = LeagueType.MAX)
    {
      LeagueType league = (league_override != LeagueType.MAX) ? league_override :
          get_career_progress().GetCareerStatusPacket().currentLeague;

      yield return CareerProgressUtil.UpdatePaintJob(league, show_real_car);
    }

    /// <summary>
    /// Goes to the championship view, hides the non-career UI, and applies the paint job only when
    /// show_car is set.
    /// </summary>
    private IEnumerator load_office_garage_view(bool show_car, LeagueType league_override = LeagueType.MAX)
    {
      yield return UICar.Instance.GotoChampionshipView();

      UISceneWrangler.Instance.TurnOffNonCareerUIObjects();

      if (show_car)
      {
        yield return update_paint_job(show_car, league_override);
      }
    }

    private bool career_intro_should_be_skippable()
    {
      return !(Policy.IsReleaseBuild());
    }

    /// <summary>
    /// The career is in the post-season only when its progress state is exactly POST_SEASON.
    /// </summary>
    private bool is_in_post_season()
    {
      return get_career_progress().GetCurrentState() ==
          CareerProgressState.POST_SEASON;
    }
    
    /// <summary>
    /// A new plan is needed when no status bundle exists or no league is marked planned. For
    /// example, one planned league out of four is enough to return false.
    /// </summary>
    private bool needs_post_season_plan()
    {
      ICareerProgress cp = get_career_progress();
      LeagueBundle<PostSeasonStatus> pss = cp.GetAllPostSeasonStatus();

      if(pss == null)
      {
        return true;
      }
      // If a series has been given a plan, it will not
      // be null and isPlanned will be true.
      for(int i = 0; i < (int)(LeagueType.MAX); ++i)
      {
        if(pss.GetByLeague((LeagueType)i).isPlanned)
        {
          return false;
        }
      }

      // No series were planned, we need a new plan.
      return true;
    }

    /// <summary>
    /// True while at least one planned league has not reached PSS_COMPLETE.
    /// determine_if_done_or_move_to_next_series uses it to decide between another splash and the
    /// confirm screen.
    /// </summary>
    private bool more_plans_to_enact()
    {
      ICareerProgress cp = get_career_progress();
      LeagueBundle<PostSeasonStatus> pss = cp.GetAllPostSeasonStatus();

      for(int i = 0; i < (int)(LeagueType.MAX); ++i)
      {
        LeagueType league_index = (LeagueType)i;
        PostSeasonStatus p = pss.GetByLeague(league_index);
        if(p.isPlanned &&
           p.state != PostSeasonState.PSS_COMPLETE)
        {
          return true;
        }
      }

      // There are no enactments in any plans to do
      return false;
    }

    /// <summary>
    /// Starts the league switch without waiting, so the switch may still be running when the caller
    /// shows its next screen.
    /// </summary>
    void test_proper_post_season_league(PostSeasonStatus p)
    {
      if(!LeagueManager.Instance.CurrentLeagueMatches(p.league))
      {
        DORNEMEXCoroutine.StartCoroutine(
            LeagueManager.Instance.SetCurrentLeague(p.league));
      }
    }

    IEnumerator prepare_background_for_paint_kit()
    {
      UISceneWrangler.Instance.TurnOnNonCareerUIObjects();
      yield break;
    }

    IEnumerator cleanup_after_paint_kit()
    {
      UISceneWrangler.Instance.TurnOffNonCareerUIObjects();
      yield break;
    }

    IEnumerator prepare_background_for_character_creator()
    {
      UISceneWrangler.Instance.TurnOnNonCareerUIObjects();
      yield break;
    }

    void cleanup_after_character_creator()
    {
      UISceneWrangler.Instance.TurnOffNonCareerUIObjects();
    }

    private PostSeasonStatus get_post_season_planned_status()
    {
      ICareerProgress cp = get_career_progress();
      PostSeasonStatus pss = cp.GetCurrentPostSeasonPlannedStatus();

      return pss;
    }

    /// <summary>
    /// Transition table for the post-season flow, keyed by the state just left. Several branches
    /// also change state: raising or clearing the top bar heading, marking work done, accepting the
    /// paint job, and switching league. Any state or branch not matched falls through to HOME.
    /// </summary>
    private STATE determine_post_season_state
    (
        STATE previous_state,
        bool move_forward = true,
        HandlerReturn ret_val = null
     )
    {
      switch(previous_state)
      {
        // Entry from START always raises the post-season bar. The saved planned status of the
        // current league picks the resume screen, and a null status goes to confirm. An unmatched
        // status breaks out and returns HOME.
        case STATE.START:
          // If the first time we transitioned was from start, we need to start our hud
          // otherwise we don't need to do anything since it's already there at the home screen.
          activate_base_post_season_top_bar();

          if(needs_post_season_plan())
          {
              return STATE.PS_SERIES_INVOLVEMENT;
          }
          else
          {
            PostSeasonStatus pss = get_post_season_planned_status();

            if(pss == null)
            {
              return STATE.POST_SEASON_CONFIRM;
            }

            test_proper_post_season_league(pss);

            switch(pss.state)
            {
              case PostSeasonState.PSS_TEAM:
                 return STATE.PS_SPLASH;
              case PostSeasonState.PSS_PAINT:
                 return STATE.PS_CAR_PREVIEW;
              case PostSeasonState.PSS_WORK:
                 return STATE.EDIT_WORK_PLAN;
              case PostSeasonState.PSS_COMPLETE:
                 return STATE.POST_SEASON_CONFIRM;
              case PostSeasonState.PSS_TRAINING:
                 return STATE.PS_EMPLOYEE_TRAINING;
            }
          }
          break;
        // From HOME, only a missing plan starts the post-season flow; otherwise the result is HOME
        // again.
        case STATE.HOME:
          if(needs_post_season_plan())
          {
              activate_base_post_season_top_bar();
              return STATE.PS_SERIES_INVOLVEMENT;
          }

          break;
        // A forward contract choice goes to the car preview. Backing out offers JOIN_OR_OWN when
        // the player can own a team, and otherwise clears the headings and exits.
        case STATE.CONTRACT_COMMITMENT:
          {
            if(move_forward)
            {
              return STATE.PS_CAR_PREVIEW;
            }
            else
            {
              if (get_career_progress().CanPlayerOwnTeam())
              {
                return STATE.JOIN_OR_OWN;
              }
              else
              {
                ModeTopBar.Instance.RemoveAllHeadings();
                return STATE.EXIT;
              }
            }
          }
        // Marking the work done is what advances the league's post-season status before the
        // preview.
        case STATE.EDIT_WORK_PLAN:
          if(move_forward)
          {
            LeagueType current = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            ICareerProgress gcp = get_career_progress();
            gcp.NotifyPostSeasonWorkDone(current);
            return STATE.PS_CAR_PREVIEW;
          }
          else
          {
            ModeTopBar.Instance.RemoveAllHeadings();
            return STATE.EXIT;
          }
        // EDIT keeps the status unchanged and opens the paint kit. Any other forward choice
        // accepts the paint job and moves to the next planned league or to confirm. BACK exits
        // career mode.
        case STATE.PS_CAR_PREVIEW:
          if(move_forward)
          {
            Career_CarPreviewReturn car_preview_return = ret_val as Career_CarPreviewReturn;

            if(car_preview_return.returnValue == Career_CarPreviewReturn.ReturnValue.EDIT)
            {
              // Need to give the option to modify the paint job. We don't need to set the
              // status here because the status will remain the same throughout the paint
              // modification.
              return STATE.PAINT_KIT;
            }
            else
            {
              // We know the player wants the preview car. Now we can safely notify that
              // the preview steps are done.
              LeagueType current = 
                  LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
              ICareerProgress gcp = get_career_progress();
              gcp.AcceptPaintJob(current);

              // This is where we actually need to modify the results
              return determine_if_done_or_move_to_next_series();
            }
          }
          else
          {
            ModeTopBar.Instance.RemoveAllHeadings();
            return STATE.EXIT;
          }
        // Accepting the paint kit continues like an accepted preview; backing out returns to the
        // preview.
        case STATE.PAINT_KIT:
          if(move_forward)
          {
            return determine_if_done_or_move_to_next_series();
          }
          else
          {
            return STATE.PS_CAR_PREVIEW;
          }
        // Confirm comes next when series are already available to race or nothing remains to
        // enact. Otherwise the next planned league is selected, and the player goes to the splash
        // if they may own a team, or to contracts if not.
        case STATE.PS_SERIES_INVOLVEMENT:
          if(move_forward)
          {
            ICareerProgress cp = get_career_progress();
            if(cp.AreSeriesAvailableToRace() ||
               !more_plans_to_enact())
            {
              return STATE.POST_SEASON_CONFIRM;
            }

            // The next series needs to be set.
            PostSeasonStatus pss = get_post_season_planned_status();
            test_proper_post_season_league(pss);

            if (cp.CanPlayerOwnTeam())
            {
              return STATE.PS_SPLASH;
            }
            else
            {
              return STATE.CONTRACT_COMMITMENT;
            }
          }
          else
          {
            ModeTopBar.Instance.RemoveAllHeadings();
            return STATE.EXIT;
          }
        case STATE.PS_SPLASH:
          if(move_forward)
          {
            if(get_career_progress().CanPlayerOwnTeam())
            {
              return STATE.JOIN_OR_OWN;
            }
            else
            {
              return STATE.CONTRACT_COMMITMENT;
            }
          }
          else
          {
            ModeTopBar.Instance.RemoveAllHeadings();
            return STATE.EXIT;
          }
        // JOIN goes to contracts. OWN goes to sponsor selection for a team already owned.
        // Otherwise the new-team cost is compared with the player's money: for example, a cost of
        // 500 with 400 in money goes to CONTRACT_COMMITMENT, while 400 with 400 goes to
        // LOGO_SELECTION.
        case STATE.JOIN_OR_OWN:
          if(move_forward)
          {
            Career_JoinOrOwnReturn ret = ret_val as Career_JoinOrOwnReturn;

            switch(ret.selection)
            {
              case Career_JoinOrOwnReturn.ReturnValue.JOIN:
                return STATE.CONTRACT_COMMITMENT;
              case Career_JoinOrOwnReturn.ReturnValue.OWN:
                // If they already own the team, the transition is simple
                LeagueType current = 
                    LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
                if(get_career_progress().HasPlayerOwnedTeamInLeague(current))
                {
                  return STATE.SPONSOR_SELECTION;
                }
                int cost =
                    CareerProgressUtil.CalculateNewTeamCost(
                       LeagueManager.Instance.GetCurrentLeagueInfo().leagueType);

                bool ok = (cost <= get_career_progress().GetCareerPlayerState().GetMoney());
                if(!ok)
                {
                  return STATE.CONTRACT_COMMITMENT;
                }
                else
                {
                  return STATE.LOGO_SELECTION;
                }
            }
          }
          else
          {
            return STATE.PS_SPLASH;
          }
          break;
        case STATE.LOGO_SELECTION:
          if(move_forward)
          {
            return STATE.SPONSOR_SELECTION;
          }
          else
          {
            return STATE.JOIN_OR_OWN;
          }
        // An already-owned team moves forward to the preview and back to JOIN_OR_OWN. A new team
        // moves forward to chassis purchase and back to logo selection.
        case STATE.SPONSOR_SELECTION:
          {
            LeagueType current = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
            bool has_player_owned_team = get_career_progress().HasPlayerOwnedTeamInLeague(current);

            if(move_forward)
            {
              // if we're continuing we've finished, since we apply the sponsor backwards
              // its the same chain as in the main menu.
              if (has_player_owned_team)
              {
                return STATE.PS_CAR_PREVIEW;
              }
              else
              {
                return STATE.PS_CHASSIS_BUY;
              }
            }
            else
            {
              // if we're continuing, we don't go back to logo selection
              if (has_player_owned_team)
              {
                return STATE.JOIN_OR_OWN;
              }
              else
              {
                return STATE.LOGO_SELECTION;
              }
            }
          }
        // The new-team chain runs chassis, then employee, then training, and each back step
        // returns one screen.
        case STATE.PS_CHASSIS_BUY:

          if(move_forward)
          {
            return STATE.PS_EMPLOYEE_BUY;
          }
          else
          {
            return STATE.SPONSOR_SELECTION;
          }

        case STATE.PS_EMPLOYEE_BUY:
          if(move_forward)
          {
            return STATE.PS_EMPLOYEE_TRAINING;
          }
          else
          {
            return STATE.PS_CHASSIS_BUY;
          }

        // Training always continues to the work plan, whatever the flag.
        case STATE.PS_EMPLOYEE_TRAINING:
          return STATE.EDIT_WORK_PLAN;
        case STATE.EXIT:
          break;
      }

      // Neutral return: This should only come up in the middle of a series
      return STATE.HOME;
    }

    /// <summary>
    /// Selects the next planned league, switching to it in the background, and shows its splash;
    /// when nothing is left, goes to confirm.
    /// </summary>
    STATE determine_if_done_or_move_to_next_series()
    {
      if(more_plans_to_enact())
      {
        PostSeasonStatus pss = get_post_season_planned_status();

        test_proper_post_season_league(pss);

        return STATE.PS_SPLASH;
      }
      else
      {
        return STATE.POST_SEASON_CONFIRM;
      }
    }

    /// <summary>
    /// Saves only when the next state is the confirm screen.
    /// </summary>
    IEnumerator check_if_post_season_save_needed(STATE next_state)
    {
      if(next_state == STATE.POST_SEASON_CONFIRM)
      {
        // Make sure to save the work plan.
        yield return MemCardSystem.Save();
      }
    }

    /// <summary>
    /// Sets the career bar with dark blur and starts the post-season heading; the sub-heading calls
    /// elsewhere add to or remove from it.
    /// </summary>
    void activate_base_post_season_top_bar()
    {
      ModeTopBar.Instance.SetMode(ModeTopBar.BarMode.CAREER,
          ModeTopBar.BlurMode.ON_AND_DARK);

      ModeTopBar.Instance.StartHeading("POST SEASON", "NEXT SEASON PREPARATION");
    }
    
    /// <summary>
    /// Each agent message gets its own screen and is marked viewed right after it closes. The first
    /// screen also drops the loading indicator when it is up.
    /// </summary>
    IEnumerator check_for_agent_tweet_messages()
    {
      ICareerProgress cp = get_career_progress();
      List<TweetDisplayInfo> agent_messages = cp.GetAgentMessages();

      if (agent_messages.Count > 0)
      {
        for (int i = 0; i < agent_messages.Count; ++i)
        {
          Career_AgentParams agentParams = new Career_AgentParams();
          agentParams.tweet = agent_messages[i];
          agentParams.agentState = Career_AgentHandler.AgentState.TWEET;
          Career_AgentHandler agentHandler = new Career_AgentHandler(HandlerAction.HA_PRESENT, agentParams, false);
          yield return MachUIWindowManager.DoScreen(agentHandler, maybe_stop_loading_in_transition());
          cp.NotifyTweetViewed(agent_messages[i]);
        }
      }
    }

    /// <summary>
    /// Intros run in a fixed league order, and each runs only when the career says it should start.
    /// A back-out inside one sets m_state to EXIT, but the remaining checks still run.
    /// </summary>
    IEnumerator maybe_do_series_intros()
    {
      ICareerProgress cp = get_career_progress();
      if (cp.ShouldStartSeriesIntro(LeagueType.DIRT))
      {
        yield return do_series_intro(LeagueType.DIRT, cp);
      }

      if (cp.ShouldStartSeriesIntro(LeagueType.TRUCK))
      {
        yield return do_series_intro(LeagueType.TRUCK,cp);
      }

      if (cp.ShouldStartSeriesIntro(LeagueType.XFINITY))
      {
        yield return do_series_intro(LeagueType.XFINITY, cp);
      }

      if (cp.ShouldStartSeriesIntro(LeagueType.CUP))
      {
        yield return do_series_intro(LeagueType.CUP, cp);
      }
    }

    /// <summary>
    /// Applies the league's paint with the non-race car, then shows its headlines. Backing out ends
    /// career mode through m_state; any other exit records the intro as started.
    /// </summary>
    IEnumerator do_series_intro(LeagueType league, ICareerProgress career_progress)
    {
       yield return update_paint_job(false, league);
       Career_NewsHeadlinesHandler news_headlines = new Career_NewsHeadlinesHandler(league);
       yield return MachUIWindowManager.DoScreen(news_headlines, maybe_stop_loading_in_transition());
       if (news_headlines.GetReturnValue().actionToExit == HandlerAction.HA_BACK)
       {
         m_state = STATE.EXIT;
       }
       else
       {
         career_progress.NotifySeriesIntroStarted(league);
       }
    }

    /// <summary>
    /// Shows the agent's call to action for the given series.
    /// </summary>
    IEnumerator run_agent_series_intro(LeagueType series)
    {
        Career_AgentParams agent_params = new Career_AgentParams();
        agent_params.agentState = Career_AgentHandler.AgentState.LEAGUE_CALL_TO_ACTION;
        agent_params.league = series;

        Career_AgentHandler agent_handler =
            new Career_AgentHandler(HandlerAction.HA_PRESENT, agent_params, false);
        yield return MachUIWindowManager.DoScreen(agent_handler);
        yield return agent_handler;
    }

    void report_post_season_status(PostSeasonStatus pss)
    {
    }

    /// <summary>
    /// Returns false, so RACE never takes its SkipToPostSeason path.
    /// </summary>
    bool should_fake_season()
    {
        return false;
    }
  }
}
