// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;
using CalmeNo;

namespace NHostData
{
public struct WheelSetup
{
	/// <summary>
	/// Per-wheel part of a garage setup.
	/// </summary>
	public float spring;
	public float bump;
	public float rebound;
	public float camber;
	public float tire_pressure;
}
}// namespace NHostData
