/*
 * Horizontal tile list with a "+ N" indicator for entries that are not shown.
 */
using UnityEngine;

using DORNEMEX.UI.Elements.MachElements;

using TMPro;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers {
    public class RelationshipSubsetHorizontalListController : MachHorizontalListController<RelationshipTileDataElement, RelationshipTile> {
        [SerializeField]
        private TextMeshProUGUI m_more_display_text;

        [SerializeField]
        private GameObject m_more_display;

        /// <summary>
        /// For example, 3 shows "+ 3". A count of zero or less hides the indicator, but its text is
        /// still updated.
        /// </summary>
        public void SetMoreCount( int count ) {
            this.m_more_display_text.text = "+ " + count.ToString();
            this.m_more_display.SetActive( count > 0 );
        }
    }
}
