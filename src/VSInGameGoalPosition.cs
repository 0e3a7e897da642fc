/*
 * Shows the career goal position, hidden unless career progress exists and the goal position is
 * zero or more.
 */
using Overlay;
using TMPro;
using UnityEngine;
using DORNEMEX.Types;

public class VSInGameGoalPosition : MonoBehaviour
{
    private TextMeshProUGUI m_goal_pos;
    private TextMeshProUGUI m_total;

    private void Awake()
    {
        m_goal_pos = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "Position");

        GameObject root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
        ICareerStatus career_status = DORNEMEXGameMaster.GetGlobal().GetCareerStatus();
        root.SetActive(career_status.HasCareerProgress());

        if (career_status.HasCareerProgress())
        {
            int goal_pos = career_status.GetGoalPos();
            if (goal_pos < 0)
            {
                root.SetActive(false);
            }

            // The goal is zero-based, so goal 0 reads "GOAL 1"; the text is set even when the root
            // was just hidden.
            m_goal_pos.text = "GOAL " + (goal_pos + 1);
        }
    }
}
