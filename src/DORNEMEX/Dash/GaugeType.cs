/*
 * Names the dashboard gauge kinds; RPM aliases TACH's value 0, so a switch can list only one of
 * the two.
 */
using UnityEngine;

namespace DORNEMEX.Dash
{
	public enum GaugeType
	{
		TACH,
		WATER_TEMP,
		WATER_PRESSURE,
		OIL_TEMP,
		OIL_PRESSURE,
		VOLTS,
		FUEL,
		FUEL_PRESSURE,
		GEAR,
		SPEED,
		RPM = TACH,
	}
}
