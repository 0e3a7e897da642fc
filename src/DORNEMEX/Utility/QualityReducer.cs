/*
 * Sets the quality level to the last entry of QualitySettings.names.
 */
using UnityEngine;

namespace DORNEMEX.Utility {
    public class QualityReducer {

        public QualityReducer() {
            QualitySettings.SetQualityLevel ( QualitySettings.names.Length - 1 );
        }
    }
}
