/*
 * Adds a three-state look (highlighted, selected and deselected) on top of the pitting option
 * controller for garage menus. Each state sets the colour and font size of the title and value
 * text and swaps the background sprite. Each state also sets whether the left arrow's parent
 * object is active; only the selected state shows it. The selectable flag decides whether the
 * highlighted and deselected states use the light grey or the darker grey colour. Subclasses
 * supply a float GetValue for the garage interface.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Overlay;
using DORNEMEX.Types;


public abstract class AGarageOptionController<T> : APittingOptionController<T>, IGarageOptionController {
    [SerializeField] protected Sprite m_highlighted;

    /// <summary>
    /// When false, highlighted and deselected text uses GreyColor instead of lightGreyColor;
    /// subclasses can change it.
    /// </summary>
    protected bool     selectable = true;
    private const int  SELECTED_FONT_SIZE = 26;
    private const int  DEFAULT_FONT_SIZE = 26;


    private Color get_selectable_color() {
        return (selectable)
            ? DORNEMEXFontProvider.Instance.lightGreyColor
            : DORNEMEXFontProvider.Instance.GreyColor;
    }

    public bool     IsSelectable() {
        return selectable;
    }


    /// <summary>
    /// Highlight keeps the selectable colour but uses the m_highlighted sprite, and the arrows stay
    /// hidden because only SetSelected shows them.
    /// </summary>
    public void     SetHighlighted() {
        m_option_field.color         = get_selectable_color();
        m_option_title.color         = get_selectable_color();
        m_option_field.fontSize      = SELECTED_FONT_SIZE;
        m_option_title.fontSize      = SELECTED_FONT_SIZE;
        m_background.sprite          = m_highlighted;

        if (m_leftArrow != null) {m_leftArrow.transform.parent.gameObject.SetActive(false); }
    }

    /// <summary>
    /// These three methods hide the base class's SetSelected and SetDeselected rather than override
    /// them, so a call through an APittingOptionController&lt;T&gt; reference runs the base font
    /// and colour code instead.
    /// </summary>
    public void     SetSelected() {
        m_option_field.color         = DORNEMEXFontProvider.Instance.regularWhiteColor;
        m_option_title.color         = DORNEMEXFontProvider.Instance.regularWhiteColor;
        m_option_field.fontSize      = DEFAULT_FONT_SIZE;
        m_option_title.fontSize      = DEFAULT_FONT_SIZE;
        m_background.sprite          = m_selected;

        if (m_leftArrow != null) { m_leftArrow.transform.parent.gameObject.SetActive(true); }
    }

    public void     SetDeselected() {
        m_option_field.color         = get_selectable_color();
        m_option_title.color         = get_selectable_color();
        m_option_field.fontSize      = DEFAULT_FONT_SIZE;
        m_option_title.fontSize      = DEFAULT_FONT_SIZE;
        m_background.sprite          = m_deselected;

        if (m_leftArrow != null) {m_leftArrow.transform.parent.gameObject.SetActive(false); }
    }


    /// <summary>
    /// Returns float whatever T is, and hides the base GetValue, which returns m_current_value as
    /// T.
    /// </summary>
    public abstract float       GetValue();
}
