/*
 * Builds the league selection screen and turns the player's pick into a league.
 * Common_MachLeagueSelectionHandler.mach_init walks every LeagueType below MAX and gathers each
 * league's logo, short name and contract flag. It also counts each league's distinct tracks and
 * how many of them have been won, packs all of this into ButtonInfo values, and sends the list to
 * the screen as "SetButtons". mach_update then polls input, forwarding left and right to the
 * screen and ending on accept or cancel with a Common_MachLeagueSelectionReturn. On accept the
 * screen's payload is stored in selection, and GetLeague maps it back to a LeagueType.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Timeline;
using TMPro;
using DORNEMEX.AudioSystem;
using DORNEMEX.EventData;
using DORNEMEX.GameState;
using DORNEMEX.Input;
using DORNEMEX.TrackData;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.Screens.Common_MachLeagueSelection
{
	public class Common_MachLeagueSelectionReturn : HandlerReturn
	{
		/// <summary>
		/// Set only on the handler's accept path; cancel and exit returns leave it at the enum's
		/// default value.
		/// </summary>
		public Common_MachLeagueSelectionReturnValue selection;
		public Common_MachLeagueSelectionReturn(HandlerAction action_to_exit): base(action_to_exit)
		{}
		/// <summary>
		/// Inverse of convert_league_to_return_value for the four leagues. Any other value, such as
		/// NONE, matches no case and yields the initial CUP.
		/// </summary>
		public LeagueType GetLeague()
		{
			LeagueType result = LeagueType.CUP;
			switch(selection)
			{
			case Common_MachLeagueSelectionReturnValue.CUP:
				result = LeagueType.CUP;
			break;
			case Common_MachLeagueSelectionReturnValue.XFINITY:
				result = LeagueType.XFINITY;
			break;
			case Common_MachLeagueSelectionReturnValue.TRUCK:
				result = LeagueType.TRUCK;
			break;

            case Common_MachLeagueSelectionReturnValue.DIRT:
                result = LeagueType.DIRT;
                break;
            }
			return result;
		}
	}
	/// <summary>
	/// Screen handler that fills the league buttons and then waits for the player to pick one or
	/// back out.
	/// </summary>
	public class Common_MachLeagueSelectionHandler : AMachScreenHandler<Common_MachLeagueSelectionReturn>
	{
		public Common_MachLeagueSelectionHandler(HandlerAction handlerAction) : base(typeof(Common_MachLeagueSelection).ToString(), handlerAction) {
		}
		protected override void mach_init() {
			List<ButtonInfo> buttonInfos = new List<ButtonInfo>();
			// Makes one button per league value, in enum order; the loop index also becomes the
			// button's header screenshot index.
			for(int i = 0; i < (int)LeagueType.MAX; ++i)
			{
					LeagueType leagueType = (LeagueType)i;
					ILeagueInfo info = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(leagueType);
					Sprite sprite = info.logo;
					string display_name = info.shortName;
					bool is_contract_league = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.CurrentLeagueMatches(leagueType);
					bool subtitle = leagueType == LeagueType.DIRT;
					// Track records are read for scenario 0 only.
					int scenarioIndex = 0;
					int tracks_won = 0;
					int total_tracks = 0;

					ILeagueDataProvider leagueDataProvider = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueDataProvider(leagueType);
					PlayerState data = GSProxy.playerState;
				    // Holds distinct track ids in the order their events first appear. Example:
				    // events at tracks A, B, A give [A, B], so a track hosting several events
				    // counts once.
				    List<TrackId> track_ids_in_r_values = new List<TrackId>();
				    for (int track_idx = 0; track_idx < leagueDataProvider.eventList.Count; track_idx++)
				    {
				        IEventInfo event_data = leagueDataProvider.eventList[track_idx];
				        bool exists = false;

				        for (int idx = 0; idx < track_ids_in_r_values.Count; idx++)
				        {
				            TrackId track_id = track_ids_in_r_values[idx];
				            if ((track_id == event_data.track.id))
				            {
				                exists = true;
				                break;
				            }
				        }

				        if (!exists)
				        {
				            track_ids_in_r_values.Add(event_data.track.id);
				        }
				    }

				    // Each distinct track adds one to total_tracks, and one to tracks_won if its
				    // record has at least one win. With A won and B not, the button gets 1 won of
				    // 2.
				    for (int track_idx = 0; track_idx < track_ids_in_r_values.Count; track_idx++)
					{
						total_tracks += 1;
						TrackRecord track_record = data.GetTrackRecord(leagueType, track_ids_in_r_values[track_idx], scenarioIndex);
						if (track_record.wins > 0)
						{
							tracks_won += 1;
						}
					}
					// By position, is_contract is always false here, the contract-league flag is
					// passed as starter (is_start), the loop index is the header index, and every
					// button is enabled.
					ButtonInfo button_info = new ButtonInfo(sprite, display_name, false, subtitle, total_tracks, tracks_won, i, convert_league_to_return_value(leagueType), is_contract_league, true);
					buttonInfos.Add(button_info);
			}
			// The whole list goes to the screen in a single immediate call.
			m_screen.DoImmediateAction("SetButtons", buttonInfos);

		}
		protected override IEnumerator mach_transition_on() {
			yield return base.mach_transition_on();
		}
		protected override IEnumerator mach_update()
		{
			// Handled inputs don't yield: after ClearInput the loop checks input again in the same
			// frame, and only the idle branch waits a frame.
			bool should_exit = false;
			while(!should_exit)
			{
				if (m_input_state.ACCEPT_BTN)
				{
					ClearInput();

					Common_MachLeagueSelectionReturn screen_return = new Common_MachLeagueSelectionReturn(HandlerAction.HA_ACCEPT);
					// Reads the highlighted button's payload, which is the value built by
					// convert_league_to_return_value in mach_init.
					screen_return.selection = m_screen.GetValue<Common_MachLeagueSelectionReturnValue>("GetReturnValuePayload");
					SetReturnValue(screen_return);
					should_exit = true;
				}
				else if (m_input_state.CANCEL_BTN)
				{
					ClearInput();
					// Backing out returns HA_BACK_ALT without setting a selection.
					SetReturnValue(new Common_MachLeagueSelectionReturn(HandlerAction.HA_BACK_ALT));
					should_exit = true;
				}
				else if (m_input_state.LEFT)
				{
					ClearInput();
					m_screen.DoImmediateAction("SelectLeft");
				}
				else if (m_input_state.RIGHT)
				{
					ClearInput();
					m_screen.DoImmediateAction("SelectRight");
				}
				else
				{
					yield return null;
				}
			}
		}
		public override Common_MachLeagueSelectionReturn GetExitValue()
		{
			// An exit return carries no selection.
			return new Common_MachLeagueSelectionReturn(HandlerAction.HA_EXIT);
		}
		/// <summary>
		/// Maps a LeagueType to the button payload; any type outside the four leagues yields NONE.
		/// </summary>
		private Common_MachLeagueSelectionReturnValue convert_league_to_return_value(LeagueType type)
		{
			switch(type)
			{
			case LeagueType.CUP:
				return Common_MachLeagueSelectionReturnValue.CUP;
			case LeagueType.XFINITY:
				return Common_MachLeagueSelectionReturnValue.XFINITY;
			case LeagueType.TRUCK:
				return Common_MachLeagueSelectionReturnValue.TRUCK;
            case LeagueType.DIRT:
                return Common_MachLeagueSelectionReturnValue.DIRT;
            }
			return Common_MachLeagueSelectionReturnValue.NONE;
		}
	}
	/// <summary>
	/// Per-league button data passed to the screen through "SetButtons".
	/// </summary>
	public struct ButtonInfo
	{
		/// <summary>
		/// The shorter overloads set both track counts and the header index to 0 and has_subtitle
		/// to false; this overload also sets is_contract to false.
		/// </summary>
		public ButtonInfo(Sprite _logo, 
			string _label, 
			Common_MachLeagueSelectionReturnValue _payload,
			bool starter,
			bool enabled)
			{
			logo = _logo;
			label = _label;
			payload = _payload;
			is_start = starter;
			is_enabled = enabled;
			is_contract = false;
			has_subtitle = false;
			header_screenshot_idx = 0;
			total_tracks = 0;
			total_tracks_won = 0;
			}
		public ButtonInfo(Sprite _logo, 
			string _label, 
			bool _is_contract,
			Common_MachLeagueSelectionReturnValue _payload,
			bool starter,
			bool enabled)
			{
			logo = _logo;
			label = _label;
			payload = _payload;
			is_start = starter;
			is_enabled = enabled;
			is_contract = _is_contract;
			has_subtitle = false;
			header_screenshot_idx = 0;
			total_tracks = 0;
			total_tracks_won = 0;
			}
		public ButtonInfo(Sprite _logo, 
			string _label, 
			bool _is_contract,
			bool _has_subtitle,
			int tracks,
			int tracks_won,
			int league_header_idx,
			Common_MachLeagueSelectionReturnValue _payload,
			bool starter,
			bool enabled)
			{
			logo = _logo;
			label = _label;
			payload = _payload;
			is_start = starter;
			is_enabled = enabled;
			is_contract = _is_contract;
			has_subtitle = _has_subtitle;
			header_screenshot_idx = league_header_idx;
			total_tracks = tracks;
			total_tracks_won = tracks_won;
			}
		public Sprite logo;
		public string label;
		public Common_MachLeagueSelectionReturnValue payload;
		public bool is_start;
		public bool is_enabled;
		public bool is_contract;
		public bool has_subtitle;
		/// <summary>
		/// Set from the league's enum index in mach_init.
		/// </summary>
		public int header_screenshot_idx;
		public int total_tracks;
		public int total_tracks_won;

	}
}
