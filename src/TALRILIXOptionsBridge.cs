/*
 * Supplies each of four player slots with initial driving-assist and controller-tuning values,
 * taken from the stored per-player settings. The first loop passes assist flags and the second
 * passes controller reals. Whether a wheel is detected decides free shifting, the clutch and the
 * throttle and brake ramp times.
 */
using NHostData;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.Settings;


// For lack of a more detailed breakdown, the idea here is that this class is
// a communication link between the game logic and the DORNEMEX painter.
// Thus we avoid modifying both modules.
public static class TALRILIXOptionsBridge
{
    private static bool should_use_wheel_settings(int player_idx)
    {
        // Decided by the detected controls of that player index, not by any stored preference.
        return DORNEMEX.InputSys.Global().GetPlayerControls(player_idx).HasWheel();
    }

    private static bool should_use_free_shift(int player_idx, PerPlayerSettings sd)
    {
        // Free shifting needs a wheel, the H-shifter type and manual transmission all at once.
        return should_use_wheel_settings(player_idx) 
                && sd.wheelShiftType == ShiftType.SHIFTER
                && sd.automaticTransmission == false;
    }

    private static bool should_use_clutch(int player_idx, PerPlayerSettings sd)
    {
        // auto_clutch is offered as the negation of this, so losing any one condition turns the
        // auto clutch on.
        return should_use_free_shift(player_idx, sd) && sd.wheelClutchOn;
    }

