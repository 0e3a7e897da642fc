/*
 * Runs a leaderboard screen made of two vertical lists: a settings list with Category, Series,
 * Track and Timeframe options, and a results list of ten ranked rows. mach_init registers every
 * handler under a message name. Immediate actions change buttons, titles, options and rows, and
 * requests read the chosen settings back as typed payloads. Result rows are created once, on the
 * first SetLeaderboards or DisplayWaiting(true), and are then kept in m_data_list and rewritten in
 * place by their two-digit ids. Enabling the results list disables the settings list and the
 * reverse, so only one list takes input at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using DORNEMEX.UI.Screens.Multiplayer_Home;
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using WebAPI.Responses;

namespace DORNEMEX.UI.Screens.Multiplayer_Leaderboards
{
	public class Multiplayer_Leaderboards : AMachScreen
	{
		[SerializeField]
		Image m_title_track_image;
		[SerializeField]
		GameObject m_title_image_object;
		[SerializeField]
		MachBasicVerticalListController m_leaderboard_settings_controller;
		[SerializeField]
		TextMeshProUGUI m_leaderboard_style_title_bar;
		[SerializeField]
		TextMeshProUGUI m_results_title_bar;
		[SerializeField]
		MachGlobalLeaderboardVerticalMenuController m_leaderboard_controller;
		[SerializeField]
		TextMeshProUGUI m_personal_best_display;
		[SerializeField]
		GameObject m_wait_display;
		/// <summary>
		/// Objects switched together by ActivateLeaderboardDisplay; they are set active when the
		/// flag is true and inactive when it is false.
		/// </summary>
		[SerializeField]
		GameObject[] m_non_leaderboard_faders;
		/// <summary>
		/// Tinted once in init_mode_color with the online mode colour; nothing else in this class
		/// changes them.
		/// </summary>
		[SerializeField]
		Image[] m_accent_backgrounds;

		[SerializeField]
		private MUI_ButtonPrompt m_alt1_button;
		[SerializeField]
		private MUI_ButtonPrompt m_accept_button;
		[SerializeField]
		private MUI_ButtonPrompt m_back_button;

		/// <summary>
		/// SelectLeft and SelectRight go through RegisterAction rather than RegisterImmediateAction
		/// because their handlers are coroutines that yield the settings controller's own left and
		/// right routines.
		/// </summary>
		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayUserButton", show_user_button);
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayAcceptButton", show_accept_button);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetAcceptButtonText", set_accept_text);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetBackButtonText", set_back_text);

			m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetTitleTrackImage", set_title_track_image);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetTitleTimeAndCategoryframe", set_title_timeframe_and_category);
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayTitleImage", show_title_image);

			// SetLeaderboardDisplay only changes the results header text, while SetLeaderboardType
			// changes which Category option is selected; the two take the same enum but touch
			// different controls.
			m_msg_handler_registry.RegisterImmediateAction<LeaderboardSearchParams.LeaderboardType>("SetLeaderboardDisplay", set_leaderboard_display);
			m_msg_handler_registry.RegisterImmediateAction<LeaderboardEntryInfo>("SetLeaderboards", update_leaderboards);
			m_msg_handler_registry.RegisterImmediateAction<float>("SetPersonalBest", set_pb_display);
			m_msg_handler_registry.RegisterImmediateAction<bool>("DisplayWaiting", display_waiting_display);
			m_msg_handler_registry.RegisterImmediateAction<bool>("ActivateLeaderboardDisplay", activate_leaderboard_display);
			m_msg_handler_registry.RegisterImmediateAction<bool>("EnableLeaderboardUserSelection", enable_leaderboard_controller);
			m_msg_handler_registry.RegisterImmediateAction<LeaderboardSearchParams.LeaderboardType>("SetLeaderboardType", set_leaderboard_type);
			m_msg_handler_registry.RegisterImmediateAction<LeagueType>("SetSeriesType", set_series);
			m_msg_handler_registry.RegisterImmediateAction<TrackId>("SetTrack", set_track);
			m_msg_handler_registry.RegisterImmediateAction<List<ITrackInfo>>("SetTrackOptions", set_track_options);
			m_msg_handler_registry.RegisterImmediateAction<LeaderboardHelper.Kind>("SetTimeframe", set_timeframe);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsDisabled", set_as_disabled);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsEnabled", set_as_enabled);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsVisible", set_as_visible);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetOptionAsHidden", set_as_hidden);

			m_msg_handler_registry.RegisterImmediateAction("ScrollUp", scroll_up);
			m_msg_handler_registry.RegisterImmediateAction("ScrollDown", scroll_down);
			m_msg_handler_registry.RegisterImmediateAction("SelectUp", select_up);
			m_msg_handler_registry.RegisterImmediateAction("SelectDown", select_down);
			m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterAction("SelectRight", select_right);

			// Requests return values to the sender: the selected row's user payload, whether an
			// option id is selectable, and the current payload of each settings sub-list.
			m_msg_handler_registry.RegisterRequest<string>("GetSelectedUser", get_user);
			m_msg_handler_registry.RegisterRequest<string, bool>("IsOptionSelectable", is_option_selectable);
			m_msg_handler_registry.RegisterRequest<LeaderboardSearchParams.LeaderboardType>("GetLeaderboardTypePayload", get_leaderboard_type);
			m_msg_handler_registry.RegisterRequest<LeaderboardHelper.Kind>("GetTimeframePayload", get_timeframe);
			m_msg_handler_registry.RegisterRequest<LeagueType>("GetSeriesTypePayload", get_series);
			m_msg_handler_registry.RegisterRequest<TrackId>("GetTrackIdPayload", get_track_id);

			// Only the settings list is built here; the results list stays empty until rows are
			// first needed.
			init_leaderboard_settings_controller();
			init_mode_color();
		}

		/// <summary>
		/// Empty until the first build, then always exactly ten rows at indexes 0 to 9. A count
		/// below 1 is the test that update_leaderboards and display_waiting_display use to decide
		/// whether to build.
		/// </summary>
		private List<MachMultiplayerGlobalLeaderboardRowDataElement> m_data_list = new List<MachMultiplayerGlobalLeaderboardRowDataElement>();

		/// <summary>
		/// Scroll handlers move the results list, while the select handlers further down move the
		/// settings list.
		/// </summary>
		private void scroll_down()
		{
			m_leaderboard_controller.SelectDown();
		}

		private void scroll_up()
		{
			m_leaderboard_controller.SelectUp();
		}

		private void show_user_button( bool show )
		{
			m_alt1_button.gameObject.SetActive( show );
		}

		private void show_accept_button( bool show )
		{
			m_accept_button.gameObject.SetActive( show );
		}

		private void set_accept_text( string title )
		{
			m_accept_button.SetButtonPromptText( title );
		}

		private void set_back_text( string title )
		{
			m_back_button.SetButtonPromptText( title );
		}

		private void set_title_timeframe_and_category( string type_of_leaderboard )
		{
			m_leaderboard_style_title_bar.text = type_of_leaderboard;
		}

		private void set_title_track_image( Sprite image )
		{
			m_title_track_image.sprite = image;
		}

		private void show_title_image( bool show )
		{
			m_title_image_object.SetActive( show );
		}

		/// <summary>
		/// Filled rows carry the entry's platform_user_id as payload, and padding or cleared rows
		/// carry string.Empty, so an empty result means no user sits in the selected row.
		/// </summary>
		private string get_user()
		{
			return m_leaderboard_controller.GetSelectedPayload<string>();
		}

		private void activate_leaderboard_display( bool activate )
		{
			foreach( GameObject go in m_non_leaderboard_faders )
			{
				go.SetActive( activate );
			}
		}

		/// <summary>
		/// Input moves to one list at a time: enabling the results list disables the settings list,
		/// and disabling it gives control back to the settings list.
		/// </summary>
		private void enable_leaderboard_controller( bool enable )
		{
			m_leaderboard_controller.SetEnabled( enable );
			m_leaderboard_settings_controller.SetEnabled( !enable );
		}

		private void init_mode_color()
		{
			for( int i = 0; i < m_accent_backgrounds.Length; i++ )
			{
				m_accent_backgrounds[i].color = MachStyleSupplier.modeColorOnline;
			}
		}

		/// <summary>
		/// The rank shown is pos + 1 and the id comes from pos, so pos 0 gives rank 1 with id "00".
		/// The value is formatted as a lap time.
		/// </summary>
		private MachMultiplayerGlobalLeaderboardRowDataElement make_lap_leaderboard_data_element( LeaderboardEntry entry, int pos )
		{
			MachMultiplayerGlobalLeaderboardRowDataElement data = new MachMultiplayerGlobalLeaderboardRowDataElement( pos + 1, entry.display_name, entry.is_verified_user, VSUtil.FormatLapTime( entry.val ), convert_int_to_data_id( pos ) );
			data.SetPayload( entry.platform_user_id );
			return data;
		}

		/// <summary>
		/// Count boards show the value floored to a whole number, so a val of 12.9 shows as "12".
		/// </summary>
		private MachMultiplayerGlobalLeaderboardRowDataElement make_count_leaderboard_data_element( LeaderboardEntry entry, int pos )
		{
			int wpv = Mathf.FloorToInt( entry.val );
			var data = new MachMultiplayerGlobalLeaderboardRowDataElement( pos + 1, entry.display_name, entry.is_verified_user, wpv.ToString(), convert_int_to_data_id( pos ) );
			data.SetPayload( entry.platform_user_id );
			return data;
		}

		/// <summary>
		/// Padding row with only a rank and an id; its empty payload marks it as holding no user.
		/// </summary>
		private MachMultiplayerGlobalLeaderboardRowDataElement make_leaderboard_data_element( int pos )
		{
			MachMultiplayerGlobalLeaderboardRowDataElement data = new MachMultiplayerGlobalLeaderboardRowDataElement( pos + 1, convert_int_to_data_id( pos ) );
			data.SetPayload( string.Empty );
			return data;
		}

		/// <summary>
		/// Fills rows from at most the first ten entries and treats a null entryList as having
		/// none, then pads the rest up to ten. For example, three entries give data rows "00" to
		/// "02" and blank rows "03" to "09". The board type picks the lap-time or count format for
		/// every row.
		/// </summary>
		private void initialize_leaderboards( LeaderboardEntryInfo entry_info )
		{
			int i = 0;
			for( ; entry_info.entryList != null && i < 10 && i < entry_info.entryList.Length; i++ )
			{
				if( entry_info.boardType == LeaderboardSearchParams.LeaderboardType.FASTESTLAP )
				{
					m_data_list.Add( make_lap_leaderboard_data_element( entry_info.entryList[i], i ) );
				}
				else
				{
					m_data_list.Add( make_count_leaderboard_data_element( entry_info.entryList[i], i ) );
				}
			}
			for( ; i < 10; i++ )
			{
				m_data_list.Add( make_leaderboard_data_element( i ) );
			}

			// Row 0 is forced selectable so the controller can start on "00" even when the board
			// has no entries.
			if( !((DORNEMEX.UI.Elements.MachElements.IMachMenuButtonDisplayable)m_data_list[0]).IsSelectable() )
			{
				m_data_list[0].SetSelectable( true );
			}

			m_leaderboard_controller.Initialize( m_data_list, m_data_list[0].GetId(), m_anim_system );
		}

		/// <summary>
		/// Before the first build this hands over to initialize_leaderboards. After that the same
		/// ten rows are rewritten and pushed to the controller by id instead of being recreated.
		/// Entries past the tenth are ignored.
		/// </summary>
		private void update_leaderboards( LeaderboardEntryInfo entry_info )
		{
			if( m_data_list.Count < 1)
			{
				initialize_leaderboards( entry_info );
				return;
			}
			int i = 0;
			for( ; entry_info.entryList != null && i < entry_info.entryList.Length && i < 10; i++ )
			{
				if( entry_info.boardType == LeaderboardSearchParams.LeaderboardType.FASTESTLAP )
				{
					m_data_list[i].UpdateData( i + 1, entry_info.entryList[i].display_name, entry_info.entryList[i].is_verified_user, VSUtil.FormatLapTime( entry_info.entryList[i].val ) );
				}
				else
				{
					int wpv = Mathf.FloorToInt( entry_info.entryList[i].val );
					m_data_list[i].UpdateData( i + 1, entry_info.entryList[i].display_name, entry_info.entryList[i].is_verified_user, wpv.ToString() );
				}
				// Filled rows are made selectable and given their user id, which get_user later
				// returns.
				m_data_list[i].SetSelectable( true );
				m_data_list[i].SetPayload( entry_info.entryList[i].platform_user_id );
				m_leaderboard_controller.UpdateDataElement( convert_int_to_data_id( i ), m_data_list[i] );
			}
			// Rows past the last entry are reset to rank-only, made unselectable and given an
			// empty payload. Row 0 is then made selectable again, so an empty board still keeps
			// one selectable row.
			for( ; i < 10; i++ )
			{
				m_data_list[i].UpdateData( i + 1 );
				m_data_list[i].SetSelectable( false );
				m_data_list[i].SetPayload( string.Empty );
				if( i == 0 )
				{
					m_data_list[i].SetSelectable( true );
				}
				m_leaderboard_controller.UpdateDataElement( convert_int_to_data_id( i ), m_data_list[i] );
			}
			// Called once after all rows are written, so the controller works out its selectable
			// range from the final flags.
			m_leaderboard_controller.UpdateControllerSelectableEdges();
		}

		/// <summary>
		/// On true, the rows are built first if none exist, so the loop always has ten rows, and
		/// then every row is blanked. On false, only the wait indicator is hidden, and rows stay
		/// blank until the next SetLeaderboards.
		/// </summary>
		private void display_waiting_display( bool display )
		{
			if( display )
			{
				if( m_data_list.Count < 1)
				{
					initialize_leaderboards( default( LeaderboardEntryInfo ) );
				}
				for( int i = 0; i < 10; i++ )
				{
					m_data_list[i].SetAsBlank();
					m_leaderboard_controller.UpdateDataElement( convert_int_to_data_id( i ), m_data_list[i] );
				}
			}
			m_wait_display.SetActive( display );
		}

		/// <summary>
		/// MAX and any other value leave the header text unchanged.
		/// </summary>
		private void set_leaderboard_display( LeaderboardSearchParams.LeaderboardType board_type )
		{
			switch( board_type )
			{
			case LeaderboardSearchParams.LeaderboardType.FASTESTLAP:
				m_results_title_bar.text = "LAP TIME";
				break;
			case LeaderboardSearchParams.LeaderboardType.RACES:
				m_results_title_bar.text = "RACES";
				break;
			case LeaderboardSearchParams.LeaderboardType.WINS:
				m_results_title_bar.text = "WINS";
				break;
			case LeaderboardSearchParams.LeaderboardType.MAX:
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// A negative time hides the label. A time from 0 up to but not including 1 shows "Personal
		/// Best: ---", and anything else shows the formatted lap time. For example, -1 hides the
		/// label and 0.5 shows dashes.
		/// </summary>
		private void set_pb_display( float time )
		{
			if( time < 0 )
			{
				m_personal_best_display.gameObject.SetActive( false );
				return;
			}
			
			m_personal_best_display.gameObject.SetActive( true );
			string personal_best_display = "Personal Best: ";
			if( time < 1 )
			{
				personal_best_display += "---";
			}
			else
			{
				personal_best_display += VSUtil.FormatLapTime( time );
			}
			m_personal_best_display.text = personal_best_display;
		}

		/// <summary>
		/// Pads to two digits, so 0 becomes "00" and 9 becomes "09". Building and updating both use
		/// this, so the row ids always match.
		/// </summary>
		private static string convert_int_to_data_id( int i )
		{
			return i.ToString( "00" );
		}

		private void select_up()
		{
			m_leaderboard_settings_controller.SelectUp();
		}

		private void select_down()
		{
			m_leaderboard_settings_controller.SelectDown();
		}

		/// <summary>
		/// Thin coroutine wrappers, so the message registry can wait for the settings controller's
		/// left and right changes to finish.
		/// </summary>
		private IEnumerator select_left()
		{
			yield return m_leaderboard_settings_controller.SelectLeft();
		}

		private IEnumerator select_right()
		{
			yield return m_leaderboard_settings_controller.SelectRight();
		}

		/// <summary>
		/// Each getter reads the current payload of the sub-list with that id string; the strings
		/// must match the ids given in init_leaderboard_settings_controller.
		/// </summary>
		private LeaderboardSearchParams.LeaderboardType get_leaderboard_type()
		{
			return m_leaderboard_settings_controller.GetPayloadById<LeaderboardSearchParams.LeaderboardType>( "Category" );
		}

		private LeaderboardHelper.Kind get_timeframe()
		{
			return m_leaderboard_settings_controller.GetPayloadById<LeaderboardHelper.Kind>( "Timeframe" );
		}

		private LeagueType get_series()
		{
			return m_leaderboard_settings_controller.GetPayloadById<LeagueType>( "Series" );
		}

		private TrackId get_track_id()
		{
			return m_leaderboard_settings_controller.GetPayloadById<TrackId>( "Track" );
		}

		/// <summary>
		/// Builds four sub-lists in this order: Category, Series, Track and Timeframe. They start
		/// on the first available leaderboard type, CUP, the alphabetically first track and Daily.
		/// The first sub-list, Category, gets the initial focus.
		/// </summary>
		private void init_leaderboard_settings_controller()
		{
			List<MachVListSubDataElement> sub_data_elements = new List<MachVListSubDataElement>();

			var leaderboard_type_strings = LeaderboardSearchParams.GetAvailableLeaderboardTypes();
			var leaderboard_type_node_list = new List<MachVListBasicControlNode>();
			for( int i = 0; i < leaderboard_type_strings.Count; i++ )
			{
				leaderboard_type_node_list.Add( make_control_node( leaderboard_type_strings[i] ) );
			}
			// The node is rebuilt only to get its id, which matches the id of the equal entry in
			// the option list.
			var selected_node = make_control_node( leaderboard_type_strings[0] );
			sub_data_elements.Add( MachDataElementUtil.MakeVListSubDataElement( "Category", leaderboard_type_node_list, selected_node.id ) );

			var seriesStrings = new List<MachVListBasicControlNode>();
			// Options are the LeagueType values cast from 0 to 3, in that order.
			for( int i = 0; i < 4; i++ )
			{
				seriesStrings.Add( make_control_node( (LeagueType)i ) );
			}
			selected_node = make_control_node( LeagueType.CUP );
			sub_data_elements.Add( MachDataElementUtil.MakeVListSubDataElement( "Series", seriesStrings, selected_node.id ) );

			var tracks_staging = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueDataProvider().trackList;

			var tracksStrings = new List<ITrackInfo>();
			for( int i = 0; i < tracks_staging.Count; i++ )
			{
				tracksStrings.Add( tracks_staging[i] );
			}
			// Tracks are ordered by a culture-sensitive comparison of trackName, and the first
			// after sorting becomes the initial selection.
			tracksStrings.Sort( compare_track_info );

			var trackNodeList = new List<MachVListBasicControlNode>();
			for( int i = 0; i < tracksStrings.Count; i++ )
			{
				trackNodeList.Add( new MachVListBasicControlNode( tracksStrings[i].id.ToString(), tracksStrings[i].trackName, tracksStrings[i].id ) );
			}
			selected_node = new MachVListBasicControlNode( tracksStrings[0].id.ToString(), tracksStrings[0].trackName, tracksStrings[0].id );
			sub_data_elements.Add( MachDataElementUtil.MakeVListSubDataElement( "Track", trackNodeList, selected_node.id ) );

			var timeframeStrings = new List<MachVListBasicControlNode>();
			timeframeStrings.Add( make_control_node( LeaderboardHelper.Kind.Daily ) );
			timeframeStrings.Add( make_control_node( LeaderboardHelper.Kind.Weekly ) );
			timeframeStrings.Add( make_control_node( LeaderboardHelper.Kind.AllTime ) );
			selected_node = make_control_node( LeaderboardHelper.Kind.Daily );
			sub_data_elements.Add( MachDataElementUtil.MakeVListSubDataElement( "Timeframe", timeframeStrings, selected_node.id ) );

			// Read through the interface to get the id of the first sub-list, which the controller
			// then selects first.
			IMachMenuButtonDisplayable id = sub_data_elements[0];
			string first_id = id.GetId();
			m_leaderboard_settings_controller.Initialize( sub_data_elements, first_id, m_anim_system );
		}

		private void set_leaderboard_type( LeaderboardSearchParams.LeaderboardType board_type )
		{
			// Each setter rebuilds a node only for its id, which is the value's ToString or track
			// id string, the same form used when the options were built. This lets
			// SetSubControlSelectedById find the matching option.
			var leaderboard_type_node = make_control_node( LeaderboardSearchParams.GetLeaderboardTypeInfo( board_type ) );
			m_leaderboard_settings_controller.SetSubControlSelectedById( "Category", leaderboard_type_node.id );
		}

		private void set_series( LeagueType series_type )
		{
			var series_type_node = make_control_node( series_type );
			m_leaderboard_settings_controller.SetSubControlSelectedById( "Series", series_type_node.id );
		}

		private void set_track( TrackId track )
		{
			// The track is looked up in the current league's track list, and its id string is used
			// as the option id.
			var trackSource = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueDataProvider();
			var trackInfo = trackSource.trackList.GetById( track );
			var track_node = new MachVListBasicControlNode( trackInfo.id.ToString(), trackInfo.trackName, trackInfo.id );
			m_leaderboard_settings_controller.SetSubControlSelectedById( "Track", track_node.id );
		}

		/// <summary>
		/// Replaces the Track sub-list with the given tracks, in the order given and unsorted, and
		/// selects the first one. An empty list throws when indexing the first option.
		/// </summary>
		private void set_track_options( List<ITrackInfo> track_options ) 
		{
			List<MachVListBasicControlNode> track_selections = new List<MachVListBasicControlNode>();
			for( int i = 0; i < track_options.Count; i++ )
			{
				track_selections.Add( new MachVListBasicControlNode( track_options[i].id.ToString(), track_options[i].trackName, track_options[i].id ) );
			}
			var track_data_element = MachDataElementUtil.MakeVListSubDataElement( "Track", track_selections, track_selections[0].id );
			m_leaderboard_settings_controller.UpdateDataElement( "Track", track_data_element );
		}

		private void set_timeframe( LeaderboardHelper.Kind kind )
		{
			var timeframe_node = make_control_node( kind );
			m_leaderboard_settings_controller.SetSubControlSelectedById( "Timeframe", timeframe_node.id );
		}

		private bool is_option_selectable( string id )
		{
			return m_leaderboard_settings_controller.GetIsSelectableById( id );
		}

		/// <summary>
		/// Disabling clears both the enabled and selectable flags, and enabling sets both, so an
		/// option is never left enabled but unselectable through these messages.
		/// </summary>
		private void set_as_disabled( string id )
		{
			m_leaderboard_settings_controller.SetIsEnabledById( id, false );
			m_leaderboard_settings_controller.SetIsSelectableById( id, false );
		}

		private void set_as_enabled( string id )
		{
			m_leaderboard_settings_controller.SetIsEnabledById( id, true );
			m_leaderboard_settings_controller.SetIsSelectableById( id, true );
		}

		/// <summary>
		/// Showing makes the option visible before enabling it, and hiding disables it before
		/// making it invisible.
		/// </summary>
		private void set_as_visible( string id )
		{
			m_leaderboard_settings_controller.SetIsVisibleById( id, true );
			set_as_enabled( id );
		}

		private void set_as_hidden( string id )
		{
			set_as_disabled( id );
			m_leaderboard_settings_controller.SetIsVisibleById( id, false );
		}


		/// <summary>
		/// Makes a node whose id is the enum value's ToString, whose label is the pair's
		/// displayText and whose payload is the value itself.
		/// </summary>
		public static MachVListBasicControlNode make_control_node<T>( TrackSettingsConfig.EnumStringPair<T> p ) 
		{
			T t = p.t;
			return new MachVListBasicControlNode( t.ToString(), p.displayText, p.t );
		}

		private MachVListBasicControlNode make_control_node( LeaderboardSearchParams.LeaderboardType board_type ) 
		{
			return make_control_node( LeaderboardSearchParams.GetLeaderboardTypeInfo( board_type ) );
		}

		private MachVListBasicControlNode make_control_node( LeagueType league_type ) 
		{
			// The label is the league's shortName from the league manager, and the id is the enum
			// name.
			return new MachVListBasicControlNode( league_type.ToString(), DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo( league_type ).shortName, league_type );
		}

		private MachVListBasicControlNode make_control_node( LeaderboardHelper.Kind kind ) 
		{
			// The label comes from LeaderboardHelper's public string for the kind, and the id is
			// the enum name.
			return new MachVListBasicControlNode( kind.ToString(), LeaderboardHelper.GetKindPublicString( kind ), kind );
		}

		private int compare_track_info( ITrackInfo a, ITrackInfo b )
		{
			return String.Compare( a.trackName, b.trackName );
		}
	}

	/// <summary>
	/// Result type built from the exit action; drop_out is a public field that nothing in this
	/// class sets, so it stays false unless a caller changes it.
	/// </summary>
	public class Multiplayer_LeaderboardsReturn : HandlerReturn
	{
		public bool drop_out;
		public Multiplayer_LeaderboardsReturn( HandlerAction action_to_exit ) : base( action_to_exit ) 
		{
		}
	}
}
