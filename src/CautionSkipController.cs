/*
 * When enabled, this caution panel shows either the pit-and-skip prompt or the skip-only prompt,
 * depending on whether the viewport's default player's car will pit, and it hides the waiting
 * indicator.
 */
using UnityEngine;

public class CautionSkipController : ACautionController, IVisualRequiringViewport
{
    [SerializeField]
    private GameObject m_pit_and_skip;

    [SerializeField]
    private GameObject m_skip;

    [SerializeField]
    private GameObject m_waiting;

    [SerializeField]
    private CanvasGroup m_skip_canvas;

    private bool m_player_will_pit;

    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx = viewport_idx;
    }

    private void OnEnable()
    {
        m_waiting.SetActive(false);
        int defaultPlayerForViewport = Overlay.OverlayHelper.GetDefaultPlayerForViewport(m_viewport_idx);
        // Sampled once per enable, so a later change of pit intent is not reflected until the
        // panel is re-enabled.
        m_player_will_pit = PhysDLL.YF_PlayerCarWillPit(defaultPlayerForViewport);
        m_pit_and_skip.SetActive(m_player_will_pit);
        m_skip.SetActive(!m_player_will_pit);
    }
}
