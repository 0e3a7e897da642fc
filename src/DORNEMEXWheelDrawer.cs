/*
 * Draws registered cars' wheels with GPU instancing, grouped by wheel position, by speed state
 * (normal or blurred mesh) and by camera viewport. AddWheel hands out IGfxWheel handles that other
 * code writes poses and flags into. Each late update, do_late_update swaps the current and
 * previous transform arrays, rebuilds the current ones from those handles, sorts visible wheels
 * into per-camera blocks, uploads the buffers bound globally in Start, and draws them along with a
 * motion-vector command buffer per camera. A pace car's wheels are drawn one mesh at a time
 * instead.
 */
using DORNEMEX;
using DORNEMEX.CarManager;
using DORNEMEX.TrackSupport;
using DORNEMEX.Types;
using RaceCameras;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

public class WheelGraphicsData {
    public Mesh mesh;
    public Material[] mats = new Material[2];
}


public class WheelGraphics {
    public WheelGraphicsData normal = new WheelGraphicsData();
    public WheelGraphicsData speed = new WheelGraphicsData();
}

public class DORNEMEXWheelDrawer : MonoSingleton<DORNEMEXWheelDrawer> {
    /// <summary>
    /// Capacity of each instancing block and of the per-wheel arrays, whose slots run car *
    /// WHEELS_PER_CAR + wheel.
    /// </summary>
    const int MAX_CARS = 41;
    const int WHEELS_PER_CAR = 4;
    const int WHEEL_STATES = 2;
    const int SLOW = 0;
    const int FAST = 1;
    const int SUBMESH_0 = 0;
    const int SUBMESH_1 = 1;
    const int MOTION_VECTOR_PASS = 0;
    WheelGraphics[] m_wheel_gfx;
    WheelGraphics[] m_pacecar_wheel_gfx;
    /// <summary>
    /// One past the last normal car's index; the pace car's wheel list is read at exactly this
    /// index.
    /// </summary>
    private int m_normal_wheels_end;
    private bool m_contains_pacecar;
    /// <summary>
    /// Indexed [camera, wheel position, SLOW/FAST], each holding up to MAX_CARS transforms that are
    /// packed from element 0 for one instanced draw.
    /// </summary>
    private Matrix4x4[,,][] m_classified_xforms;
    private int[,,] m_counts;
    private Matrix4x4[] m_xforms;
    private Matrix4x4[] m_prev_xforms;
    /// <summary>
    /// One block of MAX_CARS per (camera, wheel, state), mapping an instance to its car * 4 + wheel
    /// slot so the shader can find per-wheel data.
    /// </summary>
    private int[] m_indices;
    private float[] m_clip_transparencies;
    private WheelInstanceData[] m_texture_indices;
    private List<List<GfxWheel>> m_wheels = new List<List<GfxWheel>>(MAX_CARS);
    private ComputeBuffer m_prev_xforms_buffer;
    private ComputeBuffer m_index_buffer;
    private ComputeBuffer m_clip_transparency_buffer;
    private ComputeBuffer m_texture_index_buffer;
    private MaterialPropertyBlock m_mpb;
    
    private int m_layer;
    private UnityEngine.Rendering.CommandBuffer[] m_motion_vector_commands;

