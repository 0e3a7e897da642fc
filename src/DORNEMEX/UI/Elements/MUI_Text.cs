using DORNEMEX.UI.Elements;
using TMPro;
using UnityEngine;

namespace DORNEMEX.UI.Elements
{
    // This W class enables a TMPro.TextMeshProUGUI to function as a text element
    // on a UI screen.
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class MUI_Text : AValuelessElement {

        // Returns the AValuelessElement's component. This is squashed to avoid
        // having comments printed all over Visual Studio and the like.
        private TextMeshProUGUI m_text {
            get;
            set;
        }

        /// <summary>
        /// Cached once in Awake; RequireComponent makes sure a TextMeshProUGUI is on the same
        /// object.
        /// </summary>
        protected override void Element_Awake() {
            m_text = GetComponent<TextMeshProUGUI>();
        }
    }
}
