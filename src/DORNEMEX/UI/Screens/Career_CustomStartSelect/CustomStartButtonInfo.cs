/*
 * Holds the data for one custom-start button: logo, label, the return value it stands for, flags,
 * header image index and track counts. Three constructors cover the full set of fields and two
 * shorter forms. The shorter forms set the contract and subtitle flags, the header index and both
 * counts to false or zero where they do not take them.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Career_CustomStartSelect
{
    public struct CustomStartButtonInfo
    {
        public Sprite logo;
        public string label;
        public Career_CustomStartSelectReturnValue payload;

        public bool is_enabled;
        public bool is_contract;
        public bool has_subtitle;
        /// <summary>
        /// The screen uses this as an index into its header sprite array. An out-of-range value
        /// leaves the header unchanged.
        /// </summary>
        public int header_screenshot_idx;
        public int total_tracks;
        public int total_tracks_won;

        public CustomStartButtonInfo(Sprite _logo, string _label, Career_CustomStartSelectReturnValue _payload, bool enabled)
        {
            logo = _logo;
            label = _label;
            payload = _payload;
            is_enabled = enabled;

            is_contract = false;
            has_subtitle = false;
            header_screenshot_idx = 0;
            total_tracks = 0;
            total_tracks_won = 0;
        }

        public CustomStartButtonInfo(Sprite _logo, string _label, bool _is_contract, Career_CustomStartSelectReturnValue _payload, bool enabled)
        {
            logo = _logo;
            label = _label;
            payload = _payload;
            is_enabled = enabled;
            is_contract = _is_contract;

            has_subtitle = false;
            header_screenshot_idx = 0;
            total_tracks = 0;
            total_tracks_won = 0;
        }

        /// <summary>
        /// Full form used by the handler. It passes zero for both counts and the league's enum
        /// value plus one as league_header_idx.
        /// </summary>
        public CustomStartButtonInfo(Sprite _logo, string _label, bool _is_contract, bool _has_subtitle, int tracks, int tracks_won, int league_header_idx, Career_CustomStartSelectReturnValue _payload, bool enabled)
        {
            logo = _logo;
            label = _label;
            payload = _payload;
            is_enabled = enabled;
            is_contract = _is_contract;
            has_subtitle = _has_subtitle;
            header_screenshot_idx = league_header_idx;
            total_tracks = tracks;
            total_tracks_won = tracks_won;
        }
    }
}
