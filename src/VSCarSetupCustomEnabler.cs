/*
 * Each frame reads the chosen player's selected garage setup index and shows the selected object
 * when it is 9 or 10, otherwise the deselected object. Either object may be left unassigned.
 */
using UnityEngine;

public class VSCarSetupCustomEnabler : MonoBehaviour
{
    // I'm so sorry for how ugly this is, this whole system really should be
    // re-factored
    int player_idx = 0;

    [SerializeField]
    GameObject selected_obj = null;

    [SerializeField]
    GameObject deselected_obj = null;

    public void SetSelectedPlayer(int idx)
    {
        player_idx = idx;
    }

    // ######################## Private ########################
    bool should_enable()
    {
        GarageSetupManager gsm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        int selected_idx = gsm.GetSelectedSetupIdx(player_idx);

        if (selected_idx == 9 || selected_idx == 10)
        {
            return true;
        }

        return false;
    }

    void update_state()
    {
        bool new_enable = should_enable();

        bool do_switch = false;
        bool ignore_request = false;

        if (selected_obj != null && new_enable != selected_obj.activeSelf) { do_switch = true; }
        if (deselected_obj != null && new_enable == deselected_obj.activeSelf) { ignore_request = true; }

        // Objects are toggled only when one of them is out of step, e.g. with selected shown,
        // deselected hidden and a new state of true, nothing is called.
        if (!do_switch && !ignore_request) { return; }

        if (selected_obj != null) { selected_obj.SetActive(new_enable); }
        if (deselected_obj != null) { deselected_obj.SetActive(!new_enable); }
    }

    // ######################## MonoBehaviour ########################
    void Awake()
    {
        update_state();
    }

    void Update()
    {
        update_state();
    }
}
