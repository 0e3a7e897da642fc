// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;
using CalmeNo;

namespace NHostData
{
public struct TerrainHeightQuery
{
	public int flags;
	public float x;
	public float z;
	/// <summary>
	/// cur_cookie, TerrainHeightResult.new_cookie and the value from
	/// ITerrainProvider.GetInvalidCookie are all plain ints. The provider alone decides which int
	/// counts as invalid.
	/// </summary>
	public int cur_cookie;
}

public struct TerrainHeightResult
{
	public float height;
	public Point3D normal;
	public int surface_type;
	public int new_cookie;
}

public struct TerrainSphereQuery
{
	public Point3D center;
	public float radius;
}

public struct TerrainSphereResult
{
	public Point3D normal;
	public float depth;
}

public interface ITerrainProvider
{
	/// <summary>
	/// Because result is an out parameter, an implementation always assigns it, even when it
	/// returns false.
	/// </summary>
	bool PerformQuery(out NHostData.TerrainHeightResult result, NHostData.TerrainHeightQuery query);
	bool PerformSphereIntersection(out NHostData.TerrainSphereResult result, NHostData.TerrainSphereQuery query);
	int GetInvalidCookie();
}
}// namespace NHostData
