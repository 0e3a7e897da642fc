/*
 * Whether a popup button is shown or hidden.
 */
namespace DORNEMEX.UI.Screens.Popups.MachPopup {
    public enum PopupButtonState
    {
        SHOW,
        HIDE
    };
}
