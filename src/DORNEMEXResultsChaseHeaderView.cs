/*
 * On each enable, shows the chase header only when the results presenter reports an active chase
 * header, loading the chase logo for the previous event; otherwise it hides the root.
 */
using UnityEngine;
using UnityEngine.UI;
using Overlay;

public class DORNEMEXResultsChaseHeaderView : MonoBehaviour
{
    public const float RESULTS_CHASE_VERTICAL_OFFSET = -87.0f;
    [SerializeField]
    GameObject m_root;
    [SerializeField]
    Image m_chase_logo;

    public void OnEnable()
    {
        bool set_view = DORNEMEXRaceResultsPresenter.IsResultsChaseHeaderActive();
        ISeasonStandingState ss_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        if (set_view)
        {
            m_chase_logo.sprite = ss_state.GetChaseGraphic(ss_state.GetPreviousEventIdx());
        }
        m_root.SetActive(set_view);
    }
}
