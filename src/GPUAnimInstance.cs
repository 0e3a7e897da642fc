using UnityEngine;
using System;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.TrackSupport;

/// <summary>
/// Plays a baked animation by feeding frame indices to the material through a property block. The
/// material must expose _AnimTexRes, _FrameLength, _StartFrame, _CurrentFrame, _PrevFrame and
/// _ScaleKnob.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class GPUAnimInstance : MonoBehaviour
{
    [HideInInspector] public bool RandomStartFrame = false;
    [HideInInspector] public float DefaultSpeed = 1.0f;

    private MaterialPropertyBlock m_mpb = null;
    private MeshRenderer m_renderer = null;
    private float m_frame_length = 0.0f;
    private float m_anim_cycle_time = 0.0f;
    private float m_current_time = 0.0f;
    private float m_speed_factor = 0.0f;
    private float m_current_frame = 0.0f;
    private float m_prev_frame = 0.0f;
    private float m_scale_knob;
    private DORNEMEXRaceMessageRelayer m_relayer = null;

    /// <summary>
    /// Must not be called before Awake, while m_mpb is still null. The value reaches the renderer
    /// on the next late update.
    /// </summary>
    public void SetAnimMagnitude(float magnitude)
    {
        m_mpb.SetFloat("_ScaleKnob", magnitude);
    }

    public void SetAnimSpeedFactor(float factor)
    {
        m_speed_factor = factor;
    }

    private void do_late_update()
    {
        // We have to manualy interpolate, we can't pass delta to the gpu between frames.
        // We'll do this incredibly basic interpolation.

        var pp = DORNEMEXPauseController.TryGlobal();
        var is_paused = pp != null && pp.IsPaused();
        if (!is_paused)
        {
            var deltaTime = UnityEngine.Time.deltaTime;
            // The time wraps to the cycle length, which is zero if _FrameLength or the texture
            // width is zero.
            m_current_time = (m_current_time + deltaTime * m_speed_factor) % m_anim_cycle_time;
            m_current_frame = (m_current_time / m_frame_length);
        }

        m_mpb.SetFloat("_CurrentFrame", m_current_frame);
        m_mpb.SetFloat("_PrevFrame", m_prev_frame);
        m_renderer.SetPropertyBlock(m_mpb);

        // The frame just sent becomes next frame's previous frame, so a paused instance sends
        // equal values for both.
        m_prev_frame = m_current_frame;
    }

    void Awake()
    {
        m_mpb = new MaterialPropertyBlock();
        m_renderer = GetComponent<MeshRenderer>();

        // Well, our animation should be the same length as the animtex, but we can derive anim. property from there if it's not
        // Any single frame holds two frames internally.
        Vector4 texres = m_renderer.sharedMaterial.GetVector("_AnimTexRes");
        m_frame_length = m_renderer.sharedMaterial.GetFloat("_FrameLength");
        // The cycle length is the frame count (texture width) times the frame length. For example,
        // 64 frames of 0.05 give 3.2.
        m_anim_cycle_time = m_frame_length * texres.x;

        // Jump to some random frame
        if (RandomStartFrame)
        {
            float random_frame = UnityEngine.Random.Range(0.0f, texres.x);
            m_mpb.SetFloat("_StartFrame", random_frame);
        }

        m_speed_factor = DefaultSpeed;

        m_mpb.SetFloat("_CurrentFrame", 0f);
        m_mpb.SetFloat("_PrevFrame", 0f);
        m_mpb.SetFloat("_ScaleKnob", 1.0f);
        m_renderer.SetPropertyBlock(m_mpb);

        // We need to interpolate our position between sim frames
        m_relayer = DORNEMEX.Types.MonoLazySingleton<DORNEMEXRaceMessageRelayer>.Instance;
        m_relayer.e_OnLateUpdate += do_late_update;
    }

    void OnDestroy()
    {
        if (m_relayer != null)
        {
            m_relayer.e_OnLateUpdate -= do_late_update;
        }
    }
}
