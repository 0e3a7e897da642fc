/*
 * Builds the pit-stop options menu shown during a caution and writes the player's choices back as
 * pit tasks. On enable it fills one list with the serialized int option controllers followed by
 * the float ones. The later steps index that list by position: 0–2 are fuel, tires and damage, and
 * 3–8 are tape, wedge and the four tire pressures. Defaults for slots 3–8 come from the pit-tasks
 * provider for the current player index. ButtonPress moves the selection and changes values, and
 * AffirmPitOptions reads every slot back into one PitTasks value and stores it for the same
 * player.
 */
using System;
using System.Collections.Generic;
using Overlay;
using UnityEngine;

public class CautionPittingOptionsController : ACautionController
{
    public enum PittingOptionsIndex
    {
        FUEL,
        TIRES,
        DAMAGE,
        TAPE,
        WEDGE,
        LF_TIRE,
        RF_TIRE,
        LR_TIRE,
        RR_TIRE
    }

    [Flags]
    public enum Mode
    {
        All = 0,
        NoCancel = 1,
        NoCancelNoAdvance = 2
    }

    /// <summary>
    /// Their order in the inspector matters, because the slots after them are read by fixed
    /// position.
    /// </summary>
    [SerializeField]
    private AIntPittingOptionController[] int_options;

    [SerializeField]
    private AFloatPittingOptionController[] float_options;

    /// <summary>
    /// Empty while the component is disabled, and the Count &gt; 0 guards in the public methods
    /// rely on that.
    /// </summary>
    private List<IPittingOptionController> m_options = new List<IPittingOptionController>();

    private int m_current_selection;

    /// <summary>
    /// The highest index Up/Down can reach; in splitscreen it is 2, so only fuel, tires and damage
    /// are reachable there.
    /// </summary>
    private int m_max_sel;

    /// <summary>
    /// Used to read defaults, to write the result and to filter input, so it should be set before
    /// the component is enabled.
    /// </summary>
    private int m_player_idx;

    /// <summary>
    /// Requires setup_pitting_options to have run first, since it casts list slots 3–8 to their
    /// concrete controller types. It fills only those slots from the provider; slots 0–2 keep
    /// whatever default their own SetDefaultValue gives.
    /// </summary>
    private void enable_pitting_options_controller()
    {
        NHostData.PitTasks default_pit_tasks = default(NHostData.PitTasks);
        DORNEMEXProviderManager.GetGlobal().GetPitTasksProvider().Get(out default_pit_tasks, m_player_idx);
        ((TapePittingOptionsController)m_options[3]).defaultValue = default_pit_tasks.tape;
        ((WedgePittingOptionsController)m_options[4]).defaultValue = default_pit_tasks.wedge;
        ((TirePressurePittingOptionsController)m_options[5]).defaultValue = default_pit_tasks.pressure_lf;
        ((TirePressurePittingOptionsController)m_options[6]).defaultValue = default_pit_tasks.pressure_rf;
        ((TirePressurePittingOptionsController)m_options[7]).defaultValue = default_pit_tasks.pressure_lr;
        ((TirePressurePittingOptionsController)m_options[8]).defaultValue = default_pit_tasks.pressure_rr;
        // Every option is reset to its default and unhighlighted, and then only slot 0 is
        // highlighted.
        for (int i = 0; i < m_options.Count; i++)
        {
            m_options[i].SetDefaultValue();
            m_options[i].SetDeselected();
        }
        m_current_selection = 0;
        m_options[m_current_selection].SetSelected();
        m_max_sel = (OverlayHelper.IsSplitscreen() ? 2 : (m_options.Count - 1));
    }

    /// <summary>
    /// Restores values but leaves the current selection and highlight as they are.
    /// </summary>
    private void reset_pitting_options()
    {
        for (int i = 0; i < m_options.Count; i++)
        {
            m_options[i].SetDefaultValue();
        }
    }

