namespace DORNEMEX.Input
{
    /// <summary>
    /// Input for one player, merged across every device associated with that player.
    /// </summary>
    public interface IPlayerControls
    {
        // Redundant association is prevented
        void AssociateDevice(IMGIInputDevice d);
        bool HasAssociatedDevice(IMGIInputDevice d);

        // Set ignore_persistence to true to forcibly remove all devices
        void ClearAssociatedDevices(bool ignore_persistence = false);

        /// <summary>
        /// HasPrimaryDevice tells whether a device is present before this is called.
        /// </summary>
        IMGIInputDevice GetPrimaryDevice();
        bool HasPrimaryDevice();
        bool HasWheel();

        /// <summary>
        /// The capabilities of all associated devices ORed together.
        /// </summary>
        DeviceCaps GetAllDeviceCaps();

        // Failures quiet in release build
        void SetForceFeedback(float force);
        void SetRumble(float rumble1, float rumble2);

        void UpdateTelemetry(TelemetryData d);

        /// <summary>
        /// Feeds track enter and leave events to the associated devices.
        /// </summary>
        void NotifyEvent(PlayerControlsEvent e);

        // For accessing inputs combining all controllers on the player
        IGameControllerState GetGameControllerState();

        // Used for UI: Will be false if the input system's UIEnabled flag is false
        bool ButtonHit( GameDigitalControlType c );
        bool ButtonDown( GameDigitalControlType c );

        // Use for non-UI controls
        bool ButtonHitIgnoringUIEnabled( GameDigitalControlType c );
        bool ButtonDownIgnoringUIEnabled( GameDigitalControlType c );

        // Used when changing from one stage to another in the replay
        void ClearButtonHits();
    }
}
