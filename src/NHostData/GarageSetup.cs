// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace NHostData
{
// ========================================================================== //
// SECTION ::                        Structs                              :: //
// ========================================================================== //

public struct GarageSetup
{
	/// <summary>
	/// Two AxleSetup values, front and rear, each holding swaybar, toe, height and spoiler.
	/// </summary>
	public NHostData.AxleSetup front;
	public NHostData.AxleSetup rear;
	/// <summary>
	/// One WheelSetup per corner, named lf, rf, lr and rr.
	/// </summary>
	public NHostData.WheelSetup wheel_lf;
	public NHostData.WheelSetup wheel_rf;
	public NHostData.WheelSetup wheel_lr;
	public NHostData.WheelSetup wheel_rr;
	public float wheel_lock;
	public float brake_bias;
	/// <summary>
	/// Seven gear values, gearbox_0 through gearbox_6, are kept as separate fields rather than an
	/// array. The struct therefore holds no array reference, and a copy duplicates every gear
	/// value.
	/// </summary>
	public float gearbox_0;
	public float gearbox_1;
	public float gearbox_2;
	public float gearbox_3;
	public float gearbox_4;
	public float gearbox_5;
	public float gearbox_6;
	public float rear_end_ratio;
	public float wedge;
	public float left_weight;
	public float nose_weight;
	public float fuel_level;
	public float trim;
	public float trackbar_l;
	public float trackbar_r;
	public float tilt;
	public float reserved0;
	public float reserved1;
	public float qualify_time;
}
}// namespace NHostData
