/*
 * A length plus a fixed 1400-byte buffer, laid out sequentially so it can be marshaled to
 * unmanaged code as an inline array.
 */
using System;
using System.Runtime.InteropServices;

// this maps to FrameworkNetPacketData
[StructLayout(LayoutKind.Sequential)]
public class FrameworkNetPacket
{
  public FrameworkNetPacket()
  {
    len = 0;
    data = new byte[1400];
  }
  public Int32 len;
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1400)]
  public byte[] data;
};
