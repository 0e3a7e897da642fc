/*
 * Declares a marker attribute with no data and an enum extension that checks whether all bits of
 * one flag are set.
 */
using System;
using UnityEngine;

namespace Alloy
{
    public class EnumFlagsAttribute : PropertyAttribute 
    {
        public EnumFlagsAttribute()
        {

        }
    }

    public static class EnumExtension
    {
        public static bool HasFlag(this Enum keys, Enum flag)
        {
            int intKeys = Convert.ToInt32(keys);
            int intFlag = Convert.ToInt32(flag);
            // Example: keys 6 and flag 2 give 6 & 2 = 2, so true; a zero flag always passes.
            return (intKeys & intFlag) == intFlag;
        }
    }
}
