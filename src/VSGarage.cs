/*
 * Drives a garage screen laid out as two rows of option list controllers: directional input moves
 * a highlight across and between rows, and PrimarySelect hands input to one list until a Cancel.
 * get_setup folds every list's ApplySettings over a base setup; saving writes that result to the
 * garage setup manager for the subject player and keeps a snapshot, and is_dirty compares a fresh
 * build against that snapshot. Applying to physics copies the manager's stored setup, not the
 * on-screen values, into the car data provider.
 */
using UnityEngine;
using DORNEMEX;
using Overlay;
using NHostData;

public class VSGarage : MonoBehaviour {
    [SerializeField]
    private GarageOptionListController[] m_first_row_option_lists;
    [SerializeField]
    private GarageOptionListController[] m_second_row_option_lists;
    /// <summary>
    /// Always aliases one of the two row arrays; m_selected_list indexes into it, so both must be
    /// changed together when switching rows.
    /// </summary>
    private GarageOptionListController[] m_current_option_lists;

    private int m_selected_list;

    /// <summary>
    /// True while one list owns input; ButtonPress then forwards everything to that list instead of
    /// navigating.
    /// </summary>
    private bool m_is_selected;

    // HACK: Normally I'd put this in the car data manager but 
    // it's a rather large object and I don't want to affect any
    // of the physics code

    private GarageSetup m_saved_setup;

    // HACK: Same here, I need this value to know where the setup should be read/saved from
    private int m_player_idx;

    /// <summary>
    /// Tracks which array m_current_option_lists points at; up and down use it to refuse moving
    /// past either row.
    /// </summary>
    private bool m_is_first_row = true;

    /// <summary>
    /// Moves the cursor one list left, clamped at 0; at the edge nothing changes and Bonk plays
    /// instead of Select.
    /// </summary>
    private void left() {
        int prev_list_idx = m_selected_list;
        m_selected_list = DORNEMEXMath.iMax(m_selected_list - 1, 0);
        if (prev_list_idx != m_selected_list) {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
            select_new_list(prev_list_idx);
        } else {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
        }
    }

    private void right() {
        int prev_list_idx = m_selected_list;
        // Clamped to the last index of the current row, so m_current_option_lists must already
        // point at the right array.
        m_selected_list = DORNEMEXMath.iMin(m_selected_list + 1, m_current_option_lists.Length -1);
        if (prev_list_idx != m_selected_list) {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
            select_new_list(prev_list_idx);
        } else {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
        }
    }

    /// <summary>
    /// Switching to the first row keeps only the side the cursor was on: index 0 stays 0 and any
    /// other index lands on the last first-row list, e.g. second-row index 1 with a four-list first
    /// row goes to 3.
    /// </summary>
    private void up() {
        if (!m_is_first_row) {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
            m_current_option_lists[m_selected_list].Deselect();
            m_current_option_lists = m_first_row_option_lists;
            m_selected_list = (m_selected_list == 0) ? 0 : m_first_row_option_lists.Length - 1;
            m_current_option_lists[m_selected_list].Highlight();
            m_is_first_row = true;
        } else {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
        }
    }

    private void down() {
        if (m_is_first_row) {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
            m_current_option_lists[m_selected_list].Deselect();
            m_current_option_lists = m_second_row_option_lists;
            // Indexes 0 and 1 land on the first second-row list and anything higher on the last
            // one, e.g. first-row index 3 with a three-list second row goes to 2.
            m_selected_list = (m_selected_list < 2) ? 0 : m_second_row_option_lists.Length - 1;
            m_current_option_lists[m_selected_list].Highlight();
            m_is_first_row = false;
        } else {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
        }
    }

    /// <summary>
    /// Callers update m_selected_list first and pass the old index so its list can be deselected.
    /// </summary>
    private void select_new_list(int prev_list_idx) {
        m_current_option_lists[prev_list_idx].Deselect();
        m_current_option_lists[m_selected_list].Highlight();
    }

