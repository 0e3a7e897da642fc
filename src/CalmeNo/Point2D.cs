// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace CalmeNo
{
// ========================================================================== //
// SECTION ::                        Structs                              :: //
// ========================================================================== //

public struct Point2D
{
	/// <summary>
	/// A point on the ground plane (x and world z), or a min/max pair.
	/// </summary>
	public float x;
	public float y;

	public Point2D(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	public Vector2 Convert()
	{
		return new Vector2(x, y);
	}

	/// <summary>
	/// a + b * scale.
	/// </summary>
	public static Point2D AddScaled(Point2D a, Point2D b, float scale)
	{
		return new Point2D(a.x + b.x * scale, a.y + b.y * scale);
	}
}
}// namespace CalmeNo
