/*
 * Runs one column of garage setup options for the single category in m_category. Start reads the
 * current setup of the VSGarage's subject player and passes the category's fields to the option
 * rows with SetValue, then SetDefaultValue. It then picks the first visual state and marks the
 * list ready. Deselect, Highlight, Select and Unfocus drive the look of the list through
 * set_list_state. Only while the list is selected does ButtonPress move the cursor between
 * selectable rows and pass left and right presses to the current row. ApplySettings reads the
 * rows' current values back into a setup and returns it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Overlay;
using TMPro;

public class GarageOptionListController : MonoBehaviour
{
    /// <summary>
    /// Visual and input state of the whole list. ButtonPress only acts in LS_SELECTED, and
    /// LS_UNFOCUSED is the only state that shows the darkener.
    /// </summary>
    private enum ListState
    {
        LS_DESELECTED,
        LS_HIGHLIGHTED,
        LS_SELECTED,
        LS_UNFOCUSED,
    }

    /// <summary>
    /// Chooses which of the index enums below is used to read m_list_options, and which setup
    /// fields are loaded and written back.
    /// </summary>
    private enum GarageCategory
    {
        GC_SHOCKS = 0,
        GC_SPRINGS,
        GC_TIRES,
        GC_MISC,
        GC_WEIGHT,
        GC_GEARS,
    }

    /// <summary>
    /// Each index enum gives a row's slot in m_list_options, so the inspector array must be in the
    /// same order as the enum for its category. For GC_SPRINGS, for example, m_list_options[2] must
    /// be the left rear spring row. An array shorter than the enum throws when it is loaded or
    /// applied.
    /// </summary>
    private enum ShocksOptionListIndex
    {
        LF_BUMP = 0,
        LF_REBOUND,
        RF_BUMP,
        RF_REBOUND,
        LR_BUMP,
        LR_REBOUND,
        RR_BUMP,
        RR_REBOUND,
    }

    private enum SpringsOptionListIndex
    {
        LF_SPRINGS = 0,
        RF_SPRINGS,
        LR_SPRINGS,
        RR_SPRINGS,
    }

    private enum TireOptionListIndex
    {
        LF_PRESSURE = 0,
        RF_PRESSURE,
        LR_PRESSURE,
        RR_PRESSURE,
    }

    private enum MiscOptionListIndex
    {
        LF_CAMBER = 0,
        RF_CAMBER,
        FRONT_SWAYBAR,
        REAR_SWAYBAR,
        LEFT_TRACK_BAR,
        RIGHT_TRACK_BAR,
        BRAKE_BIAS,
        GRILLE_TAPE,
        WHEEL_LOCK,
        TRIM,
    }

    private enum WeightOptionListIndex
    {
        LEFT_WEIGHT = 0,
        FRONT_WEIGHT,
        WEDGE,
        FRONT_RIDE_HEIGHT,
        REAR_RIDE_HEIGHT,
    }

    private enum GearOptionListIndex
    {
        FIRST_GEAR = 0,
        SECOND_GEAR,
        THIRD_GEAR,
        FOURTH_GEAR,
        REAR_END_RATIO,
    }

    [SerializeField] private GarageCategory m_category;
    [SerializeField] private Sprite m_header_selected;
    [SerializeField] private Sprite m_header_highlighted;
    [SerializeField] private Sprite m_header_deselected;
    [SerializeField] private Image m_header;
    [SerializeField] private TextMeshProUGUI m_title;
    [SerializeField] private GameObject m_list_highlight;
    [SerializeField] private GameObject m_list_darkener;
    /// <summary>
    /// Rows in on-screen order. They are read by the category's index enum, and the cursor moves
    /// through them from index 0 down.
    /// </summary>
    [SerializeField] private ListGarageOptionController[] m_list_options;
    /// <summary>
    /// Section labels only follow the deselected or highlighted look; the cursor never lands on
    /// them.
    /// </summary>
    [SerializeField] private GarageSectionLabel[] m_section_labels;
    [SerializeField] private CanvasGroup m_list_canvas_group;

    /// <summary>
    /// Written only by set_list_state, and checked by ButtonPress to decide whether input is
    /// handled.
    /// </summary>
    private ListState m_state;
    /// <summary>
    /// Index into m_list_options of the row the cursor is on. It is reset to 0 whenever the list
    /// enters LS_SELECTED.
    /// </summary>
    private int m_current_selection;
    /// <summary>
    /// Set to true at the end of Start, after the setup has been loaded and the first state
    /// applied; IsReady returns it.
    /// </summary>
    private bool m_is_ready;

    public static float __dont_use_this_its_just_addressing_a_compiler_bug;

    /// <summary>
    /// Runs in two phases. The category's apply_*_options_defaults stores each setup value as a
    /// row's pending default, along with whether the row is selectable. Then every row's
    /// SetDefaultValue makes that default its current value and updates its text. Both phases must
    /// run in this order, or a row shows its previous default. With an unknown category only the
    /// second loop runs, so rows show whatever default they last stored.
    /// </summary>
    private void load_garage_setup(NHostData.GarageSetup s)
    {
        switch (m_category)
        {
            case GarageCategory.GC_SHOCKS:
                apply_shocks_options_defaults(s);
                break;
            case GarageCategory.GC_SPRINGS:
                apply_springs_options_defaults(s);
                break;
            case GarageCategory.GC_TIRES:
                apply_tire_options_defaults(s);
                break;
            case GarageCategory.GC_MISC:
                apply_misc_options_defaults(s);
                break;
            case GarageCategory.GC_WEIGHT:
                apply_weight_options_defaults(s);
                break;
            case GarageCategory.GC_GEARS:
                apply_gears_options_defaults(s);
                break;
            default:
                break;
        }

        for (int i = 0; i < m_list_options.Length; ++i)
        {
            m_list_options[i].SetDefaultValue();
        }
    }

    /// <summary>
    /// True on road-course tracks or in the dirt league. Anywhere else the rear sway bar row is
    /// loaded as not selectable, so the cursor skips over it.
    /// </summary>
    private bool enable_rear_sway_bar()
    {
        return DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.trackType == DORNEMEX.TrackData.TrackType.ROAD || DORNEMEXOptionsHub.GetGlobal().GetLeague() == DORNEMEX.LeagueType.DIRT;
    }

    /// <summary>
    /// The true passed with each value makes the row selectable; each row keeps the value as its
    /// pending default until load_garage_setup calls SetDefaultValue.
    /// </summary>
    private void apply_shocks_options_defaults(NHostData.GarageSetup s)
    {
        m_list_options[(int)ShocksOptionListIndex.LF_BUMP].SetValue(s.wheel_lf.bump, true);
        m_list_options[(int)ShocksOptionListIndex.LF_REBOUND].SetValue(s.wheel_lf.rebound, true);
        m_list_options[(int)ShocksOptionListIndex.RF_BUMP].SetValue(s.wheel_rf.bump, true);
        m_list_options[(int)ShocksOptionListIndex.RF_REBOUND].SetValue(s.wheel_rf.rebound, true);
        m_list_options[(int)ShocksOptionListIndex.LR_BUMP].SetValue(s.wheel_lr.bump, true);
        m_list_options[(int)ShocksOptionListIndex.LR_REBOUND].SetValue(s.wheel_lr.rebound, true);
        m_list_options[(int)ShocksOptionListIndex.RR_BUMP].SetValue(s.wheel_rr.bump, true);
        m_list_options[(int)ShocksOptionListIndex.RR_REBOUND].SetValue(s.wheel_rr.rebound, true);
    }

    private void apply_springs_options_defaults(NHostData.GarageSetup s)
    {
        m_list_options[(int)SpringsOptionListIndex.LF_SPRINGS].SetValue(s.wheel_lf.spring, true);
        m_list_options[(int)SpringsOptionListIndex.RF_SPRINGS].SetValue(s.wheel_rf.spring, true);
        m_list_options[(int)SpringsOptionListIndex.LR_SPRINGS].SetValue(s.wheel_lr.spring, true);
        m_list_options[(int)SpringsOptionListIndex.RR_SPRINGS].SetValue(s.wheel_rr.spring, true);
    }

    private void apply_tire_options_defaults(NHostData.GarageSetup s)
    {
        m_list_options[(int)TireOptionListIndex.LF_PRESSURE].SetValue(s.wheel_lf.tire_pressure, true);
        m_list_options[(int)TireOptionListIndex.RF_PRESSURE].SetValue(s.wheel_rf.tire_pressure, true);
        m_list_options[(int)TireOptionListIndex.LR_PRESSURE].SetValue(s.wheel_lr.tire_pressure, true);
        m_list_options[(int)TireOptionListIndex.RR_PRESSURE].SetValue(s.wheel_rr.tire_pressure, true);
    }

    private void apply_misc_options_defaults(NHostData.GarageSetup s)
    {
        m_list_options[(int)MiscOptionListIndex.LF_CAMBER].SetValue(s.wheel_lf.camber, true);
        m_list_options[(int)MiscOptionListIndex.RF_CAMBER].SetValue(s.wheel_rf.camber, true);
        m_list_options[(int)MiscOptionListIndex.FRONT_SWAYBAR].SetValue(s.front.swaybar, true);
        // Unlike the other rows, whether this row can be selected depends on the track and league,
        // through enable_rear_sway_bar.
        m_list_options[(int)MiscOptionListIndex.REAR_SWAYBAR].SetValue(s.rear.swaybar, enable_rear_sway_bar());
        m_list_options[(int)MiscOptionListIndex.LEFT_TRACK_BAR].SetValue(s.trackbar_l, true);
        m_list_options[(int)MiscOptionListIndex.RIGHT_TRACK_BAR].SetValue(s.trackbar_r, true);
        m_list_options[(int)MiscOptionListIndex.BRAKE_BIAS].SetValue(s.brake_bias, true);
        // The grille tape row is backed by front.spoiler, both here and in apply_misc_settings.
        m_list_options[(int)MiscOptionListIndex.GRILLE_TAPE].SetValue(s.front.spoiler, true);
        m_list_options[(int)MiscOptionListIndex.WHEEL_LOCK].SetValue(s.wheel_lock, true);
        m_list_options[(int)MiscOptionListIndex.TRIM].SetValue(s.trim, true);
    }

    private void apply_weight_options_defaults(NHostData.GarageSetup s)
    {
        m_list_options[(int)WeightOptionListIndex.LEFT_WEIGHT].SetValue(s.left_weight, true);
        // The FRONT_WEIGHT row is backed by nose_weight, and it is written back to the same field.
        m_list_options[(int)WeightOptionListIndex.FRONT_WEIGHT].SetValue(s.nose_weight, true);
        m_list_options[(int)WeightOptionListIndex.WEDGE].SetValue(s.wedge, true);
        m_list_options[(int)WeightOptionListIndex.FRONT_RIDE_HEIGHT].SetValue(s.front.height, true);
        m_list_options[(int)WeightOptionListIndex.REAR_RIDE_HEIGHT].SetValue(s.rear.height, true);
    }

    private void apply_gears_options_defaults(NHostData.GarageSetup s)
    {
        // The four gear rows map in order to gearbox_0 through gearbox_3; the last row holds
        // rear_end_ratio.
        m_list_options[(int)GearOptionListIndex.FIRST_GEAR].SetValue(s.gearbox_0, true);
        m_list_options[(int)GearOptionListIndex.SECOND_GEAR].SetValue(s.gearbox_1, true);
        m_list_options[(int)GearOptionListIndex.THIRD_GEAR].SetValue(s.gearbox_2, true);
        m_list_options[(int)GearOptionListIndex.FOURTH_GEAR].SetValue(s.gearbox_3, true);
        m_list_options[(int)GearOptionListIndex.REAR_END_RATIO].SetValue(s.rear_end_ratio, true);
    }

    /// <summary>
    /// Stores the state and sets every row and section label: deselected for LS_DESELECTED, and
    /// highlighted for every other state, LS_UNFOCUSED included. The highlight frame is shown for
    /// highlighted and selected, and the darkener only for unfocused. After that the switch sets
    /// the header sprite, title colour, list alpha and scale. For example, LS_UNFOCUSED gives
    /// highlighted rows, the darkener on, alpha 0.6 and scale 1.
    /// </summary>
    private void set_list_state(ListState list_state)
    {
        m_state = list_state;

        for (int i = 0; i < m_list_options.Length; ++i)
        {
            if (list_state == ListState.LS_DESELECTED)
            {
                m_list_options[i].SetDeselected();
            }
            else
            {
                m_list_options[i].SetHighlighted();
            }
        }

        for (int i = 0; i < m_section_labels.Length; ++i)
        {
            if (list_state == ListState.LS_DESELECTED)
            {
                m_section_labels[i].SetDeselected();
            }
            else
            {
                m_section_labels[i].SetHighlighted();
            }
        }

        m_list_highlight.SetActive(list_state == ListState.LS_SELECTED || list_state == ListState.LS_HIGHLIGHTED);

        m_list_darkener.SetActive(list_state == ListState.LS_UNFOCUSED);

        switch (list_state)
        {
            case ListState.LS_DESELECTED:
                {
                    m_header.sprite = m_header_deselected;
                    m_title.color = DORNEMEXFontProvider.Instance.regularWhiteColor;

                    // A deselected list is dimmed to 0.8 alpha, less than the 0.6 used for an
                    // unfocused list; highlighted and selected lists are fully opaque.
                    m_list_canvas_group.alpha = 0.8f;

                    m_list_canvas_group.gameObject.transform.localScale = new Vector3(1.00f, 1.00f, 1.00f);
                    break;
                }
            case ListState.LS_UNFOCUSED:
                {
                    m_header.sprite = m_header_deselected;
                    m_title.color = DORNEMEXFontProvider.Instance.regularWhiteColor;

                    m_list_canvas_group.alpha = 0.6f;

                    m_list_canvas_group.gameObject.transform.localScale = new Vector3(1.00f, 1.00f, 1.00f);
                    break;
                }
            case ListState.LS_HIGHLIGHTED:
                {
                    m_header.sprite = m_header_highlighted;
                    m_title.color = DORNEMEXFontProvider.Instance.darkGreyColor;

                    m_list_canvas_group.alpha = 1.00f;

                    m_list_canvas_group.gameObject.transform.localScale = new Vector3(1.00f, 1.00f, 1.00f);
                    break;
                }
            // Handles LS_SELECTED. The list grows to 108% in x and y, and the cursor goes back to
            // row 0, which is the only row marked selected because the loop above set every row
            // highlighted. An empty m_list_options throws here.
            default:
                {
                    m_header.sprite = m_header_selected;
                    m_title.color = DORNEMEXFontProvider.Instance.darkGreyColor;

                    m_list_canvas_group.alpha = 1.00f;

                    m_list_canvas_group.gameObject.transform.localScale = new Vector3(1.08f, 1.08f, 1.00f);

                    m_current_selection = 0;
                    m_list_options[m_current_selection].SetSelected();
                    break;
                }
        }
    }

    /// <summary>
    /// The reverse of apply_misc_options_defaults: copies each row's current GetValue into the
    /// matching field of s. Rows that cannot be selected are copied too.
    /// </summary>
    private NHostData.GarageSetup apply_misc_settings(NHostData.GarageSetup s)
    {
        s.wheel_lf.camber = m_list_options[(int)MiscOptionListIndex.LF_CAMBER].GetValue();
        s.wheel_rf.camber = m_list_options[(int)MiscOptionListIndex.RF_CAMBER].GetValue();
        s.front.swaybar = m_list_options[(int)MiscOptionListIndex.FRONT_SWAYBAR].GetValue();
        s.rear.swaybar = m_list_options[(int)MiscOptionListIndex.REAR_SWAYBAR].GetValue();
        s.trackbar_l = m_list_options[(int)MiscOptionListIndex.LEFT_TRACK_BAR].GetValue();
        s.trackbar_r = m_list_options[(int)MiscOptionListIndex.RIGHT_TRACK_BAR].GetValue();
        s.brake_bias = m_list_options[(int)MiscOptionListIndex.BRAKE_BIAS].GetValue();
        s.front.spoiler = m_list_options[(int)MiscOptionListIndex.GRILLE_TAPE].GetValue();
        s.wheel_lock = m_list_options[(int)MiscOptionListIndex.WHEEL_LOCK].GetValue();
        s.trim = m_list_options[(int)MiscOptionListIndex.TRIM].GetValue();
        return s;
    }

    /// <summary>
    /// Writes the eight bump and rebound rows back to the four wheels, in the same slots
    /// apply_shocks_options_defaults reads from.
    /// </summary>
    private NHostData.GarageSetup apply_shocks_settings(NHostData.GarageSetup s)
    {
        s.wheel_lf.bump = m_list_options[(int)ShocksOptionListIndex.LF_BUMP].GetValue();
        s.wheel_lf.rebound = m_list_options[(int)ShocksOptionListIndex.LF_REBOUND].GetValue();
        s.wheel_rf.bump = m_list_options[(int)ShocksOptionListIndex.RF_BUMP].GetValue();
        s.wheel_rf.rebound = m_list_options[(int)ShocksOptionListIndex.RF_REBOUND].GetValue();
        s.wheel_lr.bump = m_list_options[(int)ShocksOptionListIndex.LR_BUMP].GetValue();
        s.wheel_lr.rebound = m_list_options[(int)ShocksOptionListIndex.LR_REBOUND].GetValue();
        s.wheel_rr.bump = m_list_options[(int)ShocksOptionListIndex.RR_BUMP].GetValue();
        s.wheel_rr.rebound = m_list_options[(int)ShocksOptionListIndex.RR_REBOUND].GetValue();

        return s;
    }

    /// <summary>
    /// Writes the four spring rows back, one per wheel.
    /// </summary>
    private NHostData.GarageSetup apply_springs_settings(NHostData.GarageSetup s)
    {
        s.wheel_lf.spring = m_list_options[(int)SpringsOptionListIndex.LF_SPRINGS].GetValue();
        s.wheel_rf.spring = m_list_options[(int)SpringsOptionListIndex.RF_SPRINGS].GetValue();
        s.wheel_lr.spring = m_list_options[(int)SpringsOptionListIndex.LR_SPRINGS].GetValue();
        s.wheel_rr.spring = m_list_options[(int)SpringsOptionListIndex.RR_SPRINGS].GetValue();
        return s;
    }

    /// <summary>
    /// Writes the four tire pressure rows back, one per wheel.
    /// </summary>
    private NHostData.GarageSetup apply_tires_settings(NHostData.GarageSetup s) 
    {
        s.wheel_lf.tire_pressure = m_list_options[(int)TireOptionListIndex.LF_PRESSURE].GetValue();
        s.wheel_rf.tire_pressure = m_list_options[(int)TireOptionListIndex.RF_PRESSURE].GetValue();
        s.wheel_lr.tire_pressure = m_list_options[(int)TireOptionListIndex.LR_PRESSURE].GetValue();
        s.wheel_rr.tire_pressure = m_list_options[(int)TireOptionListIndex.RR_PRESSURE].GetValue();
        return s;
    }

    /// <summary>
    /// Writes the weight rows back to the same fields apply_weight_options_defaults reads from,
    /// FRONT_WEIGHT going to nose_weight.
    /// </summary>
    private NHostData.GarageSetup apply_weight_settings(NHostData.GarageSetup s)
    {
        s.left_weight = m_list_options[(int)WeightOptionListIndex.LEFT_WEIGHT].GetValue();
        s.nose_weight = m_list_options[(int)WeightOptionListIndex.FRONT_WEIGHT].GetValue();
        s.wedge = m_list_options[(int)WeightOptionListIndex.WEDGE].GetValue();
        s.front.height = m_list_options[(int)WeightOptionListIndex.FRONT_RIDE_HEIGHT].GetValue();
        s.rear.height = m_list_options[(int)WeightOptionListIndex.REAR_RIDE_HEIGHT].GetValue();
        return s;
    }

    /// <summary>
    /// Writes the gear rows and the rear end ratio back; the assignment to the static field below
    /// is its only side effect outside s.
    /// </summary>
    private NHostData.GarageSetup apply_gears_settings(NHostData.GarageSetup s)
    {
        s.gearbox_0 = m_list_options[(int)GearOptionListIndex.FIRST_GEAR].GetValue();
        s.gearbox_1 = m_list_options[(int)GearOptionListIndex.SECOND_GEAR].GetValue();
        s.gearbox_2 = m_list_options[(int)GearOptionListIndex.THIRD_GEAR].GetValue();
        s.gearbox_3 = m_list_options[(int)GearOptionListIndex.FOURTH_GEAR].GetValue();
        s.rear_end_ratio = m_list_options[(int)GearOptionListIndex.REAR_END_RATIO].GetValue();

        // Hackery to get the static analyzer to be happy. If you remove this line, it will mark the issue
        // as INVALID_ASSIGN_VALUE_OF_STRUCT_FIELD.
        //
        // Do not remove this line.
        __dont_use_this_its_just_addressing_a_compiler_bug = s.rear_end_ratio;

        return s;
    }

    /// <summary>
    /// Each of these four public methods only passes its state on to set_list_state.
    /// </summary>
    public void Deselect()
    {
        set_list_state(ListState.LS_DESELECTED);
    }

    public void Highlight()
    {
        set_list_state(ListState.LS_HIGHLIGHTED);
    }

    public void Select()
    {
        set_list_state(ListState.LS_SELECTED);
    }

    public void Unfocus()
    {
        set_list_state(ListState.LS_UNFOCUSED);
    }

    /// <summary>
    /// Reloads every row from s and resets the rows' displayed values; it does not change the list
    /// state or the cursor.
    /// </summary>
    public void LoadGarageSetup(NHostData.GarageSetup s)
    {
        load_garage_setup(s);
    }

    public bool IsReady()
    {
        return m_is_ready;
    }

    /// <summary>
    /// Overwrites only the fields that belong to this controller's category and leaves every other
    /// field of s as it was, so the setup returned by one category's controller can be passed to
    /// the next. Callers must use the returned setup, and an unknown category returns s unchanged.
    /// </summary>
    public NHostData.GarageSetup ApplySettings(NHostData.GarageSetup s)
    {
        switch(m_category)
        {
            case GarageCategory.GC_SHOCKS:
                s = apply_shocks_settings(s);
                break;
            case GarageCategory.GC_SPRINGS:
                s = apply_springs_settings(s);
                break;
            case GarageCategory.GC_TIRES:
                s = apply_tires_settings(s);
                break;
            case GarageCategory.GC_MISC:
                s = apply_misc_settings(s);
                break;
            case GarageCategory.GC_WEIGHT:
                s = apply_weight_settings(s);
                break;
            case GarageCategory.GC_GEARS:
                s = apply_gears_settings(s);
                break;
            default:
                break;
        }

        return s;
    }

    /// <summary>
    /// Looks below the cursor for the nearest selectable row and returns -1 if there is none; it
    /// does not wrap. For example, with rows 0 to 4, the cursor on 1 and row 2 not selectable, it
    /// returns 3; with the cursor on 4 it returns -1.
    /// </summary>
    private int next_move_down()
    {
        for (var i = m_current_selection + 1; i < m_list_options.Length; ++i)
        {
            if (m_list_options[i].IsSelectable())
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Mirror of next_move_down: looks above the cursor for the nearest selectable row and returns
    /// -1 at the top, without wrapping.
    /// </summary>
    private int next_move_up()
    {
        for (var i = m_current_selection - 1; i >= 0; --i)
        {
            if (m_list_options[i].IsSelectable())
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Does nothing unless the list is LS_SELECTED. Left and right go to the current row, which
    /// plays its own sound. Up and down play Select, set the current row back to highlighted and
    /// mark the new row selected, or play Bonk and stay put when no selectable row is found in that
    /// direction.
    /// </summary>
    public void ButtonPress(OverlayMessage button)
    {
        if(m_state == ListState.LS_SELECTED)
        {
            switch(button.msg)
            {
                case Message.Left:
                case Message.AnalogLeft:
                    m_list_options[m_current_selection].Left();
                    break;
                case Message.Right:
                case Message.AnalogRight:
                    m_list_options[m_current_selection].Right();
                    break;
                case Message.Up:
                case Message.AnalogUp:
                    if (next_move_up() >= 0)
                    {
                        OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
                        m_list_options[m_current_selection].SetHighlighted();
                        // next_move_up is called a second time here; it only reads state, so it
                        // returns the same index that was checked above.
                        m_current_selection = next_move_up();
                        m_list_options[m_current_selection].SetSelected();
                    }
                    else
                    {
                        OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
                    }
                    break;
                case Message.Down:
                case Message.AnalogDown:
                    if (next_move_down() >= 0)
                    {
                        OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Select);
                        m_list_options[m_current_selection].SetHighlighted();
                        // As with up, the repeated next_move_down call returns the same index that
                        // passed the check.
                        m_current_selection = next_move_down();
                        m_list_options[m_current_selection].SetSelected();
                    }
                    else
                    {
                        OverlayHelper.PlaySound(DORNEMEX.AudioSystem.UISound.Bonk);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    private void Start()
    {
        // Needs a VSGarage on this object's grandparent in the hierarchy; the subject player index
        // chooses whose setup is loaded.
        var vs_garage = transform.parent.parent.GetComponent<VSGarage>();
        int user_index = vs_garage.GetSubjectPlayer();

        GarageSetupManager setup_manager = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();

        NHostData.GarageSetup setup = setup_manager.GetCurrentSetupInfo(user_index).setup;

        load_garage_setup(setup);

        // The cursor is reset before the first state is applied. Only the shocks list starts
        // highlighted, and every other category starts deselected.
        m_current_selection = 0;
        if (m_category == GarageCategory.GC_SHOCKS)
        {
            set_list_state(ListState.LS_HIGHLIGHTED);
        }
        else
        {
            set_list_state(ListState.LS_DESELECTED);
        }

        // Readiness is set before MaybeCacheSavedSetup is called, so IsReady already returns true
        // while that call runs.
        m_is_ready = true;

        vs_garage.MaybeCacheSavedSetup();
    }
}
