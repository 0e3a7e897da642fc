/*
 * Lets a player step a default-setup selection between 0 and 8, broadcasting it to every
 * VSCarSetupDefaultEnabler child, and after each Left or Right input copies that player's current
 * garage setup into the car data provider.
 */
using UnityEngine;
using Overlay;

public class VSGarageDefaultSetupResetChooser : MonoBehaviour {
    enum JOYSTICK_DIR {
        NONE,
        RIGHT,
        LEFT
    }
    private int m_default_selected;
    private VSCarSetupDefaultEnabler[] buttons;

    private void select_button() {
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].SetSelectedDefault(m_default_selected);
        }
    }

    /// <summary>
    /// The physics copy happens even when the selection is already at an end, and it uses the
    /// manager's current setup rather than the selected index.
    /// </summary>
    private void change_setup(int player_idx, JOYSTICK_DIR joy_dir) {
        var gsm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();

        // At 0 or 8 the press is ignored without any sound.
        if (joy_dir == JOYSTICK_DIR.LEFT && m_default_selected > 0) {
            m_default_selected--;
            select_button();
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.AltAction);
        } else if (joy_dir == JOYSTICK_DIR.RIGHT && m_default_selected < 8) {
            m_default_selected++;
            select_button();
            OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.AltAction);
        }

        var editor_info = gsm.GetCurrentSetupInfo(player_idx);

        var data_provider = CarDataProvider.GetGlobal();
        data_provider.SetPlayerSetup(player_idx, editor_info.setup);
    }

    public int GetSelectButton() {
        return m_default_selected;
    }

    public void ButtonPress(OverlayMessage k) {
        switch (k.msg) {
            case Message.Activate:
                m_default_selected = 0;
                // Children are collected only on Activate, so it has to arrive before any Left or
                // Right press.
                buttons = GetComponentsInChildren<VSCarSetupDefaultEnabler>();
                select_button();
                break;
            case Message.Left:
            case Message.AnalogLeft:
                change_setup(k.controller_idx, JOYSTICK_DIR.LEFT);
                break;
            case Message.Right:
            case Message.AnalogRight:
                change_setup(k.controller_idx, JOYSTICK_DIR.RIGHT);
                break;
        }
    }

    private void Awake() {
    }
}
