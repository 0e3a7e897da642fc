/*
 * Scales the direct children of a configured parent by the player's screen-scale setting. Each
 * child's scale is stored once, so repeated changes never compound. Initialize collects the
 * children and applies the current factor. After that, Update polls the setting every frame and
 * reapplies only when the value changes. Children that carry an InGameScreenScalerAbstainer
 * component are skipped, and outside play mode the factor is 1.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace DORNEMEX
{
    public class InGameScreenScaler : MonoBehaviour {
        [SerializeField]
        GameObject m_element_parent;

        // data for one rect transform to be size
        class RectTransformScaleData {
            public readonly RectTransform xf;
            public readonly Vector3 orig_scale;
            public RectTransformScaleData(RectTransform r) {
                if (r != null) {
                    xf = r;
                    orig_scale = r.localScale;
                }
            }
        };

        /// <summary>
        /// Stays null until Initialize runs, which keeps Update from doing anything before then.
        /// </summary>
        List<RectTransformScaleData> m_rts;   // The children rt's we've collected by hierarchy
        float m_scale;                        // Most recent setting from user GameSetings

        [Conditional("VERBOSE")]
        void log_verbose(string fmt, params object[] args) {
        }

        /// <summary>
        /// In the editor (not playing) this returns 1, so children keep their stored scale there.
        /// </summary>
        float get_scale() {
            if (Application.isPlaying) {
                var pdata = GameState.GSProxy.playerState.GetSettingsData();
                return pdata.screenScaleFactor;
            }

            return 1f;
        }

        void apply_scale(RectTransformScaleData rt) {
            // Scaling always starts from the stored scale: an original of (1,1,1) with factor 0.9
            // becomes 0.9, and a later factor of 1.1 gives 1.1, not 0.99.
            rt.xf.localScale = rt.orig_scale * m_scale;
        }

        void apply_scale_to_rts() {
            int count = m_rts.Count;
            for (int i = 0; i < count; ++i) {
                apply_scale(m_rts[i]);
            }
        }

        /// <summary>
        /// Only immediate children are visited, not grandchildren; the list is rebuilt on each
        /// call, and each entry stores whatever localScale the child has at that moment.
        /// </summary>
        void collect_child_rts() {
            m_rts = new List<RectTransformScaleData>();

            int n_children = m_element_parent.transform.childCount;
            for (int i = 0; i < n_children; ++i) {
                var go = m_element_parent.transform.GetChild(i).gameObject;
                var rt = go.gameObject.GetComponent<RectTransform>();
                if (rt != null) {
                    var abstainer = rt.GetComponent<InGameScreenScalerAbstainer>();
                    if (abstainer == null) {
                        RectTransformScaleData data = new RectTransformScaleData(rt);
                        m_rts.Add(data);
                    }
                }
            }
        }

        void Update() {
            if (m_rts != null) {
                float user_scale = get_scale();
                // Approximately avoids reapplying scales over tiny float differences between
                // frames.
                if (!Mathf.Approximately(user_scale, m_scale)) {
                    m_scale = user_scale;
                    apply_scale_to_rts();
                }
            }
        }

        /// <summary>
        /// Order matters: the list must exist before apply_scale_to_rts walks it, and m_scale must
        /// be read before it is applied.
        /// </summary>
        public void Initialize() {
            collect_child_rts();
            m_scale = get_scale();
            apply_scale_to_rts();
        }
    }

    /// <summary>
    /// Marker component: a child carrying it is excluded in collect_child_rts.
    /// </summary>
    public class InGameScreenScalerAbstainer : MonoBehaviour {
    }
}
