/*
 * Tells one split-screen player that they are waiting for the other to finish qualifying, and adds
 * the time left while there is any.
 */
using TMPro;
using UnityEngine;

public class VSSplitscreenQualifyWaitingMessage : MonoBehaviour, IVisualRequiringViewport
{
    [SerializeField]
    private TextMeshProUGUI m_message;

    private int m_viewport_idx;
    private string m_other_player_name = string.Empty;

    void IVisualRequiringViewport.SetViewportIndex(int idx)
    {
        m_viewport_idx = idx;
    }

    private void Update()
    {
        update_text();
    }

    private void OnEnable()
    {
        // Handles two viewports: viewport 0 looks up player 1, and any other viewport looks up
        // player 0. The name is fetched once per enable.
        int other_player = (m_viewport_idx == 0) ? 1 : 0 ;
        int other_player_default_idx = Overlay.OverlayHelper.GetDefaultPlayerForViewport(other_player);
        int other_player_car_idx = DORNEMEXGameMaster.GetGlobal().GetPlayerCar(other_player_default_idx);

        m_other_player_name = CarList.GetGlobal()[other_player_car_idx].driver_name;

        update_text();
    }

    private void update_text()
    {
        m_message.text = string.Format("Waiting for {0} to finish qualifying.", m_other_player_name);

        // The message is rebuilt every frame, and the time line is appended only while the time
        // left is above zero.
        float time_left = VSMultiplayerRaceTimeLimit.GetTimeRemaining();
        if (time_left > 0.0f)
        {
            m_message.text += "\nTime remaining: " + VSUtil.FormatTimeLimit(time_left);
        }
    }
}
