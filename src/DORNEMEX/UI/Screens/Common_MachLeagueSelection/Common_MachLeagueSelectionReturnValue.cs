/*
 * League picked on the league selection screen, with NONE first at zero.
 */
namespace DORNEMEX.UI.Screens.Common_MachLeagueSelection {
    public enum Common_MachLeagueSelectionReturnValue {
        NONE,
        CUP,
        XFINITY,
        TRUCK,
        DIRT
    };
}
