/*
 * Estimates the time range a pit crew needs for a four-tire stop from its speed and accuracy. A 16
 * second base time is divided by speed, and an error window chosen from accuracy is added to both
 * ends. The window shrinks only for crews faster than speed 1.0.
 */
using UnityEngine;

namespace DORNEMEX
{
    public static class PitCrewHelper
    {
        /// <summary>
        /// The offsets below are seconds around the base time: the low ends are zero or negative,
        /// the high ends zero or positive.
        /// </summary>
        const float PIT_FOUR_TIRE_TIME = 16.0f;
        const float PIT_PERFECT_LOW_END = 0.0f;
        const float PIT_PERFECT_HIGH_END = 0.0f;
        const float PIT_NORMAL_LOW_END = -2.1f;
        const float PIT_NORMAL_HIGH_END = 1.2F;
        const float PIT_EXTREME_LOW_END = -3.0f;
        const float PIT_EXTREME_HIGH_END = 3.0f;

        public struct TimeRange
        {
            public float min;
            public float max;
        }

        /// <summary>
        /// Splits accuracy into two halves. Below 0.5 it moves from the extreme value toward the
        /// normal one with t = accuracy / 0.5, so 0.25 gives t = 0.5. From 0.5 up it moves from
        /// normal toward perfect with t = (accuracy - 0.5) / 0.5, so 0.75 gives t = 0.5.
        /// </summary>
        private static float interpolate_pit_time(float extreme, float normal, float perfect, float accuracy)
        {
            float value;

            if (accuracy < 0.5f)
            {
                float t = accuracy / 0.5f;
                value = DORNEMEXMath.Interpolate(extreme, normal, t);
            }
            else
            {
                float t = (accuracy - 0.5f) / 0.5f;
                value = DORNEMEXMath.Interpolate(normal, perfect, t);
            }
            return value;
        }

        public static PitCrewHelper.TimeRange GetApproximateFourTireTimeRange(float pitcrew_speed, float pitcrew_accuracy)
        {
            // Speed 2 halves the base time to 8 seconds, and speed 0.5 doubles it to 32.
            float time_scale = 1.0f / pitcrew_speed;

            float pit_time = PIT_FOUR_TIRE_TIME * time_scale;

            pitcrew_accuracy = Mathf.Clamp01(pitcrew_accuracy);

            float pit_min = interpolate_pit_time(PIT_EXTREME_LOW_END, PIT_NORMAL_LOW_END, PIT_PERFECT_LOW_END, pitcrew_accuracy);
            float pit_max = interpolate_pit_time(PIT_EXTREME_HIGH_END, PIT_NORMAL_HIGH_END, PIT_PERFECT_HIGH_END, pitcrew_accuracy);

            // Only stops shorter than 16 seconds shrink the window. A pit_time of 8 gives scale
            // 0.5, while 32 is capped and gives 1.
            float scale = Mathf.Min(pit_time, PIT_FOUR_TIRE_TIME) / PIT_FOUR_TIRE_TIME;
            float pit_range_min = pit_min * scale;
            float pit_range_max = pit_max * scale;

            var time_range = new PitCrewHelper.TimeRange();

            // Both offsets are added to the scaled base time, so min sits at or below it and max
            // at or above it.
            time_range.min = pit_time + pit_range_min;
            time_range.max = pit_time + pit_range_max;

            return time_range;
        }
    }
}
