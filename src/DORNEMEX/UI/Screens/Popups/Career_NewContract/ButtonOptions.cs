/*
 * Two-button choice for the new contract popup, starting at zero.
 */
namespace DORNEMEX.UI.Screens.Popups.Career_NewContract {
    public enum ButtonOptions {
        OPTION1 = 0,
        OPTION2
    };
}
