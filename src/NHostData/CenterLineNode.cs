// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace NHostData
{
// ========================================================================== //
// SECTION ::                        Structs                              :: //
// ========================================================================== //

public struct CenterLineNode
{
	/// <summary>
	/// Each node pairs a Point2D p with a float width; no unit or range for either is fixed here.
	/// </summary>
	public CalmeNo.Point2D p;
	public float width;
}
}// namespace NHostData
