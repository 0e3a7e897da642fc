/*
 * Plays highlight, unhighlight and disabled animator states for a stat cost row and tints its
 * accent by department. SetDept stores whether the row is enabled. While it is not, OnSelect and
 * OnDeselect play nothing, and SetDept plays the disabled state at once.
 */
using DORNEMEX.GameState;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements {
    public class StatCostDisplay : MonoBehaviour {

        [SerializeField] Animator m_animator;

        [SerializeField] Image m_accent;

        [SerializeField] TextMeshProUGUI m_label_text;
        [SerializeField] TextMeshProUGUI m_value_text;

        int SELECT_FROM_TOP = Animator.StringToHash("HighlightFromTop");
        int SELECT_FROM_BOTTOM = Animator.StringToHash("HighlightFromBottom");

        int DESELECT_TO_TOP = Animator.StringToHash("UnhighlightToTop");
        int DESELECT_TO_BOTTOM = Animator.StringToHash("UnhighlightToBottom");

        int DISABLED = Animator.StringToHash("Disabled");

        bool m_enabled = true;

        /// <summary>
        /// With forward true, OnSelect enters from the top and OnDeselect leaves to the bottom;
        /// false mirrors both.
        /// </summary>
        public void OnSelect(bool forward) {
            if (m_enabled) {
                m_animator.Play(forward ? SELECT_FROM_TOP : SELECT_FROM_BOTTOM);
            }
        }

        public void OnDeselect(bool forward) {
            if (m_enabled) {
                m_animator.Play(forward ? DESELECT_TO_BOTTOM : DESELECT_TO_TOP);
            }
        }

        public void OnDisabled() {
            m_animator.Play(DISABLED);
        }

        public void SetDept(int dept_id, bool enabled) {
            m_enabled = enabled;

            // Ids up to 2 are cast to TeamDepartmentType and matched; such an id that fits none of
            // the three cases leaves the accent color unchanged. Every id above 2 gets the pit
            // crew color.
            if ( dept_id <= 2) {
                switch((TeamDepartmentType)dept_id)
                {
                    case TeamDepartmentType.TDT_ENGINE:
                        m_accent.color = MachStyleSupplier.chassisEngineColor;
                        break;
                    case TeamDepartmentType.TDT_AERODYNAMICS:
                        m_accent.color = MachStyleSupplier.chassisAeroColor;
                        break;
                    case TeamDepartmentType.TDT_SUSPENSION:
                        m_accent.color = MachStyleSupplier.chassisSuspensionColor;
                        break;
                }
            } else {
                m_accent.color = MachStyleSupplier.pitCrewDepartmentColor;
            }

            // Enabling again plays nothing here; the next OnSelect or OnDeselect sets the look.
            if (!m_enabled) {
                OnDisabled();
            }
        }
    }
}
