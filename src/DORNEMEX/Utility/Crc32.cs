/*
 * Table-driven CRC: the constructor precomputes one entry per byte value from poly, and
 * ComputeChecksum folds each input byte through that table.
 */
using UnityEngine;
using System;

namespace DORNEMEX.Utility
{
    public class Crc32
    {
        uint[] table;
        public Crc32()
        {
            uint poly = 0xedb88320;
            table = new uint[256];
            uint temp = 0;
            for (uint i = 0; i < table.Length; ++i)
            {
                temp = i;
                // Each entry is i shifted right eight times, XORing poly in whenever the bit
                // shifted out was 1.
                for (int j = 8; j > 0; --j)
                {
                    if ((temp & 1) == 1)
                    {
                        temp = (temp >> 1) ^ poly;
                    }
                    else
                    {
                        temp >>= 1;
                    }
                }
                table[i] = temp;
            }
        }
      
        public uint ComputeChecksum(byte[] bytes)
        {
            uint crc = 0xffffffff;
            for(int i = 0; i < bytes.Length; ++i)
            {
                // The table index is the register's low byte XORed with the next input byte.
                byte index = (byte)(((crc) & 0xff) ^ bytes[i]);
                crc = (crc >> 8) ^ table[index];
            }
            // The register starts at all ones and is inverted at the end, so an empty array yields
            // 0.
            return ~crc;
        }
        
        public byte[] ComputeChecksumBytes(byte[] bytes)
        {
            // BitConverter uses the machine's byte order, so the four bytes follow
            // BitConverter.IsLittleEndian.
            return BitConverter.GetBytes(ComputeChecksum(bytes));
        }
    }

}
