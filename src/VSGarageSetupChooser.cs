/*
 * Lets a player pick among garage setups indexed by the garage setup manager, where all but the
 * last two indexes are presets reached with Left and Right, and the last two are extra entries
 * stacked below, reached with Down and left with Up. Every input, even one that changes nothing,
 * refreshes the name bars and copies the player's current setup into the car data provider.
 * InitText slides the bars in for a player and LeavingScreen slides them out for the player
 * InitText stored.
 */
using UnityEngine;
using Overlay;

public class VSGarageSetupChooser : MonoBehaviour {
    enum JOYSTICK_DIR {
        NONE,
        RIGHT,
        LEFT,
        UP,
        DOWN
    }
    private bool m_can_choose;
    private VSGarageSetupDisplayBars m_setup_name_display;
    /// <summary>
    /// Preset to return to when moving Up from the first extra entry; only ever set to a preset
    /// index.
    /// </summary>
    private int last_known_setup_preset_idx;

    [SerializeField]
    private VSGarageSetupDisplayBars m_setup_bars;

    [SerializeField]
    private VSGarageSetupCustomOrRecommendedBars m_setup_custom_or_recommended_bars;

    private int m_player_idx;

    private void change_setup(int player_idx, JOYSTICK_DIR joy_dir) {
        if (m_setup_name_display == null) {
            m_setup_name_display = VSUtil.FindChildComponent<VSGarageSetupDisplayBars>(m_setup_bars.gameObject, "GarageSetup_Bars");
        }

        var gsm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        var selected_setup = gsm.GetSelectedSetupIdx(player_idx);
        // With N setups, indexes 0 to N-3 are presets and N-2, N-1 the extra entries; e.g. N = 5
        // gives presets 0 to 2.
        var num_default_custom_setups = (gsm.GetNumSetups(player_idx) - 2);
        bool is_on_default_custom = selected_setup < num_default_custom_setups;
        bool was_setup_changed = false;

        // Left and Right only move within the presets and stop at either end, so on an extra entry
        // they do nothing.
        if (joy_dir == JOYSTICK_DIR.LEFT && is_on_default_custom && selected_setup > 0) {
            gsm.SetSelectedSetupIdx(player_idx, (selected_setup - 1));
            was_setup_changed = true;
        } else if (joy_dir == JOYSTICK_DIR.RIGHT && is_on_default_custom && selected_setup < num_default_custom_setups - 1) {
            gsm.SetSelectedSetupIdx(player_idx, (selected_setup + 1));
            was_setup_changed = true;
        } else if (joy_dir == JOYSTICK_DIR.DOWN) {
            if (selected_setup < num_default_custom_setups) {
                last_known_setup_preset_idx = selected_setup;
                gsm.SetSelectedSetupIdx(player_idx, num_default_custom_setups);
                was_setup_changed = true;
            } else if (selected_setup == num_default_custom_setups) {
                gsm.SetSelectedSetupIdx(player_idx, num_default_custom_setups + 1);
                was_setup_changed = true;
            }
        } else if (joy_dir == JOYSTICK_DIR.UP) {
            if (selected_setup == num_default_custom_setups) {
                gsm.SetSelectedSetupIdx(player_idx, last_known_setup_preset_idx);
                was_setup_changed = true;
            } else if (selected_setup == (num_default_custom_setups + 1)) {
                gsm.SetSelectedSetupIdx(player_idx, num_default_custom_setups);
                was_setup_changed = true;
            }
        }

        if (was_setup_changed) {
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.AltAction);
        }
        
        // Read after any change so the new selection is what reaches the display and physics.
        var editor_info = gsm.GetCurrentSetupInfo(player_idx);

        m_setup_name_display.UpdatePlayerSetup(player_idx);
        var data_provider = CarDataProvider.GetGlobal();
        data_provider.SetPlayerSetup(player_idx, editor_info.setup);
    }

    /// <summary>
    /// Everything is ignored unless Awake found multiple setups; the acting player comes from the
    /// controller index, not m_player_idx.
    /// </summary>
    public void ButtonPress(OverlayMessage k) {
        if (!m_can_choose) {
            return;
        }

        switch (k.msg) {
            case Message.Left:
            case Message.AnalogLeft:
                change_setup(k.controller_idx, JOYSTICK_DIR.LEFT);
                break;
            case Message.Right:
            case Message.AnalogRight:
                change_setup(k.controller_idx, JOYSTICK_DIR.RIGHT);
                break;
            case Message.Up:
            case Message.AnalogUp:
                change_setup(k.controller_idx, JOYSTICK_DIR.UP);
                break;
            case Message.Down:
            case Message.AnalogDown:
                change_setup(k.controller_idx, JOYSTICK_DIR.DOWN);
                break;
        }
    }

    public void InitText(int player_idx) {
        m_player_idx = player_idx;
        var gsm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        last_known_setup_preset_idx = gsm.GetSelectedSetupIdx(player_idx);
        // If the player currently sits on an extra entry, preset 0 is remembered so Up has a
        // preset to return to.
        if (last_known_setup_preset_idx >= (gsm.GetNumSetups(player_idx) - 2))
        {
            last_known_setup_preset_idx = 0;
        }

        m_setup_name_display = VSUtil.FindChildComponent<VSGarageSetupDisplayBars>(m_setup_bars.gameObject, "GarageSetup_Bars");
        m_setup_bars.GarageEditting(player_idx);
        m_setup_custom_or_recommended_bars.GarageCustomOrRecommendedEditting(player_idx);

        // NONE changes nothing but runs the refresh and physics copy once.
        change_setup(player_idx, JOYSTICK_DIR.NONE);
    }

    public void LeavingScreen() {
        m_setup_name_display.UpdatePlayerSetup(m_player_idx);
        m_setup_bars.LeavingGarageEdit(m_player_idx);
        m_setup_custom_or_recommended_bars.LeavingGarageCustomOrRecommendedEditting(m_player_idx);
    }

    private void Awake() {
        var gsm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        // Decided once here; Root is hidden and all input refused when multiple setups aren't
        // available.
        m_can_choose = gsm.AreMultipleSetupsAvailable();
        var root_game_object = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
        root_game_object.SetActive(m_can_choose);

        m_setup_name_display = VSUtil.FindChildComponent<VSGarageSetupDisplayBars>(m_setup_bars.gameObject, "GarageSetup_Bars");
    }
}
