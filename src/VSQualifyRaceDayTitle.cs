/*
 * Reads the qualify status each time the panel is enabled, hides the title when there is only one
 * round, and otherwise shows the current round as a one-based number.
 */
using Overlay;
using UnityEngine;
using TMPro;
using PhysType;

// Displays the current qualify session number when there is more than one session
public class VSQualifyRaceDayTitle : MonoBehaviour
{
    private TextMeshProUGUI m_title;

    private void Awake()
    {
        m_title = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "QualifyNumberText");
    }

    private void OnEnable()
    {
        QualifyStatus status;
        PhysDLL.QMGetQualifyStatus(out status);

        if (status.round_cnt == 1) 
        {
            m_title.gameObject.SetActive(false);
        }
        else
        {
            m_title.gameObject.SetActive(true);
            // current_round is zero-based, so round index 1 is shown as "2".
            m_title.text = string.Format("{0}", status.current_round + 1);
        }
    }
}
