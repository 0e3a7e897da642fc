namespace DORNEMEX.UI.MachUI {
    /// <summary>
    /// Actions a screen handler can produce.
    /// </summary>
    public enum HandlerAction {
        HA_ACCEPT,
        HA_ACCEPT_NO_ANIM,
        HA_BACK,
        HA_BACK_ALT,
        HA_OPTION,
        HA_OPTION_ALT,
        HA_OPTION_WITH_ANIM,
        HA_CONFIRM,
        HA_PRESENT,
        HA_PRESENT_ALT,
        HA_UNPRESENT,
        HA_EXIT,
        /// <summary>
        /// Reserved for error reporting.
        /// </summary>
        HA_ERROR, //only for error reporting. Not for normal screens!
        HA_CAREER_VIEW_CONTRACT,
        HA_CAREER_OVERWRITE_CONTRACT,
        // Entry names: a plain entry, and the slides in from either side (the right one plays the alternate transition on).
        HA_THIS = HA_PRESENT,
        SCREEN_SLIDE_LEFT = HA_PRESENT,
        SCREEN_SLIDE_RIGHT = HA_PRESENT_ALT,
    }
}
