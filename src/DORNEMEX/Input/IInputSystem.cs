using System.Collections.Generic;
namespace DORNEMEX.Input
{
    /// <summary>
    /// Owns device registration and works out which player each device belongs to.
    /// </summary>
    public interface IInputSystem
    {
        // Clears out all devices associations
        void ClearAllDeviceAssociations();

        /// <summary>
        /// When off, the UI-side ButtonHit and ButtonDown on player controls report false.
        /// </summary>
        void SetUIEnabled(bool enabled);

        bool IsUIEnabled();

        // Set the mode this system is functionally at
        void SetUpdateMode(InputSystemUpdateModeType mode);

        // NOTE - This takes ownership of device for the lifetime of the registration.
        void RegisterDevice(IMGIInputDevice d);
        /// <summary>
        /// Ends the ownership that RegisterDevice took over the device.
        /// </summary>
        void DeregisterDevice(IMGIInputDevice d);

        // Cleans out all the device registrations
        void DeregisterAllDevices();

        // Whom might be using a given device. Intended to not have multiple players fluttering betweent the same controller
        // creating dis-synchronicity
        bool AnyPlayerOwnsDevice(IMGIInputDevice d);

        // ignore persistence is used when changing the mode of operation.
        // For right now this may be misleading in that this gets rid of persistent devices cross mode when it would like just
        // wants to get rid of the active ones *from* a particular mode
        void ClearDeviceAssociations(IMGIInputDevice d);

        IList<IMGIInputDevice>  GetRegisteredDevices();

        /// <summary>
        /// Counts only devices that report IsPrimaryDevice as true.
        /// </summary>
        int                     GetNumberPrimaryDevicesRegistered();

        // Returns: Device that is pressing this control. May return null
        //
        // I think this call is pretty dangerous (non-orthogonal in palance...). Device A may be pressing XBOX A_BUTTON, and Device B may be pressing XBOX_START
        // Leading to a potential buy having your start button not used.
        // I prefer the PlayerControls::ButtonHit directly from PlayerControls objects, because it returns a value based on the controllers for which that player
        // is configured to use.
        IMGIInputDevice FindDevicePressingButton(ControllerDigitalControlType b);

        /// <summary>
        /// Takes a player slot index.
        /// </summary>
        IPlayerControls GetPlayerControls(int player_idx);


        string GetDigitalControlName(ControllerDigitalControlType c);
        string GetAnalogControlName(ControllerAnalogControlType c);

        IMGIKeyboard GetKeyboard();

        /// <summary>
        /// Debug key polling that goes straight to the keyboard.
        /// </summary>
        bool Debug_GetKeyDown( DORNEMEXKeyCode key );
        bool Debug_GetKeyHit( DORNEMEXKeyCode key );
    }
}
