/*
 * Fades a screen overlay's alpha toward 1 when opening and toward 0 when closing, frame by frame
 * inside a coroutine. The overlay is driven through a handle that is allocated from VSActualFade
 * on first use and then reused. The fade speed comes from the configured duration, with 0.5
 * seconds as the default. Instant transitions jump straight to the target. MomentaryPause makes
 * the running fade hold for one frame.
 */
using System.Collections;
using UnityEngine;

public class VSFade : VisualComponent
{
	[SerializeField]
	VSActualFade m_actual_fader;
	VSActualFade.VSFadeHandle m_fh;
	bool m_pause; // this shit's janky.

	float m_fade_duration;
	float m_min_audio_level;
	const float MIN_PLAUSIBLE_FADE_DURATION = 0.01f;

	void init_fade_handle()
	{
		if (m_fh == null)
		{
			m_fh = m_actual_fader.AllocHandle();
		}
	}

	public static float FadeDuration()
	{
		return 0.5f;
	}

	public override IEnumerator StartTransition(Overlay.Vis v, Overlay.TransitionType tt)
	{
		init_fade_handle();

		// An unset or zero duration falls back to the 0.5-second default.
		if (m_fade_duration < MIN_PLAUSIBLE_FADE_DURATION)
		{
			m_fade_duration = FadeDuration();
		}

		var should_open = v == Overlay.Vis.On;
		var is_instantaneous = tt == Overlay.TransitionType.Instant;
		var target_alpha = should_open ? 1.0f : 0.0f;

		m_fh.SetMinAudioLevel(m_min_audio_level);

		if (is_instantaneous)
		{
			m_fh.Set(target_alpha);
			yield break;
		}

		// Starting from the fader's current alpha lets a new transition continue from wherever an
		// interrupted one stopped.
		m_fh.Set(m_actual_fader.GetAlpha());

		while(true)
		{
			var alpha = DORNEMEXMath.Bound(m_fh.Get(), 0.0f, 1.0f);

			// i do not like this silly nil but it will
			// bring us enormous victory
			if (m_pause)
			{
				// The flag is consumed, so each MomentaryPause call delays the fade by exactly one
				// frame.
				m_pause = false;
				yield return null;
			}
			
			var anim_duration = m_fade_duration;
			// For example, a duration of 0.5 gives 2 alpha per second. At 60 fps that is about
			// 0.033 per frame, so a full fade takes roughly 30 frames.
			var delta_anim_per_second = 1.0f / anim_duration;
			var dt = Time.deltaTime;

			var delta_alpha = dt * delta_anim_per_second;

			if (target_alpha > alpha)
			{
				alpha += delta_alpha;
			}

			else if (target_alpha < alpha)
			{
				alpha -= delta_alpha;
			}

			// Once either end is reached, the alpha is clamped, written, held for one more frame,
			// and the coroutine ends.
			if (alpha <= 0 || alpha >= 1.0f)
			{
				alpha = DORNEMEXMath.Bound(alpha, 0.0f, 1.0f);
				m_fh.Set(alpha);
				yield return null;
				yield break;
			}

			m_fh.Set(alpha);
			yield return null;
		}
	}

	public void SetFadeDuration(float t)
	{
		// Durations below 0.01 are raised to 0.01, which keeps the per-second rate finite.
		m_fade_duration = DORNEMEXMath.Max(MIN_PLAUSIBLE_FADE_DURATION, t);
	}

	public void SetMinAudioLevel(float f)
	{
		m_min_audio_level = f;
	}

	public void MomentaryPause()
	{
		m_pause = true;
	}

	public void ForceBlack()
	{
		init_fade_handle();
		m_fh.Set(1.0f);
	}
}
