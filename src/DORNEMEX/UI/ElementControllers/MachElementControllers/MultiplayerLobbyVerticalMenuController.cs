/*
 * Runs the multiplayer lobby list. Initialize takes one row from each child of the attach point,
 * in sibling order, sets up the list and enables it. When disabled, the row container is hidden
 * and a panel with settable text and a loading icon shows in its place. set_enabled does not call
 * the base version.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers {
    public class MultiplayerLobbyVerticalMenuController : MachVerticalMenuController<MultiplayerLobbyListRowDataElement, MultiplayerLobbyListRow> {
        [SerializeField]
        private Transform m_button_attach_point;

        [SerializeField]
        private GameObject m_disabled_display;
        [SerializeField]
        private TextMeshProUGUI m_disabled_text;
        [SerializeField]
        private GameObject m_loading_icon;

        public void Initialize( List<MultiplayerLobbyListRowDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys ) {
            List<MultiplayerLobbyListRow> display_btns = new List<MultiplayerLobbyListRow>();
            for( int i = 0; i < this.m_button_attach_point.childCount; i++ ) {
                Transform row_transform = this.m_button_attach_point.GetChild( i );
                MultiplayerLobbyListRow row = row_transform.GetComponent<MultiplayerLobbyListRow>();
                display_btns.Add( row );
            }
            this.init_list_controller( data_els, display_btns, starting_id, anim_sys );
            // Enabling after init makes sure the rows are shown and the disabled panel is hidden.
            this.set_enabled( true );
        }

        protected override void set_enabled( bool enabled ) {
            // The rows and the disabled panel are swapped, so exactly one of them is active.
            this.m_button_attach_point.gameObject.SetActive( enabled );
            this.m_disabled_display.SetActive( !enabled );
            this.m_is_enabled = enabled;
        }
        public void SetDisabledText( string text ) {
            this.m_disabled_text.text = text;
        }

        /// <summary>
        /// Shows or hides the loading icon inside the disabled display.
        /// </summary>
        public void ShowDisabledIcon( bool show ) {
            this.m_loading_icon.SetActive( show );
        }
    }
}
