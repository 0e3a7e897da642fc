/*
 * Declares P/Invoke entry points into the native "XboxOneWheel" library for wheel callbacks,
 * enumeration, state, force feedback, power and autocentering. Wheels are addressed by the ulong
 * id that GetWheelId returns for an index below GetNumWheelsConnected.
 */
using System.Security;
using System.Runtime.InteropServices;

namespace DORNEMEX.Platform.XboxOne
{
    /// <summary>
    /// Skips the runtime's security stack walk on every call into the native library.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public static class XboxWheelDLLImport
    {
        /// <summary>
        /// A delegate passed to native code must be kept referenced by the caller for as long as
        /// the native side may call it, because the marshalled function pointer does not keep it
        /// alive.
        /// </summary>
        public delegate void WheelConnectedFn_t(ulong controllerId);
        public delegate void WheelDisconnectedFn_t(ulong controllerId);


        [DllImport("XboxOneWheel")]
        public extern static void InstallWheelConnectedFn(WheelConnectedFn_t f);


        [DllImport("XboxOneWheel")]
        public extern static void InstallWheelDisconnectedFn(WheelDisconnectedFn_t f);
        
        [DllImport("XboxOneWheel")]
        public extern static void Initialize();

        [DllImport("XboxOneWheel")]
        public extern static int GetNumWheelsConnected();

        [DllImport("XboxOneWheel")]
        public extern static ulong GetWheelId(int idx);

        [DllImport("XboxOneWheel")]
        public extern static bool GetWheelState(ulong id, ref XboxWheelState state);

        [DllImport("XboxOneWheel")]
        public extern static int GetSteeringRange(ulong id);
        
        [DllImport("XboxOneWheel")]
        public extern static bool SetWheelConstantForce(ulong id, float force);

        [DllImport("XboxOneWheel")]
        public extern static uint GetWheelXboxUserId(ulong id);

        [DllImport("XboxOneWheel")]
        public extern static uint GetWheelVidPid(ulong id);

        [DllImport("XboxOneWheel")]
        public extern static uint SetWheelPowerLevel(ulong id, float p);
        
        [DllImport("XboxOneWheel")]
        public extern static void ReinitWheel(ulong id);

        [DllImport("XboxOneWheel")]
        public extern static void ReinitWheels();
        
        [DllImport("XboxOneWheel")]
        public extern static void SetAutocenter(ulong id, int on);

        /// <summary>
        /// Bool overload that maps true to 1 and false to 0 before calling the native int version.
        /// </summary>
        public static void SetAutocenter(ulong id, bool on)
        {
            SetAutocenter(id, on ? 1 : 0);
        }
    }
}
