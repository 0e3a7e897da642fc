/*
 * Shows the league group only for an official league and starts with the attempt group hidden.
 * Once the race flag reads RF_YELLOW_MAYHEM, the attempt group's visibility is set from the
 * message's is_restart_gwc and then left alone until the next enable.
 */
using UnityEngine;
using DORNEMEX;

public class VSYFGWCAttempt : MonoBehaviour
{
    // inspector

    [SerializeField] GameObject m_attempt_group;
    [SerializeField] GameObject m_NASCAR_group;

    // internal

    bool m_initialized;

    // functions

    void update_state()
    {
        // OnEnable clears this flag, so each enable decides once more.
        if (m_initialized == true) { return; }

        if (DORNEMEXGameMaster.GetGlobal().GetRaceFlag() == PhysType.RaceFlag.RF_YELLOW_MAYHEM)
        {
            var deity_msg = DORNEMEXGameMaster.GetGlobal().GetDeityMessage();
            m_attempt_group.SetActive(deity_msg.is_restart_gwc);
            m_initialized = true;
        }
    }

    // unity

    void OnEnable()
    {
        var leagueInfo = DORNEMEX.Types.InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo();
        m_NASCAR_group.SetActive(leagueInfo.isOfficialLeague);
        m_attempt_group.SetActive(false);
        m_initialized = false;
        update_state();
    }

    void Update()
    {
        update_state();
    }
}
