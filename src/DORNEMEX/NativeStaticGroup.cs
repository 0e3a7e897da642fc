/*
 * Mirrors this component's enabled state into the native renderer as the visibility of static
 * group m_group_idx. Awake subscribes to the race relayer's start event; before it fires, enable
 * and disable only record the state, and do_start then pushes whatever state is current.
 */
using DORNEMEX.Types;
using DORNEMEX.TrackSupport;
using UnityEngine;

namespace DORNEMEX {
    public class NativeStaticGroup : MonoBehaviour {
        [SerializeField]
        [HideInInspector]
        private int m_group_idx;
        /// <summary>
        /// Set once by the relayer's start event; before that, visibility changes are held back
        /// from the renderer.
        /// </summary>
        private bool m_started;
        private bool m_enabled;

        private void update_vis() {
            // Without a PlatformProxy instance the state change is dropped, not queued.
            if(BaseSingleton<PlatformProxy>.isInstantiated) {
                PlatformProxy.platformFeatures.GetRenderer().SetStaticGroupVisibility(m_group_idx, m_enabled);
            }
        }

        void Awake() {
            m_started = false;
            m_enabled = false;
            MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnStart += do_start;
        }
        private void do_start() {
            m_started = true;
            update_vis();
        }
        void OnEnable() {
            // m_enabled is tracked even before start, so do_start sends the latest state.
            m_enabled = true;
            if (m_started) {
                update_vis();
            }
        }

        void OnDisable() {
            m_enabled = false;
            if (m_started) {
                update_vis();
            }
        }
    }
}
