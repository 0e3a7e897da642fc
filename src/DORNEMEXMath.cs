using UnityEngine;

/// <summary>
/// Small numeric helpers used throughout the race code.
/// </summary>
public static class DORNEMEXMath
{
	public static int iMax(int a, int b) { return a > b ? a : b; }
	public static int iMin(int a, int b) { return a < b ? a : b; }
	public static int iAbs(int a) { return a < 0 ? -a : a; }
	public static int iBound(int x, int lo, int hi) { return x < lo ? lo : (x > hi ? hi : x); }

	public static float Max(float a, float b) { return a > b ? a : b; }
	public static float Min(float a, float b) { return a < b ? a : b; }
	public static float Abs(float a) { return a < 0 ? -a : a; }
	public static float Bound(float x, float lo, float hi) { return x < lo ? lo : (x > hi ? hi : x); }
	public static float Square(float a) { return a * a; }
	public static float SignOf(float a) { return a < 0 ? -1.0f : 1.0f; }

	/// <summary>
	/// Whichever of a and b is further from zero, keeping its sign.
	/// </summary>
	public static float AbsMax(float a, float b) { return Abs(a) >= Abs(b) ? a : b; }

	public static float RadToDegree(float r) { return r * Mathf.Rad2Deg; }
	public static float DegreeToRad(float d) { return d * Mathf.Deg2Rad; }

	/// <summary>
	/// Remainder that is never negative for a positive m.
	/// </summary>
	public static float Mod(float x, float m)
	{
		float r = x % m;
		return r < 0 ? r + m : r;
	}

	public static float Interpolate(float a, float b, float t) { return a + (b - a) * t; }
	public static Vector2 Interpolate(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
	public static Vector3 Interpolate(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
	public static Color Interpolate(Color a, Color b, float t) { return a + (b - a) * t; }

	/// <summary>
	/// Maps x from [a0, a1] onto [b0, b1], clamped to the ends of the range.
	/// </summary>
	public static float Map(float a0, float a1, float b0, float b1, float x)
	{
		if (a0 == a1)
			return b0;
		float t = Bound((x - a0) / (a1 - a0), 0.0f, 1.0f);
		return Interpolate(b0, b1, t);
	}
}
