/*
 * Builds three fixed car setups (default, advanced and AI) for the Cup league at this track. Each
 * is an explicit ID2DCarSetups method that fills a new GarageSetup from literals and returns it.
 * No state or input is shared between them, so any call order gives the same values. The default
 * and advanced setups are nearly the same, and their left and right corners mirror each other. The
 * AI setup uses stiffer springs, higher pressures and more ride height.
 */
using NHostData;

namespace GarneVio
{
    /// <summary>
    /// Instances are created by CanadianTire's GetLeagueSpecificTrackData for CUP. The setup
    /// methods are reached through the ID2DCarSetups interface.
    /// </summary>
    public class CanadianTireCupTrackData : ID2DLeagueSpecificTrackData, ID2DCarSetups
    {
        /// <summary>
        /// Baseline setup. The advanced setup differs only in front swaybar, nose weight and the
        /// two trackbars.
        /// </summary>
        GarageSetup ID2DCarSetups.GetDefaultSetup()
        {
            GarageSetup setup = new GarageSetup();
            // 0.5861816 here against 0.4358063 in the advanced setup and 0.772476 in the AI setup.
            setup.front.swaybar = 0.5861816f;
            setup.front.toe = 0.525f;
            // Front and rear heights are 0.0625 in both human setups, against 0.25 for AI.
            setup.front.height = 0.0625f;
            setup.front.spoiler = 0.35f;
            setup.rear.swaybar = 0.0625f;
            setup.rear.toe = 0.6f;
            setup.rear.height = 0.0625f;
            setup.rear.spoiler = 1f;
            // Left and right values are equal at each axle, front and rear. Front springs are 0.55
            // and rear 0.35.
            setup.wheel_lf.spring = 0.55f;
            setup.wheel_lf.bump = 0.5f;
            setup.wheel_lf.rebound = 0.3333333f;
            setup.wheel_lf.camber = 0.41f;
            // Tire pressure is 21.5 in front and 20 at the rear, lower than the AI setup's 28 to
            // 29.75.
            setup.wheel_lf.tire_pressure = 21.5f;
            setup.wheel_rf.spring = 0.55f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.3333333f;
            setup.wheel_rf.camber = 0.41f;
            setup.wheel_rf.tire_pressure = 21.5f;
            setup.wheel_lr.spring = 0.35f;
            setup.wheel_lr.bump = 0.3333333f;
            setup.wheel_lr.rebound = 0.5f;
            setup.wheel_lr.camber = 0.466667f;
            setup.wheel_lr.tire_pressure = 20f;
            setup.wheel_rr.spring = 0.35f;
            setup.wheel_rr.bump = 0.3333333f;
            setup.wheel_rr.rebound = 0.5f;
            setup.wheel_rr.camber = 0.466667f;
            setup.wheel_rr.tire_pressure = 20f;
            // wheel_lock is 0.28571 in both human setups and 0.610865 for AI.
            setup.wheel_lock = 0.28571f;
            setup.brake_bias = 0.85f;
            // The same 2.8, 1.8, 1.3, 1, 0.6, 0.2, 0.5 gearing and rear_end_ratio 3.7 are used in
            // all three setups of this class.
            setup.gearbox_0 = 2.8f;
            setup.gearbox_1 = 1.8f;
            setup.gearbox_2 = 1.3f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.7f;
            setup.wedge = 0.5f;
            // left_weight is 0.499998 in all three setups, close to even side to side.
            setup.left_weight = 0.499998f;
            setup.nose_weight = 0.51f;
            setup.fuel_level = 22f;
            setup.trim = 0f;
            // Both trackbars are 2 here and 4 in the advanced setup; the AI setup uses 0.
            setup.trackbar_l = 2f;
            setup.trackbar_r = 2f;
            setup.tilt = 0f;
            // Written as 0 in every setup rather than left to the constructor's initial values.
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// Copies the default except for three changes: front swaybar 0.4358063, nose weight 0.5
        /// instead of 0.51, and trackbars 4 instead of 2.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAdvancedSetup()
        {
            GarageSetup setup = new GarageSetup();
            // Softer than the default's 0.5861816.
            setup.front.swaybar = 0.4358063f;
            setup.front.toe = 0.525f;
            setup.front.height = 0.0625f;
            setup.front.spoiler = 0.35f;
            setup.rear.swaybar = 0.0625f;
            setup.rear.toe = 0.6f;
            setup.rear.height = 0.0625f;
            setup.rear.spoiler = 1f;
            setup.wheel_lf.spring = 0.55f;
            setup.wheel_lf.bump = 0.5f;
            setup.wheel_lf.rebound = 0.3333333f;
            setup.wheel_lf.camber = 0.41f;
            setup.wheel_lf.tire_pressure = 21.5f;
            setup.wheel_rf.spring = 0.55f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.3333333f;
            setup.wheel_rf.camber = 0.41f;
            setup.wheel_rf.tire_pressure = 21.5f;
            setup.wheel_lr.spring = 0.35f;
            setup.wheel_lr.bump = 0.3333333f;
            setup.wheel_lr.rebound = 0.5f;
            setup.wheel_lr.camber = 0.466667f;
            setup.wheel_lr.tire_pressure = 20f;
            setup.wheel_rr.spring = 0.35f;
            setup.wheel_rr.bump = 0.3333333f;
            setup.wheel_rr.rebound = 0.5f;
            setup.wheel_rr.camber = 0.466667f;
            setup.wheel_rr.tire_pressure = 20f;
            setup.wheel_lock = 0.28571f;
            setup.brake_bias = 0.85f;
            setup.gearbox_0 = 2.8f;
            setup.gearbox_1 = 1.8f;
            setup.gearbox_2 = 1.3f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.7f;
            setup.wedge = 0.5f;
            setup.left_weight = 0.499998f;
            // Drops from the default's 0.51.
            setup.nose_weight = 0.5f;
            setup.fuel_level = 22f;
            setup.trim = 0f;
            // Both trackbars move to 4, keeping left and right equal.
            setup.trackbar_l = 4f;
            setup.trackbar_r = 4f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }

        /// <summary>
        /// AI car setup. Springs, ride height and tire pressures are all higher than in the human
        /// setups. Unlike those, the front corners differ slightly in camber and pressure.
        /// </summary>
        GarageSetup ID2DCarSetups.GetAISetup()
        {
            GarageSetup setup = new GarageSetup();
            // 0.772476 is the stiffest front swaybar of the three setups, and the rear swaybar is
            // 0.
            setup.front.swaybar = 0.772476f;
            setup.front.toe = 0.525f;
            setup.front.height = 0.25f;
            setup.front.spoiler = 0.4f;
            setup.rear.swaybar = 0f;
            setup.rear.toe = 0.5f;
            setup.rear.height = 0.25f;
            setup.rear.spoiler = 1f;
            // Springs are 0.875 in front and 0.775 at the rear, against 0.55 and 0.35 in the human
            // setups.
            setup.wheel_lf.spring = 0.875f;
            setup.wheel_lf.bump = 0.5f;
            setup.wheel_lf.rebound = 0.525641f;
            // Left front camber is 0.39 against 0.41 on the right, and pressures are 29.75 against
            // 29. These are the only left-right differences in this setup.
            setup.wheel_lf.camber = 0.39f;
            setup.wheel_lf.tire_pressure = 29.75f;
            setup.wheel_rf.spring = 0.875f;
            setup.wheel_rf.bump = 0.5f;
            setup.wheel_rf.rebound = 0.525641f;
            setup.wheel_rf.camber = 0.41f;
            setup.wheel_rf.tire_pressure = 29f;
            setup.wheel_lr.spring = 0.775f;
            setup.wheel_lr.bump = 0.294872f;
            setup.wheel_lr.rebound = 0.333333f;
            // Rear camber is 0.266667 here against 0.466667 in the human setups.
            setup.wheel_lr.camber = 0.266667f;
            setup.wheel_lr.tire_pressure = 28f;
            setup.wheel_rr.spring = 0.775f;
            setup.wheel_rr.bump = 0.294872f;
            setup.wheel_rr.rebound = 0.333333f;
            setup.wheel_rr.camber = 0.266667f;
            setup.wheel_rr.tire_pressure = 28f;
            setup.wheel_lock = 0.610865f;
            // brake_bias is 0.8, lower than the 0.85 of the human setups.
            setup.brake_bias = 0.8f;
            setup.gearbox_0 = 2.8f;
            setup.gearbox_1 = 1.8f;
            setup.gearbox_2 = 1.3f;
            setup.gearbox_3 = 1f;
            setup.gearbox_4 = 0.6f;
            setup.gearbox_5 = 0.2f;
            setup.gearbox_6 = 0.5f;
            setup.rear_end_ratio = 3.7f;
            // Wedge is 0.499997 here, against exactly 0.5 in the default and advanced setups.
            setup.wedge = 0.499997f;
            setup.left_weight = 0.499998f;
            setup.nose_weight = 0.502f;
            setup.fuel_level = 22f;
            setup.trim = 0f;
            setup.trackbar_l = 0f;
            setup.trackbar_r = 0f;
            setup.tilt = 0f;
            setup.reserved0 = 0f;
            setup.reserved1 = 0f;
            setup.qualify_time = 0f;
            return setup;
        }
    }
}
