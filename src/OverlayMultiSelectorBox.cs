using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.AudioSystem;
using static DORNEMEX.Util;

/// <summary>
/// Top level class that represents a set of related selectors that form a multi selector box that can be displayed
/// on the screen as part of a button panel.
/// </summary>
public class OverlayMultiSelectorBox : MonoBehaviour, IOverlaySelectable, IOverlayNavable
{
    /// <summary>
    /// flags denoting possible states for an option selector
    /// </summary>
    private enum State { UNSELECTABLE = 0, SELECTABLE = 1, SELECTED = 2 };

    /// <summary>
    /// option sprite for menu box title when menu is selected
    /// </summary>
    [SerializeField]
    private Sprite m_header_selected = null;
    /// <summary>
    /// option sprite for menu box title when menu is highlighted
    /// </summary>
    [SerializeField]
    private Sprite m_header_highlighted = null;
    /// <summary>
    /// option sprite for menu box title when deselected
    /// </summary>
    [SerializeField]
    private Sprite m_header_deselected = null;

    /// <summary>
    /// instance object of menu title header
    /// </summary>
    [SerializeField]
    private Image m_header = null;

    /// <summary>
    /// Instance variable of the object for selector backing behind a particular value being shown.
    /// </summary>
    [SerializeField]
    private GameObject m_list_highlight = null;

    /// <summary>
    /// instance variable of a darkening panel that displays behind all items in the list when non-highlighted.
    /// </summary>
    [SerializeField]
    private GameObject m_list_darkener = null;

    /// <summary>
    /// all of the selectors that this box manages and wraps in different visual representations.
    /// </summary>
    private List<ValueSelector> m_selectors = null;

    /// <summary>
    /// Localized string representing the name of the selector box.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI m_title = null;

    /// <summary>
    /// Parent object for all the list items, used for changing the layout of this object and its children.
    /// </summary>
    [SerializeField]
    private CanvasGroup m_list_canvas_group = null;

    /// <summary>
    /// direction to offset a UX selector module
    /// </summary>
    private enum Direction { UP = -1, DOWN = 1 };

    /// <summary>
    /// current state of this item in menu box UX
    /// </summary>
    private State m_state;

    /// <summary>
    /// current index of the items denoting which item in the selector is currently highlighted. 
    /// </summary>
    private int m_idx;

    /// <summary>
    /// Whether or not the object has finished initialization (and shows it's values in the UI).
    /// </summary>
    private bool m_is_initialized;

    /// <summary>
    /// Each re-enable resets the highlight to the first selector, but only after Init has built the
    /// list.
    /// </summary>
    private void OnEnable()
    {
        if (m_is_initialized)
            set_index(0);
    }

    /// <summary>
    /// Selector states are reapplied every frame, so predicate changes take effect without events.
    /// </summary>
    private void Update()
    {
        update_selector_states();
    }

    /// <summary>
    /// Select the Left event in particular selector
    /// </summary>
    public void Left()
    {
        // Left and Right go to the highlighted selector even if the box is not in the selected
        // state.
        m_selectors[m_idx].selector.Left();
    }

    /// <summary>
    /// Select the Right event in particular selector
    /// </summary>
    public void Right()
    {
        m_selectors[m_idx].selector.Right();
    }

    /// <summary>
    /// Select the Up event in particularly selector
    /// </summary>
    public void Up()
    {
        change_index(Direction.UP);
    }

    /// <summary>
    /// Select the Down event in particular selector
    /// </summary>
    public void Down()
    {
        change_index(Direction.DOWN);
    }

    /// <summary>
    /// Remove the current user hightlight, make the current box unusable. 
    /// </summary>
    public void SetUnselectable()
    {
        set_state(State.UNSELECTABLE);
    }

    /// <summary>
    /// Make the current selector box highlightable on top of unuseable/unselectable.
    /// </summary>
    public void SetSelectable()
    {
        set_state(State.SELECTABLE);
    }

    /// <summary>
    /// Make the currently selector box the current item of user focus.
    /// </summary>
    public void SetSelected()
    {
        set_state(State.SELECTED);
    }

