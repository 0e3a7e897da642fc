/*
 * Value records used by the AI debugging code. They hold per-wheel data, nearby-car offsets,
 * target points and track segments. ILSeg is the record that PhysDLL.ILResGetCenterlinePoint
 * writes through an out parameter.
 */
using System.Runtime.InteropServices;
using CalmeNo;

namespace AIDebug
{
    #region Structs

    public struct PhysDiags
    {
        /// <summary>
        /// SizeConst fixes the marshalled length at 4 elements, so the array is laid out inline
        /// rather than as a pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4 /*MAX_WHEELS */)]
        public WheelDiags[] wheel;
    };

    public struct ProxerInfo
    {
        public int car_number;
        public Point2D dl;
        public Point2D dv;
        public float rear_x_adjust;
    }

    public struct TargetInfo
    {
        public Point2D right;
        public float race_moveout;
        public float race_speed;
        public Point2D race_targ;
        public Point2D check_targ;
        public Point2D contact_targ;
    }

    public struct ILSeg
    {
        public Point2D p;
        public Point2D r;  // From p to p+1
        public float curvature;
        public float width;
    };
    #endregion
}
