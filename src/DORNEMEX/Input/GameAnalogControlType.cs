/*
 * Numbers the game-level analog controls from 0, so MAX (19) is their count and any member
 * inserted before it raises that count.
 */
namespace DORNEMEX.Input
{
    public enum GameAnalogControlType
    {
        STEER = 0,
        STEER_LEFT,
        STEER_RIGHT,

        THROTTLE,
        BRAKE,

        CLUTCH, // shifting

        LOOK, // look
        LOOK_LEFT,
        LOOK_RIGHT,
        LOOK_FWD_BACK,   // DX11

        BLIMP_R_TRIGGER,
        BLIMP_L_STICK_X,
        BLIMP_L_STICK_Y,
        BLIMP_R_STICK_X,
        BLIMP_R_STICK_Y,

        REPLAY_SHUTTLE,

        UI_ROTATE_LEFT_RIGHT,
        UI_ZOOM_IN_OUT,
        /// <summary>
        /// This sits after the UI controls instead of beside BLIMP_R_TRIGGER, so its value is 18.
        /// </summary>
        BLIMP_L_TRIGGER,
        MAX
    }
}