    /// <summary>
    /// Structure for passing all of the parameters that need to be used to create a selector.
    /// </summary>
    public struct ValueSelectorInitializer
    {
        /// <summary>
        /// Highest range index the selector box can display.
        /// </summary>
        public int maxIndex;
        /// <summary>
        /// actual index the selector box should initially display
        /// </summary>
        public int initialIndex;
        /// <summary>
        /// default index the selector can be reset to.
        /// </summary>
        public int defaultIndex;
        /// <summary>
        /// localized string of the name the selector should use in UX.
        /// </summary>
        public string titleName;
        /// <summary>
        /// function to call for populating displayed index
        /// </summary>
        public Func<int, string> displayFunction;
        /// <summary>
        /// on state change, an action to call that passes new value and executes callback
        /// </summary>
        public Action<int> valueChangedAction;
        /// <summary>
        /// whether or not a particular threshold set values enables this selector box to become visible.
        /// Default behavior allows shown always.
        /// </summary>
        public Func<bool> canBeSelectedPredicate;   // If null permit always
    }

    /// <summary>
    /// Initializes the selector menu box.
    /// </summary>
    /// <param name="initializers">collection of settings initializer</param>
    public void Init(List<ValueSelectorInitializer> initializers)
    {
        init(initializers);
    }

    /// <summary>
    /// Returns whether or not the menu is ready for display.
    /// </summary>
    /// <returns>true if all collections are properly initialized.</returns>
    public bool IsInitialized()
    {
        return m_is_initialized;
    }

    /// <summary>
    /// Returns whether any of the are dirty (that is, they've changed since the flag was reset).
    /// </summary>
    /// <returns>Boollean value of whether or not setting has changed</returns>
    public bool IsDirty()
    {
        // True if at least one selector reports a change since the last SetClean.
        return m_selectors.DORNEMEXAny(x => x.selector.IsDirty());
    }

    /// <summary>
    /// Resets any of the dirty flags across all selectors.
    /// </summary>
    public void SetClean()
    {
        m_selectors.ForEach(x => { x.selector.SetClean(); });
    }

    /// <summary>
    /// Same as hitting initial value button on a particular menu selector, reloads values from PersistentState.
    /// </summary>
    /// <param name="initial_values">order-specific list of values frrom INI currently</param>
    public void Reset(List<int> initial_values)
    {
        reset_impl(initial_values);
    }

    /// <summary>
    /// Sets the current selector to it's default index value, by calling internal functions on the selector.
    /// </summary>
    public void SetCurrentSelectorToDefault()
    {
        m_selectors[m_idx].selector.SetToDefault();
    }

    /// <summary>
    /// Same as SetCurrentSelectorToDefault, but for all the selectors in the collection.
    /// </summary>
    public void SetAllToDefaults()
    {
        m_selectors.ForEach(x => { x.selector.SetToDefault(); });
    }

    /// <summary>
    /// struct wrapper of a selector for filtering which items should be displayed.
    /// </summary>
    private struct ValueSelector
    {
        /// <summary>
        /// When no predicate was given, init supplies one that always returns true.
        /// </summary>
        public OverlayValueSelector selector;
        public Func<bool> canBeSelected;

        /// <summary>
        /// Leaves the highlighted selector alone, so its selected look is not overwritten by the
        /// per-frame refresh.
        /// </summary>
        public void MaybeSetSelectable()
        {
            if (selector.IsSelected())
            {
                return;
            }
            if (canBeSelected())
            {
                selector.SetSelectable();
            }
            else
            {
                selector.SetUnselectable();
            }
        }
    }

    /// <summary>
    /// Initializes the selector menu box against requested parameters.
    /// </summary>
    /// <param name="initializers">collection of settings initialization parameter</param>
    private void init(List<ValueSelectorInitializer> initializers)
    {
        // Initializers are matched to child selectors in hierarchy order; a shorter initializer
        // list throws. Inactive ones count, as Init may come before the box is first enabled.
        var value_selectors = GetComponentsInChildren<OverlayValueSelector>(true);

        int i = 0;

        // The counter is captured by the lambda, so the mapping relies on the projection running
        // once per selector in order.
        m_selectors = value_selectors.DORNEMEXSelect(x =>
        {
            var cur = initializers[i++];
            x.Init(cur.maxIndex, cur.initialIndex, cur.defaultIndex, cur.titleName, cur.displayFunction, cur.valueChangedAction);
            return new ValueSelector
            {
                selector = x,
                canBeSelected = cur.canBeSelectedPredicate ?? (() => { return true; })
            };
        }).ToList();

        // Set before set_index, which reads m_idx and needs the selector list to exist.
        set_state(State.SELECTABLE);
        set_index(0);
        m_is_initialized = true;
    }

