/*
 * Cycles four global shader fades, _{target}Fade0 to _{target}Fade3, through a repeating timeline
 * counted in physics ticks at 60 per second. Each slot holds at 1 for its duration, then fades out
 * over m_transition_time while the next slot fades in, and the last slot hands back to the first.
 * Start builds the tick windows once with update_timeline, then subscribes update to the relayer.
 * Each update maps the current tick into the period and writes every slot's value. Only the TV
 * target is animated. While the jumbotron shows the camera feed, slot 3 is forced to 1 and the
 * rest to 0.
 */
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.TrackSupport;

namespace DORNEMEX
{
    public class DORNEMEXAnimatedShaderController : MonoBehaviour
    {
        public enum TARGET { Crowd, Flag, TV }

        private const int SLOT_MAX = 4;
		private const float TICKS_PER_SECOND = 60.0f;

        [SerializeField]
        private float[] m_durations = { 1f, 1f, 1f, 5f };

        [SerializeField]
        private float m_transition_time = 0.5f;

        [SerializeField]
        private TARGET m_target = TARGET.TV;

        int m_period = 0; // calcing in update_timeline
        
        // property id's for the shader globals
        int[] m_property_ids = new int[SLOT_MAX];

        // tick information for transition to happen in ticks TICKS_PER_SECOND = 60
        int[] m_start_transition1 = new int[SLOT_MAX];
        int[] m_end_transition1 = new int[SLOT_MAX];

        // tick information for sustain to happen in ticks TICKS_PER_SECOND = 60
        int[] m_start_sustain = new int[SLOT_MAX];
        int[] m_end_sustain = new int[SLOT_MAX];

        // tick information for transition to happen in ticks TICKS_PER_SECOND = 60
        int[] m_start_transition2 = new int[SLOT_MAX];
        int[] m_end_transition2 = new int[SLOT_MAX]; 

        DORNEMEXRaceMessageRelayer m_relayer;

        void update_timeline()
        {
            // With the defaults, 0.5 s becomes 30 ticks and the durations become 60, 60, 60 and
            // 300 ticks, so the period is 4 * 30 + 480 = 600.
            int trainsitionTime_Ticks = (int)(m_transition_time * TICKS_PER_SECOND);
            m_period = trainsitionTime_Ticks * SLOT_MAX;

            for (int i = 0; i < SLOT_MAX; i++)
				m_period += (int)(m_durations[i]* TICKS_PER_SECOND);

            int start_period_ticks = 0;
            // Defaults trace: slot 0 holds 0-60 and fades out 60-90, while slot 1 fades in 60-90
            // and holds 90-150; slot 3 fades out 570-600 while slot 0 fades in, and the cycle
            // wraps to slot 0 holding at tick 0.
            for (int i = 0; i < SLOT_MAX; i++)
            {
                int durationTime_Ticks = (int)(m_durations[i] * TICKS_PER_SECOND);

                m_start_sustain[i] = start_period_ticks;
                m_end_sustain[i] = start_period_ticks + durationTime_Ticks;

                m_start_transition2[i] = start_period_ticks + durationTime_Ticks;
                m_end_transition2[i] = start_period_ticks + durationTime_Ticks + trainsitionTime_Ticks;

                // Wrapping the index makes the last slot's fade-out overlap slot 0's fade-in.
                int id = (i + 1) % SLOT_MAX;

                m_start_transition1[id] = start_period_ticks + durationTime_Ticks;
                m_end_transition1[id] = start_period_ticks + durationTime_Ticks + trainsitionTime_Ticks;

                start_period_ticks += durationTime_Ticks + trainsitionTime_Ticks;
            }
        }

        void Start()
        {
            for (int i = 0; i < SLOT_MAX; i++)
            {
                // Formatting the enum gives names such as _TVFade0.
                string n = string.Format("_{0}Fade{1}", m_target, (object)i);
                m_property_ids[i] = Shader.PropertyToID(n);
            }

            update_timeline();

            m_relayer = MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance;
            m_relayer.e_OnUpdate += update;
        }

        void OnDestroy()
        {
            if (m_relayer != null)
            {
                m_relayer.e_OnUpdate -= update;
            }
        }

        void update()
        {
            // Other targets still get property ids in Start but are never written here.
            if (m_target != TARGET.TV)
                return;

            int tick = DORNEMEXGameMaster.GetGlobal().GetPhysicsPacket().gameinfo.tick;

			// Maps the tick into the cycle's 0..m_period-1 range for non-negative ticks.
			int local_tick = tick % m_period;

            // Shows only slot 3 while the camera feed is on, skipping the timeline.
            if (MonoLazySingleton<AtTrackEffects>.Instance.ShowCameraFeedOnJumbotron())
            {
				Shader.SetGlobalFloat(m_property_ids[3], 1.0f);

				for (int i = 0; i < SLOT_MAX - 1; i++)
	                Shader.SetGlobalFloat(m_property_ids[i], 0.0f);
	            return;
			}

            for (int i = 0; i < SLOT_MAX; i++)
            {
                int nameId = m_property_ids[i];
                float value = 0.0f;

                // Windows are tested in this order, and a tick outside all three leaves the slot
                // at 0.
                if (m_start_transition1[i] <= local_tick && local_tick < m_end_transition1[i])
                {
                    int tick_difference = local_tick - m_start_transition1[i];

                    // Fade-in ramp: 15 ticks into a 30-tick transition gives 15 / 60 / 0.5 = 0.5.
                    value = tick_difference / TICKS_PER_SECOND / m_transition_time;
                }
                else if (m_start_sustain[i] <= local_tick && local_tick < m_end_sustain[i])
                    value = 1.0f;
                else if (m_start_transition2[i] <= local_tick && local_tick < m_end_transition2[i])
                {
                    int tick_difference = local_tick - m_start_transition2[i];
                    // Mirror of the fade-in, falling from 1 toward 0 over the transition.
                    value = (1.0f - tick_difference / TICKS_PER_SECOND / m_transition_time);
                }

                Shader.SetGlobalFloat(nameId, value);
            }
        }
    }
}
