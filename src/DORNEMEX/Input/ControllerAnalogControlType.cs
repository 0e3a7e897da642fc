/*
 * Numbers a controller's analog inputs from 0 to 19, with MAX at 20.
 */
namespace DORNEMEX.Input
{
    public enum ControllerAnalogControlType
    {
        L_STICK_X = 0,
        L_STICK_Y,
        R_STICK_X,
        R_STICK_Y,
        L_TRIGGER,
        R_TRIGGER,
        CLUTCH_PEDAL,
        UI_LEFTRIGHT,
        UI_UPDOWN,
        UI_SCROLL,
        STEERING,
        LOOK_LEFT_RIGHT,
        REPLAY_SHUTTLE,
        BLIMP_L_STICK_X,
        BLIMP_L_STICK_Y,
        BLIMP_R_STICK_X,
        BLIMP_R_STICK_Y,
        LOOK_FWD_BACK,
        UI_ROTATE_LEFT_RIGHT,
        UI_ZOOM_IN_OUT,
        MAX,

        /// <summary>
        /// The semantic block starts at UI_LEFTRIGHT (7). Its end equals MAX (20), which is not a
        /// real control.
        /// </summary>
        DISCRETE_SEMANTIC_CONTROLS_START = UI_LEFTRIGHT,
        DISCRETE_SEMANTIC_CONTROLS_END = MAX,
    }
}
