namespace DORNEMEX.Input
{
    /// <summary>
    /// A single physical input device, with its feedback outputs and the hooks for being associated
    /// with a player.
    /// </summary>
    public interface IMGIInputDevice
    {
        // Get name of the device. E.g. XboxOneController
        string GetName();

        // Get a complete name for the device. E.g. XboxOne Controller #0 
        string GetDisplayName();

        /// <summary>
        /// Writes into the state the caller supplies, so no new state object is made on each poll.
        /// </summary>
        void GetState(ref VirtualControllerState s);

        bool IsPrimaryDevice();

        /// <summary>
        /// force runs from 0 to 1.
        /// </summary>
        void SetForceFeedback(float force); // 0..1
        void SetRumble( float rumble1, float rumble2);

        // some association canbe more rigid - e.g. a keyboard is all good until platform (e.g. steam, or pc) is told
        // otherwise. However an xbox controller is totally fine to switch from being a Race input device to a UI input device
        bool DoesPersistAssociation();
        /// <summary>
        /// Called when the device is attached to a player slot; OnUnassociated undoes this.
        /// </summary>
        void OnAssociated( int player_idx );
        void OnUnassociated();
        void OnEnterTrack();
        void OnLeaveTrack();

        DeviceCaps GetCaps();
        bool IsWheel();
        /// <summary>
        /// Only has meaning when IsWheel returns true.
        /// </summary>
        float GetWheelSteeringRange();

        void UpdateTelemetry(TelemetryData d);

        // For accessing rarely-needed specialized APIs
        IMGIXboxOneController GetXboxOneController();
    }
}
