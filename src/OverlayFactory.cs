/*
 * Builds the library of named overlays (UI states) that run a race weekend's screens: the intro,
 * the countdown, the in-game HUD for each viewport, pitting, yellow flag, post-race, multiplayer
 * and escape menus. Each overlay pairs visuals with an update delegate that takes an
 * OverlayMessage and returns the next overlay, or null to stay where it is. Most delegates capture
 * the Library and look up their successors by name when they run. Some builders look names up
 * while they are being built, so those names must already be registered, and
 * CreateOverlayLibrary's call order respects this. Per-viewport pieces are built in cloned
 * sub-libraries and gathered into top-level OverlaySets, which move on once every viewport's child
 * has reached a sentinel overlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Input;
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;


/// <summary>
/// Holds only static builders plus the nested Library type. The rest of the program uses the public
/// region: CreateOverlayLibrary, MakeBeginOverlay, GetMPEscMenuOverlay and a few queries.
/// </summary>
public class OverlayFactory {
  /// <summary>
  /// Name of the idle half of the multiplayer escape-menu pair built in GetMPEscMenuOverlay.
  /// ShouldMPEscMenuConsumeKeys compares against it, so renaming it here changes both places at
  /// once.
  /// </summary>
  private const string mp_inactive_escmenu_name = "mp-inactive-escmenu";

  /// <summary>
  /// Calls f for practice, qualify and race, in that order. Anything registered through it is added
  /// three times, once per mode, so the OverlayPolicy names it uses must differ per mode or
  /// Library's duplicate-name assertion fires.
  /// </summary>
  private static void for_all_race_modes(Action<PhysType.RaceMode> f) {
    f(PhysType.RaceMode.RM_PRACTICE);
    f(PhysType.RaceMode.RM_QUALIFY);
    f(PhysType.RaceMode.RM_RACE);
  }

  /// <summary>
  /// Registers one race-day menu overlay per race mode. Each is built with the library itself, so
  /// it can reach other overlays by name later.
  /// </summary>
  private static void add_raceday_menus(Library l, Overlay.IVisualLibrary vl) {
    for_all_race_modes(delegate(PhysType.RaceMode r) {
        l += new Overlay.RaceDayOverlay(l, vl, r);
      });
  }

  /// <summary>
  /// Returns a new array on each call, so the three InfoPanelConfig objects never share one array
  /// instance.
  /// </summary>
  private static string[] get_default_right_info_panel_set() {
    return new string[] { "CarStatusPanel" };
  }

  /// <summary>
  /// Practice shows no panel by default ("empty"), a lap-info panel on the left and the shared
  /// car-status set on the right.
  /// </summary>
  private static Overlay.InfoPanelConfig make_practice_info_panel_cfg() {
    return new Overlay.InfoPanelConfig {
      default_panel = "empty",
      left_set = new string[] { "LapInfoPanel" },
      right_set = get_default_right_info_panel_set()};
  }

  /// <summary>
  /// A race adds the leaderboard to the left set and shows the current-lap panel by default.
  /// </summary>
  private static Overlay.InfoPanelConfig make_race_info_panel_cfg() {
    return new Overlay.InfoPanelConfig {
      default_panel = "CurrentLapPanel",
       left_set =  new string[] { "LapInfoPanel", "LeaderboardPanel" },
       right_set = get_default_right_info_panel_set()};
  }
  
  /// <summary>
  /// Reads the qualifying status from the physics layer through an out struct and uses only its
  /// is_time_limited flag.
  /// </summary>
  private static bool are_all_qualify_sessions_apparently_time_limited() {
    PhysType.QualifyStatus qs;
    PhysDLL.QMGetQualifyStatus(out qs);
    return qs.is_time_limited;
  }

  private static Overlay.InfoPanelConfig make_qualify_info_panel_cfg() {
    // If there are more rounds left, we permit lapping qualifying stats
    // If this is the final round, we replace the ui with the final standings
    
    Overlay.InfoPanelConfig out_cfg = new Overlay.InfoPanelConfig();
    // Read when the config is built, that is when add_info_panels runs inside
    // CreateOverlayLibrary, not each time a panel is shown.
    bool time_limited = are_all_qualify_sessions_apparently_time_limited();
    
    // Lap-limited qualifying looks like a race panel without the leaderboard.
    if (!time_limited) {
      out_cfg.default_panel = "CurrentLapPanel";
      out_cfg.left_set = new string[] { "LapInfoPanel" };
    } else {
      // Time-limited sessions default to the session time panel and set nopanel_panel to "empty".
      // The left set holds the session time and session standings panels.
      out_cfg.default_panel = "QualifyTimePanel_Session";
      out_cfg.nopanel_panel = "empty";
      out_cfg.left_set = new string[] { "QualifyTimePanel_Session", "QualifyStandingsPanel_Session" };
    }
    // Every mode shares the same right-hand set.
    out_cfg.right_set = get_default_right_info_panel_set();
    return out_cfg;
  }

  /// <summary>
  /// Practice and qualify get their own configs, and every other mode value falls through to the
  /// race config.
  /// </summary>
  private static Overlay.InfoPanelConfig get_cfg_for_racemode(PhysType.RaceMode r) {
    if (r == PhysType.RaceMode.RM_PRACTICE)
      return make_practice_info_panel_cfg();

    if (r == PhysType.RaceMode.RM_QUALIFY)
      return make_qualify_info_panel_cfg();

    return make_race_info_panel_cfg();
  }

  /// <summary>
  /// The controller name must match what make_ingame_overlay_per_player looks up with
  /// GetLapPanelControllerName for the same mode. Otherwise that build-time lookup finds nothing.
  /// </summary>
  private static Overlay.IOverlay make_lap_panel(Overlay.IVisualLibrary vl, PhysType.RaceMode rm, int viewport_idx) {
    return new Overlay.LapPanelOverlay(vl, Overlay.OverlayPolicy.GetLapPanelControllerName(rm), Overlay.OverlayPolicy.GetLapPanelVisualName(rm), viewport_idx);
  }

  /// <summary>
  /// Casts without checking, so o must implement IEscMenuOverlay or an InvalidCastException is
  /// thrown. It sets which overlay name the menu returns to and which player controls it, then
  /// returns the same instance.
  /// </summary>
  private static Overlay.IOverlay configure_and_return_escmenu(Overlay.IOverlay o, string return_to, int focus_player_idx) {
    Overlay.IEscMenuOverlay esc = (Overlay.IEscMenuOverlay)o;

    esc.SetReturnToOverlay(return_to);
    esc.SetFocusPlayer(focus_player_idx);

    return o;
  }

  /// <summary>
  /// In multiplayer no escape menus are registered here at all. Otherwise there is one per race
  /// mode plus one built from the yellow-flag escape-menu visual package.
  /// </summary>
  private static void add_escmenus(Library l, Overlay.IVisualLibrary vl) {
    if (Overlay.OverlayHelper.IsMultiplayer())
      return;

    for_all_race_modes(delegate(PhysType.RaceMode r) {
      l += new Overlay.EscMenuOverlay(l, vl, r);
    });
    // This constructor takes the visual package directly rather than a race mode.
    l += new Overlay.EscMenuOverlay(vl[Overlay.OverlayPolicy.GetYFEscMenuName()], l, vl);
  }

  /// <summary>
  /// Returns null in splitscreen. Otherwise it fetches the RearViewMirror component from the
  /// race-mode static in-game visuals of the vl it is given. When vl is a cloned per-viewport
  /// library, the component comes from that viewport's clone.
  /// </summary>
  private static RearViewMirror get_rear_view_mirror(Overlay.IVisualLibrary vl, int viewport_idx) {
    if (Overlay.OverlayHelper.IsSplitscreen())
      return null;

    string invoking_overlay_name = Overlay.OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_RACE);
    return Overlay.OverlayHelper.GetComponentFromVisualPackage<RearViewMirror>(vl[invoking_overlay_name]);
  }

  /// <summary>
  /// The platform asks for the menu when its state says pause, or when a controller is
  /// disconnected. A disconnected-player index of zero or more means some player's controller
  /// dropped, and a negative one means none did.
  /// </summary>
  private static bool is_platform_requesting_escmenu() {
    return (PlatformProxy.platformFeatures.GetPlatformState().ShouldPause() ||
            PlatformProxy.platformUserFeatures.GetDisconnectedControllerMonitor().GetDisconnectedControllerPlayerIdx() >= 0);
  }

  /// <summary>
  /// The game master's IsSafeToPause check comes first, so even a Start press is ignored while
  /// pausing is unsafe.
  /// </summary>
  private static bool should_bring_up_pause_menu(Overlay.OverlayMessage k) {
    if (!DORNEMEXGameMaster.GetGlobal().IsSafeToPause())
      return false;

    return k.msg == Overlay.Message.Start || is_platform_requesting_escmenu();
  }

  /// <summary>
  /// Builds the fallback update delegate for top-level in-game sets. It returns the configured
  /// escape menu when a pause is wanted, and null otherwise. A null escmenu_name turns the menu
  /// off, which the yellow-flag chain uses in multiplayer.
  /// </summary>
  private static Overlay.UpdateFunc make_ingame_key_handler_toplevel(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl, String escmenu_name, String invoking_layout_name) {
    return delegate(Overlay.OverlayMessage k) {
      // Deactivate messages are skipped, so leaving the overlay cannot open the menu.
      if (k.msg != Overlay.Message.Deactivate && should_bring_up_pause_menu(k) && escmenu_name != null) {
        // If start button was pressed, recreate the message with start's
        // source; otherwise, use whoever is currently connected according
        // to the platform (which could be nobody).
        int player_idx = 0;
        // Example: Start pressed on controller 2 gives player 2. A platform pause with player 1's
        // controller disconnected gives 1. A platform pause with nothing disconnected keeps 0.
        int disconnected_player_idx = PlatformProxy.platformUserFeatures.GetDisconnectedControllerMonitor().GetDisconnectedControllerPlayerIdx();
        if (k.msg == Overlay.Message.Start)
          player_idx = k.controller_idx;
        else if (disconnected_player_idx >= 0)
          player_idx = disconnected_player_idx;

        Overlay.OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Pause);
        // The menu's return target is the invoking layout name, so closing it resumes the overlay
        // that opened it.
        return configure_and_return_escmenu(l[escmenu_name], invoking_layout_name, player_idx);
      }
      return null;
    };
  }

  /// <summary>
  /// True when v and f share any set bit.
  /// </summary>
  private static bool is_flag_set(PhysType.DriverStatus v, PhysType.DriverStatus f) {
    return (v & f) != 0;
  }
  
  /// <summary>
  /// Outside multiplayer, pit tasks are on in every mode. In multiplayer, race turns them on and
  /// qualify turns them off. Any other mode, practice for instance, turns them on only in
  /// splitscreen.
  /// </summary>
  public static bool ArePitTasksEnabled(PhysType.RaceMode rm) {
    // Multiplayer testing can get confused by realtime pitting
    bool is_mp = NetGameConnection() != null;
    if (!is_mp)
      return true;
    
    if (rm == PhysType.RaceMode.RM_RACE)
      return true;
    
    if (rm == PhysType.RaceMode.RM_QUALIFY)
      return false;
    
    if (Overlay.OverlayHelper.IsSplitscreen())
      return true;
    
    return false;
  }

  private static bool is_pit_garage_enabled(PhysType.RaceMode rm) {
    // Pit garage is disabled if pit times are enabled
    if (ArePitTasksEnabled(rm))
      return false;

    bool is_mp_practice = false;
    safe_nc_op(delegate (INetGameConnection nc) {
        INetLobby info = nc.GetInfo();
        is_mp_practice = info != null && info.purpose == "practice";
      });
    
    return false;
  }

  public enum PittingState {
    None = 0,
    WantsToPit = 1,
    HasTakenPitFork = 2,
    DrivingToPitStall = 3,
    EnteringPitStall = 4,
    InPitStall = 5,
    Leaving = 6
  }

  /// <summary>
  /// Checks the finished car first, so a car that has finished reports None whatever its status
  /// flags say. After that the first matching flag wins, in the order written.
  /// </summary>
  public static PittingState GetPittingState(PhysType.RaceMode rm, PhysType.LCarStats cs, int car) {
    if (DORNEMEXProviderManager.GetGlobal().GetRecordProvider().IsCarFinished(car))
      return PittingState.None;

    // With pit tasks off, the states fall back to InPitStall, Leaving or None, and PIT_DESIRE is
    // checked before IN_STALL.
    if (!ArePitTasksEnabled(rm)) {
      if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_PIT_DESIRE))
        return PittingState.Leaving;
      else if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_IN_STALL))
        return PittingState.InPitStall;
      else if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_IN_LANE))
        return PittingState.Leaving;
      return PittingState.None;
    }


    // With pit tasks on, a car that wants to pit moves through the states by flag. IN_STALL is
    // tested before IN_LANE, and IN_LANE before PIT_SOON. Example: PIT_DESIRE with IN_LANE gives
    // DrivingToPitStall, while IN_LANE alone gives Leaving.
    if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_PIT_DESIRE)) {
      if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_IN_STALL))
        return PittingState.EnteringPitStall;
      if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_IN_LANE))
        return PittingState.DrivingToPitStall;
      if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_PIT_SOON))
        return PittingState.HasTakenPitFork;
      return PittingState.WantsToPit;
    }
    if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_IN_STALL))
      return PittingState.InPitStall;
    if (is_flag_set(cs.driver_status, PhysType.DriverStatus.DRIVERSTATUS_IN_LANE))
      return PittingState.Leaving;
    return PittingState.None;
  }

  /// <summary>
  /// Uses the viewport's focus car and its stats, which may belong to a car other than the player's
  /// when the camera is following someone else.
  /// </summary>
  private static PittingState get_pitting_state_for_viewport(PhysType.RaceMode rm, int viewport_idx) {
    DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
    int controlled_car = gm.GetFocusCar(viewport_idx);
    PhysType.LCarStats cs = gm.GetFocusCarStats(viewport_idx);
    return GetPittingState(rm, cs, controlled_car);
  }

  /// <summary>
  /// Any state other than None counts. With pit tasks on, the HUD therefore switches to the pitting
  /// overlays as soon as the pit-desire flag is set, before the car reaches the lane.
  /// </summary>
  private static bool is_car_in_pit_lane(PhysType.RaceMode rm, PhysType.LCarStats cs, int car) {
    return GetPittingState(rm, cs, car) != PittingState.None;
  }

  // This function is shared by the yellow flag and green flag overlay chains.
  // In regular yellow flag mode, most dialogs are single player.
  // In singleplayer green flag mode, there are no loseprogress questions, so
  // the keyhandler isn't necessary there.
  private static Overlay.IOverlay make_finish_under_caution_overlay(Overlay.IVisualLibrary vl, Overlay.IOverlay followed_by) {
    // Captured by the idle delegate below, so the 5-second countdown runs down by Time.deltaTime
    // on each idle call to the dialog.
    float multiplayer_timeout = 5.0f;
    // Once the timeout passes zero, the dialog hands off to followed_by, so multiplayer players
    // who do not answer still continue.
    Overlay.UpdateFunc idle_pressed = delegate(Overlay.OverlayMessage k) {
        multiplayer_timeout -= Time.deltaTime;
        if (multiplayer_timeout < 0)
          return followed_by;
        return null;
      };
    // In single player no idle function is passed, so the dialog waits for input.
    Overlay.UpdateFunc idle_f = Overlay.OverlayHelper.IsMultiplayer() ? idle_pressed : null;
    return Overlay.OverlayHelper.MakeLoseprogressDialogWithIdle(vl, null, followed_by, DORNEMEXCautionConfirmPresenter.Mode.OvertimeLineFinish, idle_f, -1);
  }

  /// <summary>
  /// Only ChangeView messages matter here. The view cycles, with a sound, only when the game master
  /// allows cycling right now.
  /// </summary>
  private static void handle_switch_camera_key(Overlay.OverlayMessage k, int viewport_idx) {
    if (k.msg == Overlay.Message.ChangeView) {
      DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
      if (gm.CanCycleView()) {
        Overlay.OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.AltAction);
        gm.NotifyCycleView(viewport_idx);
      }
    }
  }

  /// <summary>
  /// The mirror and the player index are resolved once, when the delegate is built. The game state
  /// is read fresh on every message.
  /// </summary>
  private static Overlay.UpdateFunc ingame_update_func_per_player(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl, PhysType.RaceMode rm, int viewport_idx) {
    RearViewMirror rvm = get_rear_view_mirror(vl,viewport_idx);
    int player_idx = Overlay.OverlayHelper.GetDefaultPlayerForViewport(viewport_idx);
    return delegate(Overlay.OverlayMessage k) {
      DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
      // The transition checks below run only while this viewport shows its default focus car.
      // While it is spectating another car, the HUD stays put.
      int focus_idx = gm.GetFocusCar(viewport_idx);

      // If we're the primary view (as compared to rearview mirror) and the 
      // camera is focused on player1's car...
      if (focus_idx == gm.GetDefaultFocusCar(viewport_idx)) {
        // If we're actually finished, go to that screen
        if (Overlay.OverlayHelper.IsCarFinished(focus_idx)) {
          // Music starts here only in race mode and only if it is not already playing. The
          // post-race screen reached next does not restart it.
          if(DORNEMEXAudio.musicPlayer != null &&
             !DORNEMEXAudio.musicPlayer.IsPlaying () &&
              rm == PhysType.RaceMode.RM_RACE) {
            DORNEMEXAudio.musicPlayer.Play(4.5f);
          }
          // Finishing comes first, then a finished stage, then the pit lane. A finished car
          // therefore goes to the post-race overlay even if it is also flagged in the pit lane.
          return l[Overlay.OverlayHelper.GetPlayerPostRaceOverlay(rm)];
        }
        
        PhysType.LCarStats focus_cs = gm.GetFocusCarStats(viewport_idx);

        // If we're in the braket where the stage is done, go to that screen
        if (focus_cs.has_finished_stage) {
          return l["SubScreenPostStage"];
        }

        // If we're a pit entry or exit state, go to that screen
        if(is_car_in_pit_lane (rm, focus_cs, focus_idx)) {
          return l["Pitting_Entry"];
        }
      }

      // After this line only the viewport's own player's input is seen, so other controllers
      // cannot change this viewport's camera or mirror.
      k = Overlay.OverlayMessage.FilterForPlayer(k, player_idx);
      handle_switch_camera_key(k, viewport_idx);
      
      // When Policy.ForceConsistentStart is on, each activation asks for the mirror to be shown.
      bool needs_mirror = Policy.ForceConsistentStart();
      if(needs_mirror && k.msg == Overlay.Message.Activate && (rvm != null)) {
        rvm.RequestMirror(true);
      }
      if (k.msg == Overlay.Message.ToggleMirror && (rvm != null )) {
        rvm.ToggleMirror();
      }
      
      return null;
    };
  }

  /// <summary>
  /// Looks up every child at build time, so the static per-player overlays, info panel, lap panel,
  /// PitWarningController and DamageIndicators must already be registered in the same library.
  /// Despite their names, the locals hold overlay objects.
  /// </summary>
  private static Overlay.IOverlay make_ingame_overlay_per_player(Library l, Overlay.IVisualLibrary vl, PhysType.RaceMode rm, int viewport_idx) {
    Overlay.IOverlay dials_name = l[Overlay.OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(rm)];
    Overlay.IOverlay panels_name = l[Overlay.OverlayPolicy.GetInfoPanelName(rm)];
    Overlay.IOverlay laps_name = l[Overlay.OverlayPolicy.GetLapPanelControllerName(rm)];
    Overlay.IOverlay warnings_idx = l["PitWarningController"];
    Overlay.IOverlay indicators_name = l["DamageIndicators"];

    string ret_overlay_name = Overlay.OverlayPolicy.GetInGameOverlayNamePerPlayer(rm);
    Overlay.IOverlay[] who = new Overlay.IOverlay[] {dials_name, panels_name, laps_name, warnings_idx, indicators_name};
    // The set is named with the per-player in-game overlay name for the mode.
    // make_ingame_overlay_toplevel and the pitting flow look it up by that name.
    return new Overlay.OverlaySet(ret_overlay_name, ingame_update_func_per_player(l, vl, rm, viewport_idx), who);
  }

  /// <summary>
  /// Checks only the local players' cars. With zero players the loop does not run and the result is
  /// true.
  /// </summary>
  private static bool are_all_players_finished() {
    DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
    CRecordProvider rp = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();
    for(int i = 0; i < gm.GetPlayerCount(); i++) {
      if(!rp.IsCarFinished(gm.GetPlayerCar(i))) {
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Fills one viewport's cloned library. Statics and the pit warning are added before
  /// make_ingame_overlay_per_player, which looks them up while it is being built.
  /// </summary>
  private static void add_ingame_overlays_per_player(Library l, Overlay.IVisualLibrary vl, int viewport_idx) {
    l += new Overlay.GenericOverlay(vl["DamageIndicators"], null);
    // CoursePenaltyWarning has empty visuals and a delegate that returns null on every message.
    l += new Overlay.GenericOverlay("CoursePenaltyWarning", vl["empty"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
        return null;
      });
    l += new Overlay.PitWarningOverlay(vl, "PitWarningController", viewport_idx);

    // The existing comment refers to the info and lap panels, which
    // make_ingame_overlay_per_player_subs adds before this method is called.
    for_all_race_modes(delegate(PhysType.RaceMode r) {
      l += new Overlay.GenericOverlay(vl[Overlay.OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(r)], null);
      // Panels added elsewhere since they need the information this list constructs.
    });

    for_all_race_modes(delegate(PhysType.RaceMode r) {
      l += make_ingame_overlay_per_player(l, vl, r, viewport_idx);
    });

    DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();

    {
      // After 3 seconds the post-stage screen goes to the final results if the flag is already
      // stage-yellow, and otherwise to the live results.
      l += new Overlay.GenericOverlay(vl["SubScreenPostStage"], timer_update_func(delegate(Overlay.OverlayMessage k) {
        if (gm.GetRaceFlag() == PhysType.RaceFlag.RF_YELLOW_STAGE) {
          return l["SubScreenPostStageFinalResults"];
        }
        return l["SubScreenPostStageLiveResults"];
      }, 3.0f));

      // Shared by the live and final results closures of this viewport. Each resets it on
      // Activate, to 3 and 5 seconds.
      float time_to_move_on = 0.0f;

      #region live results and such
      // HACK this is duplicated from postrace because I need to filter based on the local viewport player
      VSStageResults live_leaderboard = Overlay.OverlayHelper.GetComponentFromVisualPackage <VSStageResults>(vl["SubScreenPostStageLiveResults"]);
      // The live results forward filtered input to the leaderboard. Once their 3 seconds are up,
      // they move to the final results only when the flag is stage-yellow, and keep waiting
      // otherwise.
      l += new Overlay.GenericOverlay(vl["SubScreenPostStageLiveResults"], delegate(Overlay.OverlayMessage k) {
        int result_player_idx = Overlay.OverlayHelper.GetDefaultPlayerForViewport(viewport_idx);
        k = Overlay.OverlayMessage.FilterForPlayer(k, result_player_idx);
        // Check if the leaderboards are active first, because we might have been transitioned into
        if (live_leaderboard.isActiveAndEnabled)
          live_leaderboard.ButtonPress(k);
          
        if (k.msg == Overlay.Message.Activate) {
          time_to_move_on = 3.0f;
        }
        else if (time_to_move_on > 0) {
          time_to_move_on -= Time.deltaTime;
        }
        else if (gm.GetRaceFlag() == PhysType.RaceFlag.RF_YELLOW_STAGE) {
          return l["SubScreenPostStageFinalResults"];
        }

        return null;
      });
      #endregion

      #region final results and such
      // HACK this is duplicated from postrace because I need to filter based on the local viewport player
      VSStageResults leaderboard = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSStageResults>(vl["SubScreenPostStageFinalResults"]);
      // The final results return the stage-complete sentinel 5 seconds after activation. Example:
      // at 60 fps that is about 300 non-Activate messages.
      l += new Overlay.GenericOverlay(vl["SubScreenPostStageFinalResults"], delegate(Overlay.OverlayMessage k) {
        int result_player_idx = Overlay.OverlayHelper.GetDefaultPlayerForViewport(viewport_idx);
        k = Overlay.OverlayMessage.FilterForPlayer(k, result_player_idx);
        // Check if the leaderboards are active first, because we might have been transitioned into
        if(leaderboard.isActiveAndEnabled)
          leaderboard.ButtonPress(k);

        if (k.msg == Overlay.Message.Activate) {
          time_to_move_on = 5.0f;
        }
        else if (time_to_move_on > 0) {
          time_to_move_on -= Time.deltaTime;
          if (time_to_move_on <= 0) {
            return l[Overlay.OverlayPolicy.GetSentinelSubscreenPostStageIsCompleteName()];
          }
        }
        return null;
      });
      // The sentinel reuses the final-results visuals so the screen does not change. The top-level
      // set counts children with this name, and once every viewport is here under a stage-yellow
      // flag it enters the yellow flag.
      l += new Overlay.GenericOverlay(Overlay.OverlayPolicy.GetSentinelSubscreenPostStageIsCompleteName(), vl["SubScreenPostStageFinalResults"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
        int result_player_idx = Overlay.OverlayHelper.GetDefaultPlayerForViewport(viewport_idx);

        k = Overlay.OverlayMessage.FilterForPlayer(k, result_player_idx);
        // Check if the leaderboards are active first, because we might have been transitioned into
        if (leaderboard.isActiveAndEnabled)
          leaderboard.ButtonPress(k);

        return null;
      });
      #endregion
    }
    
    #region practice session
    // The practice sentinel has empty visuals and no update function. Only its name matters, to
    // the top-level counting.
    l += new Overlay.GenericOverlay(Overlay.OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName(PhysType.RaceMode.RM_PRACTICE), vl["empty"].GetVisuals(), null);
    #endregion

    #region race session
    {
      // Fetched once from the time-killer visuals. The time killer and the race sentinel below,
      // which reuse those visuals, both use it.
      VSMultiplayerResults leaderboard =  Overlay.OverlayHelper.GetComponentFromVisualPackage<VSMultiplayerResults>(vl["SubScreenPostRaceTimeKiller"]);
      // The post-race screen waits 3 seconds and then goes to the time killer.
      l += new Overlay.GenericOverlay(vl["SubScreenPostRace"], timer_update_func(delegate(Overlay.OverlayMessage k) {
        return l["SubScreenPostRaceTimeKiller"];
      }, 3.0f));

      {
        // Local to this block, so it is separate from the post-stage timer declared above.
        float time_to_move_on = 0.0f;

        // The time killer stays 5 seconds after activation and then returns the race sentinel for
        // this viewport.
        l += new Overlay.GenericOverlay(vl["SubScreenPostRaceTimeKiller"], delegate(Overlay.OverlayMessage k) {
          int result_player_idx = Overlay.OverlayHelper.GetDefaultPlayerForViewport(viewport_idx);

          k = Overlay.OverlayMessage.FilterForPlayer(k, result_player_idx);
          // Check if the leaderboards are active first, because we might have been transitioned into
          if (leaderboard.isActiveAndEnabled) {
            leaderboard.ButtonPress(k);
          }

          if (k.msg == Overlay.Message.Activate) {
            time_to_move_on = 5.0f;
          }
          else if (time_to_move_on > 0) {
            time_to_move_on -= Time.deltaTime;
            if (time_to_move_on <= 0) {
              return l[Overlay.OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName(PhysType.RaceMode.RM_RACE)];
            }
          }

          return null;
        });
      }

      // When every viewport reaches this sentinel, the top-level race set moves to the event-end
      // flow.
      l += new Overlay.GenericOverlay(Overlay.OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName(PhysType.RaceMode.RM_RACE), vl["SubScreenPostRaceTimeKiller"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
        int result_player_idx = Overlay.OverlayHelper.GetDefaultPlayerForViewport(viewport_idx);
        k = Overlay.OverlayMessage.FilterForPlayer(k, result_player_idx);
        // Check if the leaderboards are active first, because we might have been transitioned into
        if (leaderboard.isActiveAndEnabled)
          leaderboard.ButtonPress(k);
        return null;
      });
    }
    #endregion

    #region qualify session
    // Dispatcher with no visuals. It goes to the result screen once every local player's car is
    // finished, and to the waiting screen otherwise.
    l += new Overlay.GenericOverlay("SubScreenPostQualify", vl["empty"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
      if (are_all_players_finished())
        return l["SubScreenPostQualify_Result"];
      return l["SubScreenPostQualify_Waiting"];
    });

    // The timer is 2 seconds, so the waiting screen checks nothing for 2 seconds and then checks
    // on every message until all players are finished.
    l += new Overlay.GenericOverlay(vl["SubScreenPostQualify_Waiting"], timer_update_func(delegate(Overlay.OverlayMessage k) {
      if (are_all_players_finished())
        return l["SubScreenPostQualify_Result"];
      return null;
    }, 2.0f));

    // Results stay for 8 seconds before the qualify sentinel is returned.
    l += new Overlay.GenericOverlay(vl["SubScreenPostQualify_Result"], timer_update_func(delegate(Overlay.OverlayMessage k) {
      return l[Overlay.OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName(PhysType.RaceMode.RM_QUALIFY)];
    }, 8.0f));

    // The qualify sentinel reuses the result visuals and has no update function.
    l += new Overlay.GenericOverlay(Overlay.OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName(PhysType.RaceMode.RM_QUALIFY), vl["SubScreenPostQualify_Result"].GetVisuals(), null);
    #endregion
  }

  /// <summary>
  /// Registers the lap panel for each race mode in the viewport's library.
  /// </summary>
  private static void add_lap_panels(Library l, Overlay.IVisualLibrary vl, int viewport_idx) {
    for_all_race_modes(delegate(PhysType.RaceMode r) {
      l += make_lap_panel(vl, r, viewport_idx);
    });
  }

  /// <summary>
  /// The configs are built here, once per mode. Qualify settings such as time limiting are read at
  /// this point.
  /// </summary>
  private static void add_info_panels(Library l, Overlay.IVisualLibrary vl, int viewport_idx) {
    for_all_race_modes(delegate(PhysType.RaceMode r) {
      l += new Overlay.GenericInfoPanelOverlay(vl, r, get_cfg_for_racemode(r), viewport_idx);
    });
  }

  private static void add_pitting_overlays(Library l, Overlay.IVisualLibrary vl, int viewport_idx) {
    // Shared by all four pitting overlays. The pit state is recomputed on every message and mapped
    // to the overlay for that state. Each overlay does its own camera work and then calls this
    // function.
    Overlay.UpdateFunc shared_update_func = delegate(Overlay.OverlayMessage k) {
        // The race mode is read from physics on each call, so one set of pitting overlays serves
        // all three modes.
        PhysType.RaceMode rm = get_race_mode();
        PittingState pit_state = get_pitting_state_for_viewport(rm, viewport_idx);
        // Leaving the pit lane gives the camera back to the player and returns to the per-player
        // in-game overlay for the current mode.
        if (pit_state == PittingState.None) {
          DORNEMEXGameMaster.GetGlobal().UnforceCamera(viewport_idx, DORNEMEXGameMaster.UnforceType.ReturnToPlayerCamera);
          return l[Overlay.OverlayPolicy.GetInGameOverlayNamePerPlayer(rm)];
        } else if (pit_state == PittingState.InPitStall && is_pit_garage_enabled(rm)) {
          return l[Overlay.OverlayHelper.GetPlayerPostRaceOverlay(rm)];
        } else if(pit_state == PittingState.Leaving) {
          return l["Pitting_Exit"];
        } else if(pit_state == PittingState.InPitStall || pit_state == PittingState.EnteringPitStall) {
          return l["Pitting_AtPitStall"];
        } else {
          return l["PittingOptions"];
        }
      };

    l += new Overlay.GenericOverlay("Pitting_Entry", vl["empty"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
      // Forces the near-chase camera on each message, then routes by state.
      DORNEMEXGameMaster.GetGlobal().ForceCamera(viewport_idx, PhysType.CameraTypeEnum.CAMERA_NEAR_CHASE);
      return shared_update_func(k);
    });

    String pitting_at_pit_stall_name = "Pitting_AtPitStall";

    // The pit-stall camera is used only while the race cameras are in replay view mode. Otherwise
    // the chase camera is used.
    l += new Overlay.GenericOverlay(pitting_at_pit_stall_name, vl["Pitting_AtPitStall"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
      RaceCameras.VIEW_MODE mode = RaceCameras.RaceCameraPackage.Instance.GetMode();
      PhysType.CameraTypeEnum camtype = (mode == RaceCameras.VIEW_MODE.REPLAY)? 
        PhysType.CameraTypeEnum.CAMERA_PIT : PhysType.CameraTypeEnum.CAMERA_CHASE;
      DORNEMEXGameMaster.GetGlobal().ForceCamera(viewport_idx, camtype);

      return shared_update_func(k);
    });
    {
      String pitting_options_name = "PittingOptions";
      // Fetched once when the overlay is built, from this viewport's cloned visuals.
      CautionPittingOptionsController pit_opt = Overlay.OverlayHelper.GetComponentFromVisualPackage<CautionPittingOptionsController>(vl[pitting_options_name]);
      l += new Overlay.GenericOverlay(vl[pitting_options_name], delegate(Overlay.OverlayMessage k) {
        // Deactivate routes at once, without touching the controller.
        if (k.msg == Overlay.Message.Deactivate) {
          return shared_update_func(k);
        }
        else if (k.msg == Overlay.Message.Activate) {
          // Each activation sets the controller to a mode with no cancel and no advance, and binds
          // it to this viewport's default player.
          pit_opt.SetMode(CautionPittingOptionsController.Mode.NoCancelNoAdvance);
          pit_opt.SetPlayerIndex(Overlay.OverlayHelper.GetDefaultPlayerForViewport(viewport_idx));
        }

        if (pit_opt.isActiveAndEnabled)
          pit_opt.ButtonPress(k);

        // Each None message affirms the current pit choices, so they keep being applied while the
        // options are shown.
        if (k.msg == Overlay.Message.None) {
          pit_opt.AffirmPitOptions();
        }
        return shared_update_func(k);
      });
    }

    // The exit reuses the pit-stall visuals and forces the near-chase camera until the state
    // returns None.
    l += new Overlay.GenericOverlay("Pitting_Exit", vl["Pitting_AtPitStall"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
      DORNEMEXGameMaster.GetGlobal().ForceCamera(viewport_idx, PhysType.CameraTypeEnum.CAMERA_NEAR_CHASE);
      return shared_update_func(k);
    });
  }

  /// <summary>
  /// Clones the listed visuals once per viewport, with at least one viewport, and fills each
  /// clone's overlay library. The per-viewport builders below look up these names in cloned_lib.vl.
  /// </summary>
  private static List<SplitscreenCloner.LibraryPair> make_ingame_overlay_per_player_subs(
                                                                                Overlay.IVisualLibrary vl) {
    string[] visuals = new string[] {
      "empty",
      "SubScreenPostQualify_Result", "SubScreenPostQualify_Waiting",
      "SubScreenPostRace", "SubScreenPostRaceTimeKiller",
      "SubScreenPostStage", "SubScreenPostStageLiveResults", "SubScreenPostStageFinalResults",
      "DamageIndicators", "CoursePenaltyWarning",
      "LapInfoPanel", "LeaderboardPanel", "CarStatusPanel", "CurrentLapPanel", "QualifyTimePanel_Session", "QualifyStandingsPanel_Session",
      Overlay.OverlayPolicy.GetLapPanelVisualName(PhysType.RaceMode.RM_RACE),
      Overlay.OverlayPolicy.GetLapPanelVisualName(PhysType.RaceMode.RM_QUALIFY),
      Overlay.OverlayPolicy.GetLapPanelVisualName(PhysType.RaceMode.RM_PRACTICE),
      Overlay.OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_RACE),
      Overlay.OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_QUALIFY),
      Overlay.OverlayPolicy.GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode.RM_PRACTICE),
      "Pitting_SpeedWarning", "Pitting_WrongLaneWarning", "Pitting_AtPitStall", "PittingOptions"
    };
    // Example: two local players give two cloned libraries, and zero players still give one.
    int max_viewports = get_max_viewports();
    List<SplitscreenCloner.LibraryPair> sub_libs = SplitscreenCloner.MakeClonedLibrary(vl, visuals, max_viewports);
    for (int i = 0; i < sub_libs.Count; i++) {
      int viewport_idx = i;
      SplitscreenCloner.LibraryPair cloned_lib = sub_libs[i];
      // Like vl, ol has an identical layout in each viewport
      add_pitting_overlays(cloned_lib.ol, cloned_lib.vl, viewport_idx);
      add_info_panels(cloned_lib.ol, cloned_lib.vl, viewport_idx);
      add_lap_panels(cloned_lib.ol, cloned_lib.vl, viewport_idx);
      add_ingame_overlays_per_player(cloned_lib.ol, cloned_lib.vl, viewport_idx);
    }
    return sub_libs;
  }

  /// <summary>
  /// Array.Clone makes a shallow copy: a new array that holds the same overlay objects. Changes a
  /// set makes to its array therefore leave the caller's array unchanged.
  /// </summary>
  private static Overlay.IOverlay[] clone_ioverlay_array(Overlay.IOverlay[] src) {
    return (Overlay.IOverlay[])src.Clone();
  }

  /// <summary>
  /// Builds one top-level set per race mode. Its children are each viewport's per-player in-game
  /// overlay plus the mode's top-level static overlay. Its update function watches the race flag
  /// and sentinel counts, and falls back to the escape-menu handler.
  /// </summary>
  private static void make_ingame_overlay_toplevel(Library l, Overlay.IVisualLibrary vl, List<SplitscreenCloner.LibraryPair> sub_libs, PhysType.RaceMode rm) {
    String n = "InGameTopLevel" + rm.ToString();
    Overlay.UpdateFunc default_keyhandler = make_ingame_key_handler_toplevel(l, vl, Overlay.OverlayPolicy.GetEscMenuName(rm), n);
    // Assigned after the delegate that reads it is created. The delegate only dereferences it
    // while handling messages, which come after the assignment below.
    Overlay.OverlaySet ingame_main = null;

    // Per race mode, so the track profiler's StartRace fires at most once for each set object.
    bool activated_once = false;

    Overlay.UpdateFunc func = delegate(Overlay.OverlayMessage k) {
      if (k.msg == Overlay.Message.Activate && !activated_once) {
        activated_once = true;
        if (BaseMonoSingleton<TrackProfiler, TrackProfiler>.isInstantiated) {
          BaseMonoSingleton<TrackProfiler, TrackProfiler>.Instance.StartRace();
        }
      }

      if (k.msg == Overlay.Message.Deactivate) {
        return null;
      }
      
      DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
      PhysType.RaceFlag flag = gm.GetRaceFlag();
      
      // Mayhem yellow enters the yellow-flag flow at once, without waiting for viewports.
      if (flag == PhysType.RaceFlag.RF_YELLOW_MAYHEM) {
        return l["YellowFlag_Entry"];
      }
      // Stage yellow waits until the number of children named as the stage sentinel equals the
      // viewport count. Example: with two viewports, one finished screen gives 1 of 2 and the set
      // stays.
      if (flag == PhysType.RaceFlag.RF_YELLOW_STAGE && count_matching_overlays(ingame_main.GetChildren(), Overlay.OverlayPolicy.GetSentinelSubscreenPostStageIsCompleteName()) == sub_libs.Count) {
        return l["YellowFlag_Entry"];
      }

      // The same counting is done for the race-complete sentinel of this mode. The extra top-level
      // static child is never one of these counted names, so only the viewport children can reach
      // the count.
      if (count_matching_overlays(ingame_main.GetChildren(), Overlay.OverlayPolicy.GetSentinelSubscreenPostRaceIsCompleteName(rm)) == sub_libs.Count) {
        if (BaseMonoSingleton<TrackProfiler, TrackProfiler>.isInstantiated) {
          BaseMonoSingleton<TrackProfiler, TrackProfiler>.Instance.EndRace();
        }
        
        // The destination comes from OverlayPolicy for the mode. Single player reports the contest
        // over here, and multiplayer does it in MultiplayerBeginOfficialResults.
        Overlay.IOverlay o = l[Overlay.OverlayPolicy.GetEventEndOverlay(rm)];
        if (!Overlay.OverlayHelper.IsMultiplayer())
          // Multiplayer questions this at its own timing
          gm.NotifyContestOver(false);
        
        // Multiplayer doesn't support the ending stage loop as yet, focus on one-player one-stage quals
        if(rm == PhysType.RaceMode.RM_QUALIFY && Overlay.OverlayHelper.IsSplitscreen())
          o = new Overlay.FadeTransitionOverlay(l["empty"], null, o, vl["fade"]);

        // There's no way to end a multiplayer under yellow flag yet, so just don't worry about the confirmation.
        if (flag == PhysType.RaceFlag.RF_YELLOW_END_OF_RACE)
          return make_finish_under_caution_overlay(vl, o);

        return o;
      }

      return default_keyhandler(k);
    };
    // Child order is viewport 0 to n-1, then the top-level static overlay. It is built once per
    // mode and copied for each use.
    List<Overlay.IOverlay> right_conts = new List<Overlay.IOverlay>();
    for(int i = 0; i < sub_libs.Count; i++) {
      SplitscreenCloner.LibraryPair cloned_lib = sub_libs[i];
      right_conts.Add(cloned_lib.ol[Overlay.OverlayPolicy.GetInGameOverlayNamePerPlayer(rm)]);
    }
    right_conts.Add(l[Overlay.OverlayPolicy.GetStaticInGameOverlaysNameTopLevel(rm)]);
    Overlay.IOverlay[] sub_array = right_conts.ToArray();

    ingame_main = new Overlay.OverlaySet(n, func, clone_ioverlay_array(sub_array));
    l += ingame_main;

    string itloName = Overlay.OverlayPolicy.GetInGameOverlayNameTopLevelEntry(rm);
    // The entry overlay hands its set a fresh copy of the original children on each activation and
    // then returns the set. Entering through this name therefore starts from the initial child
    // list.
    l += new Overlay.GenericOverlay(itloName, vl["empty"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
      if(k.msg == Overlay.Message.Activate) {
        ingame_main.KlonkInitialOverlays(clone_ioverlay_array(sub_array));
      }
      return ingame_main;
    });
  }

  /// <summary>
  /// The countdown's top level. The escape menu returns to "321Go", and the race-mode escape menu
  /// is used whatever the current mode is.
  /// </summary>
  private static Overlay.UpdateFunc handle_321go_toplevel(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl) {
    Overlay.UpdateFunc defaultKeyhandler = make_ingame_key_handler_toplevel(l, vl, Overlay.OverlayPolicy.GetEscMenuName(PhysType.RaceMode.RM_RACE), "321Go");
    VS321Go vs = Overlay.OverlayHelper.GetComponentFromVisualPackage<VS321Go>(vl["321Go"]);

    Overlay.UpdateFunc update_func = delegate(Overlay.OverlayMessage k){
        if (k.msg == Overlay.Message.Activate) {
          // The 321GO is the earliest point where we can be certain that the splitscreen restart is over.
          // Because of the initialization jazz, we assume too much splitscreen early, so we need to
          // wind that back right now.
          Overlay.OverlayHelper.EnterSplitscreenMode();
        }
        // In any mode other than race, all_go is true at once, so the countdown is passed through
        // without waiting for the VS321Go component.
        bool all_go = vs.IsTimeToShowAllOverlays() || !(PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE);
        
        // The network is told that local users started on each non-Deactivate message while all_go
        // holds. safe_nc_op does nothing without a connection.
        if (all_go && k.msg != Overlay.Message.Deactivate) {
          safe_nc_op(delegate (DORNEMEX.GameState.INetGameConnection nc) {
              nc.NotifyLocalUsersStartedRace();
            });
        }
        
        if (all_go)
          return l[Overlay.OverlayPolicy.GetInGameOverlayNameTopLevelEntry(PhysDLL.GetRaceMode())];

        return defaultKeyhandler(k);
      };

    return update_func;
  }

  /// <summary>
  /// A one-step coroutine, run by the fade transition, that unpauses the game if it is paused and
  /// resets the race-intro movie player.
  /// </summary>
  private static IEnumerator handle_intro_to_race_start(Overlay.IVisualLibrary vl) {
    VSMoviePlayer vs = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSMoviePlayer>(vl["RaceIntro"]);
    if (DORNEMEXPauseController.GetGlobal().IsPaused()) {
      DORNEMEXPauseController.GetGlobal().Unpause();
    }
    vs.Reset();
    yield break;
  }

  /// <summary>
  /// Keeps the game paused for as long as the intro movie shows. Once the movie says the event can
  /// start, it forces the fade to black and fades into either the race-intro cutscene or the
  /// countdown. The coroutine unpauses the game during that fade.
  /// </summary>
  private static Overlay.UpdateFunc handle_raceIntro(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl) {
    Overlay.IVisualPackage vis = vl["RaceIntro"];
    VSMoviePlayer vs = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSMoviePlayer>(vis);
    Overlay.IVisualPackage vp = vl["fade"];
    Overlay.UpdateFunc update_func = delegate(Overlay.OverlayMessage k){
        if (!DORNEMEXPauseController.GetGlobal().IsPaused()) {
          DORNEMEXPauseController.GetGlobal().Pause();
        }
        // Activate and Deactivate are skipped, so the transition can only start on a later
        // message.
        if (k.msg != Overlay.Message.Activate && k.msg != Overlay.Message.Deactivate && vs.IsTimeToStartEvent()) {
          Overlay.OverlayHelper.GetComponentFromVisualPackage<VSFade>(vp).ForceBlack();
          Overlay.IOverlay overlayToReturnAfterSkippingRaceIntro = null;
          if (Overlay.OverlayHelper.ShouldPlayRaceIntro()) {
            overlayToReturnAfterSkippingRaceIntro = l[Overlay.OverlayHelper.GetCutSceneOverlay(Overlay.CutSceneOverlay.CutSceneType.RACE_INTRO)];
          } else {
            overlayToReturnAfterSkippingRaceIntro = l["321Go"];
          }
          return new Overlay.FadeTransitionOverlay(l["empty"], handle_intro_to_race_start(vl), overlayToReturnAfterSkippingRaceIntro, vl["fade"]);
        }
        return null;
      };

    return update_func;
  }

  /// <summary>
  /// The countdown's per-viewport child only filters input to that viewport's player and handles
  /// camera switching.
  /// </summary>
  private static Overlay.UpdateFunc handle_321go_perplayer(int viewport_idx) {
    Overlay.UpdateFunc update_func = delegate(Overlay.OverlayMessage k){
      int result_player_idx = Overlay.OverlayHelper.GetDefaultPlayerForViewport(viewport_idx);
      k = Overlay.OverlayMessage.FilterForPlayer(k, result_player_idx);
      handle_switch_camera_key(k, viewport_idx);
      return null;
    };
    return update_func;
  }

  /// <summary>
  /// The countdown set has one empty-visual child per viewport, counted when this is built,
  /// followed by the shared countdown visual.
  /// </summary>
  private static void add_321go(Library l, Overlay.IVisualLibrary vl) {
    List<Overlay.IOverlay> sub_layout = new List<Overlay.IOverlay>();
    int max_viewports = get_max_viewports();
    for(int i = 0; i < max_viewports; i++) {
      sub_layout.Add(new Overlay.GenericOverlay(vl["empty"], handle_321go_perplayer(i)));
    }
    sub_layout.Add(new Overlay.GenericOverlay(vl["321Go"], null));

    l += new Overlay.OverlaySet("321Go", handle_321go_toplevel(l, vl), sub_layout.ToArray());
  }

  /// <summary>
  /// Registers the countdown, the race intro and the three top-level static overlays.
  /// make_ingame_overlay_toplevel looks the statics up while it builds, so this must run first.
  /// </summary>
  private static void add_ingame_overlays(Library l, Overlay.IVisualLibrary vl) {
    add_321go(l, vl);

    l += new Overlay.GenericOverlay(vl["RaceIntro"], handle_raceIntro(l, vl));
    for_all_race_modes(delegate(PhysType.RaceMode r) {
      l += new Overlay.GenericOverlay(vl[Overlay.OverlayPolicy.GetStaticInGameOverlaysNameTopLevel(r)], null);
    });
  }

  /// <summary>
  /// Wraps on_timeout_f with a delay. Activate arms the timer, later messages count it down, and
  /// when it reaches zero on_timeout_f gets a synthetic Activate. After that, each message goes
  /// straight to on_timeout_f. The timer starts at 0, so messages before the first Activate also go
  /// straight through.
  /// </summary>
  private static Overlay.UpdateFunc timer_update_func(Overlay.UpdateFunc on_timeout_f, float duration) {
    float time_remaining = 0f;
    return delegate(Overlay.OverlayMessage k) {
        if (k.msg == Overlay.Message.Activate) {
          // Example: duration 3 at 60 fps needs about 180 counted messages before on_timeout_f
          // runs. Each new Activate starts the full 3 seconds again.
          time_remaining = duration;
        } else if (time_remaining > 0) {
          time_remaining -= Time.deltaTime;
          if (time_remaining <= 0) {
            return on_timeout_f(Overlay.OverlayMessage.Activate);
          }
        } else {
          return on_timeout_f(k);
        }
        return null;
      };
  }

  private static Overlay.IOverlay make_fade_transition_to_finishevent(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl,
                                                                      string src_overlay) {
    #region transition
    string og_wait_overlay = "RacePostRace_FinishEvent";
    string og_track_overlay = "RacePostRace_TrophyTransitionOn";

    // Players with a trophy go to the trophy transition. Everyone else goes straight to the
    // finish-event screen.
    string dst_overlay = VSTrophy.PlayerGotTrophy () ? og_track_overlay : og_wait_overlay;

    #endregion

    #region copy from Landing_FinishEvent
    
    // The race stats are captured from the finish-event summary view before any restart, whichever
    // destination is chosen.
    DORNEMEXRaceSummaryView summary_view = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXRaceSummaryView>(vl[og_wait_overlay]);
    summary_view.GrabRaceStats();

    // Both paths restart physics into the sleepy-practice mode, with the last race's time slot,
    // and a restart type back to race day.
    PhysType.RaceMode race_mode = PhysType.RaceMode.VRM_SLEEPY_PRACTICE;
    TimeOfDayToggle.EventTimeSlot slot = TimeOfDayToggle.GetLastRaceTimeSlot();
    Overlay.OverlayHelper.RestartType rt = Overlay.OverlayHelper.RestartType.ToRaceday;

    // The trophy path fades through the victory-sequence coroutine instead of the standard
    // fade-restart helper.
    if (VSTrophy.PlayerGotTrophy()) {
      // All the parameters are ignored because of the cached values.
      return new Overlay.FadeTransitionOverlay(l[src_overlay],
                                               Overlay.OverlayHelper.SetupVictorySequenceAndRestartNewRaceMode(
                                                                                                               vl, race_mode, rt, slot),
                                               l[dst_overlay],
                                               vl["fade"]);
    }

    return Overlay.OverlayHelper.MakeFadeRestartOverlay(l, vl, src_overlay, dst_overlay, race_mode, slot, rt);
    #endregion
  }

  /// <summary>
  /// The payout screen skips its animation on PrimarySelect and moves to the continue screen once
  /// the animation is complete.
  /// </summary>
  private static void add_career_post_race(Library l, Overlay.IVisualLibrary vl) {
    VSCareerPayout presenter = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSCareerPayout>(vl["RacePostRace_CareerPayout"]);
    DORNEMEXDebug.Assert(presenter != null);
    l += new Overlay.GenericOverlay(vl["RacePostRace_CareerPayout"], delegate(Overlay.OverlayMessage k) {
      if (k.msg == Overlay.Message.PrimarySelect) {
        presenter.PleaseSkipAnimation();
      }
      if (presenter.AnimationComplete()) {
        return l["RacePostRace_CareerPayout_Continue"];
      }
      return null;
    });
    // Continuing goes to chase or season standings when the game has season standings. Otherwise
    // it goes straight to the finish-event transition.
    l += new Overlay.GenericOverlay(vl["RacePostRace_CareerPayout_Continue"], delegate(Overlay.OverlayMessage k) {
      if (k.msg == Overlay.Message.PrimarySelect) {
        Overlay.OverlayHelper.PlaySound(UISound.Action);
        if (DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().HasSeasonStandings()) {
          return l[Overlay.OverlayHelper.IsChaseMode() ? "ChaseStandings" : "SeasonStandings"];
        }
        return make_fade_transition_to_finishevent(l, vl, "RacePostRace_CareerPayout_Continue");
      }
      return null;
    });
  }

  /// <summary>
  /// Shared by the season and chase standings. The presenter is fetched once and must implement
  /// ISeasonStandingsVisualElement, which is asserted. The first screen moves on once the player
  /// has been sorted into the standings.
  /// </summary>
  private static void add_season_or_chase_postrace<PresenterT>(Library l, Overlay.IVisualLibrary vl, string first_screen, string completed_screen)
    where PresenterT : UnityEngine.Component {
    PresenterT presenter = Overlay.OverlayHelper.GetComponentFromVisualPackage<PresenterT>(vl[first_screen]);
    ISeasonStandingsVisualElement ve = presenter as ISeasonStandingsVisualElement;
    DORNEMEXDebug.Assert(ve != null);
    l += new Overlay.GenericOverlay(vl[first_screen], delegate(Overlay.OverlayMessage k) {
      if (k.msg == Overlay.Message.PrimarySelect) {
        ve.PleaseSkipAnimation();
      }
      if (ve.IsPlayerSortedIntoStandings()) {
        return l[completed_screen];
      }
      return null;
    });
    l += new Overlay.GenericOverlay(vl[completed_screen], delegate(Overlay.OverlayMessage k) {
      // The standings helper is fetched again on each message. Input is forwarded while it is
      // active, and PrimarySelect turns off its scroll button and starts the finish-event
      // transition.
      DORNEMEXStandingsHelper stand_helper = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXStandingsHelper>(vl[completed_screen]);
      if (stand_helper.isActiveAndEnabled) {
        stand_helper.ButtonPress(k);
      }
      if (k.msg == Overlay.Message.PrimarySelect) {
        Overlay.OverlayHelper.PlaySound(UISound.Action);
        stand_helper.TurnOffScrollButton();      
        return make_fade_transition_to_finishevent(l, vl, completed_screen);
      }
      return null;
    });
  }

  /// <summary>
  /// Builds the update function for one replay screen. The two Func parameters return the screens
  /// for toggling the UI and for going back, evaluated when the message arrives.
  /// </summary>
  private static Overlay.UpdateFunc replay_update_func(Overlay.IOverlayLibrary l, Overlay.IVisualPackage vpkg, bool is_minimal_replay_ui, Func<Overlay.IOverlay> get_vis_toggle_overlay, Func<Overlay.IOverlay> get_return_to_overlay) {
    return delegate(Overlay.OverlayMessage k) {
      DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
      // On entry, the replay controller takes its playback mode from the highlights controller,
      // and all forced cameras are released while keeping the current view.
      if (k.msg == Overlay.Message.Activate) {
        DORNEMEXReplayController rc = DORNEMEXReplayController.GetGlobal();
        rc.SetPlaybackMode(gm.GetReplayHighlightsController().GetPlaybackMode());

        gm.UnforceAllCameras(DORNEMEXGameMaster.UnforceType.RetainCurrentCamera);
      }

      if (k.msg == Overlay.Message.Deactivate) {
        DORNEMEXAudio.musicPlayer.Play(2);
      }

      // Toggling the UI is refused while a highlight is playing. Before switching, the current
      // screen's VSReplay is told not to restart highlights when it is next enabled.
      if (k.msg == Overlay.Message.ReplayToggleUI && !gm.GetReplayHighlightsController().ReplayIsHighlight()) {
        VSReplay vsr = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSReplay>(vpkg);
        if (vsr != null) {
          vsr.PleaseDoNotRestartHighlightsOnNextEnable();
        }
        return get_vis_toggle_overlay();
      }

      if (k.msg == Overlay.Message.ReplayToggleMusic) {
        bool music_playing = DORNEMEXAudio.musicPlayer.IsPlaying();
        if (music_playing) {
          DORNEMEXAudio.musicPlayer.Stop(2, null);
        } else {
          DORNEMEXAudio.musicPlayer.Play(2);
        }
      }

      // Camera changes in a replay go to viewport 0.
      if (k.msg == Overlay.Message.ReplayChangeView && gm.CanCycleView()) {
        gm.NotifyCycleView(0); // The replay is provided for player 1 only
        Overlay.OverlayHelper.PlaySound(UISound.AltAction);
      }

      // Highlights cycle only on the full UI. The minimal one ignores TertiarySelect.
      if(!is_minimal_replay_ui && k.msg == Overlay.Message.TertiarySelect) {
        // Cycle highlights
        Overlay.OverlayHelper.PlaySound(UISound.AltAction);
        gm.GetReplayHighlightsController().CycleHighlightMode();
      }

      if (k.msg == Overlay.Message.Cancel) {
        Overlay.OverlayHelper.PlaySound(UISound.Back);
        return get_return_to_overlay();
      }

      if (k.msg == Overlay.Message.PrimarySelect) {
        Overlay.OverlayHelper.PlaySound(UISound.Action);
      }

      if (k.msg == Overlay.Message.LeftShoulder ||
          k.msg == Overlay.Message.RightShoulder) {
        Overlay.OverlayHelper.PlaySound(UISound.AltAction);
      }

      return null; // null overlay causes no change
    };
  }

  /// <summary>
  /// Builds the single-player post-race chain: results, speed rating, an optional burnout mode,
  /// details, payout, standings, trophy and event end. The five presenters are fetched once and
  /// shared by the closures.
  /// </summary>
  private static void add_racemode_postraces(Library l, Overlay.IVisualLibrary vl) {
    DORNEMEXRaceResultsPresenter race_results_presenter = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXRaceResultsPresenter>(vl["RacePostRace_RaceResults"]);
    DORNEMEXSpeedRatingPresenter speed_rating_presenter = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXSpeedRatingPresenter>(vl["RacePostRace_RaceResults_SpeedRating"]);
    VSCareerPayout career_payout_presenter = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSCareerPayout>(vl["RacePostRace_CareerPayout"]);
    DORNEMEXSeasonStandingsPresenter season_standings_presenter = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXSeasonStandingsPresenter>(vl["SeasonStandings"]);
    DORNEMEXChaseStandingsPresenter chase_standings_presenter = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXChaseStandingsPresenter>(vl["ChaseStandings"]);

    #region State RacePostRace
    // An entry step with no visuals. It activates all five presenters, leaves splitscreen, starts
    // music and hands over to the race results on the same message.
    l += new Overlay.GenericOverlay("RacePostRace", vl["empty"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
      race_results_presenter.Activate();
      speed_rating_presenter.Activate();
      career_payout_presenter.Activate();
      season_standings_presenter.Activate();
      chase_standings_presenter.Activate();

      Overlay.OverlayHelper.LeaveSplitscreenMode();
      if (DORNEMEXAudio.musicPlayer != null) {
        DORNEMEXAudio.musicPlayer.Play(4.5f);
      }
      return l["RacePostRace_RaceResults"];
    });
    #endregion

    #region State RacePostRace_RaceResults
    // The results wait until the presenter's slide is complete.
    l += new Overlay.GenericOverlay(vl["RacePostRace_RaceResults"], delegate(Overlay.OverlayMessage k) {
      return race_results_presenter.IsSlideComplete() ? l["RacePostRace_RaceResults_SpeedRating"] : null;
    });
    #endregion

    #region State RacePostRace_RaceResults_SpeedRating
    // Activates the second stage on every message. The screen moves on only after the presenter
    // shows the continue prompt.
    l += new Overlay.GenericOverlay(vl["RacePostRace_RaceResults_SpeedRating"], delegate(Overlay.OverlayMessage k) {
      // Activates the Speed Rating text (which comes in early)
      race_results_presenter.ActivateSecondStage();
      
      if (!speed_rating_presenter.ShouldShowContinuePrompt())
        return null;
      
      // Multiplayer also waits for the count-up signal, then goes to the official multiplayer
      // results, skipping burnout and replay.
      if (Overlay.OverlayHelper.IsMultiplayer()) {
        if (!speed_rating_presenter.ShouldAdvanceToCountup())
          return null;

        return l["RacePostRace_MultiplayerOfficial"];
      }

      if (DORNEMEXSpeedRatingPresenter.IsBurnoutModeOptionEnabled()) {
        return l["RacePostRace_RaceResults_SpeedRating_PromptBurnoutMode"];
      } else {
        return l["RacePostRace_RaceResults_SpeedRating_Finished"];
      }
    });
    {
      // Shared by the prompt and BurnoutMode. The prompt sets burnout_duration to 300 seconds, and
      // BurnoutMode counts it down.
      float burnout_duration = 0;
      float burnout_button_t = 0f;

      // Gives the player 8 seconds to accept burnout mode. Accepting fade-restarts physics into
      // burnout mode.
      l += new Overlay.GenericOverlay(vl["RacePostRace_RaceResults_SpeedRating_PromptBurnoutMode"], delegate (Overlay.OverlayMessage k) {
        if (k.msg == Overlay.Message.Activate) {
          burnout_button_t = 8f; // This timer mirrors VSSpeedRating.Update
        }

        if (k.msg == Overlay.Message.PrimarySelect) {
          Overlay.OverlayHelper.PlaySound(UISound.AltAction);
          burnout_duration = 300f;
          return Overlay.OverlayHelper.MakeFadeRestartOverlay(l, vl,
            "RacePostRace_RaceResults_SpeedRating_PromptBurnoutMode",
            "BurnoutMode",
            PhysType.RaceMode.VRM_BURNOUT_MODE, TimeOfDayToggle.GetLastRaceTimeSlot(),
            Overlay.OverlayHelper.RestartType.NormalEvent
          );
        }

        // Cancel zeroes the timer, and the same message is then counted down below zero. Example:
        // Cancel with t = 0 gives t = -0.016 at 60 fps, and the screen moves to the finished speed
        // rating on that message.
        if (k.msg == Overlay.Message.Cancel) {
          burnout_button_t = 0f;
        }

        if (k.msg != Overlay.Message.Deactivate) {
          burnout_button_t -= Time.deltaTime;
          if (burnout_button_t < 0.0) {
            // transition to finished speed rating
            return l["RacePostRace_RaceResults_SpeedRating_Finished"];
          }
        }

        return null; // null overlay causes no change
      });

      // Burnout mode uses player 0's input for camera changes and ends when its time runs out or
      // on Cancel. Either way it fade-restarts into sleepy practice and returns to the finished
      // speed rating.
      l += new Overlay.GenericOverlay(vl["BurnoutMode"], delegate(Overlay.OverlayMessage k) {
        if (k.msg == Overlay.Message.Deactivate) {
          return null; // null overlay causes no change
        }

        burnout_duration -= Time.deltaTime;

        k = Overlay.OverlayMessage.FilterForPlayer(k, 0);
        handle_switch_camera_key(k, 0);

        // AI burnout must agree with JungleConstants.burnoutModeRaceDuration
        if (burnout_duration < 0 || k.msg == Overlay.Message.Cancel) {
          return Overlay.OverlayHelper.MakeFadeRestartOverlay(l, vl,
            "empty",
            "RacePostRace_RaceResults_SpeedRating_Finished",
            PhysType.RaceMode.VRM_SLEEPY_PRACTICE, TimeOfDayToggle.GetLastRaceTimeSlot(),
            Overlay.OverlayHelper.RestartType.NormalEvent
          );
        }

        return null;
      });
    }

    // On entry, a replay is tried as a background, and every camera is forced to the TV view.
    l += new Overlay.GenericOverlay(vl["RacePostRace_RaceResults_SpeedRating_Finished"], delegate(Overlay.OverlayMessage k) {
      if (k.msg == Overlay.Message.Activate) {
        DORNEMEXSpeedRatingPresenter.TryStartReplay();
        DORNEMEXReplayController rc = DORNEMEXReplayController.GetGlobal();
        rc.SetPlaybackMode(DORNEMEXReplayController.PlaybackMode.Background);

        DORNEMEXGameMaster.GetGlobal().ForceAllCameras(PhysType.CameraTypeEnum.CAMERA_TV);
      }

      if (k.msg == Overlay.Message.PrimarySelect) {
        Overlay.OverlayHelper.PlaySound(UISound.Action);
        // The challenge flow comes first and branches on pass or fail. Otherwise the season
        // standings decide between the details screen and the finish-event transition.
        if (Overlay.OverlayHelper.ShouldUseChallengeFlow()) {
          return VSChallenge.DidPassChallenge() ? l["RacePostRace_ChallengeSuccess"] : l["RacePostRace_ChallengeFail"];
        }
        if (DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().HasSeasonStandings()) {
          return l["RacePostRace_RaceResults_Details"];
        } else {
          return make_fade_transition_to_finishevent(l, vl, "RacePostRace_RaceResults_SpeedRating_Finished");
        }
      }

      if (k.msg == Overlay.Message.TertiarySelect) {
        Overlay.OverlayHelper.PlaySound(UISound.AltAction);
        return l["Replay"];
      }

      return null;
    });
    #endregion

    #region State RacePostRace_RaceResults_Details
    // The details presenter is fetched again on each message. PrimarySelect starts its transition
    // and moves to the transition screen.
    l += new Overlay.GenericOverlay(vl["RacePostRace_RaceResults_Details"], delegate(Overlay.OverlayMessage k) {
      DORNEMEXRaceResultsDetailsPresenter rrdp = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXRaceResultsDetailsPresenter>(vl["RacePostRace_RaceResults_Details"]);
      if (rrdp.isActiveAndEnabled) {
        rrdp.ButtonPress(k);
      }
      if (k.msg == Overlay.Message.PrimarySelect) {
        rrdp.StartTransition();
        DORNEMEX.AudioSystem.DORNEMEXAudio.PlayUISound(DORNEMEX.AudioSystem.UISound.Action);
        return l["RacePostRace_RaceResults_Details_Transition"];
      }
      return null;
    });
    #endregion

    #region work flow tracking
    // Once the transition is done, a sponsor payout takes priority over the standings.
    l += new Overlay.GenericOverlay(vl["RacePostRace_RaceResults_Details_Transition"], delegate(Overlay.OverlayMessage k) {
      DORNEMEXRaceResultsDetailsPresenter rrdp =
        Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXRaceResultsDetailsPresenter>(vl["RacePostRace_RaceResults_Details"]);
      if (rrdp.IsTransitionComplete()) {
        if (DORNEMEXGameMaster.GetGlobal().GetCareerStatus().HasSponsorPayout()) {
          return l["RacePostRace_CareerPayout"];
        }
        if (DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().HasSeasonStandings()) {
          return l[Overlay.OverlayHelper.IsChaseMode() ? "ChaseStandings" : "SeasonStandings"];
        }
      }
      return null;
    });
    #endregion

    #region confirm fadeout
    // On the success screen, confirming and cancelling both leave the contest.
    l += new Overlay.GenericOverlay(vl["RacePostRace_ChallengeSuccess"], delegate(Overlay.OverlayMessage k) {
      if (k.msg == Overlay.Message.PrimarySelect) {
        Overlay.OverlayHelper.PlaySound(UISound.Action);
        return l["LeaveContest"];
      }
      if (k.msg == Overlay.Message.Cancel) {
        Overlay.OverlayHelper.PlaySound(UISound.Back);
        return l["LeaveContest"];
      }
      return null;
    });

    l += new Overlay.GenericOverlay(vl["RacePostRace_ChallengeFail"], delegate(Overlay.OverlayMessage k) {
      // Confirming a failed challenge stops the music and fade-restarts the current race mode from
      // its event-start overlay, with that mode's start-of-mode time slot.
      if (k.msg == Overlay.Message.PrimarySelect) {
        Overlay.OverlayHelper.PlaySound(UISound.Action);
        if (DORNEMEXAudio.musicPlayer != null) {
          DORNEMEXAudio.musicPlayer.Stop(4.5f, null);
        }
        PhysType.RaceMode race_mode = PhysDLL.GetRaceMode();
        TimeOfDayToggle.EventTimeSlot slot = TimeOfDayToggle.GetTimeSlotForStartOfRaceMode(race_mode);
        Overlay.IOverlay ret = Overlay.OverlayHelper.MakeFadeRestartOverlay(
          l, vl, "empty", Overlay.OverlayPolicy.GetEventStartOverlay(race_mode, false, false),
          race_mode, slot, Overlay.OverlayHelper.RestartType.NormalEvent
        );
        return ret;
      }
      if (k.msg == Overlay.Message.Cancel) {
        Overlay.OverlayHelper.PlaySound(UISound.Back);
        return l["LeaveContest"];
      }
      return null;
    });
    #endregion

    add_career_post_race(l, vl);
    add_season_or_chase_postrace<DORNEMEXChaseStandingsPresenter>(l, vl, "ChaseStandings", "ChaseStandings_Continue");
    add_season_or_chase_postrace<DORNEMEXSeasonStandingsPresenter>(l, vl, "SeasonStandings", "SeasonStandings_Continue");

    // The full replay toggles to the minimal one and backs out to the finished speed rating. The
    // minimal replay returns to the full one on both actions.
    l += new Overlay.GenericOverlay(vl["Replay"], replay_update_func(l, vl["Replay"], false, delegate() {
      return l["ReplayMinimal"];
    }, delegate() {
      return l["RacePostRace_RaceResults_SpeedRating_Finished"];
    }));
    l += new Overlay.GenericOverlay(vl["ReplayMinimal"], replay_update_func(l, vl["ReplayMinimal"], true, delegate() {
      return l["Replay"];
    }, delegate() {
      return l["Replay"];
    }));

    // Activation forces the finish-event camera for viewport 0. The screen waits for the trophy's
    // transition-on to finish.
    l += new Overlay.GenericOverlay(vl["RacePostRace_TrophyTransitionOn"], delegate(Overlay.OverlayMessage k) {
      VSTrophy vst = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSTrophy>(vl["RacePostRace_TrophyTransitionOn"]);
      if (k.msg == Overlay.Message.Activate) {
        Overlay.OverlayHelper.ForceToFinishEventCamera(0);
      }
      if (vst.TransitionOnComplete()) {
        return l["RacePostRace_Trophy"];
      }
      return null;
    });

    l += new Overlay.GenericOverlay(vl["RacePostRace_Trophy"], delegate(Overlay.OverlayMessage k) {
      if (k.msg == Overlay.Message.PrimarySelect) {
        Overlay.OverlayHelper.PlaySound(UISound.Action);
        return l["RacePostRace_TrophyTransitionOff"];
      }
      return null;
    });

    // The transition-off starts on activation, and the fade to the finish-event screen is returned
    // on that same message.
    l += new Overlay.GenericOverlay(vl["RacePostRace_TrophyTransitionOff"], delegate(Overlay.OverlayMessage k) {
      if (k.msg == Overlay.Message.Activate) {
        VSTrophy vst = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSTrophy>(vl["RacePostRace_TrophyTransitionOff"]);
        vst.PleaseStartTransitionOff();
        return new Overlay.FadeTransitionOverlay(l["RacePostRace_TrophyTransitionOff"],
                                                             null,
                                                             l["RacePostRace_FinishEvent"],
                                                             vl["fade"]);
      }
      return null;
    });

    // From the finish-event screen, Cancel shows the detailed results and PrimarySelect goes to
    // the event-end screen.
    l += new Overlay.GenericOverlay(vl["RacePostRace_FinishEvent"], delegate(Overlay.OverlayMessage k) {
      if (k.msg == Overlay.Message.Activate) {
        Overlay.OverlayHelper.ForceToFinishEventCamera(0);
      }

      if (k.msg == Overlay.Message.Cancel) {
        Overlay.OverlayHelper.PlaySound(UISound.Back);
        return l["RacePostRace_FinishEvent_RaceResults"];
      }

      if (k.msg == Overlay.Message.PrimarySelect) {
        Overlay.OverlayHelper.PlaySound(UISound.Action);
        return l["RacePostRace_EventEnd"];
      }

      return null;
    });

    // Reuses the details presenter from the RacePostRace_RaceResults_Details visuals, not from
    // this screen's own visuals.
    l += new Overlay.GenericOverlay(vl["RacePostRace_FinishEvent_RaceResults"],
                                         delegate(Overlay.OverlayMessage k) {
                                           DORNEMEXRaceResultsDetailsPresenter rrdp = Overlay.OverlayHelper.GetComponentFromVisualPackage<DORNEMEXRaceResultsDetailsPresenter>(vl["RacePostRace_RaceResults_Details"]);
                                           if (rrdp.isActiveAndEnabled) {
                                             rrdp.ButtonPress(k);
                                           }
                                           if (k.msg == Overlay.Message.Cancel) {
                                             Overlay.OverlayHelper.PlaySound(UISound.Back);
                                             return l["RacePostRace_FinishEvent"];
                                           }
                                           return null;
                                         });

    l += new Overlay.GenericOverlay(vl["RacePostRace_EventEnd"], delegate(Overlay.OverlayMessage k) {
      if (k.msg == Overlay.Message.PrimarySelect) {
        Overlay.OverlayHelper.PlaySound(UISound.Action);
        // Confirming opens a leave-track dialog for the pressing controller. It leads back to this
        // screen or to LeaveContest.
        return Overlay.OverlayHelper.MakeLeaveTrackDialog(vl, l["RacePostRace_EventEnd"], l["LeaveContest"], null, k.controller_idx);
      }
      if (k.msg == Overlay.Message.Cancel) {
        Overlay.OverlayHelper.PlaySound(UISound.Back);
        return l["RacePostRace_FinishEvent"];
      }
      // TertiarySelect restarts the whole race weekend from the configured race-day start mode.
      if (k.msg == Overlay.Message.TertiarySelect) {
        Overlay.OverlayHelper.PlaySound(UISound.AltAction);

        if (DORNEMEXAudio.musicPlayer != null) {
          DORNEMEXAudio.musicPlayer.Stop(4.5f, null);
        }

        PhysType.RaceMode restart_raceday_to_mode = Overlay.OverlayPolicy.GetRaceDayStartMode();

        // If Race Day is set to start in Qualify, still decelerate in Practice because the camera gets slow.
        PhysType.RaceMode gauge_prep_mode = (restart_raceday_to_mode == PhysType.RaceMode.RM_PRACTICE) ?
          restart_raceday_to_mode : PhysType.RaceMode.VRM_SLEEPY_PRACTICE;

        TimeOfDayToggle.EventTimeSlot slot = TimeOfDayToggle.GetTimeSlotForStartOfRaceMode(restart_raceday_to_mode);

        Overlay.IOverlay ret = Overlay.OverlayHelper.MakeFadeRestartOverlay(
          l, vl, "empty", Overlay.OverlayPolicy.GetRaceDayMenuOverlay(restart_raceday_to_mode),
          gauge_prep_mode, slot, Overlay.OverlayHelper.RestartType.EntireWeekend
        );

        // When season progress or a sponsor payout would be lost, the restart is put behind a
        // lose-progress confirmation that can return here.
        return (DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().HasSeasonProgress() ||
                DORNEMEXGameMaster.GetGlobal().GetCareerStatus().HasSponsorPayout())
          ? (Overlay.OverlayHelper.MakeLoseprogressDialog(vl, l["RacePostRace_EventEnd"], ret, DORNEMEXCautionConfirmPresenter.Mode.RestartEvent, k.controller_idx))
          : ret;
      }

      return null;
    });
  }

  /// <summary>
  /// Sends the "pit_hold" AI debug command with 1 or 0 for player 0's car, or any car when there is
  /// none.
  /// </summary>
  private static void set_hold_player_car_in_pits(bool hold) {
    int player_car = DORNEMEXGameMaster.GetGlobal().GetPlayerCarOrAnyCar(0);
    PhysDLL.AIDebugCommand(player_car, "pit_hold", hold ? 1 : 0);
  }

  /// <summary>
  /// Practice counts as over once less than 0.1 seconds remain, so tiny leftovers do not keep it
  /// running.
  /// </summary>
  private static bool is_practice_mode_actually_over() {
    return DORNEMEXGameMaster.GetGlobal().GetTimeRemaining() < 0.1f;
  }

  /// <summary>
  /// Registers the garage-return overlay into l as a side effect and returns the PracticePostRace
  /// overlay, which the caller must add.
  /// </summary>
  private static Overlay.IOverlay make_natural_practice_end_overlay(Library l, Overlay.IVisualLibrary vl) {
    l += new Overlay.GenericOverlay("Return_From_PracticeGarage", vl["empty"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
      // Returning from the garage applies the new setups to physics and releases the pit hold. The
      // screen then waits until the car is out of the stall before resuming practice through its
      // top-level entry.
      if (k.msg == Overlay.Message.Activate) {
        PhysDLL.PhysicsUpdatePlayerSetups();
        set_hold_player_car_in_pits(false);
      }

      if (get_pitting_state_for_viewport(PhysType.RaceMode.RM_PRACTICE, 0) != PittingState.InPitStall) {
        return l[Overlay.OverlayPolicy.GetInGameOverlayNameTopLevelEntry(PhysType.RaceMode.RM_PRACTICE)];
      }
      return null;
    });

    string name = "PracticePostRace";
    // Runs once the 1-second timer ends, through a synthetic Activate. If the garage is enabled
    // and time remains, the car is held and the garage opens. Otherwise lap times are cached and
    // practice fade-restarts into the race-day summary.
    Overlay.UpdateFunc update_func = delegate(Overlay.OverlayMessage k) {
      if (k.msg == Overlay.Message.Activate) {
        if (is_pit_garage_enabled(PhysType.RaceMode.RM_PRACTICE) && !is_practice_mode_actually_over()) {
          set_hold_player_car_in_pits(true);
          return Overlay.GarageHelper.MakePreGarageSelectPresetOrCustom(vl, l["Return_From_PracticeGarage"], 0);
        }
        Overlay.OverlayHelper.TellPracticePostraceToCacheLaptimes(vl);
        return Overlay.OverlayHelper.MakeFadeRestartOverlay(l, vl, name,
                                                            "PracticePostRace_InRaceday",
                                                            PhysType.RaceMode.RM_PRACTICE,
                                                            TimeOfDayToggle.EventTimeSlot.Practice,
                                                            Overlay.OverlayHelper.RestartType.ToRaceday);
      }
      // Messages after the timer has ended return this overlay itself, by name.
      return l[name];
    };

    return new Overlay.GenericOverlay(name, vl["empty"].GetVisuals(), timer_update_func(update_func, 1.0f));
  }

  /// <summary>
  /// vspt is fetched once for the activation check, and vspt1 is fetched again on each message for
  /// input forwarding.
  /// </summary>
  private static Overlay.IOverlay make_practice_postrace_in_raceday(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl) {
    string my_name = "PracticePostRace_InRaceday";
    VSPracticeTimes vspt = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSPracticeTimes>(vl[my_name]);
    Overlay.UpdateFunc f =  delegate(Overlay.OverlayMessage k) {
      VSPracticeTimes vspt1 = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSPracticeTimes>(vl[my_name]);
      if (vspt1.isActiveAndEnabled) {
        vspt1.ButtonPress(k);
      }
      bool overlay_done = false;
      if (k.msg == Overlay.Message.Activate) {
        ICareerStatus career_status = DORNEMEXGameMaster.GetGlobal().GetCareerStatus();
        VSRaceDayFlow vsrd = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSRaceDayFlow>(vl[Overlay.OverlayPolicy.GetRaceDayMenuOverlay(PhysType.RaceMode.RM_PRACTICE)]);
        // The practice payout is awarded on activation, only for careers whose race-day flow
        // reports the practice goal achieved.
        if(career_status.HasCareerProgress() && vsrd.IsPracticeGoalAchieved()) {
          career_status.AwardPracticePayout();
        }
        Overlay.OverlayHelper.LeaveSplitscreenMode();
        
        // The screen finishes at once if the times view does not initialise, or if splitscreen is
        // still active after leaving it.
        if(! vspt.OverlayInit() || Overlay.OverlayHelper.IsSplitscreen())
          overlay_done = true;
      }
      if (k.msg == Overlay.Message.PrimarySelect) {
        if (vspt1.isActiveAndEnabled) {
          vspt1.TurnOffScrollButton();
        }
        Overlay.OverlayHelper.PlaySound(UISound.Action);
        overlay_done = true;
      }
      if(overlay_done)
        return new Overlay.FadeTransitionOverlay(l[my_name], null, l[Overlay.OverlayPolicy.GetRaceDayMenuOverlay(PhysType.RaceMode.RM_PRACTICE)], vl["fade"]);
      
      return null;
    };
    return new Overlay.GenericOverlay(vl[my_name], f);
  }

  /// <summary>
  /// Builds the update function for both qualifying result screens. Either results component may be
  /// missing, which is why each is null-checked before input is forwarded.
  /// </summary>
  private static Overlay.UpdateFunc make_qualify_stage2_update_func(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl, string src_overlay_name) {
    return delegate(Overlay.OverlayMessage k) {
      VSQualifyResults res1 = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSQualifyResults>(vl[src_overlay_name]);
      VSQualifySessionResults res2 = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSQualifySessionResults>(vl[src_overlay_name]);
      if (res1 != null && res1.isActiveAndEnabled) {
        res1.ButtonPress(k);
      }
      if (res2 != null && res2.isActiveAndEnabled) {
        res2.ButtonPress(k);
      }
      
      // NB: For some reason, qualify results doesn't pass the cache flag
      if(k.msg == Overlay.Message.Activate) {
        Overlay.OverlayHelper.LeaveSplitscreenMode();
      }
      
      // Confirming asks the qualify manager to advance. A completed qualify skips to the race.
      // Otherwise SkipPointlessQualifyStages decides whether the remaining rounds are skipped.
      if (k.msg == Overlay.Message.PrimarySelect) {
        Overlay.OverlayHelper.PlaySound(UISound.Action);
        bool skip = false;
        if(PhysDLL.QMAdvance() != PhysType.QMAdvanceResult.IS_COMPLETE)
          skip = Overlay.OverlayHelper.SkipPointlessQualifyStages();
        else
          skip = true;
        
        PhysType.RaceMode race_mode; TimeOfDayToggle.EventTimeSlot slot;
        if (skip) {
          race_mode = PhysType.RaceMode.RM_RACE;
          slot = TimeOfDayToggle.GetFirstRaceTimeSlot();
        } else {
          race_mode = PhysType.RaceMode.RM_QUALIFY;
          slot = TimeOfDayToggle.EventTimeSlot.Qualify;
        }

        // Physics restarts into sleepy practice either way. Only the race-day menu and the time
        // slot depend on skip.
        return Overlay.OverlayHelper.MakeFadeRestartOverlay(l, vl, src_overlay_name, Overlay.OverlayPolicy.GetRaceDayMenuOverlay(race_mode),
                                                            PhysType.RaceMode.VRM_SLEEPY_PRACTICE, slot, Overlay.OverlayHelper.RestartType.ToRaceday);
      }
      return null;
    };
  }

  private static Overlay.IOverlay make_qualify_stage2_overlay(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl, String visname) {
    return new Overlay.GenericOverlay(vl[visname], make_qualify_stage2_update_func(l, vl, visname));
  }

  /// <summary>
  /// One round uses the single-stage screen, and more rounds use the session screen.
  /// </summary>
  private static string get_toplevel_postqualify_name() {
    PhysType.QualifyStatus qs;
    PhysDLL.QMGetQualifyStatus(out qs);
    if (qs.round_cnt == 1)
      return "QualifyPostRace_Stage2";
    else
      return "QualifyPostRace_Stage2_Session";
  }

  private static void add_qualify_postraces(Library l, Overlay.IVisualLibrary vl) {
    // These are very similar, and must be kept separate only so the restart keyhandler
    // knows where to wrap-up
    l += new Overlay.GenericOverlay("QualifyPostRace", vl["empty"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
        // Leaves splitscreen on activation and goes straight to the screen chosen from the current
        // round count.
        if (k.msg == Overlay.Message.Activate) {
          Overlay.OverlayHelper.LeaveSplitscreenMode();
        }
        return l[get_toplevel_postqualify_name()];
      });
    l += make_qualify_stage2_overlay(l, vl, "QualifyPostRace_Stage2");
    l += make_qualify_stage2_overlay(l, vl, "QualifyPostRace_Stage2_Session");
  }

  /// <summary>
  /// Wraps an action as a coroutine that runs f on its first MoveNext and then ends.
  /// </summary>
  private static IEnumerator enumify(Action f) {
    f();
    yield break;
  }

  private static void add_splitscreen_postrace_sequence(Library l, Overlay.IVisualLibrary vl) {
    // Each non-Deactivate message builds a new transition to the finish event, starting from
    // "empty".
    l += new Overlay.GenericOverlay("Splitscreen_RacePostRace", vl["empty"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
      if (k.msg != Overlay.Message.Deactivate) {
        return make_fade_transition_to_finishevent(l, vl, "empty");
      }
      return null;
    });
  }

  /// <summary>
  /// Practice's two post-race screens are returned by their builders and added here. The qualify
  /// and race builders add their own.
  /// </summary>
  private static void add_postraces(Library l, Overlay.IVisualLibrary vl) {
    l += make_natural_practice_end_overlay(l, vl);
    l += make_practice_postrace_in_raceday(l, vl);

    add_qualify_postraces(l, vl);

    add_racemode_postraces(l, vl);

    add_splitscreen_postrace_sequence(l, vl);
  }

  private static PhysType.RaceMode get_race_mode() {
    return PhysDLL.GetRaceMode();
  }

  /// <summary>
  /// Depth-first, with each parent visited before its children. When f returns false for a node,
  /// that node's children are not visited.
  /// </summary>
  private static void traverse(UnityEngine.Transform t, Func<UnityEngine.Transform, bool> f) {
    if (!f(t))
      return;
    for (int i = 0; i < t.childCount; i++)
      traverse(t.GetChild(i), f);
  }

  /// <summary>
  /// In splitscreen, hides every part of the pitting-options UI that is not marked as present in
  /// splitscreen. Marked nodes are descended into only when their traverse_children flag is set.
  /// </summary>
  private static void configure_pitting_options_for_splitscreen(Overlay.IVisualLibrary vl, string name) {
    if (!Overlay.OverlayHelper.IsSplitscreen())
      return;

    CautionPittingOptionsController pit_opt = Overlay.OverlayHelper.GetComponentFromVisualPackage<CautionPittingOptionsController>(vl[name]);
    traverse(pit_opt.transform, delegate(UnityEngine.Transform t) {
      VSIsPresentInSplitScreen flags = t.GetComponent<VSIsPresentInSplitScreen>();
      if (flags == null) {
        // The node is switched off and its subtree is skipped. If the controller's own transform
        // has no marker, the whole controller is hidden.
        t.gameObject.SetActive(false);
        return false;
      }
      return flags.traverse_children;
    });
  }

  private static void maybe_advance_tod_on_yellow_flag() {
    TimeOfDayToggle tod = TimeOfDayToggle.GetGlobal();
    DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
    PhysType.RaceFlag flag = gm.GetRaceFlag();
    PhysType.StageStatus stage_status = gm.GetStageStatus();
    // Applies only when stages are enabled and the flag is stage-yellow. Example: ending stage 0
    // advances the time of day to stage 1.
    if(stage_status.cfg.IsEnabled() && flag == PhysType.RaceFlag.RF_YELLOW_STAGE) {
      int desired_stage = stage_status.cur_stage + 1;
      tod.AdvanceToStage(desired_stage);
    }
  }

  /// <summary>
  /// A single-step coroutine run by a fade. It advances the time of day, restarts physics into the
  /// race as a continuation, and reports the skip as complete.
  /// </summary>
  private static IEnumerator spectator_syf_action() {
    maybe_advance_tod_on_yellow_flag();
    PhysDLL.PhysicsRestartNewRaceMode(PhysType.RaceMode.RM_RACE, PhysType.PhysicsRestartType.PHYSRESTART_CONTINUE);
    safe_nc_op(delegate (INetGameConnection nc) {
        nc.NotifySYFComplete();
      });
    yield break;
  }

  /// <summary>
  /// Skips the yellow flag. In multiplayer it first waits for the server's countdown to reach zero,
  /// or for the connection to disappear. It then asks physics to start the skip, and polls once per
  /// frame until physics reports the skip finished.
  /// </summary>
  private static IEnumerator syf_action() {
    maybe_advance_tod_on_yellow_flag();

    if (Overlay.OverlayHelper.IsMultiplayer()) {
      while (true) {
        // Yields before each check, so even a countdown that is already zero costs one frame.
        yield return null;
        INetGameConnection nc = NetGameConnection();
        if (nc == null)
          break;
        uint ms_until_syf = nc.GetMillisecondsUntilSYF();
        if (ms_until_syf == 0)
          break;
      }
    }
    // Passing true starts the skip. The loop below passes false and waits for the call to return
    // false.
    PhysDLL.DeitySkipYellowFlag(true);
    do {
      yield return null;
    } while (PhysDLL.DeitySkipYellowFlag(false)); // Waits for physics to skip-end

    safe_nc_op(delegate (INetGameConnection nc) {
        nc.NotifySYFComplete();
      });
    DORNEMEXGameMaster.GetGlobal().NotifyCautionSkipped();
  }

  /// <summary>
  /// At least one viewport. Example: zero counted players gives 1.
  /// </summary>
  private static int get_max_viewports() {
    return DORNEMEXMath.iMax(1, CarList.GetGlobal().CountPlayers());
  }

  /// <summary>
  /// Counts children whose GetName equals name. The top-level sets compare this count with the
  /// viewport count.
  /// </summary>
  private static int count_matching_overlays(Overlay.IOverlay[] l, string name) {
    int n = 0;
    for (int i = 0; i < l.Length; i++) {
      if (l[i].GetName() == name) {
        n++;
      }
    }
    return n;
  }

  /// <summary>
  /// Builds the yellow-flag flow. Each viewport runs Entry, then optional PitOptions, then
  /// SkipPrompt, then SkipConfirmed. The main set fades to the summary once skipping is possible
  /// and every viewport has confirmed, and the summary leads to the countdown.
  /// </summary>
  private static void add_yf_overlays(Library l, Overlay.IVisualLibrary vl) {
    // In multiplayer the name is null, so the yellow-flag key handlers never open an escape menu.
    string yfmain_k_postname = Overlay.OverlayHelper.IsMultiplayer() ? null : Overlay.OverlayPolicy.GetYFEscMenuName();
    // A method group that is called again on each message. When it returns true, the per-viewport
    // screens move forward without input.
    Func<bool> must_skip_now = PhysDLL.DeityCanSkipYellowFlag;
    string[] visuals_to_clone = new string[] {
      "YellowFlag_SubEntry",
      "YellowFlag_SubPitOptions", "YellowFlag_SubSkipPrompt",
      "YellowFlag_SubSkipConfirmed", "YellowFlag_SubSummary"
    };
    int max_players = get_max_viewports();
    List<SplitscreenCloner.LibraryPair> sub_libs = SplitscreenCloner.MakeClonedLibrary(vl, visuals_to_clone, max_players);

    for (int i = 0; i < sub_libs.Count; i++) {
      // Declared inside the loop, so each viewport's closures capture their own player index and
      // library pair.
      int player_idx = Overlay.OverlayHelper.GetDefaultPlayerForViewport(i);
      configure_pitting_options_for_splitscreen(sub_libs[i].vl, "YellowFlag_SubPitOptions");
      SplitscreenCloner.LibraryPair cl = sub_libs[i];
      cl.ol += new Overlay.GenericOverlay(cl.vl["YellowFlag_SubEntry"], delegate(Overlay.OverlayMessage k) {
          k = Overlay.OverlayMessage.FilterForPlayer(k, player_idx);
          // Entering registers an unstated pit intent with physics for this player.
          if(k.msg == Overlay.Message.Activate) {
            PhysDLL.YF_PlayerCarRequestPit(player_idx, PhysType.YFPitIntent.UNSTATED);
          }
          if (must_skip_now()) {
            return cl.ol["YellowFlag_SubSkipPrompt"];
          } else if (k.msg == Overlay.Message.PrimarySelect) {
            Overlay.OverlayHelper.PlaySound(UISound.Action);
            return cl.ol["YellowFlag_SubPitOptions"];
          } else if (k.msg == Overlay.Message.Cancel) {
            Overlay.OverlayHelper.PlaySound(UISound.Back);
            // Declining the pit stop is reported as NOT_PITTING before the skip prompt.
            PhysDLL.YF_PlayerCarRequestPit(player_idx, PhysType.YFPitIntent.NOT_PITTING);
            return cl.ol["YellowFlag_SubSkipPrompt"];
          }
          return null;
        });
      {
        CautionPittingOptionsController pit_opt =Overlay.OverlayHelper.GetComponentFromVisualPackage<CautionPittingOptionsController>(cl.vl["YellowFlag_SubPitOptions"]);
        cl.ol += new Overlay.GenericOverlay(cl.vl["YellowFlag_SubPitOptions"], delegate(Overlay.OverlayMessage k) {
            k = Overlay.OverlayMessage.FilterForPlayer(k, player_idx);
            if(k.msg == Overlay.Message.Activate) {
              pit_opt.SetMode(CautionPittingOptionsController.Mode.All);
              pit_opt.SetPlayerIndex(player_idx);
            }
            if(k.msg == Overlay.Message.PrimarySelect) {
              Overlay.OverlayHelper.PlaySound(UISound.Action);
            }
            // Confirming, or a forced skip, locks in the pit choices and reports PITTING. Input is
            // forwarded to the controller only after these checks, so a confirm is not passed on.
            if (k.msg == Overlay.Message.PrimarySelect || must_skip_now()) {
              pit_opt.AffirmPitOptions();
              PhysDLL.YF_PlayerCarRequestPit(player_idx, PhysType.YFPitIntent.PITTING);
              return cl.ol["YellowFlag_SubSkipPrompt"];
            } else if (k.msg == Overlay.Message.Cancel) {
              Overlay.OverlayHelper.PlaySound(UISound.Back);
              return cl.ol["YellowFlag_SubEntry"];
            }
            if (pit_opt.isActiveAndEnabled)
              pit_opt.ButtonPress(k);
            return null;
          });
      }
      string bool_prompt_name = "YellowFlag_SubSkipPrompt";
      cl.ol += new Overlay.GenericOverlay(cl.vl[bool_prompt_name], delegate(Overlay.OverlayMessage k) {
        k = Overlay.OverlayMessage.FilterForPlayer(k, player_idx);
        if (k.msg == Overlay.Message.PrimarySelect) {
          Overlay.OverlayHelper.PlaySound(UISound.Action);
        }        
        // A forced skip confirms without input. Cancel goes back to the entry screen.
        if (k.msg == Overlay.Message.PrimarySelect || must_skip_now()) {
          return cl.ol["YellowFlag_SubSkipConfirmed"];
        }
        else if (k.msg == Overlay.Message.Cancel) {
          Overlay.OverlayHelper.PlaySound(UISound.Back);
          return cl.ol["YellowFlag_SubEntry"];
        }
        return null;
      });
      string confirmed_prompt_name = "YellowFlag_SubSkipConfirmed";
      cl.ol += new Overlay.GenericOverlay(cl.vl[confirmed_prompt_name], delegate(Overlay.OverlayMessage k) {
        k = Overlay.OverlayMessage.FilterForPlayer(k, player_idx);
          
        // Activation reports this player as ready to skip. Cancel withdraws readiness, unless the
        // skip is already being forced.
        if (k.msg == Overlay.Message.Activate) {
          PhysDLL.YF_PlayerCarRequestPit(player_idx, PhysType.YFPitIntent.READY_TO_SKIP);
        }
        if (k.msg == Overlay.Message.Cancel && !must_skip_now()) {
          PhysDLL.YF_PlayerCarRequestPit(player_idx, PhysType.YFPitIntent.NOT_READY_TO_SKIP);
          return cl.ol["YellowFlag_SubSkipPrompt"];
        }
        return null;
      });
      cl.ol += new Overlay.GenericOverlay(cl.vl["YellowFlag_SubSummary"], delegate(Overlay.OverlayMessage k) {
        // Only used to track buttons
        return null;
      });
    }

    List<Overlay.IOverlay> before_skip_things = new List<Overlay.IOverlay>();
    {
      CautionLeaderboardController leaderboard =  Overlay.OverlayHelper.GetComponentFromVisualPackage<CautionLeaderboardController>(vl["YellowFlag_BeforeSkip"]);
      // The shared caution leaderboard receives unfiltered input.
      before_skip_things.Add(new Overlay.GenericOverlay(vl["YellowFlag_BeforeSkip"], delegate(Overlay.OverlayMessage k) {
          if (leaderboard.isActiveAndEnabled)
            leaderboard.ButtonPress(k);
          return null;
        }));
    }
    for (int i = 0; i < sub_libs.Count; i++) {
      SplitscreenCloner.LibraryPair cl = sub_libs[i];
      before_skip_things.Add(cl.ol["YellowFlag_SubEntry"]);
    }

    Overlay.UpdateFunc default_keyhandler = make_ingame_key_handler_toplevel(l, vl, yfmain_k_postname, "YellowFlag_Main");
    Overlay.OverlaySet yfmain = null;
    Overlay.UpdateFunc yfmain_update_f = delegate(Overlay.OverlayMessage k) {
      // Example: with two viewports, both children must be named YellowFlag_SubSkipConfirmed while
      // a skip is possible. The network is then told the skip started, and syf_action runs under
      // the fade.
      if (k.msg != Overlay.Message.Deactivate && must_skip_now() && count_matching_overlays(yfmain.GetChildren(), "YellowFlag_SubSkipConfirmed") == sub_libs.Count) {
        safe_nc_op(delegate (INetGameConnection nc) {
            nc.NotifySYFStart();
          });
        return new Overlay.FadeTransitionOverlay(l["empty"], syf_action(), l["YellowFlag_Summary"], vl["fade"]);
      }
      return default_keyhandler(k);
    };

    Overlay.IOverlay[] sub_array = before_skip_things.ToArray();
    yfmain = new Overlay.OverlaySet("YellowFlag_Main", yfmain_update_f, clone_ioverlay_array(sub_array));
    l += yfmain;

    // Hands the set a fresh copy of its initial children on activation and returns the set, so
    // each caution starts every viewport back at the entry screen.
    l += new Overlay.GenericOverlay("YellowFlag_Entry", vl["empty"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
      if (k.msg == Overlay.Message.Activate) {
        yfmain.KlonkInitialOverlays(clone_ioverlay_array(sub_array));
      }
      return yfmain;
    });
    {
      // The summary set is the shared summary visual plus each viewport's summary child, which
      // exists only to track buttons.
      List<Overlay.IOverlay> out_list = new List<Overlay.IOverlay>();
      out_list.Add(new Overlay.GenericOverlay(vl["YellowFlag_SharedSummary"], null));
      for (int i = 0; i < sub_libs.Count; i++) {
        SplitscreenCloner.LibraryPair cl = sub_libs[i];
        out_list.Add(cl.ol["YellowFlag_SubSummary"]);
      }

      Overlay.UpdateFunc summary_keyhandler = make_ingame_key_handler_toplevel(l, vl, yfmain_k_postname, "YellowFlag_Summary");
      Overlay.UpdateFunc yfsummary_update_f = delegate(Overlay.OverlayMessage k) {
        if (DORNEMEXGameMaster.GetGlobal().GetApproxTimeToGreen() <= 4.0 /* See JungleConstants 321_go_time*/) {
          return l["321Go"];
        }
        return summary_keyhandler(k);
      };

      l += new Overlay.OverlaySet("YellowFlag_Summary", yfsummary_update_f, out_list.ToArray());
    }
  }

  /// <summary>
  /// The net game model from the global game state, which may be null.
  /// </summary>
  private static INetGameModel ng() {
    return GSProxy.gameState.GetNetGameModel();
  }

  /// <summary>
  /// Returns null when there is no model, or when the model has no connection.
  /// </summary>
  private static INetGameConnection NetGameConnection() {
    INetGameModel ng = OverlayFactory.ng();
    if (ng == null)
      return null;
    return ng.Connection();
  }

  /// <summary>
  /// Runs a only when a net game model exists. Otherwise it does nothing.
  /// </summary>
  private static void safe_ng_op(Action<INetGameModel> a) {
    INetGameModel r = ng();
    if (r == null)
      return;
    a(r);
  }

  /// <summary>
  /// Runs a only when a connection exists, so offline callers can use it without checking for one.
  /// </summary>
  private static void safe_nc_op(Action<INetGameConnection> a) {
    INetGameConnection nc = NetGameConnection();
    if (nc == null)
      return;
    a(nc);
  }
  
  public static bool IsMultiplayerConnectionActive() {
    return NetGameConnection() != null;
  }

  /// <summary>
  /// With no connection or lobby info the mode is race. Lobbies whose purpose is "practice" or
  /// "qualify" both map to RM_PRACTICE, and every other purpose maps to race.
  /// </summary>
  private static PhysType.RaceMode get_mp_race_mode() {
    if (NetGameConnection() == null)
      return PhysType.RaceMode.RM_RACE;
    INetLobby info = NetGameConnection().GetInfo();
    if (info == null)
      return PhysType.RaceMode.RM_RACE;
    switch (info.purpose) {
    case "practice":
    case "qualify": return PhysType.RaceMode.RM_PRACTICE;
    default: return PhysType.RaceMode.RM_RACE;
    }
  }

  private static IEnumerator spectator_mode_restart_new_race_mode_action() {
    while (true) {
      // With no connection the wait ends at once. The count is unsigned, so the loop exits only
      // when it reaches zero.
      uint ms = NetGameConnection() != null ? NetGameConnection().GetMillisecondsUntilRaceStart() : 0;
      if (ms <= 0)
        break;
      yield return null;
    }
    PhysType.RaceMode race_mode = get_mp_race_mode();
    TimeOfDayToggle.EventTimeSlot time_slot = TimeOfDayToggle.GetTimeSlotForStartOfRaceMode(race_mode);
    // The restart coroutine is stepped one frame at a time, and after it the race start is
    // reported and the spectator view waits half a second.
    IEnumerator enu = Overlay.OverlayHelper.RestartNewRaceModeAction(
      race_mode, Overlay.OverlayHelper.RestartType.NormalEvent, time_slot
    );
    while (enu.MoveNext()) {
      yield return null;
    }

    safe_nc_op(delegate (INetGameConnection nc) {
        nc.NotifyRaceStart();
      });
    float drop_time = 0.5f;
    while (drop_time > 0.0f) {
      drop_time -= Time.deltaTime;
      yield return null;
    }
    yield break;
  }

  /// <summary>
  /// Samples the countdown before restarting. After the restart, if time is left, the game stays
  /// paused until the server's countdown hits zero. Race start is then reported and live data
  /// starts.
  /// </summary>
  private static IEnumerator multiplayer_restart_new_race_mode_action() {
    uint ms = NetGameConnection() != null ? NetGameConnection().GetMillisecondsUntilRaceStart() : 0;
    PhysType.RaceMode race_mode = get_mp_race_mode();
    TimeOfDayToggle.EventTimeSlot time_slot = TimeOfDayToggle.GetTimeSlotForStartOfRaceMode(race_mode);
    IEnumerator enu = Overlay.OverlayHelper.RestartNewRaceModeAction(
      race_mode, Overlay.OverlayHelper.RestartType.NormalEvent, time_slot
    );
    while (enu.MoveNext()) {
      yield return null;
    }
    if (NetGameConnection() == null) {
      yield break;
    }
    uint millisecondsUntilRaceStart = NetGameConnection().GetMillisecondsUntilRaceStart();
    uint phys_restart_duration = ms - millisecondsUntilRaceStart;
    if (millisecondsUntilRaceStart > 0) {
      DORNEMEXPauseController.GetGlobal().Pause();

      // wait until time to start race
      while (true) {
        yield return null;
        INetGameConnection nc = NetGameConnection();
        if (nc == null) break;
        if (nc.GetMillisecondsUntilRaceStart() == 0) break;
      }

      DORNEMEXPauseController.GetGlobal().Unpause();
    }

    safe_nc_op(delegate (INetGameConnection nc) {
                 nc.NotifyRaceStart();
               });
    safe_nc_op(delegate (INetGameConnection nc) {
                 nc.StartFeedingLiveData();
               });

    yield break;
  }

  private static bool should_multiplayer_postrace_return_to_lobby() {
    INetGameConnection nc = NetGameConnection();
    if (nc == null)
      return true;
    if (nc.IsTimeToReturnToLobbyAfterRace()) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Builds the multiplayer flow: landing menu, race start, post-race, official and unofficial
  /// results, abandonment and spectating.
  /// </summary>
  private static void add_multiplayer_overlays(Library l, Overlay.IVisualLibrary vl) {
    IEnumerable<Overlay.IVisual> empty_vis = vl["empty"].GetVisuals();

    VSMultiplayerPostRace mpr = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSMultiplayerPostRace>(vl["RacePostRace_MultiplayerPostRace"]);
    VSMultiplayerResults mr = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSMultiplayerResults>(vl["RacePostRace_MultiplayerUnofficial"]);

    #region predicate overlays used elsewhere
    // Returns AbandonContest when the lobby wants players back or the connection is gone. It
    // returns StartMultiplayerRace once less than the fade time plus 2.5 seconds remain before the
    // start.
    Overlay.UpdateFunc maybe_start_race = delegate(Overlay.OverlayMessage k) {
        INetGameConnection nc = NetGameConnection();
        if (nc == null || nc.IsTimeToReturnToLobbyAfterRace()) {
          safe_nc_op(delegate(INetGameConnection q) {
              q.NotifyReturningToLobby();
            });
          return l["AbandonContest"];
        } else {
          int fade_delay = (int)(1000 * VSFade.FadeDuration());
          // Example: if FadeDuration returned 0.5, fade_delay is 500 ms and the start fires once
          // fewer than 3000 ms remain.
          int sufficient_warning_time = fade_delay + 2500;
          if (nc.GetMillisecondsUntilRaceStart() < sufficient_warning_time) {
            return l["StartMultiplayerRace"];
          }
          return null;
        }
      };

      // Activation reports loading as complete with the ghost-car line time, and starts the shared
      // landing cutscene if one exists.
      l += new Overlay.GenericOverlay("EnterMultiplayerRaceday", empty_vis, delegate(Overlay.OverlayMessage k) {
          if (k.msg == Overlay.Message.Activate) {
            float ghostcar_time = DORNEMEXProviderManager.GetGlobal().GetGhostDataProvider().GetGhostLineTime();
            safe_nc_op(delegate(INetGameConnection nc) {
                nc.NotifyLoadingIsComplete(ghostcar_time);
              });
            Overlay.CutSceneOverlay global_landing = Overlay.CutSceneOverlay.TryGlobalLanding();
            if (global_landing != null)
              global_landing.OV_Activate();
          }
          return l["MultiplayerLandingMenu"];
        });

      l += new Overlay.GenericOverlay(vl["MultiplayerLandingMenu"], delegate(Overlay.OverlayMessage k) {
          // Cancel, except on LAN kiosk clients, opens a lose-progress dialog. Its idle function
          // is maybe_start_race, so the race can still start while the dialog is open.
          if ((k.msg == Overlay.Message.Cancel) && ! PlatformProxy.platformFeatures.GetCommandLineParams().IsLANKioskClient()) {
            Overlay.OverlayHelper.PlaySound(UISound.Back);
            // Likely to get a loseprogress questions, actually
            return Overlay.OverlayHelper.MakeLoseprogressDialogWithIdle(vl, l["MultiplayerLandingMenu"],
                                                                        l["AbandonMultiplayerRace"],
                                                                        DORNEMEXCautionConfirmPresenter.Mode.AbandonMultiplayerRace,
                                                                        maybe_start_race,
                                                                        k.controller_idx);
          }
          if(k.msg == Overlay.Message.None) {
            // See if the NetGameConnection has the port
            return maybe_start_race(k);
          }
          return null;
        });

      l += new Overlay.GenericOverlay("StartMultiplayerRace", vl["MultiplayerLandingMenu"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
        if (k.msg == Overlay.Message.Activate) {
          bool as_spectator = DORNEMEXGameMaster.GetGlobal().IsSpectatorMode();
          
          // Spectators and racers restart through different coroutines, and the fade hands over to
          // the spectator view or to the race's event-start overlay.
          IEnumerator run_before_restart_enu = (as_spectator) ? spectator_mode_restart_new_race_mode_action() : multiplayer_restart_new_race_mode_action();
          string after_restart_overlay = as_spectator ? "MultiplayerSpectator" : Overlay.OverlayPolicy.GetEventStartOverlay(PhysType.RaceMode.RM_RACE, false, false);

          return new Overlay.FadeTransitionOverlay(l["StartMultiplayerRace"], run_before_restart_enu, l[after_restart_overlay], vl["fade"]);
        }

        // Leaving this screen stops the shared landing cutscene that EnterMultiplayerRaceday
        // started.
        if (k.msg == Overlay.Message.Deactivate) {
          Overlay.CutSceneOverlay global_landing = Overlay.CutSceneOverlay.TryGlobalLanding();
          if (global_landing != null)
            global_landing.OV_Deactivate();
        }

        return null;
      });

      l += new Overlay.GenericOverlay("AbandonMultiplayerRace", empty_vis, delegate (Overlay.OverlayMessage k) {
          if (k.msg == Overlay.Message.Activate) {
            OverlayFactory.DisconnectFromMultiplayerGameSession();
            return l["AbandonContest"];
          }
          return null;
        });

      // Activation reports that the local users finished. Once every car is finished the official
      // results begin; before that the unofficial results show when the presenter says so.
      l += new Overlay.GenericOverlay("MultiplayerPostRace", vl["RacePostRace_MultiplayerPostRace"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
        if (k.msg == Overlay.Message.Activate) {
          safe_nc_op(delegate (INetGameConnection nc) {
              nc.NotifyLocalUsersFinishedRace();
            });
        }
        
        if (DORNEMEXProviderManager.GetGlobal().GetRecordProvider().AreAllCarsFinished())
          return l["MultiplayerBeginOfficialResults"];

        if (mpr.ShouldGoToUnoffficialResults()) {
          return l["RacePostRace_MultiplayerUnofficial"];
        }

        return null;
      });

      l += new Overlay.GenericOverlay(vl["RacePostRace_MultiplayerUnofficial"], delegate(Overlay.OverlayMessage k) {
        VSMultiplayerResults mr1 = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSMultiplayerResults>(vl["RacePostRace_MultiplayerUnofficial"]);
        if (mr1.isActiveAndEnabled)
          mr1.ButtonPress(k);

        if (k.msg != Overlay.Message.Deactivate) {
          // Moving to the official results needs every car finished and the presenter's
          // permission. A return to the lobby wins over staying.
          if (DORNEMEXProviderManager.GetGlobal().GetRecordProvider().AreAllCarsFinished() && mr.MayLeaveUnofficialResults()) {
            return l["MultiplayerBeginOfficialResults"];
          }

          if (should_multiplayer_postrace_return_to_lobby()) {
            safe_nc_op(delegate (INetGameConnection nc) {
                nc.NotifyReturningToLobby();
              });
            return l["LeaveContest"];
          }
        }

        return null;
      });

      // Activation reports the contest over. Non-race lobbies go straight to the multiplayer
      // official results, and races go through the full single-player RacePostRace chain.
      l += new Overlay.GenericOverlay("MultiplayerBeginOfficialResults", empty_vis, delegate(Overlay.OverlayMessage k) {
        if (k.msg == Overlay.Message.Activate) {
          DORNEMEXGameMaster.GetGlobal().NotifyContestOver(false);
        }
        if (get_mp_race_mode() != PhysType.RaceMode.RM_RACE)
          return l["RacePostRace_MultiplayerOfficial"];
        return l["RacePostRace"];
      });

      l += new Overlay.GenericOverlay(vl["RacePostRace_MultiplayerOfficial"], delegate (Overlay.OverlayMessage k) {
        VSMultiplayerResults mr1 = Overlay.OverlayHelper.GetComponentFromVisualPackage<VSMultiplayerResults>(vl["RacePostRace_MultiplayerOfficial"]);
        if (mr1.isActiveAndEnabled)
          mr1.ButtonPress(k);

        // The official results stay until the connection is gone or the lobby calls players back.
        if (should_multiplayer_postrace_return_to_lobby()) {
          safe_nc_op(delegate (INetGameConnection nc) {
              nc.NotifyReturningToLobby();
            });
          return l["LeaveContest"];
        }

        return null;
      });

      Overlay.IVisualPackage spec_vis = vl["MultiplayerSpectator"];
      // A command-line option can hide the spectator UI by giving it the empty visuals. The
      // behaviour stays the same.
      if (PlatformProxy.platformFeatures.GetCommandLineParams().ShouldHideSpectatorUI()) {
        spec_vis = vl["empty"];
      }
      l += new Overlay.GenericOverlay("MultiplayerSpectator", spec_vis.GetVisuals(), delegate(Overlay.OverlayMessage k) {
        INetGameConnection nc = NetGameConnection();
        // The spectator leaves when the connection is gone, when the lobby calls players back, or
        // when every other participant has disconnected.
        if (nc == null || nc.IsTimeToReturnToLobbyAfterRace () || PhysDLL.MultiIsEveryoneElseDisconnected ()) {
          if (nc != null) {
            nc.NotifyReturningToLobby();
          }
          return l["LeaveContest"];
        }

        if (k.msg != Overlay.Message.Deactivate && k.msg != Overlay.Message.Activate) {
          int fade_delay = (int)(1000 * VSFade.FadeDuration());
          // When a yellow-flag skip is less than one fade away, the spectator fades through
          // spectator_syf_action back into this same view.
          if (nc.GetMillisecondsUntilSYF() < fade_delay) {
            IEnumerator run_before_restart_enu = spectator_syf_action();
            string after_restart_overlay = "MultiplayerSpectator";
            return new Overlay.FadeTransitionOverlay(l["empty"], run_before_restart_enu, l[after_restart_overlay], vl["fade"]);
          }
        }

        DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();
        // PrimarySelect and Cancel move the focus car forward and back. SecondarySelect and
        // TertiarySelect step the camera type forward and back.
        if (k.msg == Overlay.Message.PrimarySelect || k.msg == Overlay.Message.Cancel) {
          gm.AdvanceFocusCar(0, k.msg == Overlay.Message.Cancel ? -1 : 1);
        }
        if (k.msg == Overlay.Message.SecondarySelect || k.msg == Overlay.Message.TertiarySelect) {
          gm.AdvanceCameraType(0, k.msg == Overlay.Message.TertiarySelect ? -1 : 1);
        }

        if (k.msg == Overlay.Message.Start) {
          return l["AbandonMultiplayerRace"];
        }
        return null;
      });
    #endregion
  }

  /// <summary>
  /// Builds a new fadeout on each call, starting from the "empty" overlay.
  /// </summary>
  private static Overlay.IOverlay make_leave_contest_fadeout(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl) {
    return Overlay.OverlayHelper.MakeLeaveContestFadeout(vl, l["empty"]);
  }

  /// <summary>
  /// A generator stepped once per message by begin_func. A yielded null means keep waiting, and a
  /// yielded overlay is the destination. The first step only waits one frame.
  /// </summary>
  private static IEnumerator<Overlay.IOverlay> run_begin_seq(Overlay.IOverlayLibrary l, PhysType.RaceMode start_mode) {
    TimeOfDayToggle tod = TimeOfDayToggle.GetGlobal();

    // Wait for track profiles to push full-configurations.
    yield return null;
    // We don't know that the race has started being restarted elsewhere, so just assume it is the case
    TimeOfDayToggle.EventTimeSlot time_slot = TimeOfDayToggle.GetTimeSlotForStartOfRaceMode(start_mode);
    tod.Initialize(time_slot);

    DORNEMEXDebug.Assert(MonoLazySingleton<DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer>.IsInstantiated);

    // Practice starts skip the physics restart. Challenge and per-event profiling restart straight
    // into the race, and other starts restart into sleepy practice while reporting practice.
    if (start_mode != PhysType.RaceMode.RM_PRACTICE) { // We're only going to race
      if (Overlay.OverlayHelper.ShouldUseChallengeFlow() || Policy.ProfileEachEvent()) {
        PhysDLL.PhysicsRestartNewRaceMode(PhysType.RaceMode.RM_RACE, PhysType.PhysicsRestartType.PHYSRESTART_CONTINUE);
        DORNEMEXGameMaster.GetGlobal().NotifyNewRaceMode(PhysType.RaceMode.RM_RACE);
        PhysDLL.PhysicsSetRaceday(false);
        // Issued by TryRacedayGoal
        DORNEMEXGameMaster.GetGlobal().UnforceAllCameras(DORNEMEXGameMaster.UnforceType.ReturnToPlayerCamera);
      } else {
        PhysDLL.PhysicsRestartNewRaceMode(PhysType.RaceMode.VRM_SLEEPY_PRACTICE, PhysType.PhysicsRestartType.PHYSRESTART_CONTINUE);
        DORNEMEXGameMaster.GetGlobal().NotifyNewRaceMode(PhysType.RaceMode.RM_PRACTICE);
      }
    }

    // Holds the black screen for about half a second of frame time before removing it.
    float blacken_screen_duration = 0.5f;
    while (blacken_screen_duration > 0.0f) {
      blacken_screen_duration -= Time.deltaTime;
      yield return null;
    }
    MonoLazySingleton<DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer>.Instance.KillBlackScreen();

    // The destination is chosen in this order: multiplayer, then challenge or profiling, then
    // track project, then the landing cutscene.
    if (Overlay.OverlayHelper.IsMultiplayer()) {
      yield return l["EnterMultiplayerRaceday"];
      yield break;
    }

    if (Overlay.OverlayHelper.ShouldUseChallengeFlow() || Policy.ProfileEachEvent()) {
      if (DORNEMEXAudio.musicPlayer != null)
        DORNEMEXAudio.musicPlayer.Stop(2.0f, null);
      yield return l[Overlay.OverlayPolicy.GetEventStartOverlay(PhysType.RaceMode.RM_RACE, false, false)];
      yield break;
    }

    if (Overlay.OverlayHelper.IsTrackProject()) {
      if (DORNEMEXAudio.musicPlayer != null)
        DORNEMEXAudio.musicPlayer.Stop(2.0f, null);
      yield return l[Overlay.OverlayPolicy.GetRaceDayMenuOverlay(start_mode)];
      yield break;
    }

    yield return l[Overlay.OverlayHelper.GetCutSceneOverlay(Overlay.CutSceneOverlay.CutSceneType.LANDING)];
  }

  /// <summary>
  /// The generator is created once here, so the begin overlay runs its sequence a single time.
  /// Deactivate does not step it, and after it ends the function returns null.
  /// </summary>
  private static Overlay.UpdateFunc begin_func(Overlay.IOverlayLibrary l, PhysType.RaceMode start_mode) {
    IEnumerator<Overlay.IOverlay> seq = run_begin_seq(l, start_mode);
    return delegate(Overlay.OverlayMessage k) {
      if (k.msg == Overlay.Message.Deactivate) {
        return null;
      }
      if (seq.MoveNext()) {
        return seq.Current;
      }
      return null;
    };
  }

  private static void add_end_glue(Library l, Overlay.IVisualLibrary vl) {
     Overlay.IVisualPackage empty_vis = vl["empty"];

     // LeaveContest builds a fadeout on every message it gets, while AbandonContest does so only
     // on activation.
     l += new Overlay.GenericOverlay("LeaveContest", empty_vis.GetVisuals(), delegate (Overlay.OverlayMessage k) {
         return make_leave_contest_fadeout(l, vl);
       });

     l += new Overlay.GenericOverlay("AbandonContest", empty_vis.GetVisuals(), delegate(Overlay.OverlayMessage k) {
       if (k.msg == Overlay.Message.Activate) {
         return make_leave_contest_fadeout(l, vl);
       }
       return null;
     });
  }

  /// <summary>
  /// Outside splitscreen each viewport's mirror object is switched on. In splitscreen
  /// get_rear_view_mirror returns null, so nothing changes.
  /// </summary>
  private static void activate_rear_view_mirror(Overlay.IVisualLibrary vl, int viewport_idx) {
    bool always_enable = ! Overlay.OverlayHelper.IsSplitscreen();
    RearViewMirror rvm = get_rear_view_mirror(vl, viewport_idx);
    if (rvm != null) {
      rvm.gameObject.SetActive(always_enable);
    }
  }

  private static IEnumerator transition_from_race_intro_to_race_action(Overlay.IVisualPackage vis) {
    // Real time is used, so the delay counts time spent restarting physics, even while the game is
    // paused.
    float start_t = Time.realtimeSinceStartup;

    TimeOfDayToggle.EventTimeSlot start_time_slot = TimeOfDayToggle.GetFirstRaceTimeSlot();
    // Yields the restart enumerator itself, so the coroutine runner is expected to step through
    // it.
    yield return Overlay.OverlayHelper.RestartNewRaceModeAction(PhysType.RaceMode.RM_RACE, Overlay.OverlayHelper.RestartType.NormalEvent, start_time_slot);

    VSCutSceneParams p = Overlay.OverlayHelper.GetComponentFromVisuals<VSCutSceneParams>(vis.GetVisuals().GetEnumerator());
    if (p == null) // impossible, but okay
      yield break;
    // Example: with a 2-second fade delay and a restart that took 0.5 seconds, this waits about
    // 1.5 seconds more.
    while ((Time.realtimeSinceStartup - start_t) < p.raceIntroToRaceFadeDelay) {
      yield return null;
    }
  }

  private static void add_cutscenes(Library l, Overlay.IVisualLibrary vl) {
    {
      IEnumerable<Overlay.IVisual> out_vis = vl["LandingMenu"].GetVisuals();
      Overlay.CutSceneOverlay landing_cs = new Overlay.CutSceneOverlay(Overlay.CutSceneOverlay.CutSceneType.LANDING, vl, out_vis);
      string overlay_name = Overlay.OverlayHelper.GetCutSceneOverlay(Overlay.CutSceneOverlay.CutSceneType.LANDING);

      // The landing wrapper updates the cutscene on every message. When controller input is
      // active, it returns a new 0.5-second delay overlay that leads to final-landing.
      l += new Overlay.GenericOverlay(overlay_name, vl["empty"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
          if(k.msg == Overlay.Message.Activate) {
            landing_cs.OV_Activate();
          }
          landing_cs.OV_Update();

          // Enable an extra magic delay if input is active on activation
          if (DORNEMEX_ControllerInput.IsInputActive()) {
            return new Overlay.GenericOverlay("extra-delay-on-way-to-landing-overlay",
                                              vl["empty"].GetVisuals(),
                                              timer_update_func(
                                                                delegate(Overlay.OverlayMessage other_k) {
                                                                  return l["final-landing"];
                                                                },
                                                                0.5f ));
          }
          return null;
        });
      // Set to 1.25 seconds on activation, and music starts when it runs out.
      float before_music_delay = 0;
      l += new Overlay.GenericOverlay("final-landing", out_vis, delegate(Overlay.OverlayMessage k) {
          if(k.msg == Overlay.Message.Activate) {
            before_music_delay = 1.25f;
          } else if(before_music_delay > 0) {
            before_music_delay -= Time.deltaTime;
            if(before_music_delay <= 0 && DORNEMEXAudio.musicPlayer != null) {
              DORNEMEXAudio.musicPlayer.Play(2);
            }
          }
          if(k.msg == Overlay.Message.Cancel) {
            Overlay.OverlayHelper.PlaySound(UISound.Back);
            return Overlay.OverlayHelper.MakeLeaveContestFadeout(vl, l["final-landing"]);
          }
          // Confirming fades to the race-day menu for the configured start mode, and Cancel fades
          // out of the contest.
          if(k.msg == Overlay.Message.PrimarySelect) {
            Overlay.OverlayHelper.PlaySound(UISound.Action);
            return new Overlay.FadeTransitionOverlay(l["final-landing"],
                                                     null,
                                                     l[Overlay.OverlayPolicy.GetRaceDayMenuOverlay(Overlay.OverlayPolicy.GetRaceDayStartMode())],
                                                     vl["fade"]);
          }
          landing_cs.OV_Update();
          if(k.msg == Overlay.Message.Deactivate) {
            landing_cs.OV_Deactivate();
          }
          return null;
        });
    }
    
    {
      IEnumerable<Overlay.IVisual> out_vis = vl["RaceIntroCutScene"].GetVisuals();
      Overlay.CutSceneOverlay raceintro_cs = new Overlay.CutSceneOverlay(Overlay.CutSceneOverlay.CutSceneType.RACE_INTRO, vl, out_vis);
      string overlay_name = Overlay.OverlayHelper.GetCutSceneOverlay(Overlay.CutSceneOverlay.CutSceneType.RACE_INTRO);
      // Stops a second fade from being returned once the first has been issued. It is reset on
      // each activation.
      bool is_stopping = false;
      l += new Overlay.GenericOverlay(overlay_name, out_vis, delegate(Overlay.OverlayMessage k) {
        if(k.msg == Overlay.Message.Activate) {
          raceintro_cs.OV_Activate();
          is_stopping = false;
        }
        raceintro_cs.OV_Update();
        if(k.msg == Overlay.Message.Deactivate) {
          raceintro_cs.OV_Deactivate();
        }

        // When auto-advance is disabled, this whole block is skipped, manual presses included, and
        // the intro does not end here.
        if (!is_stopping && !CutSceneSupport.disableAutoAdvancePastRaceIntro) {
          bool is_manual = (k.msg == Overlay.Message.PrimarySelect);
          if(is_manual) {
            Overlay.OverlayHelper.PlaySound(UISound.Action);
          }
          if(RaceIntroCutScene.Instance.IntroIsReadyToEnd() || is_manual) {
            is_stopping = true;
            return new Overlay.FadeTransitionOverlay(l[overlay_name],
                                                     transition_from_race_intro_to_race_action(vl["RaceIntroCutScene"]),
                                                     l["321Go"],
                                                     vl["fade"]);
          }
        }
        return null;
      });
    }
  }
  
  #region Public API
  /// <summary>
  /// Returns a Library with nothing registered, not even "empty".
  /// </summary>
  public static Overlay.IOverlayLibrary CreateEmptyLibrary() {
    return new Library();
  }

  /// <summary>
  /// The build order matters where builders look names up while building. The top-level statics
  /// come before the per-mode top-level sets, and each viewport's panels come before its in-game
  /// sets.
  /// </summary>
  public static Overlay.IOverlayLibrary CreateOverlayLibrary(Overlay.IVisualLibrary vl) {
    Library l = new Library();

    // l["empty"] created once here, and used for everything else
    l += new Overlay.GenericOverlay(vl["empty"], null);
    add_end_glue(l, vl);
    add_escmenus(l, vl);
    add_postraces(l, vl);

    add_ingame_overlays(l, vl);
    {
      List<SplitscreenCloner.LibraryPair> sub_libs = OverlayFactory.make_ingame_overlay_per_player_subs(vl);

      for_all_race_modes(delegate(PhysType.RaceMode rm) {
                           OverlayFactory.make_ingame_overlay_toplevel(l, vl, sub_libs, rm);
                         });

      // Once the sets exist, each viewport's pitting options are trimmed for splitscreen and its
      // mirror is switched on or left alone.
      for (int i = 0; i < sub_libs.Count; i++) {
        OverlayFactory.configure_pitting_options_for_splitscreen(sub_libs[i].vl, "PittingOptions");
        OverlayFactory.activate_rear_view_mirror(sub_libs[i].vl, i);
      }
    }

    add_raceday_menus(l, vl);

    add_yf_overlays(l, vl);
    add_multiplayer_overlays(l, vl);

    add_cutscenes(l, vl);

    return l;
  }

  /// <summary>
  /// Forces the fade to black before the begin overlay, which uses the fade visuals, so the screen
  /// is black while run_begin_seq sets up.
  /// </summary>
  public static Overlay.IOverlay MakeBeginOverlay(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl, PhysType.RaceMode start_mode) {
    Overlay.IVisualPackage w = vl["fade"];
    Overlay.OverlayHelper.GetComponentFromVisualPackage<VSFade>(w).ForceBlack();
    return new Overlay.GenericOverlay("begin", w.GetVisuals(), begin_func(l, start_mode));
  }

  /// <summary>
  /// The two overlays refer to each other through captured locals and are not added to any library.
  /// The caller keeps the returned idle one.
  /// </summary>
  public static Overlay.IOverlay GetMPEscMenuOverlay(Overlay.IOverlayLibrary l, Overlay.IVisualLibrary vl) {
    // The 'empty' overlay artificially needs to set a UpdateFunc, because the OverlayCore returns not-null
    // for an invalid UpdateFunc to indicate a handoff,
    // and returning null means something different
    Overlay.IOverlay empty = null;
    Overlay.IOverlay escmenu = null;
    empty = new Overlay.GenericOverlay(mp_inactive_escmenu_name, vl["empty"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
      if (k.msg != Overlay.Message.Deactivate && should_bring_up_pause_menu(k)) {
        Overlay.OverlayHelper.PlaySound(UISound.Pause);
        return escmenu;
      }
      return null;
    });

    // While the platform still asks for a pause, for example with a controller disconnected, the
    // menu cannot be closed. Cancel disconnects from the session and abandons the contest.
    escmenu = new Overlay.GenericOverlay("mp-escmenu", vl["MultiplayerPauseMenu"].GetVisuals(), delegate(Overlay.OverlayMessage k) {
      // We "stop controlling" when the game is no longer paused
      if (!is_platform_requesting_escmenu()) {
        // Start can always close the escmenu
        if (k.msg == Overlay.Message.PrimarySelect || k.msg == Overlay.Message.Start) {
          Overlay.OverlayHelper.PlaySound(UISound.Unpause);
          return empty;
        }
      }
      if (k.msg == Overlay.Message.Cancel) {
        Overlay.OverlayHelper.PlaySound(UISound.Back);        
        DisconnectFromMultiplayerGameSession();
        return l["AbandonContest"];
      }
      return null;
    });

    return empty;
  }

  /// <summary>
  /// True for every overlay except the idle half of the pair.
  /// </summary>
  public static bool ShouldMPEscMenuConsumeKeys(Overlay.IOverlay o) {
    return o.GetName() != mp_inactive_escmenu_name;
  }

  /// <summary>
  /// Asks the net game model to disconnect for the user's request. It does nothing without a model.
  /// </summary>
  public static void DisconnectFromMultiplayerGameSession() {
    safe_ng_op(delegate (INetGameModel r) {
                 r.Disconnect(DisconnectReason.UserRequest);
               });
  }
  #endregion

  /// <summary>
  /// A flat list of overlays searched by name. The indexer asserts that the name exists, and +
  /// asserts that it is not already there.
  /// </summary>
  public class Library : Overlay.IOverlayLibrary {
    private List<Overlay.IOverlay> m_list;

    #region IOverlayLibrary
    public Overlay.IOverlay this[string name] {
      get {
        // A linear search by GetName, where the first match wins.
        Overlay.IOverlay r = m_list.Find(delegate(Overlay.IOverlay v) { return v.GetName() == name; });
        DORNEMEXDebug.Assert(r != null);
        return r;
      }
    }
    #endregion

    #region public methods
    public Library() {
      int EXPECTED_CONTROLLER_COUNT = 32;
      // 32 is only the initial capacity, and the list grows past it.
      m_list = new List<Overlay.IOverlay>(EXPECTED_CONTROLLER_COUNT);
    }
    #endregion

    /// <summary>
    /// Changes l in place and returns it, so l += o keeps the same instance that the closures
    /// already captured.
    /// </summary>
    public static Library operator +(Library l, Overlay.IOverlay o) {
      DORNEMEXDebug.Assert(l != null);
      DORNEMEXDebug.Assert(o != null);
      DORNEMEXDebug.Assert(l.m_list.Find(delegate(Overlay.IOverlay v) { return v.GetName() == o.GetName(); }) == null);
      l.m_list.Add(o);
      return l;
    }
  }
}
