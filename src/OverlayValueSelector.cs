/*
 * Drives a left/right option picker in an overlay menu. Init stores an index range, a formatter
 * and a change callback. Left and Right then step the index within 0 to max_idx minus 1, redraw
 * the child text named Field, show or hide the edge arrows and report the new index. The three
 * Set* methods switch between the selected, selectable and unselectable looks, and only the
 * selected state lets Left and Right move the index. A dirty flag records whether the index
 * differs from the initial index, so callers can check IsDirty and later call SetClean; Init must
 * run first, because the other paths use the text list and field it fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORNEMEX.AudioSystem;
using DORNEMEX.Types;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class OverlayValueSelector : MonoBehaviour, IOverlaySelectable, IOverlayNavable {

    [SerializeField] private Animator m_animator;
    [SerializeField] private GameObject m_leftArrow;
    [SerializeField] private GameObject m_rightArrow;
    [SerializeField] private Sprite m_selected;
    [SerializeField] private Sprite m_deselected;
    [SerializeField] private Sprite m_highlighted;
    [SerializeField] private Image m_background;

    private const int SELECTED_FONT_SIZE = 26;
    private const int DEFAULT_FONT_SIZE = 26;
    private const string ARROW_ANIM_LEFT = "left";
    private const string ARROW_ANIM_RIGHT = "right";
    private const string ARROW_ANIM_IDLE = "Idle";
    private const string DISPLAY_TEXT_NAME = "Field";

    private List<TextMeshProUGUI> m_texts;

    /// <summary>
    /// This is a count of values, not the last index, so valid indices run from 0 to m_max_idx - 1.
    /// </summary>
    private int m_max_idx;
    /// <summary>
    /// This is the baseline for the dirty flag; Reset replaces it and SetToDefault does not.
    /// </summary>
    private int m_initial_idx;
    private int m_default_idx;
    private int m_idx;

    private TextMeshProUGUI m_field_text;
    private Func<int, string> m_display_func;
    private Action<int> m_value_update_action;
    
    private bool m_is_selected;
    private bool m_is_selectable;

    private bool m_is_dirty;

    
    /// <summary>
    /// Chooses whether set_index compares against the initial index and fires the update action, or
    /// only shows the index and leaves the row clean.
    /// </summary>
    public enum IndexChangeBehaviour {
        ALLOW_DIRTY_IF_CHANGED,
        CHANGE_BUT_MAKE_CLEAN
    }
    
    public void Init(
        int max_idx,
        int initial_idx,
        int default_idx,
        string title_name,
        Func<int,string> display_func,
        Action<int> value_update_action
    ) {
        init(max_idx, initial_idx, default_idx, title_name, display_func, value_update_action);
    }

    public bool IsDirty() {
        return m_is_dirty;
    }

    public void SetClean() {
        m_is_dirty = false;
    }

    public bool IsSelectable() {
        return m_is_selectable;
    }

    public bool IsSelected() {
        return m_is_selected;
    }

    public void Reset(int idx) {
        reset(idx);
    }

    public void SetToDefault() {
        // Goes through the same path as a user step, so the callback fires and the row turns dirty
        // if the default differs from the initial index.
        set_index(m_default_idx, IndexChangeBehaviour.ALLOW_DIRTY_IF_CHANGED);
    }

    public void SetSelectable() {
        var color = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.lightGreyColor;
        var size = SELECTED_FONT_SIZE;
        m_texts.ForEach(t => set_font_properties(t, color, size));
        m_background.sprite = m_highlighted;
        // Hides the arrow containers, while set_index still decides which arrow inside them is
        // active; SetSelected shows the containers again and both states combine.
        enable_arrows(false);
        m_is_selected = false;
        m_is_selectable = true;
    }

    public void SetSelected() {
        var color = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.regularWhiteColor;
        var size = SELECTED_FONT_SIZE;
        m_texts.ForEach(t => set_font_properties(t, color, size)); 
        m_background.sprite = m_selected;
        enable_arrows(true);
        m_is_selected = true;
        m_is_selectable = true;
    }

    public void SetUnselectable() {
        var color = BaseMonoSingleton<DORNEMEXFontProvider,DORNEMEXFontProvider>.Instance.lightGreyColor;
        // An alpha of 0.3 dims the grey text for the unselectable look.
        color.a = 0.3f;
        var size = DEFAULT_FONT_SIZE;
        m_texts.ForEach(t => set_font_properties(t, color, size)); 
        m_background.sprite = m_deselected;
        enable_arrows(false);
        m_is_selected = false;
        m_is_selectable = false;
    }

    public void Left() {
        change_selection(SelectionChangeDirection.LEFT);
    }

    public void Right() {
        change_selection(SelectionChangeDirection.RIGHT);
    }

    public void Up() {
        //Do nothing
    }

    public void Down() {
        //Do nothing
    }

    private void init(
        int max_idx,
        int initial_idx,
        int default_idx,
        string title_name,
        Func<int,string> display_func,
        Action<int> value_update_action
    ) {
        m_default_idx = default_idx;
        m_initial_idx = initial_idx;
        m_max_idx = max_idx;
        // A null formatter falls back to the plain number and a null callback to a no-op, so later
        // calls never test them for null.
        m_display_func = display_func ?? ( x => x.ToString() );
        m_value_update_action = value_update_action ?? ( x => {} );
        
        // This must come before set_index below, which writes to the field text found here.
        find_text_objects();

        // The title is optional, and with no child named Title it is left unset.
        var title = m_texts.Find( x => x.gameObject.name == "Title" );
        if( title != null ) {
            title.text = title_name;
        }
        
        // The first display neither fires the callback nor marks the row dirty.
        set_index(m_initial_idx, IndexChangeBehaviour.CHANGE_BUT_MAKE_CLEAN);
    }
    
    private enum SelectionChangeDirection {
        LEFT,
        RIGHT
    }
    
    private void change_selection(SelectionChangeDirection d) {
        // The index only moves while the row is selected, so a selectable but unselected row
        // ignores Left and Right.
        if( !m_is_selected )
            return;

        // Example with m_max_idx 5: at index 0 Left, or at index 4 Right, plays the bonk sound and
        // leaves the index unchanged.
        if(
            d == SelectionChangeDirection.LEFT && m_idx <= 0 || 
            d == SelectionChangeDirection.RIGHT && m_idx >= m_max_idx - 1
        ) {
            DORNEMEXAudio.PlayUISound(UISound.Bonk);
            return;
        }
        
        DORNEMEXAudio.PlayUISound(UISound.Select);

        animate_arrow( d == SelectionChangeDirection.LEFT ? ARROW_ANIM_LEFT : ARROW_ANIM_RIGHT );
        
        var d_idx = 
            d == SelectionChangeDirection.LEFT ? -1 : +1;
        
        set_index(
            m_idx + d_idx,
            IndexChangeBehaviour.ALLOW_DIRTY_IF_CHANGED
        );
    }

    private void reset(int idx) {
        // Sets a new baseline, so the shown index counts as clean and later steps are compared to
        // it.
        m_initial_idx = idx;
        set_index(m_initial_idx, IndexChangeBehaviour.CHANGE_BUT_MAKE_CLEAN);
    }

    private void find_text_objects() {
        // Includes inactive children, as Init may come before the selector is first enabled; m_texts
        // is also what the Set* methods restyle.
        m_texts = new List<TextMeshProUGUI>(GetComponentsInChildren<TextMeshProUGUI>(true));
        foreach(var text in m_texts) {
            // Takes the first text named Field, and set_index needs such a child to exist.
            if( text.gameObject.name == DISPLAY_TEXT_NAME ) { 
                m_field_text = text;
                break;
            }
        }
    }

    private void set_index(int idx, IndexChangeBehaviour change_behaviour) {
        m_idx = idx;
        m_field_text.text = m_display_func(m_idx);

        // Each arrow shows only while a step in that direction is possible; for example, index 0
        // hides the left arrow.
        m_leftArrow.SetActive( m_idx > 0 );
        m_rightArrow.SetActive( m_idx < (m_max_idx - 1) );
        
        // Cleared first, so the CHANGE_BUT_MAKE_CLEAN path ends clean without a branch of its own.
        m_is_dirty = false;

        if( IndexChangeBehaviour.ALLOW_DIRTY_IF_CHANGED == change_behaviour ) {
            // Example: with initial index 2, a step to 3 makes the row dirty and a step back to 2
            // makes it clean; the callback fires both times.
            m_is_dirty = m_idx != m_initial_idx;
            m_value_update_action(m_idx);
        }
    }

    private void animate_arrow(string trigger) {
        // A trigger fires only from the Idle state on layer 0, so presses during a running arrow
        // animation still change the value but queue no extra triggers.
        if(
            m_animator.GetCurrentAnimatorStateInfo(0).IsName(ARROW_ANIM_IDLE)
        ) {
            m_animator.SetTrigger(trigger);
        }        
    }

    private void enable_arrows(bool b ) {
        // Toggles the arrows' parents and leaves alone the per-bound state that set_index gave the
        // arrows themselves.
        if( m_leftArrow != null )
            m_leftArrow.transform.parent.gameObject.SetActive(b);
        if( m_rightArrow != null )
            m_rightArrow.transform.parent.gameObject.SetActive(b);
    }

    /// <summary>
    /// A null font keeps the text's current font, and every caller here passes none.
    /// </summary>
    private static void set_font_properties(TextMeshProUGUI text, Color color, int size, TMP_FontAsset font = null) {
        text.color = color;
        text.fontSize = size;
        if( font != null ) {
            text.font = font;
        }
    }
}
