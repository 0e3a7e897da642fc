/*
 * Base MonoBehaviour for a menu option that shows a title and a current value of type T, stepped
 * with Left and Right. Selection is shown by switching the title, value and any extra labels
 * between bold black and regular light grey, with fonts and colours taken from
 * DORNEMEXFontProvider, and by swapping the background sprite. Subclasses implement
 * SetDefaultValue, Left and Right and keep m_current_value up to date, and GetValue just returns
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Overlay;
using DORNEMEX.Types;


public abstract class APittingOptionController<T> : MonoBehaviour, IPittingOptionController {
    [SerializeField] protected TextMeshProUGUI      m_option_title;
    [SerializeField] protected TextMeshProUGUI      m_option_field;
    [SerializeField] protected Image                m_background;
    [SerializeField] protected Animator             m_animator;
    /// <summary>
    /// Optional extra labels restyled together with the option; the array itself and any entry in
    /// it may be null.
    /// </summary>
    [SerializeField] protected TextMeshProUGUI[]    m_other_text;

    [SerializeField] protected string               m_title;
    [SerializeField] protected Sprite               m_selected;
    [SerializeField] protected Sprite               m_deselected;
    [SerializeField] protected GameObject           m_leftArrow;
    [SerializeField] protected GameObject           m_rightArrow;

    /// <summary>
    /// Holds the chosen value; only subclasses change it, and GetValue returns it as stored.
    /// </summary>
    protected T                                     m_current_value;



    private void    set_other_text_selected(bool selected) {
        // A missing array is skipped as a whole and a null entry is skipped on its own, so extra
        // labels never have to be assigned.
        if (m_other_text == null) { return; }

        for (int i = 0; i < m_other_text.Length; i++) {
            var other_text = m_other_text[i];
            if (other_text == null) { continue; }

            if (selected) {
                other_text.font = DORNEMEXFontProvider.Instance.tmpro_boldFont;
                other_text.color = DORNEMEXFontProvider.Instance.regularBlackColor;
            }
            else {
                other_text.font = DORNEMEXFontProvider.Instance.tmpro_regularFont;
                other_text.color = DORNEMEXFontProvider.Instance.lightGreyColor;
            }
        }
    }


    public void     SetSelected() {
        m_option_field.font     = DORNEMEXFontProvider.Instance.tmpro_boldFont;
        m_option_title.font     = DORNEMEXFontProvider.Instance.tmpro_boldFont;
        m_option_field.color    = DORNEMEXFontProvider.Instance.regularBlackColor;
        m_option_title.color    = DORNEMEXFontProvider.Instance.regularBlackColor;

        set_other_text_selected(true);

        m_background.sprite     = m_selected;
    }

    public void     SetDeselected() {
        m_option_field.font     = DORNEMEXFontProvider.Instance.tmpro_regularFont;
        m_option_title.font     = DORNEMEXFontProvider.Instance.tmpro_regularFont;
        m_option_field.color    = DORNEMEXFontProvider.Instance.lightGreyColor;
        m_option_title.color    = DORNEMEXFontProvider.Instance.lightGreyColor;

        set_other_text_selected(false);

        m_background.sprite     = m_deselected;
    }

    public abstract void    SetDefaultValue();

    /// <summary>
    /// Only stores the string; it reaches the screen when a subclass copies m_title into the title
    /// text, as SetDefaultValue does in BasicPittingOptionController.
    /// </summary>
    public void     SetTitle(string t) {
        m_title = t;
    }

    public T        GetValue() {
        return m_current_value;
    }


    public abstract void        Left();
    public abstract void        Right();
}
