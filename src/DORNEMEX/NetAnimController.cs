/*
 * Maps a speed in metres per second to a 0 to 1 intensity between two serialized mph thresholds,
 * and drives the GPU animation's magnitude and playback speed from it. Start zeroes both, so the
 * animation stays still until SetSpeed is called.
 */
using DORNEMEX.Types;
using UnityEngine;
using TMPro;

namespace DORNEMEX {
    [RequireComponent(typeof(GPUAnimInstance))]
    public class NetAnimController : MonoBehaviour {
        const float METERS_PER_SECOND_TO_MILES_PER_HOUR = 2.23694f;
        [SerializeField]
        private float m_begin_anim_mph;
        [SerializeField]
        private float m_max_anim_mph;
        [SerializeField]
        private float m_max_anim_amplitude;
        [SerializeField]
        private float m_max_anim_speed_factor;
        private GPUAnimInstance m_anim;

        public void SetSpeed(float speed) {
			float mph = speed * METERS_PER_SECOND_TO_MILES_PER_HOUR;
			// Example: begin 20 mph, max 60 mph, speed 20 m/s gives 44.74 mph, so (44.74 - 20) /
			// 40 = 0.62; below 20 mph the clamp gives 0, above 60 it gives 1.
			float intensity = (mph - m_begin_anim_mph) / (m_max_anim_mph - m_begin_anim_mph);
            intensity = Mathf.Clamp01(intensity);
            // The null check covers calls that arrive before Awake has cached the component.
            if (m_anim != null) {
                m_anim.SetAnimMagnitude(intensity * m_max_anim_amplitude);
                m_anim.SetAnimSpeedFactor(intensity * m_max_anim_speed_factor);
            }
         }

        private void Awake() {
            m_anim = GetComponent<GPUAnimInstance>();
        }

        private void Start() {
            m_anim.SetAnimMagnitude(0);
            m_anim.SetAnimSpeedFactor(0);
        }
    }
}
