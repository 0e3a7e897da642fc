// ========================================================================== //
// SECTION ::                    Standard Includes                        :: //
// ========================================================================== //

using UnityEngine;
using CalmeNo;

namespace NHostData
{
/// <summary>
/// Host services the native simulation calls back into. CPhysInitializer hands them over.
/// </summary>
public interface IRecordProvider
{
	void Reset();
	/// <summary>
	/// Lap and finish reports identify the car by index, while the damage report and record lap
	/// time use player_id.
	/// </summary>
	void NewLap(int car, int lap, float time, int pos);
	void RaceOver(int car, int laps_down, int laps_led, float racetime, int current_place);
	/// <summary>
	/// Passed by ref, so the implementation works on the caller's variable rather than a copy, and
	/// any write to it reaches the caller.
	/// </summary>
	void SetDamageReport(ref NHostData.DamageReport src_DamageReport, int player_id);
	float GetRecordLapTime(int player_id);
}

public interface IPitTasksProvider
{
	void NotifyInit(NHostData.PitTasks p, int player_id);
	void NotifyFinished(int player_id);
	void NotifyDamageRepaired(int car_idx);
	/// <summary>
	/// Uses an out parameter, so every implementation must assign p before returning.
	/// </summary>
	void Get(out NHostData.PitTasks p, int player_id);
}

public interface IPitInfoProvider
{
	float CalcRollingStartTime(bool is_long_intro);
	float GetRestartIntercar();
	float GetPitSpeed();
	float GetPitSide(int pit_number);
	/// <summary>
	/// Takes the same long-intro choice as CalcRollingStartTime, plus a time t.
	/// </summary>
	float CalcRollingStartLon0(bool is_long_intro, float t);
	float GetFlagOffset();
	bool DoesPacecarStartOnTrack(bool is_long_intro);
}

public interface IPitStallProvider
{
	int GetStallCount();
	/// <summary>
	/// Both points are out parameters and must be set for the given stall_idx.
	/// </summary>
	void GetStallLocOr(out Point2D loc, out Point2D or, int stall_idx);
	int GetStallForCar(int car_num);
	void GetPitFrameForCar(out Frame dst, int car_num);
}

public interface IPitPhobProvider
{
	void EnterPitLane(int car_idx);
	void LeavePitLane(int car_idx);
	void NearStall(int car_idx);
	void Start(int car_idx, PhysType.PitStopType type, float pit_time);
}

public interface ICenterLineProvider
{
	int GetNodeCount();
	/// <summary>
	/// Nodes are read one at a time by index, and GetNodeCount gives how many exist.
	/// </summary>
	void GetNode(out NHostData.CenterLineNode dst, int idx);
	void GetSFLine(out Segment2D sf);
}

public interface IGhostDataProvider
{
	bool HasGhostLine();
	int GetGhostLineFrameCount();
	void GetGhostLineFrame(out NHostData.GhostLineFrame dst, int idx);
	float GetGhostLineTime();
}

public interface IDiagnosticGFXProvider
{
	/// <summary>
	/// Colour is packed into one int, in the order the argb_color name gives.
	/// </summary>
	void AddTriangle(int argb_color, Point3D a, Point3D b, Point3D c);
	void AddSphere(int argb_color, Point3D center, float rad);
	void Clear();
}

public interface ILogProvider
{
	void LogString(string s);
	void AbnormallyTerminate();
}

public interface IValueFileObjectCollection
{
	string GetName();
	object GetObject(string name);
	/// <summary>
	/// Returns the object and hands back its name through the out parameter, so one call yields
	/// both.
	/// </summary>
	object GetObjectByIndex(out string name, int idx);
}

public interface IValueFileObjectCollectionProvider
{
	NHostData.IValueFileObjectCollection GetObjectCollection(string name);
	/// <summary>
	/// Track info is looked up directly by name, separate from the named collections.
	/// </summary>
	object GetTrackInfoObject(string name);
}
}// namespace NHostData
