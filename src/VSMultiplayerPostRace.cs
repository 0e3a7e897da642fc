/*
 * After each enable, raises a flag once half a second of frame time has passed; the flag stays set
 * until the next enable.
 */
using DORNEMEX.Types;
using UnityEngine;

public class VSMultiplayerPostRace : MonoBehaviour
{
    float m_time_passed;
    bool m_should_go_to_unofficial_results;
    const float WAIT_TIMEOUT_LENGTH = 0.5f;

    public bool ShouldGoToUnoffficialResults()
    {
        return m_should_go_to_unofficial_results;
    }

    void OnEnable()
    {
        m_should_go_to_unofficial_results = false;
        m_time_passed = 0.0f;
    }

    void Update()
    {
        m_time_passed += Time.deltaTime;
        // Time.deltaTime is scaled by Time.timeScale, so a paused game never reaches the timeout.
        if(m_time_passed >= WAIT_TIMEOUT_LENGTH)
        {
            // timed out
            m_should_go_to_unofficial_results = true;
        }
    }
}
