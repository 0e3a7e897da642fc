/*
 * Mirrors one polled device state in a fixed sequential layout that native code can fill directly.
 * Because the axes and button words are separate fields rather than arrays, the methods give
 * indexed access to them. get_axis reads an axis by number, and button_is_down and set_button
 * address the 256 button bits through the eight 32-bit words. Out-of-range indices read as 0 or
 * false and are ignored on write. GUID mirrors the native identifier layout in the same way.
 */
using System.Runtime.InteropServices;

namespace DORNEMEX.Input
{
    /// <summary>
    /// One DirectInput poll as the native layer fills it: eight raw axes (-32768..32767) and 256
    /// button bits in eight words. Joysticks use bits 0..127 for buttons and 128.. for the POV
    /// hats (four bits per hat); keyboards use one bit per scan code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DORNEMEXJoyState
    {
        public const int NUM_AXES    = 8;
        public const int NUM_BUTTONS = 256;

        /// <summary>
        /// Separate int and uint fields give the struct a fixed 64-byte layout. Reordering or
        /// retyping them would shift what the native layer writes into each field.
        /// </summary>
        public int axis0;
        public int axis1;
        public int axis2;
        public int axis3;
        public int axis4;
        public int axis5;
        public int axis6;
        public int axis7;

        public uint buttons0;
        public uint buttons1;
        public uint buttons2;
        public uint buttons3;
        public uint buttons4;
        public uint buttons5;
        public uint buttons6;
        public uint buttons7;

        public int get_axis(int idx)
        {
            switch (idx)
            {
                case 0: return axis0;
                case 1: return axis1;
                case 2: return axis2;
                case 3: return axis3;
                case 4: return axis4;
                case 5: return axis5;
                case 6: return axis6;
                case 7: return axis7;
                default: return 0;
            }
        }

        /// <summary>
        /// Word lookup shared by both button methods. Any idx outside 0..7 yields 0, though neither
        /// caller can pass one after its range check.
        /// </summary>
        uint get_word(int idx)
        {
            switch (idx)
            {
                case 0: return buttons0;
                case 1: return buttons1;
                case 2: return buttons2;
                case 3: return buttons3;
                case 4: return buttons4;
                case 5: return buttons5;
                case 6: return buttons6;
                case 7: return buttons7;
                default: return 0;
            }
        }

        public bool button_is_down(int idx)
        {
            if (idx < 0 || idx >= NUM_BUTTONS)
            {
                return false;
            }
            // idx >> 5 picks the word and idx & 31 the bit within it. Button 40 is bit 8 of
            // buttons1, and keyboard ENTER (28) is bit 28 of buttons0.
            return (get_word(idx >> 5) & (1u << (idx & 31))) != 0;
        }

        /// <summary>
        /// Because this is a struct, set_button changes only the copy it is called on. A state
        /// stored in a field or collection must be modified in place, not through a copy taken from
        /// it.
        /// </summary>
        public void set_button(int idx, bool down)
        {
            if (idx < 0 || idx >= NUM_BUTTONS)
            {
                return;
            }
            // Read-modify-write: the bit is set or cleared in the local w, then the switch below
            // stores w back into the same word it came from.
            uint bit = 1u << (idx & 31);
            uint w = get_word(idx >> 5);
            w = down ? (w | bit) : (w & ~bit);
            switch (idx >> 5)
            {
                case 0: buttons0 = w; break;
                case 1: buttons1 = w; break;
                case 2: buttons2 = w; break;
                case 3: buttons3 = w; break;
                case 4: buttons4 = w; break;
                case 5: buttons5 = w; break;
                case 6: buttons6 = w; break;
                case 7: buttons7 = w; break;
            }
        }
    }

    /// <summary>
    /// The native GUID layout, filled by DirectInputFFImport.GetDeviceGUID/GetProductGUID.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct GUID
    {
        public int   Data1;
        public short Data2;
        public short Data3;
        /// <summary>
        /// ByValArray with SizeConst 8 lays Data4 out inline as eight bytes. With the 4-, 2- and
        /// 2-byte fields before it, the struct comes to 16 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Data4;
    }
}
