/*
 * Converts a raw reading to a clamped 0..1 fraction, and maps a fraction linearly onto a needle
 * angle.
 */
using Overlay;
using DORNEMEX.Types;

public class VSGaugeHelper
{
    public static float GetRangedBoundVal(float min, float max, float raw_val)
    {
        // For example, min 0, max 200 and raw 50 give 0.25, while raw 250 clamps to 1.
        float val = (raw_val - min) / (max - min);

        val = DORNEMEXMath.Max(val, 0.0f);
        val = DORNEMEXMath.Min(val, 1.0f);

        return val;
    }

    public static float GetNeedleAngle(float min_angle, float max_angle,
                                       float raw_val)
    {
        return min_angle + (max_angle - min_angle) * raw_val;
    }
}
