// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;

namespace CalmeNo
{
// ========================================================================== //
// SECTION ::                        Functions                            :: //
// ========================================================================== //

public static class Util
{
	/// <summary>
	/// Skips the square root, which is enough for comparing distances. (0,0) to (3,4) gives 25
	/// here, where DistanceBetween gives 5.
	/// </summary>
	public static float DistanceBetweenSqr(Point2D a, Point2D b)
	{
		float dx = a.x - b.x;
		float dy = a.y - b.y;
		return dx * dx + dy * dy;
	}

	public static float DistanceBetween(Point2D a, Point2D b)
	{
		return Mathf.Sqrt(DistanceBetweenSqr(a, b));
	}

	public static float Length(Point2D p)
	{
		return Mathf.Sqrt(p.x * p.x + p.y * p.y);
	}

	public static float Length(Point3D p)
	{
		return Mathf.Sqrt(p.x * p.x + p.y * p.y + p.z * p.z);
	}

	/// <summary>
	/// Same direction, given length; a zero vector stays zero.
	/// </summary>
	public static Point2D SetLength(Point2D p, float len)
	{
		// Scales each component by len / l, so (3,4) with len 10 has l = 5 and becomes (6,8). The
		// test stops the division from running when l is 0.
		float l = Length(p);
		if (l <= 0)
			return p;
		return new Point2D(p.x * len / l, p.y * len / l);
	}

	public static Point3D SetLength(Point3D p, float len)
	{
		float l = Length(p);
		if (l <= 0)
			return p;
		return new Point3D(p.x * len / l, p.y * len / l, p.z * len / l);
	}

	/// <summary>
	/// Because a zero vector comes back as zero, callers cannot assume the result has length 1.
	/// </summary>
	public static Point2D Normalize(Point2D p)
	{
		return SetLength(p, 1.0f);
	}

	public static Point3D Normalize(Point3D p)
	{
		return SetLength(p, 1.0f);
	}

	public static Point3D Cross(Point3D a, Point3D b)
	{
		// Standard component formula. Cross((1,0,0), (0,1,0)) gives (0,0,1), and swapping the
		// arguments negates the result.
		return new Point3D(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	}

	/// <summary>
	/// The direction turned a quarter turn clockwise seen from above (x right, y forward).
	/// </summary>
	public static Point2D TurnRight(Point2D p)
	{
		// Forward (0,1) becomes (1,0), pointing right. Applying it twice gives (0,-1), the reverse
		// of the start.
		return new Point2D(p.y, -p.x);
	}
}
}// namespace CalmeNo
