// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace NHostData
{
// ========================================================================== //
// SECTION ::                        Structs                              :: //
// ========================================================================== //

public struct GhostLineFrame
{
	/// <summary>
	/// Pairs two Point3D values, p and v, per frame; as a struct, assigning a frame copies both
	/// fields.
	/// </summary>
	public CalmeNo.Point3D p;
	public CalmeNo.Point3D v;
}
}// namespace NHostData
