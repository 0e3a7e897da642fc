/*
 * Managed declarations that mirror FMOD native types: enums, sequential structs for 3D attributes
 * and asynchronous read requests, special DSP index constants, and callback delegates. Sequential
 * layout keeps the fields in native order, so reordering or inserting fields would break the
 * native view of these structs.
 */
using System;
using System.Runtime.InteropServices;

namespace FMOD
{
    public enum CHANNELORDER
    {
        DEFAULT,
        WAVEFORMAT,
        PROTOOLS,
        ALLMONO,
        ALLSTEREO,
        ALSA,
        MAX,
    };

    [StructLayout(LayoutKind.Sequential)]
    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR velocity;
        public VECTOR forward;
        public VECTOR up;
    }

    public struct CHANNELCONTROL_DSP_INDEX
    {
        /// <summary>
        /// These are negative so they never collide with real DSP positions, which count from zero.
        /// </summary>
        public const int HEAD = -1;
        public const int FADER = -2;
        public const int TAIL = -3;
    };

    public enum CHANNELCONTROL_TYPE
    {
        CHANNEL,
        CHANNELGROUP,
    };

    public enum CHANNELCONTROL_CALLBACK_TYPE
    {
        END,
        VIRTUALVOICE,
        SYNCPOINT,
        OCCLUSION,
        MAX,
    };

    public delegate float CB_3D_ROLLOFFCALLBACK(IntPtr channelraw, float distance);

    [StructLayout(LayoutKind.Sequential)]
    public struct ASYNCREADINFO
    {
        public IntPtr handle;
        public uint /* unsigned int     */ offset;
        public uint /* unsigned int     */ sizebytes;
        public int /* int              */ priority;
        public IntPtr /* void*             */ userdata;
        public IntPtr /* void*             */ buffer;
        public uint /* unsigned int     */ bytesread;
        public ASYNCREADINFO_DONE_CALLBACK /* FMOD_FILE_ASYNCDONE_FUNC*/ done;
    }

    /// <summary>
    /// A delegate handed to native code must stay referenced on the managed side for as long as
    /// native code may call it, or the garbage collector can reclaim it.
    /// </summary>
    public delegate RESULT ASYNCREADINFO_DONE_CALLBACK(IntPtr /* FMOD_ASYNCREADINFO* */  info, RESULT result);
}
