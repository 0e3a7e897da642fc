// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace CalmeNo
{
// ========================================================================== //
// SECTION ::                        Structs                              :: //
// ========================================================================== //

public struct Matrix
{
	/// <summary>
	/// Three Point3D basis vectors for the x, y and z axes, stored as separate fields; Frame embeds
	/// a Matrix as its rot field.
	/// </summary>
	public CalmeNo.Point3D basis_x;
	public CalmeNo.Point3D basis_y;
	public CalmeNo.Point3D basis_z;
}
}// namespace CalmeNo
