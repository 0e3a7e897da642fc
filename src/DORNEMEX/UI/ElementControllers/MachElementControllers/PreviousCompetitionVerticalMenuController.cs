/*
 * Runs the previous-competition menu. Initialize takes one row from each child of the attach
 * point, in sibling order, and passes them with the data to the base list initializer.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers {
    public class PreviousCompetitionVerticalMenuController : MachVerticalMenuController<PrevCompetitionDataElement, PrevCompetitionRow> {
        [SerializeField]
        private Transform m_button_attach_point;

        public void Initialize( List<PrevCompetitionDataElement> data_els, string starting_id, DORNEMEXAnimationSystem anim_sys ) {
            List<PrevCompetitionRow> display_btns = new List<PrevCompetitionRow>();
            for( int i = 0; i < this.m_button_attach_point.childCount; i++ ) {
                Transform row_transform = this.m_button_attach_point.GetChild( i );
                PrevCompetitionRow row = row_transform.GetComponent<PrevCompetitionRow>();
                display_btns.Add( row );
            }
            this.init_list_controller( data_els, display_btns, starting_id, anim_sys );
        }
    }
}
