/*
 * Rewrites the "ButtonText" child label every frame, showing clip navigation while a replay
 * highlight is active and start/finish otherwise; Start must find that child first.
 */
using UnityEngine;
using TMPro;

public class VSButtonJump : MonoBehaviour
{
    private TextMeshProUGUI m_button_text;

    private void Start()
    {
        m_button_text = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "ButtonText");
    }

    private void Update()
    {
        m_button_text.text = DORNEMEXGameMaster.GetGlobal().GetReplayHighlightsController().ReplayIsHighlight() ? "Prev / Next Clip" : "Start / Finish";
    }
}
