namespace DORNEMEX.Input
{
    /// <summary>
    /// Game-level buttons; MAX holds the count.
    /// </summary>
    public enum GameDigitalControlType
    {
        // Digital Controls
        // IMPORTANT: UI Controls must be contiguous and start with UI_UP!
        UI_UP = 0,
        /// <summary>
        /// The UI range starts at UI_UP, so nothing else may be inserted before UI_SCROLL_DOWN.
        /// </summary>
        UI_DOWN,
        UI_LEFT,
        UI_RIGHT,
        UI_DIGITAL_UP, // Typically d-pad
        UI_DIGITAL_DOWN,
        UI_DIGITAL_LEFT,
        UI_DIGITAL_RIGHT,
        UI_ANALOG_UP, // Typically analog stick
        UI_ANALOG_DOWN,
        UI_ANALOG_LEFT,
        UI_ANALOG_RIGHT,
        UI_ACCEPT,
        UI_CANCEL,
        UI_ALT_1,
        UI_ALT_2,
        UI_START,
        UI_SELECT,
        UI_SKIP_ANIMATION,
        UI_NEXT_PAGE,
        UI_PREV_PAGE,
        UI_SCROLL_UP,
        UI_SCROLL_DOWN,
        // Gameplay
        PAUSE,
        TOGGLE_MIRROR,
        RACE_INFO,
        CAR_INFO,
        CHANGE_VIEW,
        SHIFT_UP,
        SHIFT_DOWN,
        HELP,

        // Need digital -- Alternate steering control.
        DIG_STEER_LEFT,
        DIG_STEER_RIGHT,

        DIG_THROTTLE,
        DIG_BRAKE,

        FREE_SHIFT_R,
        FREE_SHIFT_1,
        FREE_SHIFT_2,
        FREE_SHIFT_3,
        FREE_SHIFT_4,
        FREE_SHIFT_5,
        FREE_SHIFT_6,

        BLIMP_R_BUMPER, // looks like it is unused?
        BLIMP_DPAD_LEFT,
        BLIMP_DPAD_RIGHT,
        BLIMP_DPAD_UP,
        BLIMP_DPAD_DOWN,

        REPLAY_FF,
        REPLAY_REW,
        REPLAY_PAUSE,

        // Only for when using the DPAD for view changes...
        //
        LOOK_LEFT,
        LOOK_RIGHT,
        LOOK_BACK,


        REPLAY_CHANGE_VIEW,

        BLIMP_L_BUMPER,

        REPLAY_TOGGLE_OVERLAYS,
        REPLAY_TOGGLE_MUSIC,

        /// <summary>
        /// The count, and not a control in its own right.
        /// </summary>
        MAX,
        NUM_CONTROLS = MAX
    }
}
