using System;
using System.Linq.Expressions;
using UnityEngine;

namespace DORNEMEX
{
    [Serializable]
    public class TireParticleSettings
    {
        // The maximum amount of particles that are emitted in a single frame
        public float max_particles = 1.0f;

        // The multiplier against the wheel's current angular velocity that is used to obtain the initial particle velocity
        public float tire_velocity_factor = 1.0f;



        // The minimum slip value that will cause particles
        public float skid_threshold = 0.0f;

        // The minimum angular velocity that will cause particles
        public float angular_velocity_threshold = 0.0f;

        // The minimum lateral velocity that will cause particles
        public float lateral_speed_threshold = 0.0f;

        // The minimum throttle percetange that will cause particles. for example, 0.5 was 50%
        public float throttle_threshold = 0.0f;


        // The slip value to reach (or exceed) for all calculations to saturate at
        // Will emit a minimum number of particles if less than 0 is specified
        public float max_skid;

        // The angular velocity to reach (or exceed) for all calculations to saturate at
        // Will emit a minimum number of particles if less than 0 is specified
        public float max_angular_velocity;

        // The lateral velocity to reach (or exceed) for all calculations to saturate at
        // Will emit a minimum number of particles if less than 0 is specified
        public float max_lateral_speed;

        // The throttle percentage to reach (or exceed) for all calculations to saturate at
        // Will emit a minimum number of particles if less than 0 is specified
        public float max_throttle;


        // The default amount of particles that will always be emitted.
        // This will always be overwritten by the calculations if any are enabled
        public float min_particles = 0.0f;


        public float min_vertical_displacement;

        public float max_vertical_displacement;

        public float random_displacement;


        public float lateral_velocity_factor;

        public float longitudinal_velocity_factor;

        public float vertical_velocity_factor;


        public float min_vertical_velocity;

        public float max_vertical_velocity;

        public float random_velocity_percent;

        public float GetEmitAmountForFrame(float av, float skid, float lat, float throttle, float bias = 0.0f)
        {
            float abs_angular_v = Mathf.Abs(av);
            float abs_lat_v = Mathf.Abs(lat);

            // Any single threshold that is not met stops emission completely, whatever the other
            // inputs are.
            if (skid < skid_threshold) { return 0.0f; }
            if (abs_angular_v < angular_velocity_threshold) { return 0.0f; }
            if (abs_lat_v < lateral_speed_threshold) { return 0.0f; }
            if (throttle < throttle_threshold) { return 0.0f; }

            float rv = min_particles + bias;
            float range_cnt = 0.0f;
            // Only thresholds with a positive maximum contribute. The range between min_particles
            // and max_particles is split evenly among them.
            if (max_skid > 0.0f) { range_cnt += 1.0f; }
            if (max_angular_velocity > 0.0f) { range_cnt += 1.0f; }
            if (max_lateral_speed > 0.0f) { range_cnt += 1.0f; }
            if (max_throttle > 0.0f) { range_cnt += 1.0f; }

            // With no ranges enabled, the full maximum is emitted once every threshold passes.
            if (range_cnt == 0.0f)
            {
                // emit all
                rv = max_particles + bias;
            } else
            {
                // Example: min 2, max 10 and two active ranges give up to 4 particles each, so if
                // both saturate the result is 10.
                float partial_emit = (max_particles - min_particles) / range_cnt;
                if (max_skid > 0.0f)
                {
                    rv += DORNEMEXMath.Map(skid_threshold, max_skid, 0.0f, partial_emit, skid);
                }
                if (max_angular_velocity > 0.0f)
                {
                    rv += DORNEMEXMath.Map(angular_velocity_threshold, max_angular_velocity, 0.0f, partial_emit, abs_angular_v);
                }
                if (max_lateral_speed > 0.0f)
                {
                    rv += DORNEMEXMath.Map(lateral_speed_threshold, max_lateral_speed, 0.0f, partial_emit, abs_lat_v);
                }
                if (max_throttle > 0.0f)
                {
                    rv += DORNEMEXMath.Map(throttle_threshold, max_throttle, 0.0f, partial_emit, throttle);
                }
            }

            return rv;
        }

        public void EmitIntoSystem(ParticleSystem particle_system, Vector3 tire_p, Transform car_xf, Rigidbody car_rb, float av, float lat, float amount)
        {
            Vector3 local_up = car_xf.up;

            // Work out our initial particle velocity values
            Vector3 base_velocity = car_rb.GetPointVelocity(tire_p) * tire_velocity_factor;
            base_velocity += car_xf.right * lat * lateral_velocity_factor;
            // Negative angular velocity is sent forward, so spin throws particles in the opposite
            // direction to the roll.
            base_velocity += car_xf.forward * (-av) * longitudinal_velocity_factor;
            base_velocity += local_up * Mathf.Abs(av) * vertical_velocity_factor;
            float v_scale = base_velocity.magnitude;

            // emit the specified number of particles
            float floored = Mathf.Floor(amount);
            // The fractional part becomes a chance of one extra particle. Example: 2.3 emits 3
            // particles about 30% of the time and 2 otherwise.
            float float_remainder = amount - floored;
            int int_remainder = (int)floored + (UnityEngine.Random.Range(0.0f, 1.0f) < float_remainder ? 1 : 0);
            for (int i = 0; i < int_remainder; ++i)
            {
                // this will hamper tests
                Vector3 vertical_displacement = local_up * UnityEngine.Random.Range(min_vertical_displacement, max_vertical_displacement);
                vertical_displacement += UnityEngine.Random.insideUnitSphere * random_displacement;

                // this will hamper tests
                Vector3 vertical_velocity = local_up * UnityEngine.Random.Range(min_vertical_velocity, max_vertical_velocity);
                // The random spread scales with base speed, so faster wheels scatter particles
                // more widely.
                vertical_velocity += UnityEngine.Random.insideUnitSphere * random_velocity_percent * v_scale;

                ParticleSystem.EmitParams emit_params = new ParticleSystem.EmitParams();

                emit_params.position = tire_p + vertical_displacement;
                emit_params.velocity = base_velocity + vertical_velocity;
                emit_params.startColor = Color.white;


                particle_system.Emit(emit_params, 1);
            }
        }
    }
}
