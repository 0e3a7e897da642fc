/*
 * Shows the selected object and hides the deselected one while the index passed to
 * SetSelectedDefault equals the configured index, and the reverse otherwise. The state is checked
 * again on wake and every frame.
 */
using UnityEngine;

public class VSCarSetupDefaultEnabler : MonoBehaviour
{
    [SerializeField]
    int setup_idx_that_enable;

    [SerializeField]
    GameObject selected_obj = null;

    [SerializeField]
    GameObject deselected_obj = null;

    /// <summary>
    /// Starts at 0, so before any call a configured index of 0 counts as selected.
    /// </summary>
    int m_cur_selection;

    void update_state() 
    { 
        bool new_enable = m_cur_selection == setup_idx_that_enable;

        bool do_switch = false;
        bool ignore_request = false;

        if (selected_obj != null && new_enable != selected_obj.activeSelf) { do_switch = true; }
        if (deselected_obj != null && new_enable == deselected_obj.activeSelf) { ignore_request = true; }

        if (!do_switch && !ignore_request) { return; }

        if (selected_obj != null) { selected_obj.SetActive(new_enable); }
        if (deselected_obj != null) { deselected_obj.SetActive(!new_enable); }

    }

    public void SetSelectedDefault(int default_idx)
    {
        m_cur_selection = default_idx;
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
