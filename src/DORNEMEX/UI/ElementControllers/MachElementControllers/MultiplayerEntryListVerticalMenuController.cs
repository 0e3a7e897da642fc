/*
 * Runs the multiplayer entry-list menu using display rows supplied by the caller. The animation
 * system can be set on its own before Initialize. Enabling or disabling also shows or hides any
 * increment and decrement arrows that are assigned, and then calls the base set_enabled.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers {
    public class MultiplayerEntryListVerticalMenuController : MachVerticalMenuController<MultiplayerEntryListDriverRowDataElement, MultiplayerEntryListDriverRow> {

        public void InitializeAnimator( DORNEMEXAnimationSystem anim_sys ) {
            this.m_anim_sys = anim_sys;
        }


        public void Initialize( List<MultiplayerEntryListDriverRowDataElement> data_els, List<MultiplayerEntryListDriverRow> display_btns, string starting_id, DORNEMEXAnimationSystem anim_sys ) {
            this.init_list_controller( data_els, display_btns, starting_id, anim_sys );
        }

        protected override void set_enabled( bool enabled ) {
            this.m_is_enabled = enabled;

            if( this.m_decrement_arrow_anim != null ) {
                this.m_decrement_arrow_anim.gameObject.SetActive( enabled );
            }

            if( this.m_increment_arrow_anim != null ) {
                this.m_increment_arrow_anim.gameObject.SetActive( enabled );
            }

            base.set_enabled( enabled );
        }

    }
}