    /// <summary>
    /// Starts from the manager's stored setup, lets the lists overlay their values, stores the
    /// result, and snapshots it so is_dirty reports false right after a save.
    /// </summary>
    private void save_garage_setup() {
        var gsm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        GarageSetup setup = gsm.GetCurrentSetupInfo(m_player_idx).setup;

        setup = get_setup(setup);

        // Now try to set it via the garage setup manager
        gsm.SetCurrentSetup(m_player_idx, setup);
        m_saved_setup = setup;
    }

    // Grab the setup, but only the constant, garage related values, not the dynamic physics ranges
    // making up the basis for the physics properties declared in the driver specs
    private GarageSetup get_setup(GarageSetup s) {
        // The first row is applied before the second, so if two lists write the same field the
        // second-row value is the one returned.
        for (int iii = 0; iii < m_first_row_option_lists.Length; ++iii) {
            s = m_first_row_option_lists[iii].ApplySettings(s);
        }

        for (int iii = 0; iii < m_second_row_option_lists.Length; ++iii) {
            s = m_second_row_option_lists[iii].ApplySettings(s);
        }

        return s;
    }

    /// <summary>
    /// Reads the manager's stored setup, so unsaved list edits are not sent to physics until
    /// SaveGarageSetup has run.
    /// </summary>
    private void apply_garage_setup_to_physics() {
        var data_provider = CarDataProvider.GetGlobal();
        GarageSetup current_setup = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager().GetCurrentSetupInfo(m_player_idx).setup;
        data_provider.SetPlayerSetup(m_player_idx, current_setup);
    }

    private void load_default_garage_setup() {
        var data_provider = CarDataProvider.GetGlobal();
        var gs_manager = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        var slot = gs_manager.GetCurrentSetupInfo(m_player_idx).slot;
        // Slot0 maps to 0f and every other slot to 1f as the argument for the default setup.
        var default_setup = data_provider.GetDefaultPlayerSetup(slot == GarageSetupWarehouse.Slot.Slot0 ? 0f : 1f);
        // load_setup does nothing if any list isn't ready, so the default may not reach the lists.
        load_setup(default_setup);
    }

    /// <summary>
    /// Every list in both rows must report ready; with both arrays empty this returns true.
    /// </summary>
    private bool are_lists_ready() {
        for (int iii = 0; iii < m_first_row_option_lists.Length; ++iii) {
            if (!m_first_row_option_lists[iii].IsReady()) { return false; }
        }
        for (int iii = 0; iii < m_second_row_option_lists.Length; ++iii) {
            if (!m_second_row_option_lists[iii].IsReady()) { return false; }
        }
        return true;
    }

    /// <summary>
    /// Loads all lists or none: a single unready list makes the whole call a no-op.
    /// </summary>
    private void load_setup(GarageSetup s) {
        if (are_lists_ready()) {
            for (int iii = 0; iii < m_first_row_option_lists.Length; ++iii) {
                m_first_row_option_lists[iii].LoadGarageSetup(s);
            }

            for (int iii = 0; iii < m_second_row_option_lists.Length; ++iii) {
                m_second_row_option_lists[iii].LoadGarageSetup(s);
            }
        }
    }

