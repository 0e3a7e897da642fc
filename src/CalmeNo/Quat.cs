// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace CalmeNo
{
// ========================================================================== //
// SECTION ::                        Structs                              :: //
// ========================================================================== //

public struct Quat
{
	/// <summary>
	/// Rotation quaternion in Unity's component order.
	/// </summary>
	public float x;
	public float y;
	public float z;
	public float w;

	/// <summary>
	/// Copies the four components as they are. Nothing is normalised, so a non-unit Unity
	/// quaternion stays non-unit.
	/// </summary>
	public Quat(Quaternion q)
	{
		x = q.x;
		y = q.y;
		z = q.z;
		w = q.w;
	}

	/// <summary>
	/// The inverse of the constructor. new Quat(q).Convert() gives back q's components unchanged,
	/// in the same x, y, z, w order.
	/// </summary>
	public Quaternion Convert()
	{
		return new Quaternion(x, y, z, w);
	}
}
}// namespace CalmeNo
