namespace DORNEMEX.Input
{
    //DO-NOT touch numbering of these elements. The menu will be broken.
    public enum CONTROLLER_BUTTONS
    {
        ACCEPT          = 0,
        CANCEL          = 1,
        ALT1            = 2,
        ALT2            = 3,
        START           = 4,
        D_PAD_DOWN      = 5,
        D_PAD_LEFT      = 6,
        D_PAD_RIGHT     = 7,
        D_PAD_UP        = 8,
        R_SHOULDER      = 9,
        L_SHOULDER      = 10,
        R_STICK         = 11,
        L_STICK         = 12,
        D_PAD_UP_DOWN   = 13,
        D_PAD_RIGHT_LEFT = 14,
        SELECT          = 15,
        /// <summary>
        /// Use as the array size when indexing by button.
        /// </summary>
        LENGTH          = 16, // NOT a button, just the length of the list
    };
}
