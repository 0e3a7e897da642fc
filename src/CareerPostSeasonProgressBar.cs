/*
 * Drives a post-season progress panel with a league logo, a title, a percent-complete label and a
 * fill bar whose width is a fraction of a background bar's width. The whole panel and the progress
 * group each fade through a CanvasGroup alpha, either at once or over a quarter second. The fill
 * can also be set at once or eased over half a second. The IEnumerator methods only animate when
 * they are run with StartCoroutine or yielded from another coroutine.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;
using DORNEMEX.Types;

public class CareerPostSeasonProgressBar : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup m_canvas_group;

	[SerializeField]
	private CanvasGroup m_progress_group;

	[SerializeField]
	private TextMeshProUGUI m_progress_title;

	[SerializeField]
	private TextMeshProUGUI m_progress_text;

	[SerializeField]
	private Image m_series_logo;

	[SerializeField]
	private RectTransform m_progress_fill_bar;

	[SerializeField]
	private RectTransform m_progress_bar_bg;

	private IEnumerator fade(bool fade_on, CanvasGroup canvas_group)
	{
		// If fade_on is true, alpha goes from 0 to 1; if it is false, alpha goes from 1 to 0.
		float start_alpha = ((!fade_on) ? 1 : 0);
		float end_alpha = ((!fade_on) ? 0 : 1);
		float time_passed = 0f;
		float length = 0.25f;
		while (time_passed < length)
		{
			canvas_group.alpha = Mathf.Lerp(start_alpha, end_alpha, time_passed / length);
			time_passed += Time.deltaTime;
			yield return null;
		}
		// The loop stops before the fraction reaches 1, so the end alpha is set explicitly.
		canvas_group.alpha = end_alpha;
	}

	public void SetVisiblity(bool show)
	{
		m_canvas_group.alpha = ((!show) ? 0 : 1);
	}

	public void SetSeries(LeagueType league)
	{
		// MAX counts as "no series": the logo is hidden and the title is cleared.
		bool has_series = league != LeagueType.MAX;
		m_series_logo.gameObject.SetActive(has_series);
		if (has_series)
		{
			ILeagueInfo leagueInfo = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetLeagueInfo(league);
			m_series_logo.sprite = leagueInfo.logo;
			m_progress_title.text = leagueInfo.fullName;
		}
		else
		{
			m_progress_title.text = string.Empty;
		}
	}

	public void SetPercentComplete(float amount_complete)
	{
		// amount_complete is a 0..1 fraction and is not clamped. For example, a 400-wide
		// background and 0.25 give a fill width of 100 and the label "25%".
		m_progress_fill_bar.sizeDelta = new Vector2(m_progress_bar_bg.rect.width * amount_complete, m_progress_fill_bar.rect.height);
		m_progress_text.text = $"{Mathf.RoundToInt(amount_complete * 100f)}% <alpha=#80><size=22>COMPLETE";
	}

	public void SetProgressBarVisibility(bool visible)
	{
		m_progress_group.alpha = ((!visible) ? 0 : 1);
	}

	public IEnumerator AnimatePercentComplete(float amount_complete)
	{
		// The animation starts from the fill's current width, so it continues from whatever the
		// last set or animation left.
		float start = m_progress_fill_bar.rect.width;
		float end = m_progress_bar_bg.rect.width * amount_complete;
		m_progress_text.text = $"{Mathf.RoundToInt(amount_complete * 100f)}% <alpha=#80><size=22>COMPLETE";
		float time_passed = 0f;
		while (time_passed < 0.5f)
		{
			// SmoothStep(0.5, 1, t) runs from 0.5 to 1, and doubling the excess over 0.5 maps it
			// to an eased 0..1. At 0.25s, t is 0.5, SmoothStep gives 0.75, and the fill is
			// halfway.
			m_progress_fill_bar.sizeDelta = new Vector2(Mathf.Lerp(start, end, 2f * (Mathf.SmoothStep(0.5f, 1f, time_passed / 0.5f) - 0.5f)), m_progress_fill_bar.rect.height);
			time_passed += Time.deltaTime;
			yield return null;
		}
		m_progress_fill_bar.sizeDelta = new Vector2(end, m_progress_fill_bar.rect.height);
	}

	public IEnumerator FadeProgressBar(bool fade_on)
	{
		yield return fade(fade_on, m_progress_group);
	}
}
