/*
 * Each frame reads the chosen player's selected garage setup index. If that index appears in the
 * configured list, the selected object is shown and the deselected one hidden, otherwise the
 * reverse. Either object may be left unassigned, and the player defaults to 0.
 */
using UnityEngine;

public class VSCarSetupPresetEnabler : MonoBehaviour
{
    // I'm so sorry for how ugly this is, this whole system really should be
    // re-factored
    int player_idx = 0;
    [SerializeField]
    int[] setup_idxs_that_select;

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

        // Linear membership test; an empty list keeps the objects in the deselected state.
        for (int i = 0; i < setup_idxs_that_select.Length; ++i)
        {
            if(setup_idxs_that_select[i] == selected_idx) { return true; }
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

        // SetActive is called only when an assigned object disagrees with the new state, so frames
        // with no change do nothing.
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
