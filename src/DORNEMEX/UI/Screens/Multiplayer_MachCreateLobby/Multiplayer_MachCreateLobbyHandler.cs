/*
 * Runs the create-lobby screen as a set of coroutines. On entry it builds default session
 * parameters, takes the league from the league manager or the tournament config, initialises the
 * screen rows and applies the rules that link options together. Each frame, mach_update handles
 * one input. Value changes rerun run_tests_and_adjustments, which compares each screen value
 * against m_saved_params and reacts only to differences by enabling, hiding or clamping dependent
 * rows. On accept, grab_settings copies every row into m_saved_params, which becomes the returned
 * lobbyParams, and create_lobby then sets the league, creates and joins the lobby and configures
 * the session, noting whether an error requires dropping out.
 */
using System.Collections;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using System;
using DORNEMEX.Types;
using DORNEMEX.NG;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Multiplayer_MachCreateLobby
{
  /// <summary>
  /// Value handed back when the screen exits. accept and a filled lobbyParams are only set on the
  /// accept path; cancel and exit return default parameters with accept false.
  /// </summary>
  public class Multiplayer_MachCreateLobbyReturn : HandlerReturn
  {
    public Multiplayer_MachCreateLobbyReturn( HandlerAction action_to_exit ) : base( action_to_exit ) {
    }


    public bool accept;
    public NGMSessionCreateParams lobbyParams = new NGMSessionCreateParams();
    /// <summary>
    /// Copied from the handler after create_lobby finishes. It is true when a reported network
    /// error says the user should be returned to the main menu.
    /// </summary>
    public bool needs_to_drop_out;
  }


  public class Multiplayer_MachCreateLobbyHandler : AMachScreenHandler<Multiplayer_MachCreateLobbyReturn>
  {
    /// <summary>
    /// tournament_settings may be null, in which case set_competition_options keeps the competition
    /// option off. force_start_in_tournament makes entry take the league from the tournament config
    /// instead of the league manager, and marks the session as a tournament.
    /// </summary>
    public Multiplayer_MachCreateLobbyHandler( bool force_start_in_tournament,
                                               WebAPI.Responses.TRNEventConfig tournament_settings,
                                               HandlerAction action_to_enter ) : 
                                                  base( typeof(Multiplayer_MachCreateLobby).ToString(), action_to_enter ) {
      m_tournament_settings = tournament_settings;
      m_force_start_in_tournament = force_start_in_tournament;
    }
    
    

    protected override bool m_uses_screen_history_system { get { return false; } }


    protected override IEnumerator mach_transition_on() {
      NGMSessionCreateParams start_params = get_default_settings();

      if ( !m_force_start_in_tournament ) {
        start_params.league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
      } else {
        start_params.league = m_tournament_settings.GetLeague();
        start_params.is_tournament_session = true;
      }

      // InitializeButtons must run before any GetValue query, because every later read and
      // adjustment works on the rows it builds from start_params.
      m_screen.DoImmediateAction( "InitializeButtons", start_params );
      yield return run_tests_and_adjustments();
      
      // The literal must equal VOICE_OPTION_ID, since the screen finds rows by exact label.
      if ( !GSProxy.gameState.GetNetGameModel().DoesPlatformSupportChat() ) {
        m_screen.DoImmediateAction( "SetOptionAsHidden", "Voice (Max. 8 Players)" );
      }

      // The literal must equal PRIVACY_ID. If the invite manager is disabled, the privacy row is
      // hidden so it cannot be changed from its current value.
      if ( !PlatformProxy.platformUserFeatures.GetInviteManager().IsEnabled() ) {
        m_screen.DoImmediateAction( "SetOptionAsHidden", "Privacy Setting" );
      }

      m_saved_params = start_params;
      // Because MAX never matches a real screen league, the test_and_adjust_league call below
      // always sees a change. It then syncs the league manager and track categories, and sets the
      // max-player cap for the league shown.
      m_saved_params.league = LeagueType.MAX;                                         //ensures we always reflect the user's choice...

      yield return test_and_adjust_league();
      
      yield return base.mach_transition_on();
      // The pop-out bar is shown only after the base transition completes; mach_update hides it
      // again on accept.
      yield return m_screen.DoAction( "ShowPopOutBar", true );
    }


    /// <summary>
    /// Reads the kiosk observer flag from the command line. create_lobby stores the result as
    /// isKioskMode on the lobby parameters.
    /// </summary>
    private static bool is_lan_kiosk_lobby_creator() {
      return PlatformProxy.platformFeatures.GetCommandLineParams().IsLANKioskLobbyObserver();
    }


    /// <summary>
    /// Callback given to the error reporter. Each call overwrites m_needs_to_drop_out instead of
    /// accumulating, so the flag reflects the error passed in that call.
    /// </summary>
    private void catch_bounce_error( INetError e ) {
      m_needs_to_drop_out = false;
      if ( e.UserShouldGetBouncedToMainMenu() ) {
        m_needs_to_drop_out = true;
      }
    }
    
    
    private IEnumerator handle_multiplayer_errors( INetGameModel ngm ) {
      yield return MultiplayerErrorHelper.ReportErrors( ngm, catch_bounce_error );
    }


    /// <summary>
    /// Ends quietly when there is no network model. For tournament sessions the disclaimer is shown
    /// first. The league manager is switched to the chosen league before the lobby is created, so
    /// creation runs under that league.
    /// </summary>
    private IEnumerator create_and_join_lobby( NGMSessionCreateParams p ) {
      INetGameModel nlm = GSProxy.gameState.GetNetGameModel();
      if ( nlm == null ) {
        yield break;
      }

      if ( p.is_tournament_session ) {
        yield return DORNEMEX.Utility.MultiplayerUtil.ShowTournamentDisclaimer( p.league );
      }

      yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague( p.league );
      yield return nlm.CreateAndJoinLobby( p );
    }


    /// <summary>
    /// Switches the screen into its creating state first, so the user sees progress while the
    /// coroutines below run. A null network model at either check ends the coroutine and leaves the
    /// drop-out flag unchanged.
    /// </summary>
    private IEnumerator create_lobby( Multiplayer_MachCreateLobbyReturn ret ) {
      m_screen.DoImmediateAction("SwitchToCreateLobbyState");
      
      INetGameModel ngm = GSProxy.gameState.GetNetGameModel();
      if ( ngm == null ) {
        yield break;
      }

      ret.lobbyParams.isKioskMode = is_lan_kiosk_lobby_creator();
      yield return create_and_join_lobby( ret.lobbyParams );

      // The model is fetched again after the join coroutine rather than reusing the earlier
      // reference.
      ngm = GSProxy.gameState.GetNetGameModel();
      if ( ngm == null ) {
        yield break;
      }

      // With a connection, the chosen race configuration is applied to the new session. Without
      // one, any recorded errors are reported, which may set m_needs_to_drop_out. If neither
      // holds, nothing further happens.
      if ( ngm.Connection() != null ) {
        ngm.Connection().ConfigureSession( ret.lobbyParams.initial_cfg );
      } else if ( ngm != null && ngm.HasError() ) {
        yield return handle_multiplayer_errors( ngm );
      }
    }


    /// <summary>
    /// Handles at most one input per frame, in this priority: accept, cancel, reset, up, down,
    /// right, left. Up and down only move the selection, so they skip the rules. Left and right
    /// change the selected row's value, so the rules rerun after them.
    /// </summary>
    protected override IEnumerator mach_update() {
      bool should_exit = false;
      while ( !should_exit ) {
        if ( m_input_state.ACCEPT_BTN ) {
          yield return m_screen.DoAction( "OnInteract" );
          yield return m_screen.DoAction( "ShowPopOutBar", false );

          var ret = new Multiplayer_MachCreateLobbyReturn( HandlerAction.HA_ACCEPT );

          ret.accept = true;
          // grab_settings must run before the assignment below, because it fills m_saved_params
          // from the screen. lobbyParams then refers to that same filled object.
          grab_settings();
          ret.lobbyParams = m_saved_params;
          ret.needs_to_drop_out = false;

          yield return create_lobby( ret );
          // Read after create_lobby, because catch_bounce_error can only set the field while the
          // creation coroutines run.
          ret.needs_to_drop_out = m_needs_to_drop_out;

          SetReturnValue( ret );
          should_exit = true;
        } else if ( m_input_state.CANCEL_BTN ) {
          // Cancel returns HA_BACK_ALT with default parameters and accept left false; no lobby is
          // created.
          SetReturnValue( new Multiplayer_MachCreateLobbyReturn( HandlerAction.HA_BACK_ALT ) );
          should_exit = true;
        } else if ( m_input_state.ALT2_BTN ) {
          play_sound( HandlerAction.HA_OPTION );
          // Resets every row to its default, then reruns the rules so dependent rows match the
          // reset values.
          yield return set_defaults();
          yield return run_tests_and_adjustments();
        } else if ( m_input_state.UP ) {
          m_screen.DoImmediateAction( "SelectUp" );
        } else if ( m_input_state.DOWN ) {
          m_screen.DoImmediateAction( "SelectDown" );
        } else if ( m_input_state.RIGHT ) {
          yield return m_screen.DoAction( "SelectRight" );
          yield return run_tests_and_adjustments();
        } else if ( m_input_state.LEFT ) {
          yield return m_screen.DoAction( "SelectLeft" );
          yield return run_tests_and_adjustments();
        } 

        yield return null;
      }
    }


    /// <summary>
    /// Exit value with default parameters and accept false.
    /// </summary>
    public override Multiplayer_MachCreateLobbyReturn GetExitValue() {
      return new Multiplayer_MachCreateLobbyReturn( HandlerAction.HA_EXIT );
    }
    

    /// <summary>
    /// Order matters. Competition runs first because it can hide track rows and set race length.
    /// The league check runs before the event-set check because a league change clears eventSetId.
    /// The league check and the voice check both call AdjustMaxPlayerCount, so the last of them to
    /// react in a pass sets the cap.
    /// </summary>
    private IEnumerator run_tests_and_adjustments() {
      yield return set_competition_options();
      yield return test_and_adjust_league();
      test_and_adjust_event_set_options();
      test_and_adjust_length_options();
      test_adjust_physic_options();
      test_and_adjust_voice_options();
    }


    /// <summary>
    /// Acts only when the league on screen differs from the saved one. If the league manager is on
    /// another league, it switches, refreshes the track categories and re-evaluates them. Example:
    /// on entry the saved league is MAX, so a screen value of CUP counts as a change and the cap
    /// becomes GetMaxRacingCars(CUP).
    /// </summary>
    private IEnumerator test_and_adjust_league() {
      LeagueType choosen_league = m_screen.GetValue<string, LeagueType>( "GetLeagueById", Multiplayer_MachCreateLobbyConstants.LEAGUE_ID );
      if ( choosen_league != m_saved_params.league ) {
        m_saved_params.league = choosen_league;

        if ( !InterfaceSingleton<LeagueManager,ILeagueManager>.Instance.CurrentLeagueMatches( choosen_league ) ) {
          yield return InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague( choosen_league );
          m_screen.DoImmediateAction( "RefreshTrackCategories" );
          m_saved_params.eventSetId = null;                       //ensures we always refresh the track categories if league change occured...
          test_and_adjust_event_set_options();
        }

        set_league_max_player_count( choosen_league );
      }
    }


    /// <summary>
    /// Asks the options hub for the league's car limit and pushes it to the screen as the new
    /// max-player cap.
    /// </summary>
    private void set_league_max_player_count( LeagueType chosen_league ) {
      int maximum_cars = DORNEMEXOptionsHub.GetMaxRacingCars( chosen_league );
      m_screen.DoImmediateAction<int>( "AdjustMaxPlayerCount", maximum_cars );
    }


    /// <summary>
    /// Acts only when the chosen race length differs from the saved one, and records it afterwards.
    /// PERCENT_2 and PERCENT_3 jump to the PERCENT_4 case. The short lengths force 1x tire wear and
    /// no flags and disable those rows, and they also turn stages off. PERCENT_7 re-enables tire
    /// wear and flags but keeps stages off. PERCENT_13 enables stages. Example: stepping 4 to 7
    /// re-enables tire wear and flags, then 7 to 13 enables stages.
    /// </summary>
    private void test_and_adjust_length_options() {
      TrackSettingsConfig.RaceLengthType chosen_length = m_screen.GetValue<string, TrackSettingsConfig.RaceLengthType>( "GetRacePayloadById", Multiplayer_MachCreateLobbyConstants.RACE_LENGTH_ID );
      if ( chosen_length != m_saved_params.initial_cfg.raceLength ) {
        switch ( chosen_length ) {
          case TrackSettingsConfig.RaceLengthType.PERCENT_2:
            goto case TrackSettingsConfig.RaceLengthType.PERCENT_3;

          case TrackSettingsConfig.RaceLengthType.PERCENT_3:
            goto case TrackSettingsConfig.RaceLengthType.PERCENT_4;

          case TrackSettingsConfig.RaceLengthType.PERCENT_4:
            //Puts us back into normal cfgs:....................
            if ( m_screen.GetValue<string, bool>( "IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.TIRE_WEAR_ID ) ) {
              m_screen.DoImmediateAction<TrackSettingsConfig.WearFactorType>( "SetTireWear", TrackSettingsConfig.WearFactorType.WEAR_1X );
              m_screen.DoImmediateAction<TrackSettingsConfig.FlagSettingsType>( "SetFlags", TrackSettingsConfig.FlagSettingsType.NO_FLAGS );
              m_screen.DoImmediateAction( "SetOptionAsDisabled", Multiplayer_MachCreateLobbyConstants.TIRE_WEAR_ID );
              m_screen.DoImmediateAction( "SetOptionAsDisabled", Multiplayer_MachCreateLobbyConstants.FLAG_OPTION_ID );
            }
            
            if ( m_screen.GetValue<string, bool>( "IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID ) ) {
              m_screen.DoImmediateAction<bool>( "SetStages", false );
              m_screen.DoImmediateAction( "SetOptionAsDisabled", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID );
            }
            
            break;

          case TrackSettingsConfig.RaceLengthType.PERCENT_7:
            if ( !m_screen.GetValue<string, bool>( "IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.TIRE_WEAR_ID ) ) {
              m_screen.DoImmediateAction( "SetOptionAsEnabled", Multiplayer_MachCreateLobbyConstants.TIRE_WEAR_ID );
              m_screen.DoImmediateAction( "SetOptionAsEnabled", Multiplayer_MachCreateLobbyConstants.FLAG_OPTION_ID );
            }

            if ( m_screen.GetValue<string, bool>( "IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID ) ) {
              m_screen.DoImmediateAction<bool>( "SetStages", false );
              m_screen.DoImmediateAction( "SetOptionAsDisabled", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID );
            }
            break;


          case TrackSettingsConfig.RaceLengthType.PERCENT_13:
            if ( !m_screen.GetValue<string, bool>( "IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID ) ) {
              m_screen.DoImmediateAction( "SetOptionAsEnabled", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID );
            }
            
            break;
          
          case TrackSettingsConfig.RaceLengthType.PERCENT_25:
            goto case TrackSettingsConfig.RaceLengthType.PERCENT_50;
            
          case TrackSettingsConfig.RaceLengthType.PERCENT_50:
            goto case TrackSettingsConfig.RaceLengthType.PERCENT_100;

          case TrackSettingsConfig.RaceLengthType.PERCENT_100:
            // PERCENT_25, PERCENT_50 and PERCENT_100 reach default and change no rows, so they
            // keep whatever state the previous length left.
            goto default;
            
          default:
            break;
        };

        m_saved_params.initial_cfg.raceLength = chosen_length;
      }
    }


    /// <summary>
    /// When the player's driving-aid settings are not expert, the driving-aids row is hidden once
    /// it is selectable. Nothing in this method shows it again.
    /// </summary>
    private void test_adjust_physic_options() {
      if ( !VSDrivingAids.AreDrivingAidsExpert( GSProxy.playerState.GetSettingsData() ) && 
                    m_screen.GetValue<string, bool>( "IsOptionSelectable", Multiplayer_MachCreateLobbyConstants.PHYSICS_ID ) ) {
        m_screen.DoImmediateAction("SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.PHYSICS_ID );
      }
    }


    /// <summary>
    /// Acts only when the selected track category differs from the saved one. In a tournament all
    /// three track rows are hidden. Otherwise, a set not locked to one event shows the "Includes:"
    /// row with the set's description. A locked set shows the selection row filled with the set's
    /// events. Each row swap happens only when the other row is currently visible.
    /// </summary>
    private void test_and_adjust_event_set_options() {
      EventSetId event_set = m_screen.GetValue<string, EventSetId>( "GetTrackCategoryById", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_ID );
      bool is_tournament = m_screen.GetValue<string, bool>( "GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.COMPETITION_ID );
      if ( event_set != m_saved_params.eventSetId ) {
        if ( is_tournament ) {
          m_screen.DoImmediateAction<string>( "SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_ID );
          m_screen.DoImmediateAction<string>( "SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.TRACK_SELECTION_ID );
          m_screen.DoImmediateAction<string>( "SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_SUB_ID );
        } else {
          IEventSet set = DORNEMEX.Utility.MultiplayerUtil.FindEventSetGivenId( event_set );
          if ( !set.ShouldLockToSingleEvent() ) {
            if ( m_screen.GetValue<string, bool>( "IsOptionVisible", Multiplayer_MachCreateLobbyConstants.TRACK_SELECTION_ID ) ) {
              m_screen.DoImmediateAction<string>( "SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.TRACK_SELECTION_ID );
              m_screen.DoImmediateAction<string>( "SetOptionAsVisible", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_SUB_ID );
            }

            m_screen.DoImmediateAction<string>( "SetCategorySubDisplay", set.description );
          } else {
            if ( m_screen.GetValue<string, bool>( "IsOptionVisible", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_SUB_ID ) ) {
              m_screen.DoImmediateAction<string>( "SetOptionAsVisible", Multiplayer_MachCreateLobbyConstants.TRACK_SELECTION_ID );
              m_screen.DoImmediateAction<string>( "SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_SUB_ID );
            }

            m_screen.DoImmediateAction<IEventList>( "SetTrackSelection", set.eventList );
          }
        }

        m_saved_params.eventSetId = event_set;
      }
    }


    /// <summary>
    /// Restores the max-player cap to the limit for the league currently shown.
    /// </summary>
    private void reset_player_count_max() {
      LeagueType league = m_screen.GetValue<string, LeagueType>( "GetLeagueById", Multiplayer_MachCreateLobbyConstants.LEAGUE_ID );
      set_league_max_player_count( league );
    }


    /// <summary>
    /// Acts only on a change. Turning voice on caps players at MAXIMUM_CHAT_PLAYERS, and turning it
    /// off restores the league limit.
    /// </summary>
    private void test_and_adjust_voice_options() {
      bool enable_chat = m_screen.GetValue<string, bool>( "GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.VOICE_OPTION_ID );
      if ( enable_chat != m_saved_params.enableChat ) {
        if ( enable_chat ) {
          m_screen.DoImmediateAction<int>( "AdjustMaxPlayerCount", Multiplayer_MachCreateLobbyConstants.MAXIMUM_CHAT_PLAYERS );
        } else {
          reset_player_count_max();
        }

        m_saved_params.enableChat = enable_chat;
      }
    }


    /// <summary>
    /// Without a tournament config, or with one whose league is MAX, competition is forced off and
    /// nothing else runs. Otherwise it reacts only when the competition toggle differs from the
    /// saved flag. Entering competition applies the tournament's race length, tire wear and draft
    /// effect, forces no flags and no damage, and locks those rows. Leaving competition shows the
    /// hidden rows again.
    /// </summary>
    private IEnumerator set_competition_options() {
      if ( ( m_tournament_settings == null ) || ( m_tournament_settings.GetLeague() == LeagueType.MAX ) ) {
        m_screen.DoImmediateAction<bool>( "SetCompetition", false );
        yield break;
      }

      bool is_competition = m_screen.GetValue<string, bool>( "GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.COMPETITION_ID );
      if ( m_saved_params.is_tournament_session != is_competition ) {
        m_saved_params.is_tournament_session = is_competition;
        
        if ( is_competition ) {
          yield return test_and_adjust_league();
          test_and_adjust_event_set_options();
          m_screen.DoImmediateAction<string>( "SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_ID );
          m_screen.DoImmediateAction<string>( "SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.TRACK_SELECTION_ID );
          m_screen.DoImmediateAction<string>( "SetOptionAsHidden", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_SUB_ID );

          TrackSettingsConfig.RaceLengthType desired_length = m_tournament_settings.GetRaceLength();
          m_screen.DoImmediateAction<TrackSettingsConfig.RaceLengthType>( "SetRaceLength", desired_length );
          // Rerun right after SetRaceLength so the tire-wear, flag and stage rows follow the
          // tournament length before they are overridden below.
          test_and_adjust_length_options();

          m_screen.DoImmediateAction<TrackSettingsConfig.FlagSettingsType>( "SetFlags", TrackSettingsConfig.FlagSettingsType.NO_FLAGS );
          m_screen.DoImmediateAction<string>( "SetOptionAsDisabled", Multiplayer_MachCreateLobbyConstants.FLAG_OPTION_ID );
          m_screen.DoImmediateAction<string>( "SetOptionAsDisabled", Multiplayer_MachCreateLobbyConstants.RACE_LENGTH_ID );

          TrackSettingsConfig.WearFactorType desired_wear = m_tournament_settings.GetWearFactor();
          m_screen.DoImmediateAction<TrackSettingsConfig.WearFactorType>( "SetTireWear", desired_wear );
          m_screen.DoImmediateAction<string>( "SetOptionAsDisabled", Multiplayer_MachCreateLobbyConstants.TIRE_WEAR_ID );

          if ( string.IsNullOrEmpty( m_tournament_settings.DraftEffect ) ) {
            // Fills in an empty draft effect with the name of DIF_NORMAL. grab_settings later
            // parses this string with Enum.Parse for tournament sessions.
            m_tournament_settings.DraftEffect = PhysType.DraftInfluenceFactor.DIF_NORMAL.ToString();
          }
          m_saved_params.initial_cfg.draftInfluence = m_tournament_settings.GetDraftEffect();

          m_screen.DoImmediateAction<bool>( "SetDamage", false );
          m_screen.DoImmediateAction<string>( "SetOptionAsDisabled", Multiplayer_MachCreateLobbyConstants.DAMAGE_ID );
        } else {
          m_screen.DoImmediateAction<string>( "SetOptionAsVisible", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_ID );
          m_screen.DoImmediateAction<string>( "SetOptionAsVisible", Multiplayer_MachCreateLobbyConstants.TRACK_SELECTION_ID );
          m_screen.DoImmediateAction<string>( "SetOptionAsVisible", Multiplayer_MachCreateLobbyConstants.RACE_LENGTH_ID );
          m_screen.DoImmediateAction<string>( "SetOptionAsVisible", Multiplayer_MachCreateLobbyConstants.DAMAGE_ID );
          m_screen.DoImmediateAction<string>( "SetOptionAsVisible", Multiplayer_MachCreateLobbyConstants.AI_OPPONENTS_ID );
          test_and_adjust_event_set_options();

          // A fresh parameter object resets the change-detection baseline, so later checks treat
          // most options as changed from defaults.
          m_saved_params = new NGMSessionCreateParams();
        }
        
        // Set after any replacement above, so the new flag survives the reset.
        m_saved_params.is_tournament_session = is_competition;
      }
    }


    /// <summary>
    /// Writes default values straight onto the screen rows and leaves m_saved_params alone; the
    /// caller's following run_tests_and_adjustments picks up the differences. Stages are switched
    /// on only when the default stage config has more than one stage. It yields nothing, but it is
    /// a coroutine so callers can yield it.
    /// </summary>
    private IEnumerator set_defaults() {
      NGMSessionCreateParams defaults = get_default_settings();

      reset_player_count_max();
      m_screen.DoImmediateAction<bool>( "SetCompetition", defaults.is_tournament_session );
      m_screen.DoImmediateAction<LeagueType>( "SetLeague", defaults.league );
      m_screen.DoImmediateAction<NetGameSessionType>( "SetLobbyType", defaults.session_type );
      m_screen.DoImmediateAction<EventSetId>( "SetTrackCategory", defaults.eventSetId );
      m_screen.DoImmediateAction<TrackSettingsConfig.RaceLengthType>( "SetRaceLength", defaults.initial_cfg.raceLength );
      m_screen.DoImmediateAction<TrackSettingsConfig.WearFactorType>( "SetTireWear", defaults.initial_cfg.wearFactor );
      m_screen.DoImmediateAction<int>( "SetPlayerCount", defaults.maxPlayers );
      m_screen.DoImmediateAction<bool>( "SetVoiceChat", defaults.enableChat );
      m_screen.DoImmediateAction<bool>( "SetAI", defaults.enableAI );
      m_screen.DoImmediateAction<TrackSettingsConfig.FlagSettingsType>( "SetFlags", defaults.initial_cfg.flagSetting );
      m_screen.DoImmediateAction<bool>( "SetStages", ( defaults.initial_cfg.stageCfg.stage_cnt > 1 ) );
      m_screen.DoImmediateAction<bool>( "SetAllowDrivingAids", defaults.forceSimPhysics );
      m_screen.DoImmediateAction<bool>( "SetCustomsAllowed", defaults.allowCustomSetups );
      m_screen.DoImmediateAction<bool>( "SetDamage", MultiplayerUtil.IsDamageEnabled( defaults.initial_cfg.damageMode ) );

      yield break;
    }
    
    
    /// <summary>
    /// Builds the fallback parameters: CUP league, 20 players, PERCENT_4 length, 1x wear, no flags,
    /// no damage and no stages. Indexing [0] requires the league data to list at least one
    /// multiplayer event set.
    /// </summary>
    private NGMSessionCreateParams get_default_settings() {
      var initial_settings = new NGMSessionCreateParams();
      initial_settings.session_type = NetGameSessionType.NORMAL;
      initial_settings.enableAI = false;
      initial_settings.allowCustomSetups = false;
      initial_settings.eventSetId = GameDataManager.GetLeagueData().multiplayerEventSets[ 0 ].id;
      initial_settings.forceSimPhysics = false;
      initial_settings.isPrivate = false;
      initial_settings.league = LeagueType.CUP;
      initial_settings.maxPlayers = 20;
      initial_settings.enableChat = false;
      initial_settings.initial_cfg.raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_4;
      initial_settings.initial_cfg.stageCfg = PhysType.StageConfiguration.CreateEmpty();
      initial_settings.initial_cfg.wearFactor = TrackSettingsConfig.WearFactorType.WEAR_1X;
      initial_settings.initial_cfg.draftInfluence = PhysType.DraftInfluenceFactor.DIF_NORMAL;
      initial_settings.initial_cfg.flagSetting = TrackSettingsConfig.FlagSettingsType.NO_FLAGS;
      initial_settings.initial_cfg.damageMode = TrackSettingsConfig.DamageSettings.NO_DAMAGE;
      initial_settings.is_tournament_session = false;

      return initial_settings;
    }


    /// <summary>
    /// Copies every screen row into m_saved_params just before lobby creation. A track category
    /// locked to one event takes its event from the selection row; any other category uses the
    /// first event in its list.
    /// </summary>
    private void grab_settings()  {
      m_saved_params.session_type = m_screen.GetValue<string, NetGameSessionType>( "GetLobbyTypeById", Multiplayer_MachCreateLobbyConstants.LOBBY_TYPE_ID );
      m_saved_params.allowCustomSetups = m_screen.GetValue<string, bool>( "GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.CUSTOM_SETUP_ID );
      m_saved_params.eventSetId = m_screen.GetValue<string, EventSetId>( "GetTrackCategoryById", Multiplayer_MachCreateLobbyConstants.TRACK_CATEGORY_ID );

      IEventSet event_set = MultiplayerUtil.FindEventSetGivenId( m_saved_params.eventSetId );
      if ( event_set.ShouldLockToSingleEvent() ) {
        m_saved_params.initial_cfg.eventId = m_screen.GetValue<string, EventId>( "GetEventIdById", Multiplayer_MachCreateLobbyConstants.TRACK_SELECTION_ID );
      } else {
        m_saved_params.initial_cfg.eventId = event_set.eventList[ 0 ].id;
      }

      m_saved_params.forceSimPhysics = m_screen.GetValue<string, bool>( "GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.PHYSICS_ID );
      m_saved_params.isPrivate = m_screen.GetValue<string, bool>( "GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.PRIVACY_ID );
      m_saved_params.league = m_screen.GetValue<string, LeagueType>( "GetLeagueById", Multiplayer_MachCreateLobbyConstants.LEAGUE_ID );
      m_saved_params.maxPlayers = m_screen.GetValue<string, int>( "GetPayloadById", Multiplayer_MachCreateLobbyConstants.MAX_PLAYER_COUNT_ID );
      m_saved_params.initial_cfg.raceLength = m_screen.GetValue<string, TrackSettingsConfig.RaceLengthType>( "GetRacePayloadById", Multiplayer_MachCreateLobbyConstants.RACE_LENGTH_ID );
      m_saved_params.initial_cfg.wearFactor = m_screen.GetValue<string, TrackSettingsConfig.WearFactorType>( "GetWearPayloadById", Multiplayer_MachCreateLobbyConstants.TIRE_WEAR_ID );

      // Must run after eventId and raceLength are read above, because the stage layout is built
      // from that event's info and the lap count for the chosen length.
      bool should_use_stages = m_screen.GetValue<string, bool>( "GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.STAGE_OPTION_ID );
      if ( should_use_stages ) {
        IEventInfo event_info = EventListUtil.GetEventInfo( m_saved_params.initial_cfg.eventId );
        int max_laps = MultiplayerUtil.GetLapCount( event_info, m_saved_params.initial_cfg.raceLength );
        m_saved_params.initial_cfg.stageCfg = PhysType.StageConfiguration.CreateFromEventInfo( event_info, max_laps );
      } else {
        m_saved_params.initial_cfg.stageCfg = PhysType.StageConfiguration.CreateEmpty();
      }

      m_saved_params.enableChat = m_screen.GetValue<string, bool>( "GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.VOICE_OPTION_ID );
      m_saved_params.enableAI = m_screen.GetValue<string, bool>( "GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.AI_OPPONENTS_ID );
      m_saved_params.initial_cfg.flagSetting = m_screen.GetValue<string, TrackSettingsConfig.FlagSettingsType>( "GetFlagSettingsById", Multiplayer_MachCreateLobbyConstants.FLAG_OPTION_ID );
      m_saved_params.is_tournament_session = m_screen.GetValue<string, bool>( "GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.COMPETITION_ID );
      

      // For tournament sessions the draft string from the tournament config is parsed into the
      // enum; other sessions always use DIF_NORMAL.
      if ( m_saved_params.is_tournament_session ) {
        m_saved_params.initial_cfg.draftInfluence = (PhysType.DraftInfluenceFactor) Enum.Parse( typeof( PhysType.DraftInfluenceFactor ), m_tournament_settings.DraftEffect );
      } else {
        m_saved_params.initial_cfg.draftInfluence = PhysType.DraftInfluenceFactor.DIF_NORMAL;
      }

      bool is_damage_enabled = m_screen.GetValue<string, bool>( "GetBoolPayloadById", Multiplayer_MachCreateLobbyConstants.DAMAGE_ID );
      // An enabled damage row maps to MultiplayerUtil.MP_DAMAGE_MODE; otherwise NO_DAMAGE.
      m_saved_params.initial_cfg.damageMode = is_damage_enabled ? MultiplayerUtil.MP_DAMAGE_MODE : TrackSettingsConfig.DamageSettings.NO_DAMAGE;
    }





    #region Members..................
    /// <summary>
    /// Serves as the last-seen snapshot for every change check and as the parameters returned on
    /// accept.
    /// </summary>
    NGMSessionCreateParams m_saved_params;
    WebAPI.Responses.TRNEventConfig m_tournament_settings;
    bool m_force_start_in_tournament;
    /// <summary>
    /// Written only by catch_bounce_error and copied into the return value after create_lobby.
    /// </summary>
    bool m_needs_to_drop_out;
    #endregion
  }
}
