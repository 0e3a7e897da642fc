/*
 * Moves one player's garage setup selection between the recommended presets and the two entries
 * after them, using up and down input. It then pushes the result to the car data and to the setup
 * bars display. Awake decides whether choosing is allowed at all and hides the Root child if not,
 * in which case ButtonPress ignores input. InitText must run before input arrives: it records the
 * player, seeds the remembered preset, puts the bars into editing mode and refreshes the display.
 * LeavingScreen restores the bars when the player exits.
 */
using Overlay;
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;

public class VSGarageSetupCustomOrRecommendedChooser : MonoBehaviour
{
    private enum JOYSTICK_DIR
    {
        NONE,
        UP,
        DOWN
    }

    /// <summary>
    /// Set once in Awake from whether several setups exist; while false, ButtonPress drops every
    /// message.
    /// </summary>
    private bool m_can_choose;

    private VSGarageSetupDisplayBars m_setup_name_display;

    /// <summary>
    /// Recommended preset to return to when moving up out of the entries after the presets; a
    /// single value per component, whatever player index calls in.
    /// </summary>
    private int last_known_setup_preset_idx = 0;

    [SerializeField]
    private VSGarageSetupDisplayBars m_setup_bars;

    [SerializeField]
    private VSGarageSetupCustomOrRecommendedBars m_setup_custom_or_recommended_bars;

    private int m_player_idx;

    /// <summary>
    /// With N setups, indices below N-2 are recommended presets, N-2 is the first entry after them
    /// and N-1 the last. DOWN steps preset → N-2 → N-1 and UP steps back N-1 → N-2 → remembered
    /// preset; any other move does nothing. For N = 7: from preset 3, DOWN selects 5 and remembers
    /// 3, DOWN again selects 6, and UP twice returns to 5 then 3. NONE changes nothing but still
    /// refreshes the display and the car setup.
    /// </summary>
    private void change_setup(int player_idx, JOYSTICK_DIR joy_dir)
    {
        // Looked up again here if Awake left it unset.
        if (m_setup_name_display == null)
        {
            m_setup_name_display = VSUtil.FindChildComponent<VSGarageSetupDisplayBars>(m_setup_bars.gameObject, "GarageSetup_Bars");
        }

        GarageSetupManager sm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();

        var cur_selection = sm.GetSelectedSetupIdx(player_idx);
        var max_recommended_plus_1 = sm.GetNumSetups(player_idx) - 2;

        bool did_change = false;

        if (joy_dir == JOYSTICK_DIR.DOWN)
        {
            if (cur_selection < max_recommended_plus_1)
            {
                // leaving the recommended presets, remember where we were
                last_known_setup_preset_idx = cur_selection;
                sm.SetSelectedSetupIdx(player_idx, max_recommended_plus_1);
                did_change = true;
            }
            else if (cur_selection == max_recommended_plus_1)
            {
                sm.SetSelectedSetupIdx(player_idx, max_recommended_plus_1 + 1);
                did_change = true;
            }

        }
        else if (joy_dir == JOYSTICK_DIR.UP)
        {
            if(cur_selection == max_recommended_plus_1)
            {
                // back to the last recommended preset
                sm.SetSelectedSetupIdx(player_idx, last_known_setup_preset_idx);
                did_change = true;
            }
            else if (cur_selection == max_recommended_plus_1 + 1)
            {
                sm.SetSelectedSetupIdx(player_idx, max_recommended_plus_1);
                did_change = true;
            }

        }

        // The sound plays only when the index moved, so pressing past either end is silent.
        if (did_change)
        {
            OverlayHelper.PlaySound(UISound.AltAction);
        }


        // Runs for every direction, including no change, so the shown setup and the car's setup
        // follow the manager's current selection.
        GarageSetupManager.EditorInfo ei = sm.GetCurrentSetupInfo(player_idx);
        m_setup_name_display.UpdatePlayerSetup(player_idx);
		CarDataProvider.GetGlobal().SetPlayerSetup(player_idx, ei.setup);
    }

    public void ButtonPress(OverlayMessage k)
    {
        if (!m_can_choose)
        {
            return;
        }

        switch (k.msg)
        {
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

    public void InitText(int player_idx)
    {
        m_player_idx = player_idx;
        GarageSetupManager sm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();


        // A selection at N-2 or above is not a preset, so the remembered preset falls back to
        // index 0, the first preset.
        last_known_setup_preset_idx = sm.GetSelectedSetupIdx(player_idx);

        if(last_known_setup_preset_idx >= (sm.GetNumSetups(player_idx) - 2))
        { 
            last_known_setup_preset_idx = 0;
        }

        m_setup_name_display = VSUtil.FindChildComponent<VSGarageSetupDisplayBars>(m_setup_bars.gameObject, "GarageSetup_Bars");
        m_setup_bars.GarageEditting(player_idx);

        m_setup_custom_or_recommended_bars.GarageCustomOrRecommendedEditting(player_idx);

        // NONE only refreshes the display and the car setup for the current selection.
        change_setup(player_idx, JOYSTICK_DIR.NONE);
    }

    public void LeavingScreen(bool backing_out)
    {
        GarageSetupManager sm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        m_setup_name_display.UpdatePlayerSetup(m_player_idx);

        var cur_selection = sm.GetSelectedSetupIdx(m_player_idx);
        var max_recommended_plus_1 = sm.GetNumSetups(m_player_idx) - 2;

        // True when the selection is a recommended preset.
        var is_SA = (cur_selection < max_recommended_plus_1);

        m_setup_custom_or_recommended_bars.LeavingGarageCustomOrRecommendedEditting(m_player_idx);

        // Backing out restores the bars; otherwise they are restored only when the selection is
        // not a recommended preset.
        if (backing_out)
        {
            m_setup_bars.LeavingGarageEdit(m_player_idx);
        }
        else if (!is_SA)
        {
            m_setup_bars.LeavingGarageEdit(m_player_idx);
        }
    }

    private void Awake()
    {
        GarageSetupManager sm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        m_can_choose = sm.AreMultipleSetupsAvailable();
        GameObject root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
        root.SetActive(m_can_choose);

        m_setup_name_display = VSUtil.FindChildComponent<VSGarageSetupDisplayBars>(m_setup_bars.gameObject, "GarageSetup_Bars");
    }
}