    private bool is_dirty() {
        // Rebuilds a setup from the snapshot with current list values laid over it, so anything
        // the lists don't set matches on both sides and any difference comes from a list.
        GarageSetup setup = get_setup(m_saved_setup);

        // Each float is compared with Mathf.Approximately, so differences within float tolerance
        // don't count as edits; one differing field is enough to report dirty.
        return !Mathf.Approximately(m_saved_setup.brake_bias, setup.brake_bias) ||
                 !Mathf.Approximately(m_saved_setup.front.height, setup.front.height) ||
                 !Mathf.Approximately(m_saved_setup.front.spoiler, setup.front.spoiler) ||
                 !Mathf.Approximately(m_saved_setup.front.swaybar, setup.front.swaybar) ||
                 !Mathf.Approximately(m_saved_setup.front.toe, setup.front.toe) ||
                 !Mathf.Approximately(m_saved_setup.fuel_level, setup.fuel_level) ||
                 !Mathf.Approximately(m_saved_setup.gearbox_0, setup.gearbox_0) ||
                 !Mathf.Approximately(m_saved_setup.gearbox_1, setup.gearbox_1) ||
                 !Mathf.Approximately(m_saved_setup.gearbox_2, setup.gearbox_2) ||
                 !Mathf.Approximately(m_saved_setup.gearbox_3, setup.gearbox_3) ||
                 !Mathf.Approximately(m_saved_setup.gearbox_4, setup.gearbox_4) ||
                 !Mathf.Approximately(m_saved_setup.gearbox_5, setup.gearbox_5) ||
                 !Mathf.Approximately(m_saved_setup.gearbox_6, setup.gearbox_6) ||
                 !Mathf.Approximately(m_saved_setup.left_weight, setup.left_weight) ||
                 !Mathf.Approximately(m_saved_setup.nose_weight, setup.nose_weight) ||
                 !Mathf.Approximately(m_saved_setup.qualify_time, setup.qualify_time) ||
                 !Mathf.Approximately(m_saved_setup.rear.height, setup.rear.height) ||
                 !Mathf.Approximately(m_saved_setup.rear.spoiler, setup.rear.spoiler) ||
                 !Mathf.Approximately(m_saved_setup.rear.swaybar, setup.rear.swaybar) ||
                 !Mathf.Approximately(m_saved_setup.rear.toe, setup.rear.toe) ||
                 !Mathf.Approximately(m_saved_setup.rear_end_ratio, setup.rear_end_ratio) ||
                 !Mathf.Approximately(m_saved_setup.reserved0, setup.reserved0) ||
                 !Mathf.Approximately(m_saved_setup.reserved1, setup.reserved1) ||
                 !Mathf.Approximately(m_saved_setup.tilt, setup.tilt) ||
                 !Mathf.Approximately(m_saved_setup.trackbar_l, setup.trackbar_l) ||
                 !Mathf.Approximately(m_saved_setup.trackbar_r, setup.trackbar_r) ||
                 !Mathf.Approximately(m_saved_setup.trim, setup.trim) ||
                 !Mathf.Approximately(m_saved_setup.wedge, setup.wedge) ||
                 !Mathf.Approximately(m_saved_setup.wheel_lf.bump, setup.wheel_lf.bump) ||
                 !Mathf.Approximately(m_saved_setup.wheel_lf.camber, setup.wheel_lf.camber) ||
                 !Mathf.Approximately(m_saved_setup.wheel_lf.rebound, setup.wheel_lf.rebound) ||
                 !Mathf.Approximately(m_saved_setup.wheel_lf.spring, setup.wheel_lf.spring) ||
                 !Mathf.Approximately(m_saved_setup.wheel_lf.tire_pressure, setup.wheel_lf.tire_pressure) ||
                 !Mathf.Approximately(m_saved_setup.wheel_lock, setup.wheel_lock) ||
                 !Mathf.Approximately(m_saved_setup.wheel_lr.bump, setup.wheel_lr.bump) ||
                 !Mathf.Approximately(m_saved_setup.wheel_lr.camber, setup.wheel_lr.camber) ||
                 !Mathf.Approximately(m_saved_setup.wheel_lr.rebound, setup.wheel_lr.rebound) ||
                 !Mathf.Approximately(m_saved_setup.wheel_lr.spring, setup.wheel_lr.spring) ||
                 !Mathf.Approximately(m_saved_setup.wheel_lr.tire_pressure, setup.wheel_lr.tire_pressure) ||
                 !Mathf.Approximately(m_saved_setup.wheel_rf.bump, setup.wheel_rf.bump) ||
                 !Mathf.Approximately(m_saved_setup.wheel_rf.camber, setup.wheel_rf.camber) ||
                 !Mathf.Approximately(m_saved_setup.wheel_rf.rebound, setup.wheel_rf.rebound) ||
                 !Mathf.Approximately(m_saved_setup.wheel_rf.spring, setup.wheel_rf.spring) ||
                 !Mathf.Approximately(m_saved_setup.wheel_rf.tire_pressure, setup.wheel_rf.tire_pressure) ||
                 !Mathf.Approximately(m_saved_setup.wheel_rr.bump, setup.wheel_rr.bump) ||
                 !Mathf.Approximately(m_saved_setup.wheel_rr.camber, setup.wheel_rr.camber) ||
                 !Mathf.Approximately(m_saved_setup.wheel_rr.rebound, setup.wheel_rr.rebound) ||
                 !Mathf.Approximately(m_saved_setup.wheel_rr.spring, setup.wheel_rr.spring) ||
                 !Mathf.Approximately(m_saved_setup.wheel_rr.tire_pressure, setup.wheel_rr.tire_pressure);
    }

