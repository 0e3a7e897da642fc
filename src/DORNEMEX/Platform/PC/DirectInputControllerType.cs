namespace DORNEMEX.Platform.PC
{
    // Can be set on a DirectInputController to allow it to appearantly support both
    // keyboard and gamepad mappings
    public enum DirectInputControllerType
    {
        /// <summary>
        /// INVALID sits last, so the two real types keep the values 0 and 1.
        /// </summary>
        KEYBOARD,
        GAMECTRL,

        INVALID,
    }

}