    void Start() {
        TireLoader tire_loader = CarManager.GetTireLoader();
        m_layer = LayerMask.NameToLayer("CarGfxPrefab");
        m_wheel_gfx = new WheelGraphics[WHEELS_PER_CAR];
        m_pacecar_wheel_gfx = new WheelGraphics[WHEELS_PER_CAR];
        // Both arrays are indexed by wheel position 0 to 3, with one graphics set per position.
        for (int i = 0; i < WHEELS_PER_CAR; ++i) {
            LeagueType leagueType =
                InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;
            m_wheel_gfx[i] = tire_loader.GetWheelGraphicsForInstancing(leagueType, i);
            m_pacecar_wheel_gfx[i] = tire_loader.GetWheelGraphicsForPacecar(i);
        }
        m_classified_xforms = new Matrix4x4[2, WHEELS_PER_CAR, WHEEL_STATES][];
        m_counts = new int[2, WHEELS_PER_CAR, WHEEL_STATES];
        for (int i = 0; i < 2; ++i) {
            for (int j = 0; j < WHEELS_PER_CAR; ++j) {
                for (int k = 0; k < WHEEL_STATES; ++k) {
                    m_classified_xforms[i, j, k] = new Matrix4x4[MAX_CARS];
                }
            }
        }
        // 2 * 4 * 2 * 41 = 656 entries, enough for both cameras.
        m_indices = new int[2 * WHEELS_PER_CAR * WHEEL_STATES * MAX_CARS];
        m_index_buffer = new ComputeBuffer(m_indices.Length, sizeof(Int32));
        m_xforms = new Matrix4x4[MAX_CARS * WHEELS_PER_CAR];
        m_prev_xforms = new Matrix4x4[MAX_CARS * WHEELS_PER_CAR];
        m_clip_transparencies = new float[MAX_CARS * WHEELS_PER_CAR];
        m_texture_indices = new WheelInstanceData[MAX_CARS * WHEELS_PER_CAR];
        // Stride 64 bytes, one 4x4 float matrix per wheel slot.
        m_prev_xforms_buffer = new ComputeBuffer(m_xforms.Length, sizeof(float) * 16);
        m_clip_transparency_buffer = new ComputeBuffer(m_xforms.Length, sizeof(float));
        m_texture_index_buffer = new ComputeBuffer(m_xforms.Length, Marshal.SizeOf(typeof(WheelInstanceData)));
        m_mpb = new MaterialPropertyBlock();
        m_motion_vector_commands = new UnityEngine.Rendering.CommandBuffer[2];
        for (int i = 0; i < m_motion_vector_commands.Length; ++i) {
            m_motion_vector_commands[i] = new UnityEngine.Rendering.CommandBuffer();
            m_motion_vector_commands[i].name = "Draw tire motion vectors";
        }

        // The shader receives the block size, which matches the stride used for m_indices.
        m_mpb.SetFloat("wheelGroupSize", MAX_CARS);
        // Buffers are bound once here; later frames only refresh their contents with SetData.
        Shader.SetGlobalBuffer("wheelPrevXforms", m_prev_xforms_buffer);
        Shader.SetGlobalBuffer("wheelInstanceIndices", m_index_buffer);
        Shader.SetGlobalBuffer("wheelTextureIndices", m_texture_index_buffer);
        Shader.SetGlobalBuffer("wheelClipTransparencies", m_clip_transparency_buffer);

        MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance.e_OnLateUpdate += do_late_update;
    }

    bool should_draw_wheel_in_viewport(GfxWheel wheel, int cam_idx) {
        // A visible wheel is always drawn; in single view a hidden one never is.
        if (wheel.m_visible)
            return true;
        if (BaseMonoSingleton<RaceCameraPackage, RaceCameraPackage>.Instance.GetMode() == VIEW_MODE.SINGLE)
            return false;
        bool pit_stop_tasks_running = false;
        if (DORNEMEXPitboxController.isInstantiated) {
            if (DORNEMEXPitboxController.IsPlayingTasksAnimation(wheel.m_player_idx)) {
                pit_stop_tasks_running = true;
            }
        }
        DORNEMEXGameMaster master = DORNEMEXGameMaster.GetGlobal();
        int car_idx = master.GetPlayerCar(wheel.m_player_idx);
        int focus_car_idx = master.GetFocusCar(cam_idx);
        // In split view a hidden wheel is still drawn, unless this camera's focus car owns it or
        // its pit stop task animation is playing.
        return focus_car_idx != car_idx && !pit_stop_tasks_running;
    }

