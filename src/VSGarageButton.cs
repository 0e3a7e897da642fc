/*
 * Shows or hides the child named Root each frame depending on whether the garage setup manager
 * marks the chosen player's current setup as adjustable.
 */
using UnityEngine;

public class VSGarageButton : MonoBehaviour {
    GameObject m_root;

    int m_player_idx;

    static GarageSetupManager get_gsm() { return DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager(); }

    static bool is_player_setup_adjustable(GarageSetupManager gsm, int player_idx) { return gsm.GetCurrentSetupInfo(player_idx).adjustable; }

    public void SetPlayerIdx(int idx) { m_player_idx = idx; }

    public bool IsGarageButtonActiveForPlayer(int player_idx) { return is_player_setup_adjustable(get_gsm(), player_idx); }

    void update_state() {
        bool active = IsGarageButtonActiveForPlayer(m_player_idx);
        // SetActive is called only when the state actually changes.
        if (active == m_root.activeSelf) {
            return;
        }
        m_root.SetActive(active);
    }

    void Awake() {
        m_root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
        // Uses whatever m_player_idx holds at this point, 0 unless SetPlayerIdx already ran;
        // Update re-checks every frame after.
        update_state();
    }

    void Update() {
        update_state();
    }
}
