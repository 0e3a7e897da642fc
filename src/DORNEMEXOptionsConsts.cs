/// <summary>
/// Holds fixed float tuning values: one deceleration factor, then a throttle set and a brake set.
/// Each set gives minimum and maximum increase and decrease times plus a speed range, and every
/// minimum here is no larger than its maximum.
/// </summary>
public static class DORNEMEXOptionsConsts
{
    public const float DECELERATE_F = 0.25f;
    public const float THROTTLE_INC_MIN_TIME = 0.3f;
    public const float THROTTLE_INC_MAX_TIME = 0.6f;
    public const float THROTTLE_DEC_MIN_TIME = 0.075f;
    public const float THROTTLE_DEC_MAX_TIME = 0.15f;
    public const float THROTTLE_MIN_SPEED = 20.0f;
    public const float THROTTLE_MAX_SPEED = 150.0f;

    public const float BRAKE_INC_MIN_TIME = 0.3f;
    public const float BRAKE_INC_MAX_TIME = 0.4f;
    public const float BRAKE_DEC_MIN_TIME = 0.3f;
    public const float BRAKE_DEC_MAX_TIME = 0.4f;
    public const float BRAKE_MIN_SPEED = 0.0f;
    public const float BRAKE_MAX_SPEED = 40.0f;
}
