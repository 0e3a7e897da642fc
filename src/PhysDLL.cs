/*
 * Binds managed static methods to exports of the native library "phys". Every member is an extern
 * with no managed body, so results and any required call order come from the native side. The
 * calls cover AI tuning and diagnostics, the spotter, physics setup and lifecycle, replay,
 * cameras, per-frame packet reads, qualifying, yellow flags, multiplayer packets, scenarios and
 * stages. Inputs travel as scalars, ANSI strings, ref structs or class pointers. Outputs come back
 * as return values, out structs that the marshaller allocates, or [Out] class packets that the
 * caller allocates and native code fills. The layouts in PhysType must stay in step with the
 * native declarations.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// Turns off the code-access security stack walk that the runtime would otherwise run on each call
/// into phys, which lowers the cost of each call. It does not change how arguments are marshalled.
/// </summary>
[SuppressUnmanagedCodeSecurity]
public static class PhysDLL {

    /// <summary>
    /// PreserveSig=true is the default for DllImport. It hands back the native return value
    /// unchanged instead of treating it as an HRESULT, and the same holds for every entry below.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern PhysType.RaceMode GetRaceMode();
    /// <summary>
    /// A bool return or parameter is marshalled by default as a 4-byte Win32 BOOL, so the native
    /// side must use an int-sized boolean. Zero reads as false and any other value reads as true.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern bool MultiIsEveryoneElseDisconnected();
    [DllImport("phys", PreserveSig=true)] public static extern void PlayerCarForceAI(bool b);
    [DllImport("phys", PreserveSig=true)] public static extern void PlayerCarSetLitePhysics(bool b);
    [DllImport("phys", PreserveSig=true)] public static extern void AIConfigureDraftBuddy(int ai_car, float vs_player_active_t, float vs_player_inactive_t);
    /// <summary>
    /// With out, the marshaller creates dst, native code writes the whole record, and the result is
    /// copied back, so the caller does not need to initialise it.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void AIGetDiags(out AIDebug.Diags dst, int car);
    [DllImport("phys", PreserveSig=true)] public static extern int AIGetCustomSkillForLapTime(float laptime);
    [DllImport("phys", PreserveSig=true)] public static extern void AIGetDraftBuddies(out PhysType.DraftBuddyInfo dst, int subject_car);
    [DllImport("phys", PreserveSig=true)] public static extern void AIAdjustSkillPosition(int car, int position_delta);
    /// <summary>
    /// With no CharSet given, command crosses as a null-terminated ANSI string, and characters
    /// outside the current code page may be replaced during conversion.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void AIDebugCommand(int car, string command, int arg);
    [DllImport("phys", PreserveSig=true)] public static extern void AISetHatingCar(int ai_car, int hated_car);
    [DllImport("phys", PreserveSig=true)] public static extern PhysType.AIIncidentType AIIsAngryIncidentTriggered(int ai_car);
    [DllImport("phys", PreserveSig=true)] public static extern float AIGetPlayerTireWearPerLap();
    [DllImport("phys", PreserveSig=true)] public static extern float AIGetPlayerFuelConsumptionPerLap();
    [DllImport("phys", PreserveSig=true)] public static extern bool ILResGetCenterlinePoint(out AIDebug.ILSeg dst, int idx);
    [DllImport("phys", PreserveSig=true)] public static extern int SpotterGrabNextPhrase();
    [DllImport("phys", PreserveSig=true)] public static extern float SpotterGetCheerTimeRemaining();
    [DllImport("phys", PreserveSig=true)] public static extern void CarDisableAntiTorque();
    /// <summary>
    /// A class parameter crosses as a pointer to its sequential field block rather than as a copy
    /// of the fields on the native stack.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void CarSetDrivingAids([In] PhysType.InGameDrivingAidFactors user_settings);
    [DllImport("phys", PreserveSig=true)] public static extern bool PhysicsIsDLLFailed();
    [DllImport("phys", PreserveSig=true)] public static extern bool _PhysicsIsPaused();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysTaskSetUnityEnabled();
    [DllImport("phys", PreserveSig=true)] public static extern int ShimReset();
    [DllImport("phys", PreserveSig=true)] public static extern void ShimUnloadDLL();
    /// <summary>
    /// Both arguments are pointer-width, so size covers the full address range on 32-bit and 64-bit
    /// builds alike. p_mem is a raw address that the garbage collector does not track.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsMemInit(IntPtr p_mem, IntPtr size);
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsMemDestroy();
    [DllImport("phys", PreserveSig=true)] public static extern bool PhysReplayPlayBegin();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysReplayRewind();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysReplayFastForward();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysReplayPause();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysReplayResume();
    [DllImport("phys", PreserveSig=true)] public static extern bool PhysReplayIsAtEnd();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysReplayShuttle(float delta_t);
    [DllImport("phys", PreserveSig=true)] public static extern bool PhysReplayIsCompletelyHosed();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsCreate(IntPtr p_PhobData, IntPtr p_offset);
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsCreateCar([In] PhysType.CarPhobConstructionData d);
    /// <summary>
    /// opts is a struct passed by value, so native code receives a copy of every field. Its enums
    /// cross as 4-byte ints and its bools as 4-byte BOOLs. Both strings cross as ANSI, and
    /// random_seed32 is a 32-bit signed int.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsBegin([In] PhysType.GameOptions opts, string track_name, string driving_backwards_rules, int random_seed32);
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsStart();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsAbortRace();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsUpdatePlayerSetups();
    /// <summary>
    /// Enum arguments cross as their underlying int; for example, RaceMode.RM_RACE arrives as 2 and
    /// PhysicsRestartType.ONLY_PROVIDERS arrives as 1.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsRestartNewRaceMode(PhysType.RaceMode race_mode, PhysType.PhysicsRestartType restart_type);
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsPause();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsUnpause();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsSetRaceday(bool is_raceday_enabled);
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsPostRace();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsStop();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsEnd();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysicsForceRaceOver();
    [DllImport("phys", PreserveSig=true)] public static extern void CameraConfigureTV(uint flags);
    [DllImport("phys", PreserveSig=true)] public static extern void CameraGetTVCamInfo(out PhysType.TVCamInfo dst, int vid);
    [DllImport("phys", PreserveSig=true)] public static extern void CameraSetType(PhysType.CameraTypeEnum camera, int vid);
    [DllImport("phys", PreserveSig=true)] public static extern void CameraSetFocusCar(int car_id, int vid);
    /// <summary>
    /// ref passes the address of each Point3D, so native code reads the caller's values and any
    /// writes it makes land back in v and av.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void CameraMoveBlimpCamera(ref CalmeNo.Point3D v, ref CalmeNo.Point3D av, float dfov, int viewport_idx);
    [DllImport("phys", PreserveSig=true)] public static extern void CameraSetBlimpCameraIndex(int blimp_camera_idx, int viewport_idx);
    [DllImport("phys", PreserveSig=true)] public static extern void CameraToggleBlimpCameraRelativeToCar(int viewport_idx);
    [DllImport("phys", PreserveSig=true)] public static extern void CameraSetPitboxCameraFrame(ref CalmeNo.Frame f, float fov, int vid);
    [DllImport("phys", PreserveSig=true)] public static extern void LMPhysicsUpdate();
    /// <summary>
    /// The caller supplies an allocated LPhysicsPacket, and [Out] makes the marshaller copy the
    /// native result back into that same object after the call. The DeityGetMessage and
    /// LMPhysicsGet... class overloads follow the same pattern.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void LMPhysicsGetPacket([Out] PhysType.LPhysicsPacket dst, int num_viewports);
    [DllImport("phys", PreserveSig=true)] public static extern void LMPhysicsGetCarPacket([Out] PhysType.LCarPacket dst, int car_idx);
    /// <summary>
    /// LPlaceList is an out struct, unlike the [Out] class packets, so the marshaller allocates the
    /// struct and its ByValArray field on return.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void LMPhysicsGetPlaceList(out PhysType.LPlaceList dst);
    [DllImport("phys", PreserveSig=true)] public static extern void LMPhysicsGetCarStats([Out] PhysType.LCarStats dst, int car_idx);
    [DllImport("phys", PreserveSig=true)] public static extern void LMPhysicsGetPitStopStatus(out PhysType.LCarPitStopStatus dst, int car_idx);
    [DllImport("phys", PreserveSig=true)] public static extern void LMPhysicsGetRaceSummary([Out] PhysType.LRaceSummary dst);
    [DllImport("phys", PreserveSig=true)] public static extern void DeityGetMessage([Out] PhysType.LDeityMessage dst);
    [DllImport("phys", PreserveSig=true)] public static extern void DeityGetYellowFlagMayhemReport([Out] PhysType.DeityYellowFlagMayhemReport dst);
    [DllImport("phys", PreserveSig=true)] public static extern void LMPhysicsGetAheadBehindList(out PhysType.LAheadBehindList dst, int viewport);
    [DllImport("phys", PreserveSig=true)] public static extern void LMPhysicsGetCarComponentStatus(out PhysType.LCarComponentStatus dst, int car_idx);
    [DllImport("phys", PreserveSig=true)] public static extern void PhysTaskPXSectionA_BeginTick();
    [DllImport("phys", PreserveSig=true)] public static extern int PhysTaskPXSectionA_EndTick();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysTaskPXSectionB();
    [DllImport("phys", PreserveSig=true)] public static extern int PhysTaskPXUpdateReplay();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysTaskReloadAISkill(PhysType.AIStrength ai_strength, int ai_custom_strength);
    /// <summary>
    /// impulse and position are passed by address. user and other are raw pointers passed to native
    /// code unchanged. surftype is a plain int here rather than SurfaceType.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void PhysPXNotifyContact(IntPtr user, ref CalmeNo.Point3D impulse, ref CalmeNo.Point3D position, int surftype, IntPtr other);
    [DllImport("phys", PreserveSig=true)] public static extern void PhysPXNotifyTrigger(IntPtr user, int surftype);
    [DllImport("phys", PreserveSig=true)] public static extern void PhysPXUpdatePXObject(IntPtr user, ref PhysType.LFrame f, ref CalmeNo.Point3D v, ref CalmeNo.Point3D av);
    [DllImport("phys", PreserveSig=true)] public static extern void PhysTaskNotifyCollisionCallbacksAreComplete();
    [DllImport("phys", PreserveSig=true)] public static extern void PhysTaskNotifyPhysicsUpdateIsComplete();
    [DllImport("phys", PreserveSig=true)] public static extern void UtilDisableWindowsCrashDialog();
    /// <summary>
    /// dst_size is pointer-width, matching a native size_t, and the copy happens entirely in native
    /// memory between the two raw addresses.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void UtilStringCopy(IntPtr dst, IntPtr src, IntPtr dst_size);
    /// <summary>
    /// The return type is IntPtr rather than string, so the marshaller does not try to free the
    /// native buffer. Callers convert it with a Marshal.PtrToString method.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern IntPtr VersionGetString();
    [DllImport("phys", PreserveSig=true)] public static extern int VersionGetNumber();
    [DllImport("phys", PreserveSig=true)] public static extern void QMStartQualifySequence();
    [DllImport("phys", PreserveSig=true)] public static extern void QMNotifyQualifyStageIsComplete(bool was_abandoned);
    /// <summary>
    /// The native int maps onto QMAdvanceResult: 0 is IS_COMPLETE, 1 is NEXT_ROUND and 2 is
    /// NEXT_CAR.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern PhysType.QMAdvanceResult QMAdvance();
    [DllImport("phys", PreserveSig=true)] public static extern bool QMIsAnyPlayerParticipatingInCurrentStage();
    [DllImport("phys", PreserveSig=true)] public static extern void QMGetQualifyResult(out PhysType.DetailedQualifyResult dst, int car);
    [DllImport("phys", PreserveSig=true)] public static extern void QMGetQualifyStatus(out PhysType.QualifyStatus dst);
    /// <summary>
    /// Places count from zero here, so first place is passed as 0.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void QMSetGoalPlace(int zero_based_place);
    [DllImport("phys", PreserveSig=true)] public static extern float QMGetGoalTime();
    [DllImport("phys", PreserveSig=true)] public static extern void QMDisallowQualifyTime(int car);
    [DllImport("phys", PreserveSig=true)] public static extern bool DeityCanSkipYellowFlag();
    [DllImport("phys", PreserveSig=true)] public static extern bool DeitySkipYellowFlag(bool action_requested);
    /// <summary>
    /// intent crosses as its int value; for example, YFPitIntent.PITTING is 1 and READY_TO_SKIP is
    /// 3.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void YF_PlayerCarRequestPit(int player_idx, PhysType.YFPitIntent intent);
    [DllImport("phys", PreserveSig=true)] public static extern bool YF_PlayerCarWillPit(int player_idx);
    [DllImport("phys", PreserveSig=true)] public static extern void YFDebugTriggerYellowFlag();
    [DllImport("phys", PreserveSig=true)] public static extern void YFGetLeaderboard(out PhysType.YFLeaderboard dst);
    [DllImport("phys", PreserveSig=true)] public static extern void YFGetCarStatus(out PhysType.YFCarStatus dst, int car_idx);
    [DllImport("phys", PreserveSig=true)] public static extern bool MultiSendPacket([Out] FrameworkNetPacket p);
    [DllImport("phys", PreserveSig=true)] public static extern bool MultiIsResponsibleForLiveInfo();
    [DllImport("phys", PreserveSig=true)] public static extern bool MultiGetLiveStatusPacket([Out] FrameworkNetPacket p);
    /// <summary>
    /// p is marked [In] for input only. sync_point is ref, so native code can both read the
    /// caller's pair and overwrite it.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern PhysType.MultiReceivePacketResult MultiReceivePacket([In] FrameworkNetPacket p, ref PhysType.SyncPointPair sync_point);
    [DllImport("phys", PreserveSig=true)] public static extern int MultiGetPhysicsTickError();
    [DllImport("phys", PreserveSig=true)] public static extern void MultiNotifyDisconnection();
    [DllImport("phys", PreserveSig=true)] public static extern void MultiNotifySyncPoint(int sync_id);
    [DllImport("phys", PreserveSig=true)] public static extern int MultiRequestNewSyncPoint(int msec_offset);
    /// <summary>
    /// ref passes each configuration struct by address instead of copying it onto the native stack,
    /// and idx is forwarded as a plain int.
    /// </summary>
    [DllImport("phys", PreserveSig=true)] public static extern void ScenarioSetConfig(ref ScenarioConfig cfg);
    [DllImport("phys", PreserveSig=true)] public static extern void ScenarioSetCarConfig(int idx, ref ScenarioCarConfig cfg);
    [DllImport("phys", PreserveSig=true)] public static extern void ScenarioAddEvent(ref PhysType.ScenarioEvent evt);
    [DllImport("phys", PreserveSig=true)] public static extern void StageConfigure(ref PhysType.StageConfiguration cfg);
    [DllImport("phys", PreserveSig=true)] public static extern void StageGetStatus([Out] PhysType.StageStatus status);
}
