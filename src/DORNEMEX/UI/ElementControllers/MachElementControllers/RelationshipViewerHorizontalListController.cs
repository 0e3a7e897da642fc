/*
 * Horizontal tile list that swaps an active panel for a disabled panel when disabled, instead of
 * calling the base set_enabled.
 */
using UnityEngine;

using DORNEMEX.UI.Elements.MachElements;

using TMPro;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers {
    public class RelationshipViewerHorizontalListController : MachHorizontalListController<RelationshipTileDataElement, RelationshipTile> {
        [SerializeField]
        private GameObject m_active_display;
        [SerializeField]
        private GameObject m_disabled_display;

        protected override void set_enabled( bool enabled ) {
            // Exactly one of the two panels is active at a time.
            this.m_active_display.SetActive( enabled );
            this.m_disabled_display.SetActive( !enabled );
            this.m_is_enabled = enabled;
        }
    }
}
