/*
 * Shows frame timing in milliseconds on a child text object that survives scene loads. Start picks
 * one of two endless coroutines. Since should_show_min_max returns false, FPS is the one that
 * runs, averaging frame time over half-second windows. MinMaxFPS would instead report the average,
 * shortest and longest frame over batches of frames.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FPSTracker : MonoBehaviour
{
    private TextMeshProUGUI m_text;
    private WaitForSeconds m_wait;

    // for min/max, not used
    private static bool should_show_min_max()
    {
        return false;
    }

    private void Awake()
    {
        // Keeps the tracker alive across scene loads.
        DontDestroyOnLoad(gameObject);
        // One WaitForSeconds is cached and reused by every loop pass, so the FPS loop creates no
        // new wait object each time.
        m_wait = new WaitForSeconds(0.5f);
    }

    private void Start()
    {
        m_text = GetComponentInChildren<TextMeshProUGUI>();
        StartCoroutine(should_show_min_max() ? MinMaxFPS() : FPS());
    }

    IEnumerator MinMaxFPS()
    {
        float min = float.MaxValue;
        float max = float.MinValue;
        float acc = 0f;
        int cnt = 0;
        while (true)
        {
            float t0 = Time.realtimeSinceStartup;
            yield return null;
            float t1 = Time.realtimeSinceStartup;
            float dt = t1 - t0;
            acc += dt;
            cnt += 1;
            if (dt < min)
            {
                min = dt;
            }
            if (dt > max)
            {
                max = dt;
            }

            // The check fires once cnt reaches 21, so each report covers 21 frames before the
            // totals reset.
            if (cnt > 20)
            {
                m_text.text = string.Format("{0:F2} min={1:F2} max={2:F2}", 1000f * acc / cnt, 1000f * min, 1000f * max);
                min = float.MaxValue;
                max = float.MinValue;
                acc = 0f;
                cnt = 0;
            }
        }
    }

    IEnumerator FPS()
    {
        while (true)
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return m_wait;
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;
            // Guards against dividing by zero when no frame passed; for example, 30 frames in 0.5
            // s shows 16.67 ms.
            if (frameCount != 0)
            {
                m_text.text = ((timeSpan / frameCount) * 1000f).ToString("n2") + " ms";
            }
        }
    }
}
