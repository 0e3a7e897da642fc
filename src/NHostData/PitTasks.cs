// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;
using CalmeNo;

namespace NHostData
{
public enum PitTires
{
	PIT_TIRES_NONE,
	PIT_TIRES_FOUR,
	PIT_TIRES_TWO_LEFT,
	PIT_TIRES_TWO_RIGHT,
}

/// <summary>
/// Fuel to add. The pit menus offer the values from PIT_FUEL_HALF_CAN on (option index + 2).
/// </summary>
public enum PitFuel
{
	PIT_FUEL_NONE,
	PIT_FUEL_SPLASH,
	PIT_FUEL_HALF_CAN,
	PIT_FUEL_ONE_CAN,
	PIT_FUEL_ONE_AND_A_HALF_CANS,
	PIT_FUEL_TWO_CANS,
}

public enum PitDamage
{
	PIT_DAMAGE_NOREPAIR,
	PIT_DAMAGE_REPAIR,
}

/// <summary>
/// What the crew does at a player stop. Adjustments hold 1e31 for "leave as is".
/// </summary>
public struct PitTasks
{
	public NHostData.PitTires tires;
	public NHostData.PitFuel fuel;
	public NHostData.PitDamage damage;
	public float wedge;
	public float tape;
	public float pressure_lf;
	public float pressure_rf;
	public float pressure_lr;
	public float pressure_rr;
	public float debug_force_pit_task_duration;
}
}// namespace NHostData
