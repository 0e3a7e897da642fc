/*
 * Shows the yellow-flag auto-skip countdown, reformatting the game master's remaining time every
 * frame.
 */
using TMPro;
using UnityEngine;

public class CautionTimerBoxController : ACautionController
{
    [SerializeField]
    private TextMeshProUGUI m_timer;

    private void Update()
    {
        m_timer.text = VSUtil.FormatTimeLimit(DORNEMEXGameMaster.GetGlobal().GetYellowFlagAutoSkipTimeRemaining());
    }
}
