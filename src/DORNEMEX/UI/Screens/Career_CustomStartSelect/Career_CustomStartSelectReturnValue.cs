/*
 * Choice returned by the custom career start screen, with NONE first at zero.
 */
namespace DORNEMEX.UI.Screens.Career_CustomStartSelect {
    public enum Career_CustomStartSelectReturnValue {
        NONE,
        CUP,
        XFINITY,
        TRUCK,
        DIRT,
        TRADITIONAL
    };
}
