/*
 * Draws a horizontal menu button with two text lines taken from the data's GetLabel and GetLabel2.
 * Each state sets the first line's font, colour and scale, but only the colour and scale of the
 * second line. Scales come from MachStyleSupplier. There is no Update, so the text changes only
 * when SetData calls do_update. A selected button keeps a long second line at the regular scale so
 * that it fits.
 */
using DORNEMEX;
using DORNEMEX.UI.Elements.MachElements;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachHorizontalMenuTwoLineButton : AMachVisual, IMachListable<IMachMenuButtonDisplayable>, IMGIAnimatable
    {
        #region Public members
        #endregion

        #region Protected and Private members
        [SerializeField] private TextMeshProUGUI m_label_1_text;
        [SerializeField] private TextMeshProUGUI m_label_2_text;
        protected bool m_is_selected;
        /// <summary>
        /// The character count above which the second line is not enlarged when the button is
        /// selected.
        /// </summary>
        private const int MAX_NAME_SIZE = 10;
        protected IMachMenuButtonDisplayable m_data;
        #endregion

        protected virtual void set_state_to_regular()
        {
            m_label_1_text.font = MachStyleSupplier.TMProHorizontalMenuFont;
            m_label_1_text.color = MachStyleSupplier.horizontalMenuTextColor;
            m_label_1_text.transform.localScale = MachStyleSupplier.horizontalMenuTextScale;

            // No state changes the second line's font, only its colour and scale.
            m_label_2_text.color = MachStyleSupplier.horizontalMenuTextColor;
            m_label_2_text.transform.localScale = MachStyleSupplier.horizontalMenuTextScale;
            m_is_selected = false;
        }

        protected virtual void set_state_to_disabled()
        {
            m_label_1_text.font = MachStyleSupplier.TMProHorizontalMenuDisabledFont;
            m_label_1_text.color = MachStyleSupplier.horizontalMenuDisabledTextColor;
            m_label_1_text.transform.localScale = MachStyleSupplier.horizontalMenuDisabledTextScale;

            m_label_2_text.color = MachStyleSupplier.horizontalMenuDisabledTextColor;
            m_label_2_text.transform.localScale = MachStyleSupplier.horizontalMenuDisabledTextScale;
        }

        protected virtual void set_state_to_selected()
        {
            m_label_1_text.font = MachStyleSupplier.TMProHorizontalMenuSelectedFont;
            m_label_1_text.color = MachStyleSupplier.horizontalMenuSelectedTextColor;
            m_label_1_text.transform.localScale = MachStyleSupplier.horizontalMenuSelectedTextScale;

            m_label_2_text.color = MachStyleSupplier.horizontalMenuSelectedTextColor;
            // Checks the text the second line is showing at the moment. Within SetData that is
            // still the previous data's text, because do_update runs afterwards. For example, an
            // 11-character name stays at horizontalMenuTextScale, while a 10-character name gets
            // the selected scale.
            if(m_label_2_text.text.Length > MAX_NAME_SIZE)
            {
                m_label_2_text.transform.localScale = MachStyleSupplier.horizontalMenuTextScale;
            }
            else
            {
                m_label_2_text.transform.localScale = MachStyleSupplier.horizontalMenuSelectedTextScale;
            }
            // SetData reads this flag to choose between the selected and regular looks when it
            // binds new data.
            m_is_selected = true;
        }

        #region MonoBehaviour methods
        void OnAwake()
        {
            set_state_to_regular();
        }

        /// <summary>
        /// Only SetData calls this method, so the labels change only when new data is bound.
        /// </summary>
        protected virtual void do_update()
        {
            if (m_data != null)
            {
                m_label_1_text.text = m_data.GetLabel();
                m_label_2_text.text = m_data.GetLabel2();
                // Turns a null first label into an empty string, so the first line never holds
                // null.
                if(string.IsNullOrEmpty(m_label_1_text.text))
                {
                    m_label_1_text.text = string.Empty;
                }
            }
            else
            {
                m_label_1_text.text = string.Empty;
                m_label_2_text.text = string.Empty;
            }
        }
        #endregion

        #region IMachListable<IMachMenuButtonDisplayable> methods
        /// <summary>
        /// For enabled data, the stored flag picks selected or regular. Disabled data gets the
        /// disabled style and keeps the flag. The style is applied before the text is refreshed.
        /// </summary>
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            if (m_data.IsEnabled())
            {
                if (m_is_selected)
                {
                    set_state_to_selected();
                }
                else
                {
                    set_state_to_regular();
                }
            }
            else
            {
                set_state_to_disabled();
            }

            gameObject.SetActive(m_data.IsVisible());

            do_update();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        IEnumerator IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {
            // This button has no interaction animation, so the enumerator ends immediately.
            yield break;
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            // Enabled buttons go back to the regular style. Disabled buttons are restyled as
            // disabled.
            if (m_data.IsEnabled())
            {
                set_state_to_regular();
            }
            else
            {
                set_state_to_disabled();
            }
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return m_data.IsEnabled();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return m_data.IsSelectable();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return m_data.IsVisible();
        }
        #endregion
    }
}
