/*
 * Holds the event-end menu root and labels its restart entry "Restart Event" in season mode or
 * "Race Again" otherwise; SetRestartEvent can replace that label later.
 */
using UnityEngine;
using TMPro;

public class DORNEMEXEventEndView : MonoBehaviour
{
    [SerializeField]
    GameObject m_root;
    [SerializeField]
    TextMeshProUGUI m_restart_event_text;

    void Awake()
    {
        m_restart_event_text.text = DORNEMEX.GameState.GSProxy.IsSeasonMode() ? "Restart Event" : "Race Again";
    }

    public void SetRestartEvent(string restart_str)
    {
        m_restart_event_text.text = restart_str;
    }
    public GameObject GetRoot()
    {
        return m_root;
    }
}