    private void Awake() {
        // OnEnable indexes m_current_option_lists, so it must be set before the first enable after
        // Awake.
        m_current_option_lists = m_first_row_option_lists;
    }

    private void OnEnable() {
        // Clears the highlight left from the previous visit before the cursor is reset to the
        // first list of the first row.
        m_current_option_lists[m_selected_list].Deselect();
        m_selected_list = 0;
        m_is_first_row = true;
        m_current_option_lists = m_first_row_option_lists;
        m_current_option_lists[m_selected_list].Highlight();

        var gsm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        GarageSetup setup = gsm.GetCurrentSetupInfo(m_player_idx).setup;
        // Pushes the subject player's stored setup into the lists, then snapshots only if they
        // were ready; otherwise the snapshot stays as it was until MaybeCacheSavedSetup succeeds.
        load_setup(setup);

        if (are_lists_ready()) {
          m_saved_setup = get_setup(setup);
        }
    }

    /// <summary>
    /// Same snapshot step as OnEnable, skipped while any list isn't ready.
    /// </summary>
    public void MaybeCacheSavedSetup () {
        if (are_lists_ready()) {
            GarageSetupManager gsm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
            GarageSetup setup = gsm.GetCurrentSetupInfo(m_player_idx).setup;
            m_saved_setup = get_setup(setup);
        }
    }

    public bool IsDirty () {
        return is_dirty();
    }

    public void SaveGarageSetup() {
        save_garage_setup();
    }

    public void ApplyGarageSetupToPhysics() {
        apply_garage_setup_to_physics();
    }

    /// <summary>
    /// OnEnable, saving, applying and defaults all read this index, so it has to be set before the
    /// screen is enabled for the right player's setup to load.
    /// </summary>
    public void SetSubjectPlayer(int player_idx) {
        m_player_idx = player_idx;
    }
    public int GetSubjectPlayer() {
        return m_player_idx;
    }

    /// <summary>
    /// Select mode forwards every message to the current list, including Cancel, which then also
    /// leaves select mode, deselects every list and re-highlights the one under the cursor.
    /// </summary>
    public void ButtonPress(OverlayMessage button) {
        if (m_is_selected) {
            m_current_option_lists[m_selected_list].ButtonPress(button);
            if (button.msg == Message.Cancel) {
                m_is_selected = false;
                foreach (var list in m_first_row_option_lists) {
                    list.Deselect();
                }
                foreach (var list in m_second_row_option_lists) {
                    list.Deselect();
                }
                m_current_option_lists[m_selected_list].Highlight();
            }

            return;
        }

        switch (button.msg) {
            case Message.Left:
            case Message.AnalogLeft:
                left();
                break;
            case Message.Right:
            case Message.AnalogRight:
                right();
                break;
            case Message.Up:
            case Message.AnalogUp:
                up();
                break;
            case Message.Down:
            case Message.AnalogDown:
                down();
                break;
            case Message.PrimarySelect:
                // Entering select mode unfocuses every list in both rows before selecting the
                // current one.
                m_is_selected = true;
                foreach (var list in m_first_row_option_lists) {
                    list.Unfocus();
                }
                foreach (var list in m_second_row_option_lists) {
                    list.Unfocus();
                }
                m_current_option_lists[m_selected_list].Select();
                break;
            // Cancel while navigating sends the stored setup to physics only when there are no
            // unsaved edits; with edits pending nothing happens here.
            case Message.Cancel:
                if(!is_dirty()) {
                    apply_garage_setup_to_physics();
                }
                break;
            default:
                break;
        }
    }
}
