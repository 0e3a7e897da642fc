// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace CalmeNo
{
// ========================================================================== //
// SECTION ::                        Structs                              :: //
// ========================================================================== //

public struct Segment2D
{
	/// <summary>
	/// Two Point2D endpoints; no constructor or check requires a and b to differ, so a zero-length
	/// segment can be represented.
	/// </summary>
	public CalmeNo.Point2D a;
	public CalmeNo.Point2D b;
}
}// namespace CalmeNo