    /// <summary>
    /// Resets the stat selectors to the given initial values.
    /// </summary>
    /// <param name="initial_values">values</param>
    private void reset_impl(List<int> initial_values)
    {
        for (int i = 0; i < m_selectors.Count; ++i)
        {
            // initial_values must be in the same order as the selectors and at least as long.
            m_selectors[i].selector.Reset(initial_values[i]);
        }

        set_index(0);
    }

    /// <summary>
    /// engage selector selectable after a trip from unselectable state 
    /// </summary>
    private void update_selector_states()
    {
        if (m_state == State.SELECTED)
        {
            m_selectors.ForEach(x => { x.MaybeSetSelectable(); });
        }
        else
        {
            m_selectors.ForEach(x => { x.selector.SetUnselectable(); });
        }
    }

    /// <summary>
    /// Select proper next up or down direction selector value in stat selector UX.
    /// </summary>
    /// <param name="d">direction to offset</param>
    /// <returns>A modified direction value</returns>
    private int get_next_valid_index(Direction d)
    {
        // Scans from the next slot toward the end in the given direction and takes the first
        // selectable selector; if none, the index stays put.
        var next_idx = m_idx + (int)d;
        // The scan stops one past the end: -1 going up, Count going down.
        var i = d == Direction.UP ? -1 : m_selectors.Count;

        for (var j = next_idx; j != i; j += (int)d)
        {
            if (m_selectors[j].selector.IsSelectable())
            {
                return j;
            }
        }

        return m_idx;
    }

    /// <summary>
    /// Move the highlighted selector in the given direction
    /// </summary>
    /// <param name="d">direction to offset</param>
    private void change_index(Direction d)
    {
        // Navigation works only while the box itself is focused.
        if (m_state != State.SELECTED)
            return;
        set_index(get_next_valid_index(d), true);
    }

    /// <summary>
    /// alter UX visualization to engage a new index 
    /// </summary>
    /// <param name="idx">new current index</param>
    /// <param name="play_sound">should play sound in current implementation</param>
    private void set_index(int idx, bool play_sound = false)
    {
        // Demotes the old selector first; when the index does not change, the same selector is
        // reselected just after.
        m_selectors[m_idx].selector.SetSelectable();
        if (play_sound)
        {
            // A move plays the select sound; staying put, such as at an end, plays the bonk sound.
            if (m_idx != idx) 
            {
                DORNEMEXAudio.PlayUISound(UISound.Select);
            }
            else
            {
                DORNEMEXAudio.PlayUISound(UISound.Bonk);
            }     
        }
        m_idx = idx;
        m_selectors[m_idx].selector.SetSelected();
    }

    /// <summary>
    /// change functional state and highlighting behavior for this selector box
    /// </summary>
    /// <param name="state">state to modify UX UI selector</param>
    private void set_state(State state)
    {
        m_state = state;
        // Selector states are applied before the visuals; in the selected state this may still
        // need the highlight applied below.
        update_selector_states();

        // The highlight shows in both focusable states; the darkener shows only when unselectable.
        m_list_highlight.SetActive(state == State.SELECTED || state == State.SELECTABLE);
        m_list_darkener.SetActive(state == State.UNSELECTABLE);

        switch (state)
        {
            case State.UNSELECTABLE:

                m_header.sprite = m_header_deselected;
                m_title.color = DORNEMEXFontProvider.Instance.regularWhiteColor;
                m_list_canvas_group.alpha = 0.8f;
                m_list_canvas_group.gameObject.transform.localScale = Vector3.one;

                break;
            case State.SELECTABLE:

                m_header.sprite = m_header_highlighted;
                m_title.color = DORNEMEXFontProvider.Instance.darkGreyColor;
                m_list_canvas_group.alpha = 1.0f;
                m_list_canvas_group.gameObject.transform.localScale = Vector3.one;

                break;
            case State.SELECTED:
            default:

                m_header.sprite = m_header_selected;
                m_title.color = DORNEMEXFontProvider.Instance.darkGreyColor;
                m_list_canvas_group.alpha = 1.0f;
                // The focused box is scaled up slightly in x and y.
                m_list_canvas_group.gameObject.transform.localScale = new Vector3(1.08f, 1.08f, 1.0f);
                // Entering the selected state always returns the highlight to the first selectable
                // selector without demoting the previous one or playing a sound.
                var first_selectable = m_selectors.FindIndex(x => x.canBeSelected());
                m_idx = Math.Max(0, first_selectable);
                if (first_selectable >= 0)
                    m_selectors[m_idx].selector.SetSelected();

                break;
        }
    }
}
