/*
 * Numbers a controller's digital inputs. Physical buttons and shifter positions come first (0-19),
 * then UI, gameplay and replay actions (20-54), with MAX at 55. Because the aliases below share
 * values with real members, a switch on this enum can't list an alias and its target together.
 */
namespace DORNEMEX.Input
{
    public enum ControllerDigitalControlType
    {
        START = 0,
        SELECT,
        DPAD_UP,
        DPAD_DOWN,
        DPAD_LEFT,
        DPAD_RIGHT,
        NORTH,
        SOUTH,
        EAST,
        WEST,
        L_BUMPER,
        R_BUMPER,
        L_STICK,
        R_STICK,
        SHIFT_R,
        SHIFT_1,
        SHIFT_2,
        SHIFT_3,
        SHIFT_4,
        SHIFT_5,
        UI_ACCEPT,
        UI_CANCEL,
        UI_ALT1,
        UI_ALT2,
        UI_START,
        UI_NEXT_PAGE,
        UI_PREV_PAGE,
        TOGGLE_MIRROR,
        CHANGE_VIEW,
        RACE_INFO,
        CAR_INFO,
        PAUSE,
        SHIFT_UP,
        SHIFT_DOWN,
        DIG_STEER_LEFT,
        DIG_STEER_RIGHT,
        DIG_LOOK_LEFT,
        DIG_LOOK_RIGHT,
        DIG_THROTTLE,
        DIG_BRAKE,
        DIG_CLUTCH,
        DIG_REPLAY_SHUTTLE_LEFT,
        DIG_REPLAY_SHUTTLE_RIGHT,
        REPLAY_FF,
        REPLAY_REW,
        REPLAY_PAUSE,
        BLIMP_R_BUMPER,
        DIG_LOOK_FWD,
        DIG_LOOK_BACK,
        MACRO_RECORD,
        MACRO_PLAY,
        REPLAY_CHANGE_VIEW,
        BLIMP_L_BUMPER,
        REPLAY_TOGGLE_OVERLAYS,
        REPLAY_TOGGLE_MUSIC,
        MAX,

        /// <summary>
        /// The default submit and cancel buttons are aliases of SOUTH (7) and EAST (8), so a
        /// comparison with them matches those face buttons.
        /// </summary>
        PLATFORM_DEFAULT_SUBMIT_BUTTON = SOUTH,
        PLATFORM_DEFAULT_CANCEL_BUTTON = EAST,

        /// <summary>
        /// The block starts at UI_ACCEPT (20) and its end equals MAX (55). A member inserted before
        /// MAX widens the block and shifts every later value.
        /// </summary>
        DISCRETE_SEMANTIC_CONTROLS_START = UI_ACCEPT,
        DISCRETE_SEMANTIC_CONTROLS_END = MAX,
    }
}
