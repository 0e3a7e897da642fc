/*
 * Controller kind for the settings screen: steering wheel or gamepad.
 */
namespace DORNEMEX.UI.Screens.Options_ControllerSettings {
    public enum ControllerType
    {
        WHEEL,
        GAMEPAD
    };
}
