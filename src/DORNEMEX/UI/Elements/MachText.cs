/*
 * Caches the TextMeshProUGUI component on the same GameObject during Element_Awake;
 * RequireComponent ensures that component exists.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace DORNEMEX.UI.Elements
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class MachText : AValuelessElement {
        TextMeshProUGUI m_text { get; set; }

        protected override void Element_Awake() {
            m_text = GetComponent<TextMeshProUGUI>();
        }
    }
}