    public static void AddInitialOptions(IOptionsProvider p)
    {
        bool default_yes = true;

        PlayerState ps = GSProxy.playerState;
        for(int pidx = 0;pidx < 4;++pidx) {
            // Only two settings records are read: slot 0 maps to 0, slot 1 to 1, and slots 2 and 3
            // both read player 0's settings.
            int data_pidx = (pidx < 2) ? pidx : 0;
            PerPlayerSettings sd = ps.GetPerPlayerSettingsData(data_pidx);

            // driving assists.
            p.GetPlayerBool(pidx, "arc_stability_help", default_yes);
            p.GetPlayerBool(pidx, "arcade_braking_help", false);
            p.GetPlayerBool(pidx, "auto_clutch", (should_use_clutch(data_pidx, sd) == false));
            p.GetPlayerBool(pidx, "auto_shifting", sd.automaticTransmission);
            p.GetPlayerBool(pidx, "hardcore_mode", false);

            // abs_enable is true for any mode other than off, and abs_high only for AB_HIGH.
            p.GetPlayerBool(pidx, "abs_enable", sd.absBraking != PhysType.ABSBraking.AB_OFF);
            p.GetPlayerBool(pidx, "abs_high", sd.absBraking == PhysType.ABSBraking.AB_HIGH);

            SettingsAddenda.Day1PatchData day1_data = ps.GetSettingsAddenda().GetDay1PatchData();
            // Without day-1 patch data, the collision recovery options are not offered at all.
            // With it, at most one of the two is true, and both are false for other aid values.
            if(day1_data != null) {
                p.GetPlayerBool(pidx, "collision_yc_normal", day1_data.playerCollisionRecoveryAid == PhysType.PlayerCollisionRecoveryAid.PCRA_NORMAL);
                p.GetPlayerBool(pidx, "collision_yc_more", day1_data.playerCollisionRecoveryAid == PhysType.PlayerCollisionRecoveryAid.PCRA_MORE);
            }
        }

        for(int pidx = 0;pidx < 4;++pidx) {
            int data_pidx = (pidx < 2) ? pidx : 0;
            var sd = ps.GetPerPlayerSettingsData(data_pidx);

            // wheel controller options.
            float wheel_sref = should_use_wheel_settings(data_pidx) ? 0f : 0f;

            p.GetControllerReal(pidx, "ff_jolt", 1.0f);
            p.GetControllerBool(pidx, "free_shift", should_use_free_shift(data_pidx, sd));

            p.GetControllerReal(pidx, "brake_dead_spot", 0f);
            p.GetControllerReal(pidx, "brake_overshoot", 0f);
            
            p.GetControllerReal(pidx, "throttle_dead_spot", 0f);
            p.GetControllerReal(pidx, "throttle_overshoot", 0f);

            p.GetControllerReal(pidx, "steer_dead_spot", 0f);
            p.GetControllerReal(pidx, "steer_overshoot", 0f);

            p.GetControllerReal(pidx, "steer_smoothing_f", 0f);

            p.GetControllerReal(pidx, "low_speed_steering", 1f);
            // wheel_sref is 0 either way, so nonlinear steering is always offered as 0.
            p.GetControllerReal(pidx, "nonlinear_steering", wheel_sref);

            p.GetControllerReal(pidx, "speed_sens_steering", 0.5f);
            p.GetControllerReal(pidx, "speed_sens_steering_min_speed", 15.555555f);
            p.GetControllerReal(pidx, "speed_sens_steering_max_speed", 88.88889f);

            p.GetControllerReal(pidx, "ss_nonlinear_a", 0.7f);
            p.GetControllerReal(pidx, "ss_speed_a", 35f);

            p.GetControllerReal(pidx, "ss_nonlinear_b", 1f);
            p.GetControllerReal(pidx, "ss_speed_b", 200f);

            // throttle/braking.
            float throttle_inc_min_time = should_use_wheel_settings(data_pidx) ? 0f : 0.3f;
            float throttle_inc_max_time = should_use_wheel_settings(data_pidx) ? 0f : 0.6f;

            float throttle_dec_min_time = should_use_wheel_settings(data_pidx) ? 0f : 0.075f;
            float throttle_dec_max_time = should_use_wheel_settings(data_pidx) ? 0f : 0.15f;

            float brake_inc_min_time = should_use_wheel_settings(data_pidx) ? 0f : 0.3f;
            float brake_inc_max_time = should_use_wheel_settings(data_pidx) ? 0f : 0.4f;

            float brake_dec_min_time = should_use_wheel_settings(data_pidx) ? 0f : 0.3f;
            float brake_dec_max_time = should_use_wheel_settings(data_pidx) ? 0f : 0.4f;

            // The throttle and brake rate factors come directly from the settings record chosen
            // for that slot.
            p.GetControllerReal(pidx, "throttle_rate_f", sd.throttleRate);
            p.GetControllerReal(pidx, "brake_rate_f", sd.brakeRate);

            p.GetControllerReal(pidx, "throttle_inc_max_time", throttle_inc_max_time);
            p.GetControllerReal(pidx, "throttle_inc_min_time", throttle_inc_min_time);
            p.GetControllerReal(pidx, "throttle_inc_speed_0", 20f);
            p.GetControllerReal(pidx, "throttle_inc_speed_1", 150f);

            p.GetControllerReal(pidx, "throttle_dec_max_time", throttle_dec_max_time);
            p.GetControllerReal(pidx, "throttle_dec_min_time", throttle_dec_min_time);
            p.GetControllerReal(pidx, "throttle_dec_speed_0", 20f);
            p.GetControllerReal(pidx, "throttle_dec_speed_1", 150f);

            p.GetControllerReal(pidx, "brake_inc_max_time", brake_inc_max_time);
            p.GetControllerReal(pidx, "brake_inc_min_time", brake_inc_min_time);
            p.GetControllerReal(pidx, "brake_inc_speed_0", 0.0f);
            p.GetControllerReal(pidx, "brake_inc_speed_1", 40f);

            p.GetControllerReal(pidx, "brake_dec_max_time", brake_dec_max_time);
            p.GetControllerReal(pidx, "brake_dec_min_time", brake_dec_min_time);
            p.GetControllerReal(pidx, "brake_dec_speed_0", 0.0f);
            p.GetControllerReal(pidx, "brake_dec_speed_1", 40f);
        }
    }
}
