// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace NHostData
{
// ========================================================================== //
// SECTION ::                        Structs                              :: //
// ========================================================================== //

public struct AxleSetup
{
	/// <summary>
	/// Four floats per axle; GarageSetup holds one AxleSetup for the front and one for the rear, so
	/// each value appears twice per setup.
	/// </summary>
	public float swaybar;
	public float toe;
	public float height;
	public float spoiler;
}
}// namespace NHostData