    void update_xforms_and_indices_for_camera(int cam_idx) {
        for (int i = 0; i < WHEELS_PER_CAR; ++i) {
            // Counts restart at zero each call, so each block is refilled from its first element.
            m_counts[cam_idx, i, SLOW] = 0;
            m_counts[cam_idx, i, FAST] = 0;
            for (int j = 0; j < m_normal_wheels_end; ++j) {
                GfxWheel wheel = m_wheels[j][i];
                if (should_draw_wheel_in_viewport(wheel, cam_idx)) {
                    // Slot into the per-wheel arrays; car 3, wheel 1 gives 13.
                    int this_car_this_wheel_idx = j * WHEELS_PER_CAR + i;
                    if (wheel.m_fast_gfx) {
                        int idx_in_same_inst_data_array = m_counts[cam_idx, i, FAST];
                        // FAST entries sit MAX_CARS past the SLOW ones; camera 1, wheel 2, third
                        // FAST entry is 328 + 164 + 41 + 2 = 535.
                        m_indices[cam_idx * (WHEELS_PER_CAR * WHEEL_STATES * MAX_CARS) +
                                  i * (WHEEL_STATES * MAX_CARS) +
                                  MAX_CARS + idx_in_same_inst_data_array] = this_car_this_wheel_idx;
                        m_classified_xforms[cam_idx, i, FAST][idx_in_same_inst_data_array] =
                            m_xforms[WHEELS_PER_CAR * j + i];
                        m_counts[cam_idx, i, FAST]++;
                    } else {
                        int idx_in_same_inst_data_array = m_counts[cam_idx, i, SLOW];
                        m_indices[cam_idx * (WHEELS_PER_CAR * WHEEL_STATES * MAX_CARS) +
                                  i * (WHEEL_STATES * MAX_CARS) +
                                  idx_in_same_inst_data_array] = this_car_this_wheel_idx;
                        m_classified_xforms[cam_idx, i, SLOW][idx_in_same_inst_data_array] =
                            m_xforms[WHEELS_PER_CAR * j + i];
                        m_counts[cam_idx, i, SLOW]++;
                    }
                }
            }
        }
    }

    void draw_instanced_wheels(WheelGraphicsData gfx,
                               int cam_idx,
                               int wheel_idx,
                               int speed,
                               Camera cam) {
        Matrix4x4[] xforms = m_classified_xforms[cam_idx, wheel_idx, speed];
        // The wheelGroup value set next, times wheelGroupSize, is the block's start in m_indices;
        // camera 1, wheel 2, FAST gives group 13, and 13 * 41 = 533 = 328 + 164 + 41.
        int count = m_counts[cam_idx, wheel_idx, speed];
        // per-camera-viewport wheel group (req'd for instancedIDBuffer in shader)
        m_mpb.SetFloat("wheelGroup", cam_idx * WHEELS_PER_CAR * WHEEL_STATES + wheel_idx * WHEEL_STATES + speed);
        // Each submesh has its own material, so each needs its own draw call.
        Graphics.DrawMeshInstanced(gfx.mesh, SUBMESH_0, gfx.mats[SUBMESH_0], xforms, count, m_mpb,
                                   UnityEngine.Rendering.ShadowCastingMode.Off, true, m_layer, cam);
        Graphics.DrawMeshInstanced(gfx.mesh, SUBMESH_1, gfx.mats[SUBMESH_1], xforms, count, m_mpb,
                                   UnityEngine.Rendering.ShadowCastingMode.Off, true, m_layer, cam);

        // The same instances are recorded into this camera's motion-vector buffer, using pass 0 of
        // each material.
        m_motion_vector_commands[cam_idx].DrawMeshInstanced(gfx.mesh, SUBMESH_0, gfx.mats[SUBMESH_0], MOTION_VECTOR_PASS, xforms, count, m_mpb);
        m_motion_vector_commands[cam_idx].DrawMeshInstanced(gfx.mesh, SUBMESH_1, gfx.mats[SUBMESH_1], MOTION_VECTOR_PASS, xforms, count, m_mpb);
    }

    /// <summary>
    /// The pace car lies outside the instanced arrays, so its current and previous matrix and clip
    /// flag are passed per draw through the property block.
    /// </summary>
    void draw_pacecar_wheel(int wheel_idx, int cam_idx, Camera cam) {
        GfxWheel wheel = m_wheels[m_normal_wheels_end][wheel_idx];
        WheelGraphics gfxs = m_pacecar_wheel_gfx[wheel_idx];
        WheelGraphicsData gfx = wheel.m_fast_gfx ? gfxs.speed : gfxs.normal;
        Matrix4x4 m = m_xforms[WHEELS_PER_CAR * m_normal_wheels_end + wheel_idx];
        m_mpb.SetFloat("_EnableClipTransparency", wheel.m_clip_transparency);
        m_mpb.SetMatrix("_PreviousM", m_prev_xforms[WHEELS_PER_CAR * m_normal_wheels_end + wheel_idx]);
        Graphics.DrawMesh(gfx.mesh, m, gfx.mats[SUBMESH_0], m_layer, cam, SUBMESH_0, m_mpb,
                          UnityEngine.Rendering.ShadowCastingMode.Off, true, null, false);
        Graphics.DrawMesh(gfx.mesh, m, gfx.mats[SUBMESH_1], m_layer, cam, SUBMESH_1, m_mpb,
                          UnityEngine.Rendering.ShadowCastingMode.Off, true, null, false);
    }

