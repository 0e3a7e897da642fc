// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace CalmeNo
{
// ========================================================================== //
// SECTION ::                        Structs                              :: //
// ========================================================================== //

public struct Frame
{
	/// <summary>
	/// rot is a Matrix of three Point3D basis vectors; together with origin it describes a set of
	/// axes placed at a point.
	/// </summary>
	public CalmeNo.Matrix rot;
	public CalmeNo.Point3D origin;
}
}// namespace CalmeNo
