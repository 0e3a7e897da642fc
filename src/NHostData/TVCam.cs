// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;
using CalmeNo;

namespace NHostData
{
public enum TVCameraType
{
	TVCT_STANDARD,
	TVCT_WIDE,
	TVCT_CLOSE,
	TVCT_AERIAL,
}

/// <summary>
/// A trackside TV camera as handed to the camera system.
/// </summary>
public struct TVCamData
{
	public int origin;
	/// <summary>
	/// cam_type is a plain int, not the TVCameraType enum declared above; nothing here ties the two
	/// together.
	/// </summary>
	public int cam_type;
	public Point3D pt;
	public Quat rot;
	public float fov;
	public bool is_boom;
	public Point3D boom_end_pt;
	public Quat boom_end_rot;
	public float boom_end_fov;
	public bool funky_fov;
	public bool shakey;
	public bool rumble;
	public bool hermite_boom;
}

public struct TVCamOriginData
{
	public Point2D swap_pos;
	public int tvcam_group;
}

/// <summary>
/// C# requires every implementation to assign dst before it returns, so dst holds a value even when
/// a call returns false. What false means is left to the implementation.
/// </summary>
public interface ITVCamProvider
{
	bool GetOrigin(out NHostData.TVCamOriginData dst, int idx);
	bool GetData(out NHostData.TVCamData dst, int idx);
}
}// namespace NHostData
