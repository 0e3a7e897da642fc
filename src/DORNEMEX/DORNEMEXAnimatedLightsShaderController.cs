/*
 * Drives three global shader floats, _LightFade0 to _LightFade2, from the race flag on each
 * relayed update. On green the top light is on and the two lower lights are off. On any other flag
 * the top light is off and the two lower lights alternate every m_rate ticks, each eased toward
 * its target by a blend factor. Start caches the property ids and subscribes update to the
 * relayer; OnDestroy unsubscribes it.
 */
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.TrackSupport;

namespace DORNEMEX
{
    public class DORNEMEXAnimatedLightsShaderController : MonoBehaviour
    {
        [SerializeField]
        private int m_rate = 10;

        [SerializeField]
        private float m_smoothing = 0.6f;

        /// <summary>
        /// Row j holds the targets for lower light j, and the column is the blink phase: in phase 0
        /// light 0 aims for 1, in phase 1 light 1 does.
        /// </summary>
        private float[][] m_weights = new float[][] {
            new[] { 1.0f, 0.0f },
            new[] { 0.0f, 1.0f }
        };

        /// <summary>
        /// Smoothed value of each lower light, kept between updates so the easing carries over.
        /// </summary>
        private float[] m_last_v = new float[2];
        private int[] m_property_ids = new int[3];
        private DORNEMEXRaceMessageRelayer m_relayer;

        void Start()
        {
            clamp_smoothing();

            for (int i = 0; i < 3; i++)
            {
                string name = "_LightFade" + i;
                m_property_ids[i] = Shader.PropertyToID(name);
            }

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

        void OnValidate()
        {
            clamp_smoothing();
        }

        void update()
        {
            DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();

			PhysType.RaceFlag rf = gm.GetDeityMessage().race_flag;

            switch (rf)
            {
                case PhysType.RaceFlag.RF_GREEN:
                    set_lights_green();
                    break;
                    
                default:
                    set_lights_yellow( gm.GetPhysicsPacket().gameinfo.tick );
                    break;
            }
        }

        void set_lights_yellow(int tick)
        {
            Shader.SetGlobalFloat( m_property_ids[0], 0.0f ); // Top light Off
            
            
            // Phase flips every m_rate ticks; with m_rate 10, tick 25 gives 25 / 10 = 2, then 2 %
            // 2 = 0.
            int i = (tick / m_rate) % 2;

            for (int j = 0; j < 2; j++)
            {
                // Each update moves the light a fixed fraction of the way to its target: with
                // smoothing 0.6 a light at 0 aiming for 1 goes 0.6, then 0.84, then 0.936.
                float v = smooth(m_last_v[j], m_weights[j][i], m_smoothing);
                m_last_v[j] = v;
                
                int k = m_property_ids[j + 1];

                Shader.SetGlobalFloat(k, v);
            }
        }

        void set_lights_green()
        {
            Shader.SetGlobalFloat( m_property_ids[0], 1.0f ); // Top light ON

            Shader.SetGlobalFloat( m_property_ids[1], 0.0f );
            Shader.SetGlobalFloat( m_property_ids[2], 0.0f );
        }

        void set_lights_off() 
        {
            Shader.SetGlobalFloat( m_property_ids[0], 0.0f ); // Top light OFF

            Shader.SetGlobalFloat( m_property_ids[1], 0.0f );
            Shader.SetGlobalFloat( m_property_ids[2], 1.0f );
        }


        /// <summary>
        /// Keeps the blend factor in 0..1 so smooth never overshoots; it runs in Start and again
        /// after inspector edits.
        /// </summary>
        void clamp_smoothing()
        {
            m_smoothing = Mathf.Clamp(m_smoothing, 0.0f, 1.0f);
        }

        /// <summary>
        /// Linear interpolation: smoothing 0 keeps old_v and 1 jumps straight to new_v.
        /// </summary>
        static float smooth(float old_v, float new_v, float smoothing)
        {
            return (new_v - old_v) * smoothing + old_v;
        }
    }
}