    void draw_in_camera(int cam_idx, Camera cam) {
        // Both buffers are removed first, so at most one stays attached and re-adding every frame
        // never stacks duplicates.
        for(int i = 0; i < m_motion_vector_commands.Length; ++i) {
            cam.RemoveCommandBuffer(UnityEngine.Rendering.CameraEvent.BeforeImageEffectsOpaque, m_motion_vector_commands[i]);
        }

        m_motion_vector_commands[cam_idx].Clear();
        // Motion vectors are written into the motion-vector target, with the camera target bound
        // as depth.
        m_motion_vector_commands[cam_idx].SetRenderTarget(UnityEngine.Rendering.BuiltinRenderTextureType.MotionVectors, UnityEngine.Rendering.BuiltinRenderTextureType.CameraTarget);

        // In single view a null camera makes the draws render in every camera; in split view each
        // draw goes to its own camera only.
        Camera cam_to_pass_during_draw = (BaseMonoSingleton<RaceCameraPackage, RaceCameraPackage>.Instance.GetMode() == VIEW_MODE.SINGLE ? null : cam);
        for (int i = 0; i < WHEELS_PER_CAR; ++i) {
            // Uses the jitter-free projection, adjusted for the GPU, so motion vectors leave out
            // jitter.
            m_mpb.SetMatrix("_NonJitteredVP", GL.GetGPUProjectionMatrix(cam.nonJitteredProjectionMatrix, true) * cam.worldToCameraMatrix);
            m_mpb.SetMatrix("_PreviousVP", cam.previousViewProjectionMatrix);

            WheelGraphics gfxs = m_wheel_gfx[i];
            draw_instanced_wheels(gfxs.normal, cam_idx, i, SLOW, cam_to_pass_during_draw);
            draw_instanced_wheels(gfxs.speed, cam_idx, i, FAST, cam_to_pass_during_draw);
            if (m_contains_pacecar)
                draw_pacecar_wheel(i, cam_idx, cam_to_pass_during_draw);
        }

        // The buffer is attached only when the camera renders motion vectors and its culling mask
        // includes the wheel layer.
        if ((cam.depthTextureMode & DepthTextureMode.MotionVectors) != 0 && (cam.cullingMask & (1 << m_layer)) != 0)
            cam.AddCommandBuffer(UnityEngine.Rendering.CameraEvent.BeforeImageEffectsOpaque, m_motion_vector_commands[cam_idx]);
    }

    void do_late_update() {
        if (Policy.IsHeadless())
            return;
        // copy transforms from last frame to buffer
        Matrix4x4[] buf = m_prev_xforms;
        // Swapping the references makes last frame's transforms the previous set without copying;
        // the rebuild below overwrites the other array.
        m_prev_xforms = m_xforms;
        m_xforms = buf;
        // Adds one extra entry for the pace car, whose list follows the normal cars.
        int wheels_to_update = m_normal_wheels_end + (m_contains_pacecar ? 1 : 0);
        for (int i = 0; i < wheels_to_update; ++i) {
            for (int j = 0; j < WHEELS_PER_CAR; ++j) {
                GfxWheel wheel = m_wheels[i][j];
                m_clip_transparencies[i * WHEELS_PER_CAR + j] = wheel.m_clip_transparency;
                m_xforms[i * WHEELS_PER_CAR + j] = Matrix4x4.TRS(wheel.m_pos, wheel.m_rot, Vector3.one);
            }
        }
        // Only previous transforms and clip flags need buffers; current transforms go in the draw
        // calls' matrix arrays.
        m_prev_xforms_buffer.SetData(m_prev_xforms);
        m_clip_transparency_buffer.SetData(m_clip_transparencies);
        RaceCameraPackage pkg = BaseMonoSingleton<RaceCameraPackage, RaceCameraPackage>.Instance;
        // Single view fills and draws only camera 0; split view fills both cameras' blocks before
        // the one index upload, then draws each camera.
        if (pkg.GetMode() == VIEW_MODE.SINGLE) {
            update_xforms_and_indices_for_camera(0);
            m_index_buffer.SetData(m_indices);
            draw_in_camera(0, pkg.GetCamera(0));
        } else {
            for (int i = 0; i < 2; ++i) {
                update_xforms_and_indices_for_camera(i);
            }
            m_index_buffer.SetData(m_indices);
            for (int i = 0; i < 2; ++i) {
                draw_in_camera(i, pkg.GetCamera(i));
            }
        }
    }

