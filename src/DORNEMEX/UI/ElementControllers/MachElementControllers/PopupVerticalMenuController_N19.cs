/*
 * Runs a popup vertical menu. One Initialize overload takes display buttons from the caller. The
 * other collects one button from each child of the attach point, in sibling order, where a child
 * without the component adds a null entry. Both then pass through to the base list initializer.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers {
    public class PopupVerticalMenuController_N19 : MachVerticalMenuController<PopupMenuDataElement_N19, PopupMenuButton_N19> {
        [SerializeField]
        private Transform m_button_attach_point;

        public void Initialize( List<PopupMenuDataElement_N19> data_els, List<PopupMenuButton_N19> display_btns, string starting_id, DORNEMEXAnimationSystem anim_sys ) {
            this.init_list_controller( data_els, display_btns, starting_id, anim_sys );
        }

        /// <summary>
        /// Use this overload when the buttons are already laid out in the scene under the attach
        /// point.
        /// </summary>
        public void Initialize( List<PopupMenuDataElement_N19> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys ) {
            List<PopupMenuButton_N19> display_btns = new List<PopupMenuButton_N19>();
            for( int i = 0; i < this.m_button_attach_point.childCount; i++ ) {
                Transform button_transform = this.m_button_attach_point.GetChild( i );
                PopupMenuButton_N19 button = button_transform.GetComponent<PopupMenuButton_N19>();
                display_btns.Add( button );
            }
            this.init_list_controller( data_els, display_btns, starting_id, anim_sys );
        }
    }
}
