/*
 * Writes a department title and a "stat / max" rich-text line for one of three team departments.
 */
using DORNEMEX.GameState;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements {
    public class StatDisplay : MonoBehaviour {

        [SerializeField] TextMeshProUGUI m_number_display;
        [SerializeField] TextMeshProUGUI m_title;

        public void Initialize(int maxNumber, int stat, TeamDepartmentType departmentType) {
            // Starts empty, so a department outside the three cases gets no highlight prefix and
            // keeps its previous title.
            string stat_str = string.Empty;
            switch(departmentType) {
                case TeamDepartmentType.TDT_ENGINE:
                    stat_str = MachStyleSupplier.trainingEngineHighlightFont;
                    m_title.text = "ENGINE";
                    break;
                case TeamDepartmentType.TDT_AERODYNAMICS:
                    stat_str = MachStyleSupplier.trainingAeroHighlightedFont;
                    m_title.text = "AERO";
                    break;
                case TeamDepartmentType.TDT_SUSPENSION:
                    stat_str = MachStyleSupplier.trainingSuspensionHighlightFont;
                    m_title.text = "SUSP";
                    break;
            }

            // N0 adds group separators and drops decimals, so stat 1500 and max 2000 give 1,500 /
            // 2,000 in English cultures. The department prefix comes before the stat, and the
            // non-highlighted prefix comes before the slash.
            stat_str += stat.ToString("N0");
            stat_str += MachStyleSupplier.trainingNonhighlightedFont;
            stat_str += " / " + maxNumber.ToString("N0");

            m_number_display.text = stat_str;
        }
    }
}