    /// <summary>
    /// Per-wheel state written by gameplay code through IGfxWheel and read in do_late_update.
    /// </summary>
    private class GfxWheel : IGfxWheel {
        const float BLUR_SPEED = 30;
        public Vector3 m_pos;
        public Quaternion m_rot;
        public int m_player_idx;
        public bool m_fast_gfx = false;
        public bool m_visible = true;
        public float m_clip_transparency;
        public GfxWheel(int player_idx) { m_player_idx = player_idx; }
        public void SetPos(Vector3 p)         { m_pos = p; }
        public void SetRot(Quaternion q)      { m_rot = q; }
        public void SetBlurred(bool b)          { m_fast_gfx = b; }
        public void SetTransparent(bool b)      {
            // Spectator mode always forces transparency off.
            if (DORNEMEXGameMaster.GetGlobal().IsSpectatorMode())
                b = false;
            // Stored as 1 or 0 so it can go straight into a float shader buffer.
            m_clip_transparency = b ? 1.0f : 0.0f;
        }
        public void SetVis(bool b)              { m_visible = b; }
    }

    /// <summary>
    /// Wheels must be added car by car in index order: a new list is opened only when car_idx
    /// equals the current car count.
    /// </summary>
    public IGfxWheel AddWheel(WheelInstanceData data, int car_idx) {
        int player_idx = DORNEMEXGameMaster.GetGlobal().GetPlayerIndex(car_idx);
        GfxWheel gfx = new GfxWheel(player_idx);
        int next_start_index = WHEELS_PER_CAR * m_wheels.Count;
        if (car_idx == m_wheels.Count) {
            m_wheels.Add(new List<GfxWheel>(4));
            // A pace car leaves m_normal_wheels_end unchanged, so it has to come after every
            // normal car.
            if(CarList.GetGlobal()[car_idx].IsPaceCar()) {
                m_contains_pacecar = true;
            } else {
                m_normal_wheels_end = car_idx + 1;
            }
        }
        else {
            // For a wheel added to the last car, its slot is that car's base plus its current
            // wheel count; with 2 cars and 1 wheel already on car 1, 8 - 4 + 1 = 5.
            next_start_index -= 4;
            next_start_index += m_wheels[m_wheels.Count - 1].Count;
        }
        m_texture_indices[next_start_index] = data;
        // Only the one new element is uploaded, at the same index in source and buffer.
        m_texture_index_buffer.SetData(m_texture_indices, next_start_index, next_start_index, 1);
        m_wheels[car_idx].Add(gfx);
        return gfx;
    }

	public static void SetWheelsVisible(bool visible, int car_idx) {
		// Reads the singleton's list directly, so car_idx must already have wheels registered.
		List<GfxWheel> wheels = BaseMonoSingleton<DORNEMEXWheelDrawer, DORNEMEXWheelDrawer>.Instance.m_wheels[car_idx];
		wheels.ForEach(wheel => wheel.SetVis(visible));
	}

    protected override void OnDestroy() {
        // The compute buffers are GPU resources that need explicit release here.
        m_prev_xforms_buffer.Dispose();
        m_index_buffer.Dispose();
        m_clip_transparency_buffer.Dispose();
        m_texture_index_buffer.Dispose();
        base.OnDestroy();
    }

    public interface IGfxWheel {
        void SetPos(Vector3 p);
        void SetRot(Quaternion q);
        void SetBlurred(bool b);
        void SetTransparent(bool b);
        void SetVis(bool b);
    }
}
