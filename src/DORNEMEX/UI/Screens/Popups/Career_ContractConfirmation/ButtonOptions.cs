/*
 * Two-button choice for the contract confirmation popup, starting at zero.
 */
namespace DORNEMEX.UI.Screens.Popups.Career_ContractConfirmation {
    public enum ButtonOptions {
        OPTION1 = 0,
        OPTION2
    };
}
