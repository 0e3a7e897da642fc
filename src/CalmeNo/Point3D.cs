// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace CalmeNo
{
// ========================================================================== //
// SECTION ::                        Structs                              :: //
// ========================================================================== //

public struct Point3D
{
	/// <summary>
	/// Three sequential floats, so native code can take it by reference.
	/// </summary>
	public float x;
	public float y;
	public float z;

	public Point3D(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public Point3D(Vector3 v)
	{
		x = v.x;
		y = v.y;
		z = v.z;
	}

	public Vector3 Convert()
	{
		return new Vector3(x, y, z);
	}
}
}// namespace CalmeNo
