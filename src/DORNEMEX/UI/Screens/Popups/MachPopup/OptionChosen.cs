/*
 * Popup result in which ACCEPT, BACK and CANCEL alias OPTION1 to OPTION3.
 */
namespace DORNEMEX.UI.Screens.Popups.MachPopup {
    public enum OptionChosen
    {
        OPTION1 = 0,
        ACCEPT = 0,
        OPTION2 = 1,
        BACK = 1,
        OPTION3 = 2,
        CANCEL = 2
    };
}
