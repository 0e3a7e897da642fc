/*
 * Blends several independent fade requests into one full-screen fade. Callers get a handle from
 * AllocHandle and set its value. Each frame the handle with the largest value sets the canvas
 * group's alpha, and when that alpha changes it also sets the relative volume of the effects and
 * spotter mixers. The fade canvas is deactivated while the dominant value is at or below 0.01.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Globals;
using DORNEMEX.AudioSystem;

public class VSActualFade : MonoBehaviour
{
    /// <summary>
    /// One caller's fade amount plus the audio level wanted at full fade; both start at 0 until Set
    /// or SetMinAudioLevel is called.
    /// </summary>
    public class VSFadeHandle
    {
        // ######################## Public ########################
        public VSFadeHandle()
        {
            m_audio_f = 0.0f;
        }

        public void Set(float v)
        {
            m_val = v;
        }

        public float Get()
        {
            return m_val;
        }

        public float GetAudioLevel()
        {
            return DORNEMEXMath.Interpolate(1.0f, m_audio_f, m_val);
        }

        public void SetMinAudioLevel(float f)
        {
            m_audio_f = f;
        }
        // ######################## Private ########################
        private float m_val;
        private float m_audio_f;
    }

    // ######################## MonoBehaviour ########################
    [SerializeField]
    GameObject m_fade_canvas = null;

    List<VSFadeHandle> m_h;
    CanvasGroup m_cg = null;

    void Awake()
    {
        m_cg = m_fade_canvas.GetComponent<CanvasGroup>();
    }

    void Update()
    {
        VSFadeHandle dominant_handle = get_dominant_fade_handle(m_h);

        float new_alpha = dominant_handle == null ? 0.0f : dominant_handle.Get();
        bool fade_on = new_alpha > 0.01f;
        if (fade_on != m_fade_canvas.activeSelf)
        {
            m_fade_canvas.SetActive(fade_on);
        }

        // The mixer is touched only when the alpha actually changes, not every frame; with no
        // handles the volume returns to 1.
        if (!Mathf.Approximately(m_cg.alpha, new_alpha))
        {
            set_sfx_volume(dominant_handle == null ? 1.0f : dominant_handle.GetAudioLevel());
        }

        m_cg.alpha = new_alpha;
    }

    public float GetAlpha()
    {
        VSFadeHandle dominant_handle = get_dominant_fade_handle(m_h);
        return dominant_handle == null ? 0.0f : dominant_handle.Get();
    }

    public VSFadeHandle AllocHandle()
    {
        // The list is created lazily, so until the first handle is allocated Update and GetAlpha
        // find no handles and report alpha 0.
        if (m_h == null)
        {
            m_h = new List<VSFadeHandle>();
        }

        VSFadeHandle vsh = new VSFadeHandle();
        m_h.Add(vsh);
        return vsh;
    }

    // ######################## Helpers ########################
    static void set_sfx_volume(float v)
    {
        if (!AppManager.AppRunModeIsGameProject())
        {
            return;
        }
        DORNEMEXAudio.mixerManager.SetVolumeRelative(Mixer.EFFECTS, v, false);
        DORNEMEXAudio.mixerManager.SetVolumeRelative(Mixer.SPOTTER, v, false);
    }

    /// <summary>
    /// Linear scan that keeps the earlier handle on ties, e.g. values 0.3, 0.7, 0.7 select the
    /// second handle.
    /// </summary>
    static VSFadeHandle get_dominant_fade_handle(List<VSFadeHandle> l)
    {
        if (l == null || l.Count == 0) { return null; }
        VSFadeHandle largest = l[0];
        float largest_val = largest.Get();
        for (int i = 1; i < l.Count; ++i)
        {
            float val = l[i].Get();
            if (val > largest_val)
            {
                largest_val = val;
                largest = l[i];
            }
        }

        return largest;
    }
}