    /// <summary>
    /// Clearing first stops repeated enables from appending duplicates.
    /// </summary>
    private void setup_pitting_options()
    {
        m_options.Clear();
        for (int i = 0; i < int_options.Length; i++)
        {
            m_options.Add(int_options[i]);
        }
        for (int j = 0; j < float_options.Length; j++)
        {
            m_options.Add(float_options[j]);
        }
    }

    /// <summary>
    /// The list must be built before the defaults are applied.
    /// </summary>
    private void OnEnable()
    {
        setup_pitting_options();
        enable_pitting_options_controller();
    }

    private void OnDisable()
    {
        m_options.Clear();
    }

    /// <summary>
    /// BButton is shown only in All, and AButton is hidden only in NoCancelNoAdvance; NoCancel
    /// shows just AButton.
    /// </summary>
    public void SetMode(Mode m)
    {
        bool is_visible = m == Mode.All;
        bool widescreen_cancel_is_visible = m != Mode.NoCancelNoAdvance;
        VSUtil.FindChildComponent<Transform>(base.gameObject, "BButton").gameObject.SetActive(is_visible);
        VSUtil.FindChildComponent<Transform>(base.gameObject, "AButton").gameObject.SetActive(widescreen_cancel_is_visible);
    }

    public void AffirmPitOptions()
    {
        if (m_options.Count > 0)
        {
            NHostData.PitTasks default_pit_tasks = default(NHostData.PitTasks);
            // The +2 offset mirrors the fuel list, whose labels skip the first two PitFuel
            // entries, so selection 0 becomes enum value 2.
            default_pit_tasks.fuel = (NHostData.PitFuel)(((AIntPittingOptionController)m_options[0]).GetValue() + 2);
            default_pit_tasks.tires = (NHostData.PitTires)((AIntPittingOptionController)m_options[1]).GetValue();
            default_pit_tasks.damage = (NHostData.PitDamage)((AIntPittingOptionController)m_options[2]).GetValue();
            default_pit_tasks.tape = ((AFloatPittingOptionController)m_options[3]).GetValue();
            default_pit_tasks.wedge = ((AFloatPittingOptionController)m_options[4]).GetValue();
            default_pit_tasks.pressure_lf = ((AFloatPittingOptionController)m_options[5]).GetValue();
            default_pit_tasks.pressure_rf = ((AFloatPittingOptionController)m_options[6]).GetValue();
            default_pit_tasks.pressure_lr = ((AFloatPittingOptionController)m_options[7]).GetValue();
            default_pit_tasks.pressure_rr = ((AFloatPittingOptionController)m_options[8]).GetValue();
            DORNEMEXProviderManager.GetGlobal().GetPitTasksProvider().Set(default_pit_tasks, m_player_idx);
        }
    }

    public void ButtonPress(OverlayMessage button)
    {
        if (m_options.Count > 0)
        {
            // Input that does not belong to this player gets filtered here before the switch sees
            // it.
            button = OverlayMessage.FilterForPlayer(button, m_player_idx);
            switch (button.msg)
            {
                case Message.TertiarySelect:
                    // Resets every option to its default, not just the selected one.
                    reset_pitting_options();
                    OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
                    break;
                case Message.Left:
                    m_options[m_current_selection].Left();
                    break;
                case Message.Right:
                    m_options[m_current_selection].Right();
                    break;
                case Message.Up:
                    if (m_current_selection > 0)
                    {
                        m_options[m_current_selection].SetDeselected();
                        m_current_selection--;
                        m_options[m_current_selection].SetSelected();
                        OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
                    }
                    else
                    {
                        OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
                    }
                    break;
                case Message.Down:
                    // The bound is m_max_sel rather than the list length, which keeps splitscreen
                    // users on the first three rows.
                    if (m_current_selection < m_max_sel)
                    {
                        m_options[m_current_selection].SetDeselected();
                        m_current_selection++;
                        m_options[m_current_selection].SetSelected();
                        OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
                    }
                    else
                    {
                        OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
                    }
                    break;
            }
        }
    }

    public void SetPlayerIndex(int player_idx)
    {
        m_player_idx = player_idx;
    }
}
