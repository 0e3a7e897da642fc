/*
 * Two-button choice for the hot-seat info popup, starting at zero.
 */
namespace DORNEMEX.UI.Screens.Popups.Career_HotSeatInfo_Popup {
    public enum ButtonOptions {
        OPTION1 = 0,
        OPTION2
    };
}
