/*
 * Shows the remaining session time and a session title for time-limited practice and qualifying
 * sessions.
 */
using TMPro;
using UnityEngine;

public class VSSessionTimer : MonoBehaviour
{
    private DORNEMEXGameMaster m_gm;

    private TextMeshProUGUI m_time_remaining;
    private TextMeshProUGUI m_title;
    private GameObject m_root;

    private void Awake()
    {
        m_gm = DORNEMEXGameMaster.GetGlobal();
        m_time_remaining = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "TimeRemainingText");
        m_title = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "TitleText");
        m_root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
    }

    private void update_title_text()
    {
        PhysType.RaceMode mode = PhysDLL.GetRaceMode();

        if (mode == PhysType.RaceMode.RM_PRACTICE)
        {
            m_title.text = "Practice Time";
        }
        else if (mode == PhysType.RaceMode.RM_QUALIFY)
        {
            PhysType.QualifyStatus status;
            PhysDLL.QMGetQualifyStatus(out status);
            // Rounds in the qualify status count from 0, so round 0 is shown as "Session 1".
            int current_qual_round = status.current_round + 1;
            m_title.text = string.Format("Session {0} Time", current_qual_round);
        }
        else
        {
            // Only practice and qualifying are expected here; any other mode leaves the title
            // unchanged.
            DORNEMEXDebug.Assert(false);
        }
    }

    /// <summary>
    /// The root is hidden when the contest has no time limit, and the title is set only otherwise.
    /// The title is fixed per enable, while Update rewrites the remaining time every frame, even
    /// with the root hidden.
    /// </summary>
    private void OnEnable()
    {
        bool is_time_limited = m_gm.IsContestTimeLimited();
        m_root.SetActive(is_time_limited);

        if (is_time_limited)
        {
            update_title_text();
        }
    }

    private void Update()
    {
        m_time_remaining.text = VSUtil.FormatTimeLimit(m_gm.GetTimeRemaining());
    }
}
