// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace NHostData
{
// ========================================================================== //
// SECTION ::                        Structs                              :: //
// ========================================================================== //

public struct CarUpgrades
{
	/// <summary>
	/// The valid flag travels with the factors, and GetUpgradesByCarNumber fills the whole struct
	/// through its out parameter.
	/// </summary>
	public bool valid;
	/// <summary>
	/// The seventeen factors from power_factor to pitcrew_accuracy share names and order with the
	/// first seventeen ICarUpgradeDeltas properties; that interface has no valid flag, and this
	/// struct has no ss_ or dirt_ fields.
	/// </summary>
	public float power_factor;
	public float redline_factor;
	public float torque_peak_rpm_factor;
	public float power_peak_rpm_factor;
	public float mass_factor;
	public float drag_factor;
	public float front_grip;
	public float rear_grip;
	public float front_downforce;
	public float rear_downforce;
	public float front_compliance;
	public float rear_compliance;
	public float brake_force;
	public float damage_factor;
	public float breakdown_factor;
	public float pitcrew_speed;
	public float pitcrew_accuracy;
}
}// namespace NHostData
